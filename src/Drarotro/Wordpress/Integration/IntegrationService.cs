/*
 * Connects an ERP company database to a WordPress site over HTTP and prepares that database for
 * the link. Initialize fills one static settings object that it shares with Common, reads FTP
 * settings, asks a remote endpoint whether the site runs as a demo, sends one request to the site,
 * and then adds the custom columns and sync table that hold integration IDs. IntegrateERP and
 * DefineFTP later read and change that same static object, and IntegrateERP dereferences it, so
 * Initialize or DefineFTP has to run first. SendHttpClientRequest picks credential or signed-query
 * authentication from the URL scheme through GetOAuthEndPoint. SerializeJSon and DeserializeJSon
 * convert typed bodies to and from JSON.
 */
using ADODB;
using JoeBlogs;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;

namespace Drarotro.Wordpress.Integration
{
    /// <summary>
    /// Exposed to COM under a fixed GUID with no generated class interface, so COM callers reach it
    /// only through IIntegrationService. The HTTP helpers read the instance URL, key and secret,
    /// which only Initialize sets, so Initialize must run on an instance before any request.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid(Guids.ServiceIntegration)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(IIntegrationService))]
    public class IntegrationService : Drarotro.Wordpress.Integration.IIntegrationService, IDisposable
    {
        #region Atributos

        /// <summary>
        /// Instance copies of the site address and credentials, set by Initialize and read by
        /// SendHttpClientRequest and GetOAuthEndPoint; the secret is stored with a trailing &amp;
        /// added.
        /// </summary>
        private string wordpress_url = string.Empty;
        private string wordpress_key = "";
        private string wordpress_secret = "";
        /// <summary>
        /// API path prefix handed on to the shared settings object; SendHttpClientRequest joins
        /// wordpress_url and the endpoint directly and does not insert this prefix itself.
        /// </summary>
        private string wordpress_API = "wc-api/v3/";
        /// <summary>
        /// Static, so every instance and Common share one settings object; each Initialize call
        /// replaces it with a fresh object, dropping values such as TipoDoc that were set on the
        /// previous one.
        /// </summary>
        internal static Drarotro.Wordpress.Integration.Globals.Wordpress clsDadosWordPress;
        bool IsDemoVersion = true;
        #endregion

        #region Métodos Públicos
        ~IntegrationService() { Dispose(); }

