using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;

namespace Drarotro.Wordpress.Integration.Tests
{
    /// <summary>
    /// What the stand-in servers keep: the intranet feeds' pending documents and marking calls, the ICP orders and the
    /// FTP folders.
    /// </summary>
    public static class Servidores
    {
        public static readonly string Estado = Environment.GetEnvironmentVariable("DRAROTRO_STUBS_STATE") ?? "/tmp/drarotro-stubs";

        private static Dictionary<string, object> Le(string ficheiro)
        {
            return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>("{\"x\":" + File.ReadAllText(Path.Combine(Estado, ficheiro)) + "}");
        }

        private static List<Dictionary<string, object>> Lista(object valor)
        {
            return ((IEnumerable)valor).Cast<Dictionary<string, object>>().ToList();
        }

        /// <summary>The ids of the documents still pending in a feed (suppliers, internet, orders).</summary>
        public static string[] Pendentes(string feed, string campoId)
        {
            var intranet = (Dictionary<string, object>)Le("intranet.json")["x"];
            return Lista(((Dictionary<string, object>)intranet["pendentes"])[feed]).Select(d => d[campoId].ToString()).Distinct().ToArray();
        }

        /// <summary>The marking calls that a feed answered OK: id and the ERP documents sent.</summary>
        public static Dictionary<string, string> Marcacoes(string feed)
        {
            var intranet = (Dictionary<string, object>)Le("intranet.json")["x"];
            return Lista(intranet["marcacoes"]).Where(m => m["feed"].ToString() == feed)
                .ToDictionary(m => m["IDDOC"].ToString(), m => m.ContainsKey("IDDOCERP") ? m["IDDOCERP"].ToString() : "");
        }

        public static List<Dictionary<string, object>> PedidosIcp()
        {
            string ficheiro = Path.Combine(Estado, "icp.json");
            return File.Exists(ficheiro) ? Lista(Le("icp.json")["x"]) : new List<Dictionary<string, object>>();
        }

        public static string[] Ficheiros(string pasta)
        {
            string caminho = Path.Combine(Estado, "ftp", pasta);
            return Directory.Exists(caminho) ? Directory.GetFiles(caminho).Select(Path.GetFileName).OrderBy(f => f).ToArray() : new string[0];
        }
    }
}
