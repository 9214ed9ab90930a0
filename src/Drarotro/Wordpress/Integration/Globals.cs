namespace Drarotro.Wordpress.Integration
{
    public static class Globals
    {
        /// <summary>
        /// The shop, price table, FTP and order document settings that IntegrationService keeps
        /// and the windows read.
        /// </summary>
        public class Wordpress
        {
            public string wordpress_API = "";
            public string wordpress_url = "";
            public string wordpress_key = "";
            public string wordpress_secret = "";
            public string UserAdmin = "";
            public string PasswordAdmin = "";
            public string TabelaPVP = "";
            public string TabelaPVPPromo = "";
            public bool UtilizaIdiomas;
            public bool IntegraStocks;
            public bool IntegraTaxasIva;
            // Demo until the licence server's answer in Initialize says otherwise.
            public bool IsDemoVersion = true;
            public string FTPAddress = "";
            public string FTPLogin = "";
            public string FTPPassword = "";
            public string FTPWebSite = "";
            public string TipoDoc = "";
            public string SerieDoc = "";
        }
    }
}
