/*
 * Converts loosely typed values to bool, int, double or DateTime. Each method answers null and
 * DBNull with false, 0 or DateTime.MinValue, and gives the same default for text that does not
 * parse, so no call throws on bad input.
 */
using System;
using System.Globalization;

namespace Drarotro.Wordpress.Integration
{
    /// <summary>
    /// Conversions of the ERP's values (VARIANTs, texts) that give a default instead of failing.
    /// </summary>
    public static class Utils
    {
        public static bool FBool(object valor)
        {
            if (valor == null || valor is DBNull)
                return false;
            if (valor is bool)
                return (bool)valor;
            string texto = valor.ToString().Trim();
            // Only "1" or "true" in any case count as true; "yes" or "-1" give false.
            return texto == "1" || texto.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static int FInt(object valor)
        {
            int resultado;
            if (valor == null || valor is DBNull)
                return 0;
            // NumberStyles.Integer refuses a fraction, so "2.5" gives 0, not 2.
            return int.TryParse(valor.ToString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out resultado) ? resultado : 0;
        }

        /// <summary>
        /// Reads a number written with a decimal comma ("2,500" is 2.5), as the callers hand it.
        /// </summary>
        public static double FDbl(object valor)
        {
            double resultado;
            if (valor == null || valor is DBNull)
                return 0;
            if (valor is double)
                return (double)valor;
            // Every comma becomes a point, so text holding both, such as "1.234,5", turns into
            // "1.234.5" and gives 0.
            string texto = valor.ToString().Trim().Replace(",", ".");
            return double.TryParse(texto, NumberStyles.Float, CultureInfo.InvariantCulture, out resultado) ? resultado : 0;
        }

        public static DateTime FData(object valor)
        {
            DateTime resultado;
            if (valor is DateTime)
                return (DateTime)valor;
            if (valor == null || valor is DBNull)
                return DateTime.MinValue;
            string texto = valor.ToString().Trim();
            // pt-PT reads numeric dates day first; the invariant culture, which reads month first,
            // only sees text that pt-PT rejects.
            if (DateTime.TryParse(texto, CultureInfo.GetCultureInfo("pt-PT"), DateTimeStyles.None, out resultado))
                return resultado;
            return DateTime.TryParse(texto, CultureInfo.InvariantCulture, DateTimeStyles.None, out resultado) ? resultado : DateTime.MinValue;
        }
    }
}