        /// <summary>
        /// The order of steps matters. The shared object is rebuilt and filled, then DefineFTP
        /// writes FTP settings into that new object, then the demo check and the site request run.
        /// Columns are created and the object is published to Common only after both network calls
        /// succeed.
        /// </summary>
        public void Initialize(string URL, string Key, string Secret, string Username_Wordpress, string Password_Wordpress, Interop.ErpBS900.ErpBS Motor, string TabelaPVP, string TabelaPVPPromo, bool UtilizaIdiomas, bool IntegraStocks, bool IntegraTaxasIva)
        {
            clsDadosWordPress = new Drarotro.Wordpress.Integration.Globals.Wordpress();
            clsDadosWordPress.wordpress_API = wordpress_API;
            clsDadosWordPress.wordpress_key = Key;
            clsDadosWordPress.wordpress_url = URL;
            // The & is appended so the secret has the form of an OAuth 1.0 signing key with an
            // empty token secret: abc becomes abc&. The same suffixed value is also the password
            // sent as https credentials.
            clsDadosWordPress.wordpress_secret = Secret + "&";
            clsDadosWordPress.UserAdmin = Username_Wordpress;
            clsDadosWordPress.PasswordAdmin = Password_Wordpress;
            clsDadosWordPress.TabelaPVP = TabelaPVP;
            clsDadosWordPress.TabelaPVPPromo = TabelaPVPPromo;
            clsDadosWordPress.UtilizaIdiomas = UtilizaIdiomas;
            clsDadosWordPress.IntegraStocks = IntegraStocks;
            clsDadosWordPress.IntegraTaxasIva = IntegraTaxasIva;
            wordpress_url = URL;
            wordpress_key = Key;
            wordpress_secret = Secret + "&";

            string url = Common.Endereco("ftp://ftp.vendor.example/site/");
            // FTP login and password come from AppSettings; a missing key yields null, which is
            // stored as it is.
            string login = ConfigurationManager.AppSettings["FTPLogin"];
            string passwd = ConfigurationManager.AppSettings["FTPPassword"];
            string urlweb = "http://site.vendor.example/";
            DefineFTP(url, login, passwd, urlweb);

            //é demo??
            string strRes = "";
            // The site URL is appended to this query without escaping.
            string fullUrl = Common.Endereco("http://licensing.vendor.example/aplicacoes/verifica.php?Site=" + URL + "&APP=IntegradorDrarotro");
            using (WebClient wc = new WebClient())
            {
                // DownloadString throws a WebException when the call fails, which ends Initialize
                // before any database change.
                strRes = wc.DownloadString(fullUrl);
            }
            // Only the exact reply false marks the demo version; any other text, including an
            // empty reply, clears the flag.
            if (strRes == "false")
                clsDadosWordPress.IsDemoVersion = true;
            else
                clsDadosWordPress.IsDemoVersion = false;

            // Test the connection
            string wordpress_version = SendHttpClientRequest<string>(string.Empty, RequestMethod.GET, string.Empty);
            // Keeps the text after the first colon minus the last character. For a reply of
            // abc:def} the colon is at index 3, so Substring(4, 8 - 3 - 2) gives def. With no
            // colon, IndexOf is -1 and the result is the whole reply minus its last character. An
            // empty reply gives a negative length, and Substring throws.
            wordpress_version = wordpress_version.Substring(wordpress_version.IndexOf(':') + 1, wordpress_version.Length - wordpress_version.IndexOf(':') - 2);

            // Runs only after the site has answered. Publishing the object to Common comes last,
            // so Common is not given a half-filled object.
            CriaCamposBD(Motor);
            Common.clsDadosWordpress = clsDadosWordPress;
        }

