/*
 * Clamps dates to the SQL Server datetime minimum, and appends timestamped text lines to a log
 * file in the application's base directory.
 */
using System;
using System.IO;

namespace Drarotro.Wordpress.Integration
{
    public static class Extensions
    {
        public static DateTime ToSqlDateTime(this DateTime date)
        {
            // Dates before SqlDateTime.MinValue are raised to that minimum, so DateTime.MinValue
            // becomes it; later dates pass through unchanged.
            return date >= System.Data.SqlTypes.SqlDateTime.MinValue.Value ? date : System.Data.SqlTypes.SqlDateTime.MinValue.Value;
        }

        public static void DaLogFx(string Texto)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;

            // AppendText creates the file when absent and otherwise writes at its end, keeping
            // earlier entries.
            using (StreamWriter file = File.AppendText(path + @"\Drarotro.Wordpress.Integration.txt"))
            {
                file.AutoFlush = true;
                // Each entry is prefixed with the local date and time in the current culture's
                // short formats.
                file.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " - " + Texto);
            }

        }
    }
}