        /// <summary>
        /// Adds each integration column to its table only when dbo.STD_FieldExists reports it
        /// missing, so a repeated run leaves existing columns alone. Most columns are then
        /// registered in StdCamposVar with a description and a label. Each registration needs the
        /// column to exist and no row to exist yet for that table and column. The method also
        /// creates TDU_SyncWordpress when dbo.STD_TableExists reports it missing.
        /// </summary>
        private void CriaCamposBD(Interop.ErpBS900.ErpBS Motor)
        {
            string sql = "";//dbo.STD_FieldExists
            //CDU_IDWordpress..Artigos
            sql += "IF (dbo.STD_FieldExists('Artigo', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Artigo ADD CDU_IDWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            // Registration template used for every column: {0} is the table, {1} the column, {2}
            // the description, {3} the label and {4} a default written unquoted. Ordem takes the
            // table's highest order plus one: existing values 3 and 5 give 6, and no rows give
            // COALESCE(NULL, 0) + 1 = 1.
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            // The default 0 goes into ValorDefeito unquoted; the other four arguments go inside
            // single quotes in the template.
            sql = string.Format(sql, "Artigo", "CDU_IDWordpress", "Identificador do Artigo em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_ExportaWordpress..Artigos
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Artigo', 'CDU_ExportaWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Artigo ADD CDU_ExportaWordpress BIT NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Artigo", "CDU_ExportaWordpress", "Exportar para WordPress", "Exporta WordPress", 0);
            ExecutaSql(Motor, sql);


            //CDU_IDWordpress..Documentos
            sql = "";
            sql += "IF (dbo.STD_FieldExists('CabecDoc', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE CabecDoc ADD CDU_IDWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "CabecDoc", "CDU_IDWordpress", "Identificador do Documento em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);


            //CDU_IDWordpress..clientes
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Clientes', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Clientes ADD CDU_IDWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Clientes", "CDU_IDWordpress", "Identificador do Cliente em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_PasswordWordpress..clientes
            sql = "";
            // This password column is added without a StdCamposVar row, unlike the ID and export
            // columns around it.
            sql += "IF (dbo.STD_FieldExists('Clientes', 'CDU_PasswordWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Clientes ADD CDU_PasswordWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            //CDU_ExportaWordpress..clientes
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Clientes', 'CDU_ExportaWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Clientes ADD CDU_ExportaWordpress BIT NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Clientes", "CDU_ExportaWordpress", "Exportar para WordPress", "Exporta WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_IDWordpress..Fornecedores
            sql = "";
            sql += "IF (dbo.STD_FieldExists('EntidadesExternas', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE EntidadesExternas ADD CDU_IDWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "EntidadesExternas", "CDU_IDWordpress", "Identificador da Entidade Externa em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_PasswordWordpress..Fornecedores
            sql = "";
            sql += "IF (dbo.STD_FieldExists('EntidadesExternas', 'CDU_PasswordWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE EntidadesExternas ADD CDU_PasswordWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);

            //CDU_ExportaWordpress..Fornecedores
            sql = "";
            sql += "IF (dbo.STD_FieldExists('EntidadesExternas', 'CDU_ExportaWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE EntidadesExternas ADD CDU_ExportaWordpress BIT NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "EntidadesExternas", "CDU_ExportaWordpress", "Exportar para WordPress", "Exporta WordPress", 0);
            ExecutaSql(Motor, sql);

            //TDU_SyncWordpress
            sql = "";
            // The sync table has no primary key; CDU_ID is filled by NEWID() when an insert leaves
            // it out, and the other three columns accept null.
            sql += "IF (dbo.STD_TableExists('TDU_SyncWordpress') = 0) ";
            sql += "BEGIN ";
            sql += " ";
            sql += "	CREATE TABLE [dbo].[TDU_SyncWordpress]( ";
            sql += "		[CDU_ID] [uniqueidentifier] NOT NULL DEFAULT NEWID(), ";
            sql += "		[CDU_Tabela] nvarchar(50) NULL, ";
            sql += "		[CDU_Codigo] nvarchar(50) NULL, ";
            sql += "		[CDU_VersaoUltAct] nvarchar(50) NULL ";
            sql += "	) ON [PRIMARY] ";
            sql += " ";
            sql += "END ";
            ExecutaSql(Motor, sql);

            //CDU_LinkWordpress..Anexos
            sql = "";
            // Anexos columns use NVARCHAR(MAX), unlike the NVARCHAR(100) ID columns on the other
            // tables.
            sql += "IF (dbo.STD_FieldExists('Anexos', 'CDU_LinkWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Anexos ADD CDU_LinkWordpress NVARCHAR(MAX) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Anexos", "CDU_LinkWordpress", "Link do Anexo no WordPress", "Link WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_IDWordpress..Anexos
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Anexos', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Anexos ADD CDU_IDWordpress NVARCHAR(MAX) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Anexos", "CDU_IDWordpress", "Identificador do Anexo em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_IDWordpress..Familias
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Familias', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Familias ADD CDU_IDWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Familias", "CDU_IDWordpress", "Identificador da Família em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_ExportaWordpress..Familias
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Familias', 'CDU_ExportaWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Familias ADD CDU_ExportaWordpress BIT NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Familias", "CDU_ExportaWordpress", "Exportar para WordPress", "Exporta WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_IDWordpress..SubFamilias
            sql = "";
            sql += "IF (dbo.STD_FieldExists('SubFamilias', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE SubFamilias ADD CDU_IDWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "SubFamilias", "CDU_IDWordpress", "Identificador da SubFamília em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_ExportaWordpress..SubFamilias
            sql = "";
            sql += "IF (dbo.STD_FieldExists('SubFamilias', 'CDU_ExportaWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE SubFamilias ADD CDU_ExportaWordpress BIT NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "SubFamilias", "CDU_ExportaWordpress", "Exportar para WordPress", "Exporta WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_IDWordpress..Marcas
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Marcas', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Marcas ADD CDU_IDWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Marcas", "CDU_IDWordpress", "Identificador da Marca em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_ExportaWordpress..Marcas
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Marcas', 'CDU_ExportaWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Marcas ADD CDU_ExportaWordpress BIT NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Marcas", "CDU_ExportaWordpress", "Exportar para WordPress", "Exporta WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_IDWordpress..Modelos
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Modelos', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Modelos ADD CDU_IDWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Modelos", "CDU_IDWordpress", "Identificador do Modelo em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_ExportaWordpress..Modelos
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Modelos', 'CDU_ExportaWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Modelos ADD CDU_ExportaWordpress BIT NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Modelos", "CDU_ExportaWordpress", "Exportar para WordPress", "Exporta WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_IDWordpress..tabiva
            sql = "";
            sql += "IF (dbo.STD_FieldExists('Iva', 'CDU_IDWordpress') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Iva ADD CDU_IDWordpress NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Iva", "CDU_IDWordpress", "Identificador da Taxa de Iva em WordPress", "ID WordPress", 0);
            ExecutaSql(Motor, sql);

            //CDU_IDWordpressClass..tabiva
            sql = "";
            // Iva gets a second identifier column for the class, so each Iva row can hold two
            // WordPress identifiers.
            sql += "IF (dbo.STD_FieldExists('Iva', 'CDU_IDWordpressClass') = 0) ";
            sql += "BEGIN ";
            sql += "	ALTER TABLE Iva ADD CDU_IDWordpressClass NVARCHAR(100) NULL ";
            sql += "END ";
            ExecutaSql(Motor, sql);
            sql = @"
IF (dbo.STD_FieldExists('{0}','{1}')=1) 
BEGIN 
 IF NOT EXISTS (Select Campo FROM StdCamposVar WITH (NOLOCK) where Tabela='{0}' and Campo='{1}' ) 
 BEGIN 
	    INSERT INTO [StdCamposVar](Tabela,Campo,Descricao,Query,Texto,Visivel,Ordem,ValorDefeito,ExportarTTE)
	    VALUES ('{0}','{1}','{2}','','{3}',1, (SELECT COALESCE(Max(Ordem), 0) + 1 FROM   StdCamposVar WHERE  Tabela = '{0}'),{4},0)
 END 
END 
";
            sql = string.Format(sql, "Iva", "CDU_IDWordpressClass", "Identificador da Classe da Taxa de Iva em WordPress", "ID Classe WordPress", 0);
            ExecutaSql(Motor, sql);
        }

        /// <summary>
        /// Deletes carriage returns, line feeds and tabs but keeps spaces, which turns the
        /// multi-line SQL into one line. Words split by a line break stay apart only through the
        /// spaces next to them. Any tab or newline inside a quoted SQL value is removed too.
        /// </summary>
        public string Transform(string data)
        {
            string ret = data;
            ret = ret.Replace("\r", "");
            ret = ret.Replace("\n", "");
            ret = ret.Replace("\t", "");
            return ret;
        }

        private void ExecutaSql(Interop.ErpBS900.ErpBS Motor, string sql)
        {
            object nulo;
            // Each statement passes through Transform and runs on the engine's BDAPL connection
            // through ADODB with adCmdUnspecified, so the provider works out the command type. The
            // affected-record count comes back in nulo and is ignored.
            Motor.DSO.BDAPL.Execute(Transform(sql), out nulo, (int)CommandTypeEnum.adCmdUnspecified);
        }
        #region IIntegrationService Members

        /// <summary>
        /// INICIA A INTEGRAÇÃO COM O WORDPRESS
        /// </summary>
        /// <param name="Motor"></param>
        /// <param name="Plataforma"></param>
        public void IntegrateERP(ref Interop.ErpBS900.ErpBS Motor, ref Interop.StdPlatBS900.StdBSInterfPub Plataforma, string TipoDocEncomenda, string SerieDocEncomenda, ref string Erros)
        {
            // The document type and series are written into the shared object before Common is
            // refreshed, so the form and Common see the same values; clsDadosWordPress must
            // already exist from Initialize or DefineFTP.
            clsDadosWordPress.TipoDoc = TipoDocEncomenda;
            clsDadosWordPress.SerieDoc = SerieDocEncomenda;
            Common.clsDadosWordpress = clsDadosWordPress;
            FrmImportWordpress frmImportWordpress = new FrmImportWordpress(ref Motor, ref Plataforma, clsDadosWordPress);
            frmImportWordpress.Activate();
            // Show opens the form modelessly, so the method returns without waiting for the form
            // to close.
            frmImportWordpress.Show();
        }
        public void DefineFTP(string FTPAddress, string FTPLogin, string FTPPassword, string FTPWebSite)
        {
            // The shared object is created only when none exists. Values set by a call made before
            // Initialize are lost when Initialize replaces the object. Initialize calls this
            // method after rebuilding, so the configured FTP values stay.
            if (clsDadosWordPress == null)
                clsDadosWordPress = new Drarotro.Wordpress.Integration.Globals.Wordpress();
            clsDadosWordPress.FTPAddress = FTPAddress;
            clsDadosWordPress.FTPLogin = FTPLogin;
            clsDadosWordPress.FTPPassword = FTPPassword;
            clsDadosWordPress.FTPWebSite = FTPWebSite;
            Common.clsDadosWordpress = clsDadosWordPress;
        }
        #endregion

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Values start at 1. method.ToString() supplies the HTTP verb for the request and the
        /// method name in the signature base string.
        /// </summary>
        public enum RequestMethod { HEAD = 1, GET, POST, PUT, PATCH, DELETE }

        /// <summary>
        /// Builds the URL from wordpress_url and the endpoint with the query returned by
        /// GetOAuthEndPoint, then sends the request. It returns the response body, decoded with the
        /// charset that Common.Charset takes from the Content-Type. T types only the request body;
        /// the result is always a string.
        /// </summary>
        public string SendHttpClientRequest<T>(string endpoint, RequestMethod method, T requestBody, Dictionary<string, string> parms = null)
        {
            string httpMessage = "";
            HttpWebRequest httpRequest = null;
            try
            {
                string url = wordpress_url + GetOAuthEndPoint(method.ToString(), endpoint, parms);

                httpRequest = (HttpWebRequest)WebRequest.Create(url);
                //AUTENTIFICAÇÃO MANUAL (esta validação é para o acesso aos sites https...que tem um certificado. Os sites sem certificado usam a parte http
                //senão dá erro 401-As credenciais de autenticação estão em falta, não são válidas ou o utilizador não tem as autorizações necessárias para executar o pedido
                if (wordpress_url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    httpRequest.Credentials = new NetworkCredential(wordpress_key, wordpress_secret);
                }

                httpRequest.Method = method.ToString();
                httpRequest.ContentType = "application/json";

                // A string body, empty or not, is never written, which is how the GET in
                // Initialize sends no body. Any other type is serialized with SerializeJSon,
                // wrapper included, as UTF-8.
                if (requestBody.GetType() != typeof(string))
                {
                    byte[] data = Encoding.UTF8.GetBytes(SerializeJSon<T>(requestBody));
                    using (Stream sendStream = httpRequest.GetRequestStream())
                        sendStream.Write(data, 0, data.Length);
                }

                // Disposing the response closes its stream after GetStreamContent has read it to
                // the end.
                using (WebResponse response = httpRequest.GetResponse())
                    return GetStreamContent(response.GetResponseStream(), Common.Charset(response.ContentType));
            }
            catch (WebException ex)
            {
                // When the server answered with an error, its body text becomes the message of a
                // new Exception, so the caller sees the server's reply. A failure with no
                // response, such as a refused connection, rethrows the WebException.
                if (httpRequest != null && httpRequest.HaveResponse)
                {
                    if (ex.Response != null)
                        throw new Exception(GetStreamContent(ex.Response.GetResponseStream(), Common.Charset(ex.Response.ContentType)));
                    else
                        throw ex;
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Returns the endpoint plus its query string, which the caller appends to wordpress_url.
        /// For https the endpoint is returned alone when parms is null; otherwise the parms are
        /// joined unescaped as key=value pairs. For http it builds an OAuth 1.0 style query from
        /// the consumer key, nonce, method, timestamp and any parms, signed over a base string of
        /// the verb, the escaped URL and the sorted parameters.
        /// </summary>
        private string GetOAuthEndPoint(string method, string endpoint, Dictionary<string, string> parms = null)
        {
            if (wordpress_url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                //using basic authentication for secure connections
                if (parms == null)
                    return endpoint;
                else
                {
                    string query_string = string.Empty;
                    foreach (var item in parms)
                        query_string += item.Key + "=" + item.Value + "&";
                    // For example, parms per_page=10 and page=2 give endpoint?per_page=10&page=2
                    // in dictionary order, with the trailing & trimmed.
                    return endpoint + "?" + query_string.TrimEnd('&');
                }
            }
            else
            {
                Dictionary<string, string> oauth_parms = new Dictionary<string, string>();

                oauth_parms.Add("oauth_consumer_key", wordpress_key);
                oauth_parms.Add("oauth_nonce", Common.GetSHA1(Common.GetUnixTime(true)));
                oauth_parms.Add("oauth_signature_method", "HMAC-SHA256");
                oauth_parms.Add("oauth_timestamp", Common.GetUnixTime(false));

                // Dictionary.Add throws ArgumentException if parms repeats one of the oauth_ keys
                // added above.
                if (parms != null)
                {
                    foreach (var item in parms)
                        oauth_parms.Add(item.Key, item.Value);
                }

                // Escapes the full URL and forces %2F and %3A into uppercase hex, the uppercase
                // percent-encoding that OAuth base strings use.
                string encoded_url = Uri.EscapeDataString(wordpress_url + endpoint).Replace("%2f", "%2F").Replace("%3a", "%3A");
                string encoded_query_string = string.Empty;

                // Sorting by key gives the parameter order the signature base string requires.
                // Pairs are joined with %3D and %26, the encoded forms of = and &, while values go
                // in as given. For a=1 and b=2 this yields a%3D1%26b%3D2%26.
                foreach (var item in oauth_parms.OrderBy(x => x.Key))
                    encoded_query_string += item.Key + "%3D" + item.Value + "%26";

                // Substring drops the last three characters, the trailing %26, so the example ends
                // as a%3D1%26b%3D2. The base string is VERB&encoded URL&parameters.
                string data = method.ToUpper() + "&" + encoded_url + "&" + encoded_query_string.Substring(0, encoded_query_string.Length - 3);

                // The unsigned base string is appended to Common.DebugInfo.
                Common.DebugInfo.Append(data);

                encoded_query_string += "oauth_signature%3D" + Common.GetSHA256(wordpress_secret, data);
                // The signature is Common.GetSHA256 over the base string, keyed with the secret
                // that Initialize suffixed with &. It joins the parameters only after the base
                // string is built, so it never signs itself.
                oauth_parms.Add("oauth_signature", Common.GetSHA256(wordpress_secret, data));

                string query_string = string.Empty;

                // The final query carries every oauth_parms entry, signature included, with each
                // value passed through Uri.EscapeDataString and the last & trimmed.
                foreach (var item in oauth_parms)
                    query_string += item.Key + "=" + Uri.EscapeDataString(item.Value) + "&";

                return endpoint + "?" + query_string.TrimEnd('&');
            }
        }

        /// <summary>
        /// Reads the stream in 512-byte chunks until Read returns 0 and decodes them with the named
        /// charset; Encoding.GetEncoding throws for a name it does not know.
        /// </summary>
        private string GetStreamContent(Stream s, string charset)
        {
            StringBuilder sb = new StringBuilder();
            byte[] buffer = new byte[512];
            int count = 0;
            // A character split between two reads is kept by the decoder until its last bytes come.
            Encoding encoding = Encoding.GetEncoding(charset);
            Decoder decoder = encoding.GetDecoder();
            // The char buffer is sized by GetMaxCharCount for one full chunk, so a single GetChars
            // call never overflows it.
            char[] chars = new char[encoding.GetMaxCharCount(buffer.Length)];

            count = s.Read(buffer, 0, buffer.Length);
            while (count > 0)
            {
                sb.Append(chars, 0, decoder.GetChars(buffer, 0, count, chars, 0));
                count = s.Read(buffer, 0, buffer.Length);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Serializes with DataContractJsonSerializer and wraps the result in an object keyed by
        /// the lowercased type name. For T = Product the output is {"product":{...}}. For Product[]
        /// the name product[] becomes products, giving {"products":[...]}. A generic type keeps its
        /// arity suffix, so List&lt;Product&gt; gives list`1 as the key.
        /// </summary>
        public static string SerializeJSon<T>(T t)
        {
            DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings();
            // Dates use one fixed pattern, and dictionaries become plain JSON objects rather than
            // key/value arrays, the same settings DeserializeJSon uses.
            settings.DateTimeFormat = new DateTimeFormat("yyyy-MM-ddTHH:mm:ssZ");
            settings.UseSimpleDictionaryFormat = true;

            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), settings);
            serializer.WriteObject(stream, t);

            byte[] json = stream.ToArray();

            string j = Encoding.UTF8.GetString(json, 0, json.Length);

            if (typeof(T).IsArray)
                j = "{\"" + typeof(T).Name.ToLower().Replace("[]", "s") + "\":" + j + "}";
            else
                j = "{\"" + typeof(T).Name.ToLower() + "\":" + j + "}";

            stream.Dispose();
            return j;
        }

        /// <summary>
        /// Reads jsonString as UTF-8 into T with the same settings as SerializeJSon but strips no
        /// wrapper, so T must describe the JSON as a whole, outer object included.
        /// </summary>
        public static T DeserializeJSon<T>(string jsonString)
        {
            DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings();
            settings.DateTimeFormat = new DateTimeFormat("yyyy-MM-ddTHH:mm:ssZ");
            settings.UseSimpleDictionaryFormat = true;

            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), settings);
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));

            T r = (T)serializer.ReadObject(stream);
            stream.Dispose();
            return r;
        }

        public void InitializeIntranet(string URL, string BDLojas, Interop.ErpBS900.ErpBS Motor, Interop.StdPlatBS900.StdBSInterfPub Plataforma)
        {
            // Opens the intranet form modelessly with the given URL, store database name, engine
            // and platform; the shared WordPress settings are not touched.
            FrmIntegrateIntranet frmIntegrateIntranet = new FrmIntegrateIntranet(ref URL, ref BDLojas, ref Motor, ref Plataforma);
            frmIntegrateIntranet.Activate();
            frmIntegrateIntranet.Show();
        }
        public void IntegrateIntranet(ref Interop.ErpBS900.ErpBS Motor, ref Interop.StdPlatBS900.StdBSInterfPub Plataforma, ref string Erros)
        {
        }

        public void InitializeIntranetNovo(string URL, string BDLojas, Interop.StdBE900.StdBEParamsMotorBS StdBE, Interop.StdPlatBS900.StdBSInterfPub Plataforma)
        {

            // Takes the engine from the parameters object's ErpBSO, and the cast throws
            // InvalidCastException when that object is not an ErpBS. After that it opens the same
            // form as InitializeIntranet.
            Interop.ErpBS900.ErpBS Motor = (Interop.ErpBS900.ErpBS)StdBE.ErpBSO;
            FrmIntegrateIntranet frmIntegrateIntranet = new FrmIntegrateIntranet(ref URL, ref BDLojas, ref Motor, ref Plataforma);
            frmIntegrateIntranet.Activate();
            frmIntegrateIntranet.Show();
        }

        #endregion
    }
}
