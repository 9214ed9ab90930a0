/*
 * Drives a one-way sync from the ERP database to a WooCommerce shop's REST API from a Windows
 * form, and pulls shop orders back into the ERP as sales documents. The Integrar button runs the
 * chosen steps in a fixed order: families and subfamilies, brands, articles with their VAT
 * classes, documents and images, then customers, then orders. That order lets each step find the
 * remote IDs that earlier steps wrote into CDU_IDWordpress columns. Each Integrate* method builds
 * a payload, sends it through SendHttpClientRequest, unwraps and deserializes the reply, and calls
 * ActualizaSyncWordpress to store the returned ID. Outside demo mode, TDU_SyncWordpress keeps
 * per-record row versions so that later runs send only changed articles and customers. Progress
 * and errors go to the log box through DaLog, and CarregaLista refreshes the grids of records
 * already integrated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Interop.GcpBE900;
using ADODB;
using System.Net;
using System.Text;
using System.Linq;
using Interop.StdPlatBS900;
using Interop.StdBE900;
using Interop.CrmBE900;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Reflection;
using Interop.ErpBS900;
using System.IO;
using System.Dynamic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using JoeBlogs;
using System.Drawing;


namespace Drarotro.Wordpress.Integration
{
    public partial class FrmImportWordpress : Form

    {
        #region Campos Privados
        /// <summary>
        /// ERP engine handle passed in by the caller. Queries (Consulta), direct SQL through
        /// DSO.BDAPL, business-object edits and sales-document calls all go through it, so it must
        /// be set before Inicializa runs.
        /// </summary>
        private ErpBS Motor;
        /// <summary>
        /// Platform handle; in this form it is used only by UploadFiletoFTP to resolve where an
        /// attachment file lives.
        /// </summary>
        private StdBSInterfPub Plataforma;
        /// <summary>
        /// Connection and behaviour settings read throughout: site URL and API path, key and
        /// secret, admin and FTP credentials, price table names, document type and series, and the
        /// demo, stock, VAT and language switches.
        /// </summary>
        private Globals.Wordpress clsDadosWordpress;
        #endregion

        #region Enumerados

        /// <summary>
        /// The member names matter here, not their numbers: method.ToString() becomes both the HTTP
        /// verb of the request and the first part of the OAuth signature base string.
        /// </summary>
        public enum RequestMethod { HEAD = 1, GET, POST, PUT, PATCH, DELETE };
        #endregion
        /// <summary>
        /// Stores the engine, platform and settings before calling Inicializa. Inicializa already
        /// queries the database through Motor and reads the price table names from the settings to
        /// fill the first grid, so these assignments must come first.
        /// </summary>
        public FrmImportWordpress(ref ErpBS MotorERP, ref StdBSInterfPub PlataformaERP, Globals.Wordpress DadosWordPress)
        {
            InitializeComponent();
            this.clsDadosWordpress = DadosWordPress;
            this.Motor = MotorERP;
            this.Plataforma = PlataformaERP;
            Inicializa();
        }

        /// <summary>
        /// Fills the Artigos grid, which is the tab selected by default, and writes the assembly
        /// version into LblVersao. BtnLimparSync calls it again after a reset so the emptied state
        /// shows.
        /// </summary>
        private void Inicializa()
        {
            // Default Tab
            CarregaLista("Artigos");

            // Versão
            System.Version versão;
            versão = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            LblVersao.Text = string.Format(" - Ver.: {0} -  ", versão.Major + "." + versão.Minor + "." + versão.Build);
        }

        private void DaLog (string Texto)
        {
            // The new entry, stamped with the short local time, is placed before the existing
            // text, so the log reads from newest at the top to oldest at the bottom.
            TxtLog.Text = DateTime.Now.ToShortTimeString() + " - " + Texto + Environment.NewLine + TxtLog.Text;
        }

    /// <summary>
    /// Removes carriage returns, line feeds and tabs without putting anything in their place. SQL
    /// passed through here must therefore keep its own spaces between tokens, as the tab-prefixed
    /// parts in ActualizaSyncWordpress do with a trailing space on each part.
    /// </summary>
    public string Transform(string data)
    {
            string xData = data;

            xData = xData.Replace("\r", "");
            xData = xData.Replace("\n", "");
            xData = xData.Replace("\t", "");

            return xData;
        }

        /// <summary>
        /// Runs a statement that returns no rows directly on the engine's company database
        /// connection, after Transform. The affected-records count lands in o and is ignored, and
        /// any failure propagates to the caller.
        /// </summary>
        private void ExecutaSql(String sql)
        {
            Object o;
            Motor.DSO.BDAPL.Execute(Transform(sql), out o, (int)CommandTypeEnum.adCmdUnspecified);
   

        }

        /// <summary>
        /// Doubles single quotes so that a value can sit inside '...' in the SQL built here; O'Neil
        /// becomes O''Neil. Null passes through unchanged.
        /// </summary>
        private static string EscapaSql(string Valor)
        {
            return Valor == null ? Valor : Valor.Replace("'", "''");
        }

        /// <summary>
        /// Records in the ERP the shop-side identity of one synced record. Tipo picks the table and
        /// what the other arguments mean, and the arguments are reused by position. For
        /// AnexosImagensUpdate, Codigo carries the image URL, Password the article code, Codigo2
        /// the title and AltText the original file name. A Tipo that matches no case writes
        /// nothing.
        /// </summary>
        private void ActualizaSyncWordpress(String Tipo,String Codigo,string IDWordPress,
                                            string Password="", string Codigo2="", string AltText="")
        {
            string strSql = "";

            // Every value is escaped before formatting because each one is placed inside quotes in
            // the SQL text; Tipo is only compared in the switch and never inserted into SQL.
            Codigo = EscapaSql(Codigo);
            IDWordPress = EscapaSql(IDWordPress);
            Password = EscapaSql(Password);
            Codigo2 = EscapaSql(Codigo2);
            AltText = EscapaSql(AltText);

            switch (Tipo)
            {
                case "Anexos":                    
                    strSql = "";
                    strSql += "Update Anexos Set CDU_LinkWordpress='{0}' Where ID='{1}'";
                    strSql = string.Format(strSql, IDWordPress, Codigo);
                    ExecutaSql(strSql);
                    break;

                case "IVAClasse":
                    strSql = "";
                    strSql += "Update IVA Set CDU_IDWordpressClass='{0}' Where IVA='{1}'";
                    strSql = string.Format(strSql, IDWordPress, Codigo);
                    ExecutaSql(strSql);
                    break;

                case "IVA":
                    strSql = "";
                    strSql += "Update IVA Set CDU_IDWORDPRESS='{0}' Where IVA='{1}'";
                    strSql = string.Format(strSql, IDWordPress, Codigo);
                    ExecutaSql(strSql);
                    break;

                case "AnexosDocumentosUpdate":
                    strSql = "";
                    // The attachment row is matched by article code and description;
                    // DocumentosProduto copied that description into the download name, so the
                    // link the shop returns finds its own row.
                    strSql += "Update Anexos Set CDU_LinkWordpress='{0}' where Chave='{1}' AND Descricao='{2}' ";                    
                    strSql = string.Format(strSql, IDWordPress, Codigo, Codigo2);
                    ExecutaSql(strSql);
                    break;

                case "AnexosImagensUpdate":
                    strSql = "";
                    // The image row is found by article, description and original file name, which
                    // are the values ImagensProduto put into title and alt. The returned ID and
                    // URL therefore go back to the attachment they came from.
                    strSql += "Update Anexos Set CDU_IDWordpress='{0}' , CDU_LinkWordpress='{1}' where Chave='{2}' AND Descricao='{3}' AND FicheiroOrig='{4}' ";
                    strSql = string.Format(strSql, IDWordPress, Codigo, Password, Codigo2, AltText);
                    ExecutaSql(strSql);
                    break;


                // Three steps run in this order: store the product ID, make sure a
                // TDU_SyncWordpress row exists, then copy the article's current version into that
                // row. The version is read after the ID update, so whatever that update does to
                // VersaoUltAct is already captured. The article is then not selected again by
                // IntegraArtigos unless it changes later.
                case "Artigo":
                    strSql = "";
                    strSql += "Update Artigo Set CDU_IDWordPress='{0}' Where Artigo='{1}'";
                    strSql = string.Format(strSql, IDWordPress, Codigo);
                    ExecutaSql(strSql);

                    strSql = "";
                    // The LEFT JOIN with "TDU.CDU_Tabela is null" inserts only when no row exists
                    // yet for this article. Repeated calls therefore leave a single row, and the
                    // update that follows always has a row to write.
                    strSql += "\tINSERT INTO [dbo].[TDU_SyncWordpress](CDU_Tabela, CDU_Codigo, CDU_VersaoUltAct) ";
                    strSql += "\tSelect Distinct 'Artigo', Artigo, NULL ";
                    strSql += "\tFrom Artigo WITH (NOLOCK) ";
                    strSql += "\tLEFT JOIN [dbo].[TDU_SyncWordpress] TDU WITH (NOLOCK) on Artigo.Artigo=Tdu.CDU_Codigo AND TDU.CDU_Tabela='Artigo' ";
                    strSql += "\tWHERE Artigo.Artigo='{0}' AND TDU.CDU_Tabela is null ";
                    strSql = string.Format(strSql, Codigo);
                    ExecutaSql(strSql);

                    strSql = "";
                    // Style 1 of CONVERT renders the 8 bytes as 0x-prefixed hex text 18 characters
                    // long, which the sync queries compare as text. Because the width is fixed,
                    // text order follows numeric order: '0x00000000000007D5' sorts after
                    // '0x00000000000007D1'.
                    strSql += "Update TDU_SyncWordpress Set CDU_VersaoUltAct=CONVERT(NVARCHAR(MAX), CONVERT(BINARY(8), Artigo.VersaoUltAct), 1)  ";
                    strSql += "From TDU_SyncWordpress INNER JOIN Artigo ON Artigo.Artigo=TDU_SyncWordpress.CDU_Codigo AND TDU_SyncWordpress.CDU_Tabela='Artigo' ";
                    strSql += "AND Artigo.Artigo='{0}' ";
                    strSql = string.Format(strSql, Codigo);
                    ExecutaSql(strSql);
                    break;

                case "Clientes":
                    // The password is written only when one is passed, which happens when
                    // IntegrateCustomer creates a customer. Updates pass none, so the stored
                    // password is kept.
                    if (Password.Trim().Length == 0)
                    {
                        strSql = "";
                        strSql += "Update Clientes Set CDU_IDWordPress='{0}' Where Cliente='{1}'";
                        strSql = string.Format(strSql, IDWordPress, Codigo);
                    }
                    else
                    {
                        strSql = "";
                        strSql += "Update Clientes Set CDU_IDWordPress='{0}', CDU_PasswordWordPress='{1}' Where Cliente='{2}'";
                        strSql = string.Format(strSql, IDWordPress, Password, Codigo);
                        
                    }
                    ExecutaSql(strSql);

                    // Same insert-if-missing then refresh-version sequence as for articles, keyed
                    // by 'Clientes', which is the key the change query in IntegraClientes joins
                    // on.
                    strSql = "";
                    strSql += "\tINSERT INTO [dbo].[TDU_SyncWordpress](CDU_Tabela, CDU_Codigo, CDU_VersaoUltAct) ";
                    strSql += "\tSelect Distinct 'Clientes', Cliente, NULL ";
                    strSql += "\tFrom Clientes WITH (NOLOCK) ";
                    strSql += "\tLEFT JOIN [dbo].[TDU_SyncWordpress] TDU WITH (NOLOCK) on Clientes.Cliente=Tdu.CDU_Codigo AND TDU.CDU_Tabela='Clientes' ";
                    strSql += "\tWHERE Clientes.Cliente='{0}' AND TDU.CDU_Tabela is null ";
                    strSql = string.Format(strSql, Codigo);
                    ExecutaSql(strSql);

                    strSql = "";
                    strSql += "Update TDU_SyncWordpress Set CDU_VersaoUltAct=CONVERT(NVARCHAR(MAX), CONVERT(BINARY(8), Clientes.VersaoUltAct), 1)  ";
                    strSql += "From TDU_SyncWordpress INNER JOIN Clientes ON Clientes.Cliente=TDU_SyncWordpress.CDU_Codigo AND TDU_SyncWordpress.CDU_Tabela='Clientes' ";
                    strSql += "AND Clientes.Cliente='{0}' ";
                    strSql = string.Format(strSql, Codigo);
                    ExecutaSql(strSql);

                    break;

                case "EntidadesExternas":
                    strSql = "";
                    strSql += "Update EntidadesExternas Set CDU_IDWordPress='{0}' Where Entidade='{1}'";
                    strSql = string.Format(strSql, IDWordPress, Codigo);
                    ExecutaSql(strSql);

                    strSql = "";
                    strSql += "\tINSERT INTO [dbo].[TDU_SyncWordpress](CDU_Tabela, CDU_Codigo, CDU_VersaoUltAct) ";
                    strSql += "\tSelect Distinct 'EntidadesExternas', Entidade, NULL ";
                    strSql += "\tFrom EntidadesExternas WITH (NOLOCK) ";
                    strSql += "\tLEFT JOIN [dbo].[TDU_SyncWordpress] TDU WITH (NOLOCK) on EntidadesExternas.Entidade=Tdu.CDU_Codigo AND TDU.CDU_Tabela='EntidadesExternas' ";
                    strSql += "\tWHERE EntidadesExternas.Entidade='{0}' AND TDU.CDU_Tabela is null ";
                    strSql = string.Format(strSql, Codigo);
                    ExecutaSql(strSql);

                    strSql = "";
                    strSql += "Update TDU_SyncWordpress Set CDU_VersaoUltAct=CONVERT(NVARCHAR(MAX), CONVERT(BINARY(8), EntidadesExternas.VersaoUltAct), 1)  ";
                    strSql += "From TDU_SyncWordpress INNER JOIN EntidadesExternas ON EntidadesExternas.Entidade=TDU_SyncWordpress.CDU_Codigo AND TDU_SyncWordpress.CDU_Tabela='EntidadesExternas' ";
                    strSql += "AND EntidadesExternas.Entidade='{0}' ";
                    strSql = string.Format(strSql, Codigo);
                    ExecutaSql(strSql);
                    break;

                case "Familias":
                    strSql = "";
                    strSql += "Update Familias Set CDU_IDWordPress='{0}' Where Familia='{1}'";
                    strSql = string.Format(strSql, IDWordPress, Codigo);
                    ExecutaSql(strSql);
                    break;

                case "SubFamilias":
                    strSql = "";
                    // The second key, passed in Codigo2, is the family code; the row is matched on
                    // both the subfamily and the family.
                    strSql += "Update SubFamilias Set CDU_IDWordPress='{0}' Where SubFamilia='{1}' AND Familia='{2}'";
                    strSql = string.Format(strSql, IDWordPress, Codigo, Codigo2);
                    ExecutaSql(strSql);
                    break;

                case "Marcas":
                    strSql = "";
                    strSql += "Update Marcas Set CDU_IDWordPress='{0}' Where Marca='{1}'";
                    strSql = string.Format(strSql, IDWordPress, Codigo);
                    ExecutaSql(strSql);
                    break;

                case "CabecDoc":
                    strSql = "";
                    // Keyed by the document ID. IntegraEncomendas later looks up this column to
                    // skip orders that already have a document.
                    strSql += "Update CabecDoc Set CDU_IDWordPress='{0}' Where ID='{1}'";
                    strSql = string.Format(strSql, IDWordPress, Codigo);
                    ExecutaSql(strSql);
                    break;

            }

        }

        /// <summary>
        /// Pulls the readable message out of an exception text that carries a shop error reply, and
        /// returns the whole input if any step fails. The first two cuts each drop everything up to
        /// the first ':' and also the last character. The text between the next '[' and the
        /// following ']' is then deserialized. For "System.Exception:
        /// {"errors":[{"code":"c","message":"m"}]}" followed by a stack trace, the cuts leave
        /// {"code":"c","message":"m"} and the result is "m".
        /// </summary>
        private string TrataErro(string MensagemErro)
        {
            var erro = "";

            // pegar no último objeto da mensagem de erro.
            string erroOriginal = MensagemErro;

            try
            {
                erroOriginal = erroOriginal.Substring(erroOriginal.IndexOf(':') + 1, erroOriginal.Length - erroOriginal.IndexOf(':') - 2);
                erroOriginal = erroOriginal.Substring(erroOriginal.IndexOf(':') + 1, erroOriginal.Length - erroOriginal.IndexOf(':') - 2);

                erroOriginal = erroOriginal.Substring(erroOriginal.IndexOf('[') + 1);
                erroOriginal = erroOriginal.Substring(0, erroOriginal.IndexOf(']'));

                Wordpress.ErrorMessage errorMesg = DeserializeJSon<Wordpress.ErrorMessage>(erroOriginal);
                erro = errorMesg.message;
            }
            catch (Exception)
            {              
                // Any failure in cutting or parsing, such as no ']' after the '[' or text that is
                // not JSON, returns the input unchanged, so callers always get something to log.
                erro = MensagemErro;
            }
         
            return erro;
        }

        
        /// <summary>
        /// Builds an 8-character password from the 36 uppercase letters and digits. One
        /// cryptographic random byte is drawn per character and reduced modulo 36 to pick from the
        /// alphabet. A byte of 200 gives 200 % 36 = 20, the letter U; a byte of 30 gives index 30,
        /// the digit 4.
        /// </summary>
        private static string GeneratePassword()
        {
            string AvailableCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

            StringBuilder PasswordBuilder = new StringBuilder();
            using (RNGCryptoServiceProvider Randomizer = new RNGCryptoServiceProvider())
            {
                byte[] RandomBytes = new byte[1];
                for (int i = 1; i <= 8; i++)
                {
                    Randomizer.GetBytes(RandomBytes);
                    int RandomCharacterPosition = RandomBytes[0] % AvailableCharacters.Length;
                    PasswordBuilder.Append(AvailableCharacters.Substring(RandomCharacterPosition, 1));
                }
            }
            return PasswordBuilder.ToString();
        }
        #region Eventos
        /// <summary>
        /// Reloads the grid of the tab that becomes active, so each tab shows current database data
        /// rather than what it held when last visited. The cases match the TabPage names set in the
        /// designer.
        /// </summary>
        private void Tabulador_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (Tabulador.SelectedTab.Name)
            {
                case "tabArtigos":
                    CarregaLista("Artigos");
                    break;
                case "tabFamilias":
                    CarregaLista("Familias");
                    break;
                case "tabSubFamilias":
                    CarregaLista("SubFamilias");
                    break;
                case "tabMarcas":
                    CarregaLista("Marcas");
                    break;
                case "tabClientes":
                    CarregaLista("Clientes");
                    break;
                case "tabEncomendas":
                    CarregaLista("Encomendas");
                    break;
            }
        }
        #endregion
        #region Funções
        /// <summary>
        /// Fills one grid with the records that already have a shop ID, that is, whose
        /// CDU_IDWordpress is neither NULL nor '0'. Tipo must be one of the six names the tab
        /// handler passes; any other value leaves every grid untouched.
        /// </summary>
        private void CarregaLista(String Tipo)
        {
            string strSql = "";
            

            switch (Tipo)
            {
                case "Artigos":
                    strSql += " select Artigo.Artigo, Artigo.Descricao ";
                    strSql += " , Familias.Descricao as Familia, SubFamilias.Descricao as SubFamilia, Marcas.Descricao as Marca ";
                    // The price columns are the ArtigoMoeda columns named in the settings, spliced
                    // into the SQL as column names. When a table is not configured, an empty
                    // string fills the column so the grid still gets seven values per row.
                    if (clsDadosWordpress.TabelaPVP.Length > 0)
                    {
                        strSql += " , ArtigoMoeda." + clsDadosWordpress.TabelaPVP + " as PVP" ;
                    }
                    else
                    {
                        strSql += " , '' as PVP";
                    }

                    if (clsDadosWordpress.TabelaPVPPromo.Length > 0)
                    {
                        strSql += " , ArtigoMoeda." + clsDadosWordpress.TabelaPVPPromo +" as PVPromo" ;
                    }
                    else
                    {
                        strSql += " , '' as PVPRomo";
                    }



                    strSql += " from Artigo WITH (NOLOCK)";
                    strSql += " LEFT JOIN Marcas WITH (NOLOCK) ON Artigo.Marca=Marcas.Marca";
                    strSql += " LEFT JOIN Familias WITH (NOLOCK) ON Artigo.Familia=Familias.Familia";
                    strSql += " LEFT JOIN SubFamilias WITH (NOLOCK) ON Artigo.Familia=SubFamilias.Familia AND Artigo.SubFamilia=SubFamilias.SubFamilia";
                    // ArtigoMoeda is joined on the article alone, so an article with several
                    // ArtigoMoeda rows appears once for each of them.
                    strSql += " LEFT JOIN ArtigoMoeda WITH (NOLOCK) ON ArtigoMoeda.Artigo=Artigo.Artigo ";

                    strSql += " Where isnull(Artigo.CDU_IDWordpress,'0')<>'0'";
                    strSql += " order by Artigo";
                    StdBELista objListaArtigos = Motor.Consulta(strSql);
                    LstArtigos.Rows.Clear();
                    
                    // This cursor pattern is used throughout: NoInicio rewinds, NoFim tests for
                    // the end, Valor(i) reads a column by position and Seguinte advances. Columns
                    // are read by index, so the SELECT order must match the grid's column order.
                    objListaArtigos.NoInicio();

                    
                    while (!objListaArtigos.NoFim())
                    {
                        LstArtigos.Rows.Add(new object[] { (objListaArtigos.Valor(0)).ToString(),
                                                       (objListaArtigos.Valor(1)).ToString(),
                                                       (objListaArtigos.Valor(2)).ToString(),
                                                       (objListaArtigos.Valor(3)).ToString(),
                                                        (objListaArtigos.Valor(4)).ToString(),
                                                        (objListaArtigos.Valor(5)).ToString(),
                                                        (objListaArtigos.Valor(6)).ToString() });
                        


                        objListaArtigos.Seguinte();
                    }

                    // Column headers 5 and 6 are renamed to the configured table names, such as
                    // PVP1, so the user sees which price list each column shows.
                    if (clsDadosWordpress.TabelaPVP.Length>0)
                    {
                        LstArtigos.Columns[5].HeaderText = clsDadosWordpress.TabelaPVP;
                    }

                    if (clsDadosWordpress.TabelaPVPPromo.Length > 0)
                    {
                        LstArtigos.Columns[6].HeaderText = clsDadosWordpress.TabelaPVPPromo;
                    }

                    break;

                case "Familias":
                    strSql += " select Familia, Descricao ";
                    strSql += " from Familias WITH (NOLOCK)";
                    strSql += " Where isnull(CDU_IDWordpress,'0')<>'0'";
                    strSql += " order by Familia";
                    StdBELista objListaFamilias = Motor.Consulta(strSql);
                    LstFamilias.Rows.Clear();
                    objListaFamilias.NoInicio();

                    
                    while (!objListaFamilias.NoFim())
                    {
                        LstFamilias.Rows.Add(new object[] { (objListaFamilias.Valor(0)).ToString(),
                                           (objListaFamilias.Valor(1)).ToString()});
                        objListaFamilias.Seguinte();
                    }
                    break;

                case "SubFamilias":
                    strSql += " select Familias.Descricao as Familia, SubFamilias.SubFamilia, SubFamilias.Descricao ";
                    strSql += " from SubFamilias WITH (NOLOCK)";
                    strSql += " INNER JOIN Familias WITH (NOLOCK) ON SubFamilias.Familia=Familias.Familia";
                    strSql += " Where isnull(SubFamilias.CDU_IDWordpress,'0')<>'0'";
                    strSql += " order by Familia";
                    StdBELista objListaSubFamilias = Motor.Consulta(strSql);
                    LstSubFamilias.Rows.Clear();
                    objListaSubFamilias.NoInicio();

                   
                    while (!objListaSubFamilias.NoFim())
                    {
                        LstSubFamilias.Rows.Add(new object[] { (objListaSubFamilias.Valor(0)).ToString(),
                                           (objListaSubFamilias.Valor(1)).ToString(),
                                           (objListaSubFamilias.Valor(2)).ToString()});
                        objListaSubFamilias.Seguinte();
                    }
                    break;

                case "Marcas":
                    strSql += " select Marca, Descricao ";
                    strSql += " from Marcas WITH (NOLOCK)";
                    strSql += " Where isnull(CDU_IDWordpress,'0')<>'0'";
                    strSql += " order by Marca";
                    StdBELista objListaMarcas = Motor.Consulta(strSql);
                    LstMarcas.Rows.Clear();
                    objListaMarcas.NoInicio();

                
                    while (!objListaMarcas.NoFim())
                    {
                        LstMarcas.Rows.Add(new object[] { (objListaMarcas.Valor(0)).ToString(),
                                           (objListaMarcas.Valor(1)).ToString()});
                        objListaMarcas.Seguinte();
                    }
                    break;

                case "Clientes":
                    // The address column joins the billing address fields with spaces. NULLs
                    // become empty strings so that one missing part does not blank the whole
                    // address.
                    strSql += " select Cliente, Nome, isnull(Fac_Mor,'') + ' ' + isnull(Fac_Mor1,'') + ' '  + isnull(Fac_Mor2,'') + ' '  + isnull(Fac_Local,'') + ' '  + isnull(Fac_Cp,'') + ' '  + isnull(Fac_Cploc,'') ";
                    strSql += " from clientes WITH (NOLOCK)";
                    strSql += " WHERE isnull(Clientes.CDU_IDWordpress,'0')<>'0'";
                    strSql += " order by Cliente";

                    StdBELista objListaClientes = Motor.Consulta(strSql);
                    LstClientes.Rows.Clear();
                    objListaClientes.NoInicio();

                 
                    while (!objListaClientes.NoFim())
                    {
                        LstClientes.Rows.Add(new object[] { (objListaClientes.Valor(0)).ToString(),
                                           (objListaClientes.Valor(1)).ToString(),
                                           (objListaClientes.Valor(2)).ToString()});
                        objListaClientes.Seguinte();
                    }
                    break;

                case "Encomendas":
                    // Style 121 cut to 10 characters leaves a yyyy-mm-dd date. The name comes from
                    // Clientes when the entity matches a customer record, otherwise from the name
                    // stored on the document.
                    strSql += " select Documento, Convert(nvarchar(10),Data,121) as Data, ISnull(Clientes.Nome,CabecDoc.Nome) as Nome ";
                    strSql += " from CabecDoc WITH (NOLOCK)";
                    strSql += " LEFT JOIN Clientes WITH (NOLOCK) on CabecDoc.Entidade=Clientes.Cliente ";
                    strSql += " WHERE isnull(CabecDoc.CDU_IDWordpress,'0')<>'0'";
                    strSql += " order by Data Desc";

                    StdBELista objListaEncomendas = Motor.Consulta(strSql);
                    LstEncomendas.Rows.Clear();
                    objListaEncomendas.NoInicio();

                 
                    while (!objListaEncomendas.NoFim())
                    {
                        LstEncomendas.Rows.Add(new object[] { (objListaEncomendas.Valor(0)).ToString(),
                                           (objListaEncomendas.Valor(1)).ToString(),
                                           (objListaEncomendas.Valor(2)).ToString()});
                        objListaEncomendas.Seguinte();
                    }
                    break;



            }
        }

        /// <summary>
        /// Runs the selected steps in dependency order. Families and brands go first so articles
        /// find their category and tag IDs. Orders go last so CriaEncomenda can map an order's
        /// customer ID to a customer synced just before.
        /// </summary>
        private void BtnIntegrar_Click(object sender, EventArgs e)
        {
            if (ChkFamilias.Checked == true)
                IntegraFamilias();

            if (ChkMarcas.Checked == true)
                IntegraMarcas();


            if (ChkArtigos.Checked == true)
            {
                IntegraArtigos();
                try
                {
                    // Counts articles that still have a shop ID but are no longer flagged for
                    // export. A count above zero offers to delete those products from the shop.
                    var qtdEliminar = int.Parse(this.DaValorAtributo("select Count(*) as Qtd From Artigo WITH (NOLOCK) Where isnull(Artigo.CDU_ExportaWordpress,0)=0 AND isnull(Artigo.CDU_IDWORDPRESS,'0')<>'0'"));

                    if (qtdEliminar>0)
                    {
                        DialogResult RespostaLimpeza = MessageBox.Show("Deseja Eliminar, do site, os artigos cuja integração foi removida?", "Eliminar Conteúdos do Site", MessageBoxButtons.YesNo);
                        if (RespostaLimpeza == DialogResult.Yes)
                        {
                            EliminaArtigosIntegrados();
                        }
                    }

                }
                catch (Exception)
                {
                    // Catches both a failed count query and any exception that
                    // EliminaArtigosIntegrados rethrows. A deletion failure therefore ends the
                    // deletion loop, while the customer and order steps below still run.
                    DaLog("Ocorreu um erro a obter lista de artigos a remover do site");
                }

               
            }
                

            if (ChkClientes.Checked == true)
                IntegraClientes();


            if (ChkEncomendas.Checked == true)
                IntegraEncomendas();
        }

        /// <summary>
        /// After confirmation, sets the export flag on every article in the database with no
        /// filter; the next Integrar run then sends them all.
        /// </summary>
        private void BtnAtivarArtigos_Click(object sender, EventArgs e)
        {
            DialogResult Resposta = MessageBox.Show("Confirma que deseja Ativar todos os artigos?", "Ativar Artigos", MessageBoxButtons.YesNo);
            if (Resposta == DialogResult.Yes)
            {
                string strSql = "";
                strSql += "Update Artigo Set CDU_ExportaWordpress='1'";
                strSql = string.Format(strSql);
                ExecutaSql(strSql);

                DaLog("Todos os Artgos Ativados");

            }
        }

        /// <summary>
        /// Flags every family and every subfamily for export, in two separate statements, so
        /// IntegraFamilias picks them all up on the next run.
        /// </summary>
        private void BtnAtivarFamilias_Click(object sender, EventArgs e)
        {
            DialogResult Resposta = MessageBox.Show("Confirma que deseja Ativar todas as Famílias e Sub/Famílias?", "Ativar Famílias", MessageBoxButtons.YesNo);
            if (Resposta == DialogResult.Yes)
            {
                string strSql = "";
                strSql = "Update Familias Set CDU_ExportaWordpress='1'";
                strSql = string.Format(strSql);
                ExecutaSql(strSql);

                DaLog("Todas as Familias Ativadas");

                strSql = "Update SubFamilias Set CDU_ExportaWordpress='1'";
                strSql = string.Format(strSql);
                ExecutaSql(strSql);

                DaLog("Todas as Subfamilias Ativadas");

            }
        }

        /// <summary>
        /// Flags every brand for export, so IntegraMarcas sends each one that has no shop ID yet.
        /// </summary>
        private void BtnAtivarMarcas_Click(object sender, EventArgs e)
        {
            DialogResult Resposta = MessageBox.Show("Confirma que deseja Ativar todas as Marcas?", "Ativar Marcas", MessageBoxButtons.YesNo);
            if (Resposta == DialogResult.Yes)
            {
                string strSql = "";
                strSql = "Update Marcas Set CDU_ExportaWordpress='1'";
                strSql = string.Format(strSql);
                ExecutaSql(strSql);

                DaLog("Todas as Marcas Ativadas");

            }
        }

        /// <summary>
        /// Ticking or unticking articles copies the same state to families and brands, since
        /// articles depend on them; either box can still be changed on its own afterwards.
        /// </summary>
        private void ChkArtigos_CheckedChanged(object sender, EventArgs e)
        {
            ChkFamilias.Checked = ChkArtigos.Checked;
            ChkMarcas.Checked = ChkArtigos.Checked;
        }

        /// <summary>
        /// Resets the sync state in the database. Every shop ID column goes back to '0', export
        /// flags are cleared, stored links and customer passwords are nulled, and TDU_SyncWordpress
        /// is emptied, so the next run treats every record as new. Only after that does it offer to
        /// delete the shop's data: taxes first, then products, categories and tags.
        /// </summary>
        private void BtnLimparSync_Click(object sender, EventArgs e)
        {
            DialogResult Resposta = MessageBox.Show("Confirma que deseja Limpar toda a informação referente ás sincronizações?", "Limpar Integrações", MessageBoxButtons.YesNo);
            if (Resposta == DialogResult.Yes)
            {
                string strSql = "";
                strSql += " Update Anexos Set CDU_IDWordpress='0', CDU_LinkWordpress=NULL";
                
                ExecutaSql(strSql);

                strSql = "";
                strSql += " Update Artigo Set CDU_ExportaWordpress='0', CDU_IDWordpress='0'";

                ExecutaSql(strSql);

                strSql = "";
                strSql += " Update CabecDoc Set CDU_IDWordpress='0'";

                ExecutaSql(strSql);

                strSql = "";
                strSql += " Update Clientes Set CDU_ExportaWordpress='0', CDU_IDWordpress='0', CDU_PasswordWordpress=NULL";

                ExecutaSql(strSql);

                strSql = "";
                strSql += " Update EntidadesExternas Set CDU_ExportaWordpress='0', CDU_IDWordpress='0', CDU_PasswordWordpress=NULL";

                ExecutaSql(strSql);

                strSql = "";
                strSql += " Update Familias Set CDU_ExportaWordpress='0', CDU_IDWordpress='0'";

                ExecutaSql(strSql);

                strSql = "";
                strSql += " Update SubFamilias Set CDU_ExportaWordpress='0', CDU_IDWordpress='0'";

                ExecutaSql(strSql);

                strSql = "";
                strSql += " Update Marcas Set CDU_ExportaWordpress='0', CDU_IDWordpress='0'";

                ExecutaSql(strSql);

                strSql = "";
                strSql += " Update Modelos Set CDU_ExportaWordpress='0', CDU_IDWordpress='0'";

                ExecutaSql(strSql);

                strSql = "";
                strSql += " Update IVA Set CDU_IDWordpress='0', CDU_IDWordpressClass='0'";

                ExecutaSql(strSql);

                strSql = "";
                strSql += " DELETE FROM TDU_SyncWordpress";

                ExecutaSql(strSql);

                MessageBox.Show("Todos os dados de Integração foram limpos da Base de Dados.");
                DaLog("Todos os Dados de Integração Limpos - Base de Dados");

                // On Yes, shop content is deleted. A failure in any of the four clear calls skips
                // the ones after it and is logged, while the database reset above stays in place.
                DialogResult RespostaLimpeza = MessageBox.Show("Deseja eliminar os dados existentes no Site?", "Limpar Integrações", MessageBoxButtons.YesNo);
                if (RespostaLimpeza == DialogResult.Yes)
                {
                    try
                    {
                        this.ClearWoocommerceTaxes();

                        this.ClearWoocommerceProducts();

                        this.ClearWoocommerceProductCategories();

                        this.ClearWoocommerceProductTags();

                        MessageBox.Show("Todos os dados de Integração foram limpos do Site");
                        DaLog("Todos os Dados de Integração Limpos - Site");
                    }
                    catch (Exception  err)
                    {
                        DaLog("Ocorreu um Erro a Eliminar os dados do Site - " + this.TrataErro(err.ToString()));
                    }
                    



                }

                DaLog("Todos os Dados de Integração Limpos");
                // Reloads the article grid and the version label so that the emptied state shows.
                Inicializa();

            }
        }
        #endregion

        #region Clears

        private void ClearWoocommerceTaxes()
        {
            string adRq = "";
            var result = "";

            adRq = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "taxes/classes", FrmImportWordpress.RequestMethod.GET, string.Empty);
            // This Substring step, repeated after most requests here, keeps the text after the
            // first ':' and drops its last character, which unwraps a one-key reply object:
            // {"product":{"id":5}} becomes {"id":5}, ready for DeserializeJSon.
            adRq = adRq.Substring(adRq.IndexOf(':') + 1, adRq.Length - adRq.IndexOf(':') - 2);

            Wordpress.Tax_Class_List lstTaxas = DeserializeJSon<Wordpress.Tax_Class_List>(adRq);

            foreach (Wordpress.Tax_Class Taxa in lstTaxas)
            {
                // The tax class with slug "standard" is never deleted; every other listed class
                // is.
                if (Taxa.slug != "standard")
                    result = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "taxes/classes/" + Taxa.slug, FrmImportWordpress.RequestMethod.DELETE, string.Empty);
            }
        }

        private void ClearWoocommerceProducts()
        {
            string adRq = "";
            var result = "";
            Wordpress.ProductList lstProdutos;

            // The shop lists its products a page at a time: the first page is read again until it comes back empty.
            do
            {
                adRq = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "products", FrmImportWordpress.RequestMethod.GET, string.Empty);
                adRq = adRq.Substring(adRq.IndexOf(':') + 1, adRq.Length - adRq.IndexOf(':') - 2);

                lstProdutos = DeserializeJSon<Wordpress.ProductList>(adRq);

                foreach (Wordpress.Product Produto in lstProdutos)
                {                
                   // Each product is deleted by its id. A failing DELETE throws out of both loops
                   // and ends the whole clear.
                   result = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "products/" + Produto.id, FrmImportWordpress.RequestMethod.DELETE, string.Empty);              
                }
            } while (lstProdutos.Count > 0);
        }

        /// <summary>
        /// Sends one DELETE for the given product ID and ignores the reply body. Errors from
        /// SendHttpClientRequest propagate; EliminaArtigosIntegrados relies on this so it resets an
        /// article's ID only after a successful delete.
        /// </summary>
        private void DeleteWoocommerceProduct(string id)
        {
            string adRq = "";

            adRq = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "products/" + id, FrmImportWordpress.RequestMethod.DELETE, string.Empty);

        }

        /// <summary>
        /// Deletes the categories returned by a single GET of the categories endpoint; unlike
        /// products, the list is read only once.
        /// </summary>
        private void ClearWoocommerceProductCategories()
        {
            string adRq = "";
            var result = "";

            adRq = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "products/categories", FrmImportWordpress.RequestMethod.GET, string.Empty);
            adRq = adRq.Substring(adRq.IndexOf(':') + 1, adRq.Length - adRq.IndexOf(':') - 2);

            Wordpress.ProductCategoryList lstProdutos = DeserializeJSon<Wordpress.ProductCategoryList>(adRq);

            foreach (Wordpress.Product_Category Produto in lstProdutos)
            {
                result = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "products/categories/" + Produto.id, FrmImportWordpress.RequestMethod.DELETE, string.Empty);
            }
        }

        /// <summary>
        /// Deletes the product tags, which hold the brands, from a single GET of the tags endpoint.
        /// </summary>
        private void ClearWoocommerceProductTags()
        {
            string adRq = "";
            var result = "";

            adRq = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "products/tags", FrmImportWordpress.RequestMethod.GET, string.Empty);
            adRq = adRq.Substring(adRq.IndexOf(':') + 1, adRq.Length - adRq.IndexOf(':') - 2);

            Wordpress.ProductTagList lstProdutos = DeserializeJSon<Wordpress.ProductTagList>(adRq);

            foreach (Wordpress.Product_Tag Produto in lstProdutos)
            {
                result = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "products/tags/" + Produto.id, FrmImportWordpress.RequestMethod.DELETE, string.Empty);
            }


        }

#endregion
        #region Marcas


        /// <summary>
        /// Sends every brand flagged CDU_ExportaWordpress=1 to the shop as a product tag, one at a
        /// time, then refreshes the brand grid. IntegrateBrand logs the error for each brand that
        /// fails, so one failure does not stop the loop.
        /// </summary>
        private void IntegraMarcas()
        {
            string strSql = "";
            var result = "";

            GcpBeMarca objMarca = new GcpBeMarca();


            DaLog(" ***************** Sincronização de Marcas - Inicializada ***************** ");

            strSql = " ";
            strSql += " select Marca ";
            strSql += " from Marcas WITH (NOLOCK)";
            strSql += " Where isnull(CDU_ExportaWordpress,0)=1";
            strSql += " order by Marca";

            StdBELista objMarcas = Motor.Consulta(strSql);
            objMarcas.NoInicio();

            while (!objMarcas.NoFim())
            {
                // Edita loads the full brand record so that IntegrateBrand can read its user
                // fields and description.
                objMarca = Motor.Comercial.Marcas.Edita((objMarcas.Valor(0)).ToString());

                IntegrateBrand(objMarca, out result);

                objMarcas.Seguinte();
            }

            DaLog(" ***************** Sincronização de Marcas - Finalizada ***************** ");

            CarregaLista("Marcas");
        }

        /// <summary>
        /// Creates a product tag for a brand that has no shop ID yet. Brands that already have one
        /// are left alone, so changes to an integrated brand are not sent. The ID is read from the
        /// user fields by name, case-insensitively. The tag name is the brand code, and the
        /// description and slug are both the brand description. Erros is always returned empty.
        /// </summary>
        private void IntegrateBrand(GcpBeMarca Marca, out string Erros)
        {
            var objResposta = "";
            var IDWordPress = "";
            Erros = "";

            StdBECampos objCampos = new StdBECampos();

            objCampos = Marca.get_CamposUtil();

            foreach (StdBECampo Campo in objCampos)
            {
                if (Campo.Nome.ToUpper() == "CDU_IDWORDPRESS")
                    IDWordPress = (Campo.Valor).ToString();
            }

            Wordpress.Product_Tag wpBrand = new Wordpress.Product_Tag();
            wpBrand.name = Marca.get_Marca();
            wpBrand.description = Marca.get_Descricao();
            wpBrand.slug = Marca.get_Descricao();

            try
            {
                if (IDWordPress.Length == 0 || IDWordPress == "0")
                {
                    objResposta = this.SendHttpClientRequest<Wordpress.Product_Tag>(this.clsDadosWordpress.wordpress_API + "products/tags", FrmImportWordpress.RequestMethod.POST, wpBrand);
                    objResposta = objResposta.Substring(objResposta.IndexOf(':') + 1, objResposta.Length - objResposta.IndexOf(':') - 2);
                    Wordpress.Product_Tag brandWP = DeserializeJSon<Wordpress.Product_Tag>(objResposta);

                    // Stores the new tag id against the brand code; articles later read it back as
                    // IDMarca.
                    ActualizaSyncWordpress("Marcas", wpBrand.name, brandWP.id.ToString());
                    DaLog("Marca Sincronizada - " + wpBrand.name);
                }
            }
            catch (Exception err)
            {
                DaLog("Ocorreu um Erro - Marca - " + wpBrand.name + " - " + this.TrataErro(err.ToString()));
            }
        }

#endregion

        #region Família's e SubFamilias's

        /// <summary>
        /// For each flagged family, creates its category and then its flagged subfamilies. Because
        /// the subfamilies come second, their query reads the parent's ID after it has been stored.
        /// The subfamily grid is refreshed for each family and the family grid at the end.
        /// </summary>
        private void IntegraFamilias()
        {
            string strSql = "";
            var result = "";

            GcpBEFamilia objFamilia = new GcpBEFamilia();


            DaLog(" ***************** Sincronização de Famílias - Inicializada ***************** ");

            strSql = " ";
            strSql += " select Familia ";
            strSql += " from Familias WITH (NOLOCK)";
            strSql += " Where isnull(CDU_ExportaWordpress,0)=1";
            strSql += " order by Familia";

            StdBELista objFamilias = Motor.Consulta(strSql);
            objFamilias.NoInicio();

            while (!objFamilias.NoFim())
            {
                objFamilia = Motor.Comercial.Familias.Edita((objFamilias.Valor(0)).ToString());

                IntegrateFamily(objFamilia, out result);

                IntegraSubFamilias(objFamilia.get_Familia());

                objFamilias.Seguinte();
            }

            DaLog(" ***************** Sincronização de Famílias - Finalizada ***************** ");

            CarregaLista("Familias");
        }

        private void IntegraSubFamilias(string Familia)
        {
            string strSql = "";
            var result = "";

            GcpBESubFamilia objSubFamilia = new GcpBESubFamilia();


            strSql = " ";
            // The parent's shop ID is read from Familias in the same query, after IntegrateFamily
            // stored it, and is passed to each subfamily as its category parent.
            strSql += " select SubFamilia, Familias.CDU_IDWORDPRESS as IDFamilia ";
            strSql += " from SubFamilias WITH (NOLOCK)";
            strSql += " INNER JOIN Familias WITH (NOLOCK) ON SubFamilias.Familia=Familias.Familia";
            strSql += " Where isnull(SubFamilias.CDU_ExportaWordpress,0)=1";
            strSql += " AND SubFamilias.Familia='{0}'";
            strSql += " order by SubFamilia";

            strSql = string.Format(strSql, Familia);

            StdBELista objSubFamilias = Motor.Consulta(strSql);
            objSubFamilias.NoInicio();

            while (!objSubFamilias.NoFim())
            {
                objSubFamilia = Motor.Comercial.Familias.EditaSubFamilia((objSubFamilias.Valor(0)).ToString(), Familia);

                IntegrateSubFamily(objSubFamilia, Convert.ToInt16((objSubFamilias.Valor(1)).ToString()), Familia, out result);

                objSubFamilias.Seguinte();
            }

            CarregaLista("SubFamilias");
        }

        /// <summary>
        /// Creates a product category for a family that has no shop ID. The category name is the
        /// family code, and the description and slug are both the family description. The returned
        /// id is stored so that subfamilies and articles can reference it.
        /// </summary>
        private void IntegrateFamily(GcpBEFamilia Familia, out string Erros)
        {

            var objResposta = "";
            var IDWordPress = "";
            Erros = "";

            StdBECampos objCampos = new StdBECampos();

            objCampos = Familia.get_CamposUtil();

            foreach (StdBECampo Campo in objCampos)
            {
                if (Campo.Nome.ToUpper() == "CDU_IDWORDPRESS")
                    IDWordPress = (Campo.Valor).ToString();
            }

            Wordpress.Product_Category wpFamily = new Wordpress.Product_Category();
            wpFamily.name = Familia.get_Familia();
            wpFamily.description = Familia.get_Descricao();
            wpFamily.slug = Familia.get_Descricao();

            try
            {
                if (IDWordPress.Length == 0 || IDWordPress == "0")
                {
                    objResposta = this.SendHttpClientRequest<Wordpress.Product_Category>(this.clsDadosWordpress.wordpress_API + "products/categories", FrmImportWordpress.RequestMethod.POST, wpFamily);
                    objResposta = objResposta.Substring(objResposta.IndexOf(':') + 1, objResposta.Length - objResposta.IndexOf(':') - 2);
                    Wordpress.Product_Category familyWP = DeserializeJSon<Wordpress.Product_Category>(objResposta);

                    ActualizaSyncWordpress("Familias", wpFamily.name, familyWP.id.ToString());
                    DaLog("Familia Sincronizada - " + wpFamily.name);
                }
            }
            catch (Exception err)
            {
                DaLog("Ocorreu um Erro - Marca - " + wpFamily.name + " - " + this.TrataErro(err.ToString()));
            }

        }

        /// <summary>
        /// Works like IntegrateFamily, except that parent is set to the family's category id so the
        /// subfamily nests under it. The ID is stored by subfamily code and family code together.
        /// </summary>
        private void IntegrateSubFamily(GcpBESubFamilia SubFamilia, int IDFamilia, string Familia, out string Erros)
        {

            var objResposta = "";
            var IDWordPress = "";
            Erros = "";

            StdBECampos objCampos = new StdBECampos();

            objCampos = SubFamilia.get_CamposUtil();

            foreach (StdBECampo Campo in objCampos)
            {
                if (Campo.Nome.ToUpper() == "CDU_IDWORDPRESS")
                    IDWordPress = (Campo.Valor).ToString();
            }

            
            Wordpress.Product_Category wpSubFamily = new Wordpress.Product_Category();
            wpSubFamily.name = SubFamilia.get_SubFamilia();
            wpSubFamily.description = SubFamilia.get_Descricao();
            wpSubFamily.slug = SubFamilia.get_Descricao();
            wpSubFamily.parent= Convert.ToInt16(IDFamilia);

            try
            {
                if (IDWordPress.Length == 0 || IDWordPress == "0")
                {
                    objResposta = this.SendHttpClientRequest<Wordpress.Product_Category>(this.clsDadosWordpress.wordpress_API + "products/categories", FrmImportWordpress.RequestMethod.POST, wpSubFamily);
                    objResposta = objResposta.Substring(objResposta.IndexOf(':') + 1, objResposta.Length - objResposta.IndexOf(':') - 2);
                    Wordpress.Product_Category subFamilyWP = DeserializeJSon<Wordpress.Product_Category>(objResposta);

                    ActualizaSyncWordpress("SubFamilias", wpSubFamily.name, subFamilyWP.id.ToString(),"",Familia);
                    DaLog("SubFamilia Sincronizada - " + wpSubFamily.name);
                }
            }
            catch (Exception err)
            {
                DaLog("Ocorreu um Erro - Marca - " + wpSubFamily.name + " - " + this.TrataErro(err.ToString()));
            }

        }
#endregion

        #region Artigos

        /// <summary>
        /// Sends flagged articles to the shop as products. VAT classes go first when configured,
        /// because the article query reads Iva.CDU_IDWORDPRESSCLASS and needs any classes just
        /// created. The full mode selects only articles whose row version is later than the one
        /// stored in TDU_SyncWordpress, or that were never synced. Demo mode takes the first ten
        /// flagged articles regardless of changes.
        /// </summary>
        private void IntegraArtigos()
        {
            if (this.clsDadosWordpress.IntegraTaxasIva)
            {
                IntegraTaxasIva();
            }

            




            var objResposta = "";
            int NumRegistosTeste = 0;
            string strSql = "";

            GcpBEArtigo objArtigoGcp = new GcpBEArtigo();
            GcpBEArtigoMoeda objArtigoMoeda = new GcpBEArtigoMoeda();


            var IDFamilia = 0;
            var IDSubFamilia = 0;
            var IDMarca = 0;
            var ClasseIva = "";


            DaLog(" ***************** Sincronização de Artigos - Iniciada ***************** ");

            strSql = " ";
            if (this.clsDadosWordpress.IsDemoVersion == true)
            {
                strSql += " select Top 10 Artigo, isnull(Familias.CDU_IDWORDPRESS,'0') as IDFamilia, isnull(SubFamilias.CDU_IDWORDPRESS,'0') as IDSubFamilia, isnull(Marcas.CDU_IDWORDPRESS,'0') as IDMarca, ISNull(Iva.CDU_IDWORDPRESSCLASS,'') as ClasseIva";
                strSql += " from Artigo WITH (NOLOCK)";
                strSql += " LEFT JOIN Marcas WITH (NOLOCK) ON Artigo.Marca=Marcas.Marca";
                strSql += " LEFT JOIN Familias WITH (NOLOCK) ON Artigo.Familia=Familias.Familia";
                strSql += " LEFT JOIN SubFamilias WITH (NOLOCK) ON Artigo.Familia=SubFamilias.Familia AND Artigo.SubFamilia=SubFamilias.SubFamilia";
                strSql += " LEFT JOIN IVA WITH (NOLOCK) ON Iva.Iva=Artigo.Iva";
                strSql += " Where Artigo.TratamentoDim in (0,2)";
                strSql += " AND isnull(Artigo.CDU_ExportaWordpress,0)=1";
                
                strSql += " order by Artigo";


            }
            else
            {
                strSql += " select distinct Artigo.Artigo, isnull(Familias.CDU_IDWORDPRESS,'0') as IDFamilia, isnull(SubFamilias.CDU_IDWORDPRESS,'0') as IDSubFamilia, isnull(Marcas.CDU_IDWORDPRESS,'0') as IDMarca, ISNull(Iva.CDU_IDWORDPRESSCLASS,'') as ClasseIva";
                strSql += " from Artigo WITH (NOLOCK)";
                strSql += " LEFT JOIN Marcas WITH (NOLOCK) ON Artigo.Marca=Marcas.Marca";
                strSql += " LEFT JOIN Familias WITH (NOLOCK) ON Artigo.Familia=Familias.Familia";
                strSql += " LEFT JOIN SubFamilias WITH (NOLOCK) ON Artigo.Familia=SubFamilias.Familia AND Artigo.SubFamilia=SubFamilias.SubFamilia";
                strSql += " LEFT JOIN [dbo].[TDU_SyncWordpress] TDU WITH (NOLOCK) on Artigo.Artigo=Tdu.CDU_Codigo AND TDU.CDU_Tabela='Artigo'";
                strSql += " LEFT JOIN IVA WITH (NOLOCK) ON Iva.Iva=Artigo.Iva";
                strSql += " Where Artigo.TratamentoDim in (0,2) ";
                strSql += " AND isnull(Artigo.CDU_ExportaWordpress,0)=1";
                // Compares the live version, rendered as the same 18-character hex text
                // ActualizaSyncWordpress stores, against the stored one. A NULL stored version, or
                // no TDU row at all through the LEFT JOIN, also selects the article.
                strSql += " AND (CONVERT(NVARCHAR(MAX), CONVERT(BINARY(8), Artigo.VersaoUltAct), 1)>TDU.CDU_VersaoUltAct OR TDU.CDU_VersaoUltAct IS NULL)";
                strSql += " order by Artigo.Artigo";
                
            }

            StdBELista objArtigos = Motor.Consulta(strSql);
            objArtigos.NoInicio();

            // An empty result is only logged; the loop below then does nothing and the grid is
            // still refreshed.
            if (objArtigos.NoFim())
                DaLog("Não existem artigos, recentemente alterados, para sincronizar");

            while (!objArtigos.NoFim())
            {
                // The related IDs come from the query with NULL turned into '0', so 0 means the
                // family, subfamily or brand has not been integrated yet.
                IDFamilia = Convert.ToInt32((objArtigos.Valor(1)).ToString());
                IDSubFamilia = Convert.ToInt32((objArtigos.Valor(2)).ToString());
                IDMarca = Convert.ToInt32((objArtigos.Valor(3)).ToString());
                ClasseIva = (objArtigos.Valor(4)).ToString();
                objArtigoGcp = Motor.Comercial.Artigos.Edita((objArtigos.Valor(0)).ToString());

                // When any related record lacks a shop ID, the user is asked, once per article,
                // whether to integrate it now. On No the article is still sent, without the
                // missing categories or tag.
                if (IDFamilia == 0 || IDSubFamilia == 0 || IDMarca == 0)
                {
                    var CamposEspecificar = "";
                    if(IDFamilia==0)
                        CamposEspecificar += "'Família',";
                    if (IDSubFamilia == 0)
                        CamposEspecificar += "'SubFamília',";
                    if (IDMarca == 0)
                        CamposEspecificar += "'Marca'";

                    var Resposta = MessageBox.Show("Os dados de " + CamposEspecificar + " do artigo '" + (objArtigos.Valor(0)).ToString()   + "' não estão integrados no Site." + Environment.NewLine + "Pretende proceder à sua integração?", "Ativar Elementos Relacionados", MessageBoxButtons.YesNo);

                    if (Resposta == DialogResult.Yes)
                    {
                        
                        strSql = "";

                        // Each missing piece is flagged for export, integrated, and then its ID is
                        // read back from the database, because IntegrateFamily, IntegrateSubFamily
                        // and IntegrateBrand store the ID rather than return it. A failed
                        // integration reads back 0.
                        if (IDFamilia == 0)
                        {
                            GcpBEFamilia objFamilia = new GcpBEFamilia();
                            objFamilia = Motor.Comercial.Familias.Edita(objArtigoGcp.get_Familia());

                            strSql += "Update Familias Set CDU_ExportaWordpress='1' Where Familia='{0}'";
                            strSql = string.Format(strSql, objFamilia.get_Familia());
                            ExecutaSql(strSql);

                            this.IntegrateFamily(objFamilia, out objResposta);

                            strSql = "select isnull(CDU_IDWORDPRESS,'0') as Result from Familias Where Familia='{0}' ";
                            strSql = string.Format(strSql, objFamilia.get_Familia());
                            IDFamilia = Convert.ToInt32(DaValorAtributo(strSql));

                            objFamilia = null;
                        }


                        // Runs after the family block, so IDFamilia already holds the family's new
                        // ID to pass as the subfamily's parent.
                        if (IDSubFamilia == 0)
                        {
                            GcpBESubFamilia objSubFamilia = new GcpBESubFamilia();
                            objSubFamilia = Motor.Comercial.Familias.EditaSubFamilia(objArtigoGcp.get_SubFamilia(), objArtigoGcp.get_Familia());

                            strSql = "Update SubFamilias Set CDU_ExportaWordpress='1' Where SubFamilia='{0}' AND Familia='{1}'";
                            strSql = string.Format(strSql, objSubFamilia.get_SubFamilia(), objArtigoGcp.get_Familia());
                            ExecutaSql(strSql);

                            this.IntegrateSubFamily(objSubFamilia, IDFamilia, objArtigoGcp.get_Familia(), out objResposta);

                            strSql = "select isnull(CDU_IDWORDPRESS,'0') as Result from SubFamilias Where SubFamilia='{0}' AND Familia='{1}' ";
                            strSql = string.Format(strSql, objSubFamilia.get_SubFamilia(), objArtigoGcp.get_Familia());
                            IDSubFamilia = Convert.ToInt32(DaValorAtributo(strSql));

                            objSubFamilia = null;
                        }


                        if (IDMarca == 0)
                        {
                            GcpBeMarca objMarca = new GcpBeMarca();
                            objMarca = Motor.Comercial.Marcas.Edita(objArtigoGcp.get_Marca());

                            strSql = "Update Marcas Set CDU_ExportaWordpress='1' Where Marca='{0}'";
                            strSql = string.Format(strSql, objMarca.get_Marca());
                            ExecutaSql(strSql);

                            this.IntegrateBrand(objMarca, out objResposta);

                            strSql = "select isnull(CDU_IDWORDPRESS,'0') as Result from Marcas Where Marca='{0}' ";
                            strSql = string.Format(strSql, objMarca.get_Marca());
                            IDMarca = Convert.ToInt32(DaValorAtributo(strSql));

                            objMarca = null;
                        }


                        
                    }

                }


                

                // Prices are read for the base currency and the article's base unit.
                GcpBEArtigoMoeda objArtigoMoedaGcp = Motor.Comercial.ArtigosPrecos.Edita((objArtigos.Valor(0)).ToString(), Motor.Contexto.MoedaBase, objArtigoGcp.get_UnidadeBase());

                this.IntegrateProduct(objArtigoGcp, objArtigoMoedaGcp, IDFamilia, IDSubFamilia, IDMarca,ClasseIva, out objResposta);
                objArtigos.Seguinte();

                // In demo mode this counter stops the loop after the tenth article, on top of the
                // TOP 10 in the query.
                NumRegistosTeste += 1;
                if (NumRegistosTeste > 9 && this.clsDadosWordpress.IsDemoVersion == true)
                {
                    break;
                }
            }

            DaLog(" ***************** Sincronização de Artigos - Finalizada ***************** ");

            CarregaLista("Artigos");
        }

        /// <summary>
        /// Builds the full product payload, then either updates the existing product when an ID is
        /// present or creates a new one, and writes the IDs back. Texts come from the article or
        /// from its per-language records, and prices from the configured tables. Stock, VAT class,
        /// categories, tag, related and up-sell products, dimensions, downloads and images are
        /// added when configured or available. Errors are logged per article, and Erros is always
        /// empty.
        /// </summary>
        private void IntegrateProduct(GcpBEArtigo Artigo, GcpBEArtigoMoeda ArtigoMoeda, int IDFamilia, int IDSubFamilia, int IDMarca, string ClasseIva,out string Erros)
        {
            var objResposta = "";
            var IDWordPress = "";
            Erros = "";

            StdBECampos objCampos = new StdBECampos();

            objCampos = Artigo.get_CamposUtil();

            foreach (StdBECampo Campo in objCampos)
            {
                if (Campo.Nome.ToUpper() == "CDU_IDWORDPRESS")
                    IDWordPress = (Campo.Valor).ToString();
            }

            var wpProduct = new Wordpress.Product();

            wpProduct.sku = Artigo.get_Artigo();

            if (this.clsDadosWordpress.UtilizaIdiomas)
            {
                wpProduct.title = "";
                wpProduct.short_description = "";
                wpProduct.description = "";

                // With languages on, each field is the concatenation of [:xx]text for every
                // language record, where xx is the lower-cased language code. Languages PT and EN
                // give "[:pt]texto[:en]text".
                GcpBEArtigoIdiomas objListaArtigosIdioma = Motor.Comercial.ArtigosIdiomas.ListaArtigosIdiomas(Artigo.get_Artigo());

                foreach (GcpBEArtigoIdioma objArtigoIdioma in objListaArtigosIdioma)
                {
                    wpProduct.title += "[:" + objArtigoIdioma.get_Idioma().ToLower() + "]" + objArtigoIdioma.get_Descricao().Replace(Environment.NewLine, "<br>");
                    wpProduct.short_description += "[:" + objArtigoIdioma.get_Idioma().ToLower() + "]" + objArtigoIdioma.get_Caracteristicas().Replace(Environment.NewLine, "<br>");
                    wpProduct.description += "[:" + objArtigoIdioma.get_Idioma().ToLower() + "]" + objArtigoIdioma.get_DescricaoComercial().Replace(Environment.NewLine, "<br>");
                }

            }
            else
            {
                // Without languages, title, short description and description all get the article
                // description, with line breaks turned into <br>.
                wpProduct.short_description = Artigo.get_Descricao().Replace(Environment.NewLine, "<br>"); 
                wpProduct.description = Artigo.get_Descricao().Replace(Environment.NewLine, "<br>");
                wpProduct.title = Artigo.get_Descricao().Replace(Environment.NewLine, "<br>");
            }

            wpProduct.enable_html_short_description = true;
            wpProduct.enable_html_description = true;

            // The regular price comes from the PVP1 to PVP6 column named in TabelaPVP; any other
            // name, including an empty one, falls back to PVP1.
            switch (this.clsDadosWordpress.TabelaPVP)
            {
                case "PVP1":
                    wpProduct.price = (decimal)ArtigoMoeda.get_PVP1();
                    wpProduct.regular_price = (decimal)ArtigoMoeda.get_PVP1();
                    break;

                case "PVP2":
                    wpProduct.price = (decimal)ArtigoMoeda.get_PVP2();
                    wpProduct.regular_price = (decimal)ArtigoMoeda.get_PVP2();
                    break;

                case "PVP3":
                    wpProduct.price = (decimal)ArtigoMoeda.get_PVP3();
                    wpProduct.regular_price = (decimal)ArtigoMoeda.get_PVP3();
                    break;

                case "PVP4":
                    wpProduct.price = (decimal)ArtigoMoeda.get_PVP4();
                    wpProduct.regular_price = (decimal)ArtigoMoeda.get_PVP4();
                    break;

                case "PVP5":
                    wpProduct.price = (decimal)ArtigoMoeda.get_PVP5();
                    wpProduct.regular_price = (decimal)ArtigoMoeda.get_PVP5();
                    break;

                case "PVP6":
                    wpProduct.price = (decimal)ArtigoMoeda.get_PVP6();
                    wpProduct.regular_price = (decimal)ArtigoMoeda.get_PVP6();
                    break;

                default:
                    wpProduct.price = (decimal)ArtigoMoeda.get_PVP1();
                    wpProduct.regular_price = (decimal)ArtigoMoeda.get_PVP1();
                    break;
            }

            // A promotional table different from the main one sets sale_price and also overrides
            // price, leaving regular_price at the main price. With TabelaPVP "PVP1" at 10 and
            // TabelaPVPPromo "PVP2" at 8, regular_price is 10 while price and sale_price are 8.
            if (!string.IsNullOrEmpty(this.clsDadosWordpress.TabelaPVPPromo) && this.clsDadosWordpress.TabelaPVP != this.clsDadosWordpress.TabelaPVPPromo)
            {

                switch (this.clsDadosWordpress.TabelaPVPPromo)
                {
                    case "PVP1":
                        wpProduct.price = (decimal)ArtigoMoeda.get_PVP1();
                        wpProduct.sale_price = (decimal)ArtigoMoeda.get_PVP1();
                        break;

                    case "PVP2":
                        wpProduct.price = (decimal)ArtigoMoeda.get_PVP2();
                        wpProduct.sale_price = (decimal)ArtigoMoeda.get_PVP2();
                        break;

                    case "PVP3":
                        wpProduct.price = (decimal)ArtigoMoeda.get_PVP3();
                        wpProduct.sale_price = (decimal)ArtigoMoeda.get_PVP3();
                        break;

                    case "PVP4":
                        wpProduct.price = (decimal)ArtigoMoeda.get_PVP4();
                        wpProduct.sale_price = (decimal)ArtigoMoeda.get_PVP4();
                        break;

                    case "PVP5":
                        wpProduct.price = (decimal)ArtigoMoeda.get_PVP5();
                        wpProduct.sale_price = (decimal)ArtigoMoeda.get_PVP5();
                        break;

                    case "PVP6":
                        wpProduct.price = (decimal)ArtigoMoeda.get_PVP6();
                        wpProduct.sale_price = (decimal)ArtigoMoeda.get_PVP6();
                        break;

                    default:
                        wpProduct.price = (decimal)ArtigoMoeda.get_PVP1();
                        wpProduct.sale_price = (decimal)ArtigoMoeda.get_PVP1();
                        break;
                }

                    
            }

            if (this.clsDadosWordpress.IntegraStocks)
            {
                // With stock sync on, the current stock quantity is sent and the shop manages
                // stock; otherwise stock management is turned off for the product.
                wpProduct.managing_stock = true;
                wpProduct.stock_quantity = Artigo.get_StkActual();
            }
            else
                wpProduct.managing_stock = false;

            if (this.clsDadosWordpress.IntegraTaxasIva)
            {
                // The tax class is set only when VAT sync is on and the article's VAT code has a
                // class name stored; otherwise tax_status and tax_class are left unset.
                if (ClasseIva.Length > 0)
                {
                    wpProduct.tax_status = "taxable";
                    wpProduct.tax_class = ClasseIva;
                }
            }

            // Every product is sent as in stock, whatever its stock quantity.
            wpProduct.in_stock = true;

            // Categories are [family, subfamily] when both IDs exist, or [family] alone; a
            // subfamily without a family ID is not sent. The int lists are converted to
            // List<object> before being assigned to categories and tags.
            if (IDFamilia != 0)
            {

                if (IDSubFamilia != 0)
                {
                    var lstArtFamily_SubFamily = new List<int> { IDFamilia, IDSubFamilia };
                    var lstArtFamily_SubFamilyToList = lstArtFamily_SubFamily.Cast<object>().ToList();
                    wpProduct.categories = lstArtFamily_SubFamilyToList;
                }
                else
                {
                    var lstFamilyTemp = new List<int> { IDFamilia };
                    var lstFamily_SubFamilyToList = lstFamilyTemp.Cast<object>().ToList();
                    wpProduct.categories = lstFamily_SubFamilyToList;
                }
            }

            if (IDMarca != 0)
            {
                // The brand is sent as the only tag, using the tag id that IntegrateBrand stored.
                var lstBrandTmp = new List<int> { IDMarca };
                var lstBrandToList = lstBrandTmp.Cast<object>().ToList();
                wpProduct.tags = lstBrandToList;
            }

            wpProduct.weight = Artigo.get_Peso().ToString();

            // The substitute article becomes a related product only when it is itself flagged for
            // export and already has a shop ID. An empty code or an ID of 0 leaves related_ids
            // unset. The associated article below follows the same rule for upsell_ids.
            if (Artigo.get_ArtigoSubstituto() != "")
            {
                if (Utils.FBool(Motor.Comercial.Artigos.DaValorAtributo(Artigo.get_ArtigoSubstituto(), "CDU_ExportaWordpress")))
                {
                    int relatedProduct = 0;
                    relatedProduct = Utils.FInt(Motor.Comercial.Artigos.DaValorAtributo(Artigo.get_ArtigoSubstituto(), "CDU_IDWORDPRESS"));

                    if (relatedProduct != 0)
                    {
                        List<int> arrSubstitutos = new List<int>();
                        arrSubstitutos.Add(relatedProduct);

                        wpProduct.related_ids = arrSubstitutos;
                    }

                }
            }


            if (Artigo.get_ArtigoAssociado() != "")
            {
                if (Utils.FBool(Motor.Comercial.Artigos.DaValorAtributo(Artigo.get_ArtigoAssociado(), "CDU_ExportaWordpress")))
                {
                    int upSellProduct = 0;
                    upSellProduct = Utils.FInt(Motor.Comercial.Artigos.DaValorAtributo(Artigo.get_ArtigoAssociado(), "CDU_IDWORDPRESS"));

                    if (upSellProduct != 0)
                    {
                        List<int> arrRelacionados = new List<int>();
                        arrRelacionados.Add(upSellProduct);

                        wpProduct.upsell_ids = arrRelacionados;
                    }

                }
            }

            string Comprimento = "";
            string Largura = "";
            string Altura = "";

            // Dimensions come from three optional user fields. If any one is non-empty, a
            // dimensions block is sent, the others possibly empty, and the product is marked as
            // not virtual.
            foreach (StdBECampo Campo in objCampos)
            {
                if (Campo.Nome.ToUpper() == "CDU_COMPRIMENTOWOO")
                    Comprimento = (Campo.Valor).ToString();

                if (Campo.Nome.ToUpper() == "CDU_LARGURAWOO")
                    Largura = (Campo.Valor).ToString();

                if (Campo.Nome.ToUpper() == "CDU_ALTURAWOO")
                    Altura = (Campo.Valor).ToString();
            }

            if (Comprimento != "" || Largura != "" || Altura != "")
            {
                Wordpress.DimensionList objDimensions = new Wordpress.DimensionList();

                objDimensions.height = Altura;
                objDimensions.length = Comprimento;
                objDimensions.width = Largura;

                wpProduct.dimensions = objDimensions;

                wpProduct.@virtual = false;

            }

            //Downloads
            this.DocumentosProduto(ref wpProduct);

            // DocumentosProduto always assigns a list, which is empty when nothing was found or
            // uploaded; any entry in it marks the product downloadable.
            if (wpProduct.downloads.Count > 0)
            {
                wpProduct.downloadable = true;
            }


            //Images

            this.ImagensProduto(ref wpProduct);

            if (wpProduct.images.Count > 0)
            {
                // The first image's URL, in the query's description order, also becomes
                // featured_src.
                wpProduct.featured_src = wpProduct.images.ElementAt(0).src;
            }


            try
            {
                // An existing product is updated by POST to products/{id}. The image ids and
                // download links in the reply are written back to the attachment rows, so later
                // runs reuse them instead of uploading again.
                if (IDWordPress.Length > 0 && IDWordPress != "0")
                {
                    objResposta = this.SendHttpClientRequest<Wordpress.Product>(this.clsDadosWordpress.wordpress_API + "products/" + IDWordPress, FrmImportWordpress.RequestMethod.POST, wpProduct);
                    objResposta = objResposta.Substring(objResposta.IndexOf(':') + 1, objResposta.Length - objResposta.IndexOf(':') - 2);
                    Wordpress.Product productResponse = DeserializeJSon<Wordpress.Product>(objResposta);

                    if (productResponse.images.Count > 0)
                    {
                        ActualizaIDsImagensProduto(ref productResponse); 
                    }

                    if (productResponse.downloads.Count > 0)
                    {
                        ActualizaIDsDocumentosProduto(ref productResponse);
                    }

                    ActualizaSyncWordpress("Artigo", wpProduct.sku, IDWordPress);
                    DaLog("Artigo Atualizado - " + wpProduct.sku);
                }
                else
                {
                    // A new product is created and its id stored through ActualizaSyncWordpress;
                    // on this path only image ids are written back, not download links.
                    objResposta = this.SendHttpClientRequest<Wordpress.Product>(this.clsDadosWordpress.wordpress_API + "products", FrmImportWordpress.RequestMethod.POST, wpProduct);
                    objResposta = objResposta.Substring(objResposta.IndexOf(':') + 1, objResposta.Length - objResposta.IndexOf(':') - 2);
                    Wordpress.Product productResponse = DeserializeJSon<Wordpress.Product>(objResposta);

                    if (productResponse.images.Count > 0)
                    {
                        ActualizaIDsImagensProduto(ref productResponse);
                    }
                    ActualizaSyncWordpress("Artigo", wpProduct.sku, productResponse.id.ToString());
                    DaLog("Artigo Sincronizado - " + wpProduct.sku);
                }
            }
            catch (Exception err)
            {
                DaLog("Ocorreu um Erro - Artigo - " + wpProduct.sku + " - " + this.TrataErro(err.ToString()));
            }
        }

        /// <summary>
        /// Sends, once each, every VAT code used by at least one exportable article, creating or
        /// updating a tax class and a tax rate for it.
        /// </summary>
        private void IntegraTaxasIva()
        {


            var objResposta = "";


            GcpBEIva objIva = new GcpBEIva();


            DaLog(" ***************** Sincronização de Taxas de Iva - Iniciada ***************** ");

            var strSql = " ";
            strSql += " select Distinct IVA.IVA";
            strSql += " from Iva WITH (NOLOCK)";
            strSql += " INNER JOIN Artigo WITH (NOLOCK) ON Iva.Iva=Artigo.Iva";
            strSql += " Where Artigo.TratamentoDim in (0,2)";
            strSql += " AND isnull(Artigo.CDU_ExportaWordpress,0)=1";
     
            strSql += " order by Iva.IVA";

            StdBELista objListaIva = Motor.Consulta(strSql);
            objListaIva.NoInicio();

            if (objListaIva.NoFim())
                DaLog("Não existem Taxas de Iva para sincronizar");

            while (!objListaIva.NoFim())
            {
                objIva = Motor.Comercial.Iva.Edita((objListaIva.Valor(0)).ToString());

                IntegrateTax(objIva,out objResposta);
                
                objListaIva.Seguinte();
            }

            DaLog(" ***************** Sincronização de Taxas de Iva - Finalizada ***************** ");
        }

        /// <summary>
        /// Creates the tax class if the VAT code has none stored, then creates or updates the tax
        /// rate under that class. The class name the shop returns is what gets stored and used as
        /// the class identifier, both for the rate's class and for the articles' tax_class. A class
        /// failure is logged and the rate is still attempted, using the stored or empty class.
        /// </summary>
        private void IntegrateTax(GcpBEIva Taxa, out string Erros)
        {
            var objResposta = "";
            var IDWordPress = "";
            var IDWordPressClass = "";

            Erros = "";

            StdBECampos objCampos = new StdBECampos();

            objCampos = Taxa.get_CamposUtil();

            foreach (StdBECampo Campo in objCampos)
            {
                if (Campo.Nome.ToUpper() == "CDU_IDWORDPRESS")
                    IDWordPress = (Campo.Valor).ToString();

                if (Campo.Nome.ToUpper() == "CDU_IDWORDPRESSCLASS")
                    IDWordPressClass = (Campo.Valor).ToString();
            }

            Wordpress.Tax_Class wpTaxClass = new Wordpress.Tax_Class();
            wpTaxClass.name = Taxa.get_Descricao();

            try
            {
                
                try
                {
                    if (IDWordPressClass.Length == 0 || IDWordPressClass == "0")
                    {
                        objResposta = this.SendHttpClientRequest<Wordpress.Tax_Class>(this.clsDadosWordpress.wordpress_API + "taxes/classes", FrmImportWordpress.RequestMethod.POST, wpTaxClass);
                        objResposta = objResposta.Substring(objResposta.IndexOf(':') + 1, objResposta.Length - objResposta.IndexOf(':') - 2);
                        Wordpress.Tax_Class taxClassResponse = DeserializeJSon<Wordpress.Tax_Class>(objResposta);

                        IDWordPressClass = taxClassResponse.name;

                        ActualizaSyncWordpress("IVAClasse", Taxa.get_IVA(), IDWordPressClass);
                        DaLog("Classe de Iva Sincronizada - " + Taxa.get_IVA());
                    }

                }
                catch (Exception err)
                {
                    DaLog("Ocorreu um Erro - IVAClasse - " + Taxa.get_IVA() + " - " + this.TrataErro(err.ToString()));
                }

                Wordpress.Tax wpTax = new Wordpress.Tax();

                wpTax.@class = IDWordPressClass;
                wpTax.name = Taxa.get_Descricao();
                wpTax.rate = Taxa.get_Taxa().ToString();
                // Rates are sent for country PT and are not applied to shipping.
                wpTax.country = "PT";
                wpTax.shipping = false;

                try
                {
                    // An existing rate is updated by POST to taxes/{id}. In both branches the id
                    // from the reply is stored again.
                    if (IDWordPress.Length > 0 && IDWordPress != "0")
                    {
                        objResposta = this.SendHttpClientRequest<Wordpress.Tax>(this.clsDadosWordpress.wordpress_API + "taxes/" + IDWordPress, FrmImportWordpress.RequestMethod.POST, wpTax);
                        objResposta = objResposta.Substring(objResposta.IndexOf(':') + 1, objResposta.Length - objResposta.IndexOf(':') - 2);
                        Wordpress.Tax taxResponse = DeserializeJSon<Wordpress.Tax>(objResposta);

                        IDWordPress = taxResponse.id.ToString();

                        ActualizaSyncWordpress("IVA", Taxa.get_IVA(), IDWordPress);
                        DaLog("Taxa de Iva Atualizada - " + Taxa.get_IVA());
                    }
                    else
                    {
                        objResposta = this.SendHttpClientRequest<Wordpress.Tax>(this.clsDadosWordpress.wordpress_API + "taxes", FrmImportWordpress.RequestMethod.POST, wpTax);
                        objResposta = objResposta.Substring(objResposta.IndexOf(':') + 1, objResposta.Length - objResposta.IndexOf(':') - 2);
                        Wordpress.Tax taxResponse = DeserializeJSon<Wordpress.Tax>(objResposta);

                        IDWordPress = taxResponse.id.ToString();

                        ActualizaSyncWordpress("IVA", Taxa.get_IVA(), IDWordPress);
                        DaLog("Taxa de Iva Sincronizada - " + Taxa.get_IVA());
                    }
                }
                catch (Exception err)
                {
                    DaLog("Ocorreu um Erro - IVA - " + Taxa.get_IVA() + " - " + this.TrataErro(err.ToString()));
                }
            }
            catch (Exception err)
            {
                DaLog("Ocorreu um Erro - IVAClasse - " + Taxa.get_IVA() + " - " + this.TrataErro(err.ToString()));
            }
        }


        /// <summary>
        /// Stores each returned download URL against the attachment row found by article code and
        /// download name, which is the description DocumentosProduto set; downloads with no file
        /// are skipped.
        /// </summary>
        private void ActualizaIDsDocumentosProduto(ref Wordpress.Product Produto)
        {

            foreach (Wordpress.Download download in Produto.downloads)
            {
                if (download.file != null)
                {
                    ActualizaSyncWordpress("AnexosDocumentosUpdate", Produto.sku, download.file, "", download.name);
                }

            }
        }

        /// <summary>
        /// Stores each returned image id and URL against the attachment row found by article, title
        /// and alt, which are the description and original file name ImagensProduto set. Images
        /// with no id, or an id of 0, are skipped.
        /// </summary>
        private void ActualizaIDsImagensProduto(ref Wordpress.Product Produto)
        {

            foreach (Wordpress.Image imagem in Produto.images)
            {
                if (imagem.id != null && imagem.id != 0)
                {
                    ActualizaSyncWordpress("AnexosImagensUpdate", imagem.src, imagem.id.ToString(),Produto.sku,imagem.title,imagem.alt);
                }

            }
        }

        /// <summary>
        /// Collects the article's document attachments as downloads. Rows already linked reuse
        /// their stored URL. Other files are read from the ANEXOS folder under the company data
        /// path, named by attachment id plus the original extension, and uploaded to the media
        /// library over XML-RPC; the returned URL becomes the download file. A missing file or a
        /// failed upload is logged and that document is left out.
        /// </summary>
        private void DocumentosProduto(ref Wordpress.Product Produto)
        {
            Wordpress.DownloadList lstDownloads = new Wordpress.DownloadList();

            string strSql = "";
            int Ordem = 0;

            if (chkLogCompleto.Checked == true)
                DaLog("Importação de Documentos do Artigo: " + Produto.sku);

            // Rows with Tabela = 4 and Chave equal to the article code are read, limited to names
            // ending .pdf or containing .doc or .xls, with Tipo 'NOR', and ordered by description.
            strSql = " SELECT id, FicheiroOrig, Descricao, CDU_LinkWordpress, isnull(CDU_IDWordpress,'0') as CDU_IDWordpress FROM Anexos WHERE Tabela = 4 AND Chave = '{0}'";
            strSql += " AND (FicheiroOrig like '%.pdf' OR FicheiroOrig like '%.doc%' OR FicheiroOrig like '%.xls%')";
            strSql += " AND Tipo='NOR'";
            strSql += " Order By Descricao";

            strSql = string.Format(strSql, Produto.sku);

            StdBELista objListaDocumentos = Motor.Consulta(strSql);
            objListaDocumentos.NoInicio();

            while (!objListaDocumentos.NoFim())
            {
                Wordpress.Download objDownload = new Wordpress.Download();

                string Ficheiro = "";
                string mimetype = "";
                string FicheiroOrig = "";
                string Extensao = "";

                string FicheiroCode = "";

                string Documento_LinkWordpress = "";

                FicheiroOrig = (objListaDocumentos.Valor(1)).ToString();
                FicheiroCode = (objListaDocumentos.Valor(0)).ToString();
                Documento_LinkWordpress = (objListaDocumentos.Valor(3)).ToString();

                Extensao = Path.GetExtension(FicheiroOrig);

                Ordem += 1;

                try
                {
                    if (Documento_LinkWordpress.Trim().Length > 0)
                    {                        
                        objDownload.file = Documento_LinkWordpress;
                        objDownload.name = (objListaDocumentos.Valor(2)).ToString();

                        lstDownloads.Add(objDownload);                        
                    }
                    else
                    {

                        // A new XML-RPC client is created for each document to upload, using the
                        // admin credentials against xmlrpc.php under the site URL.
                        JoeBlogs.WordPressWrapper objMediaContents = new WordPressWrapper(clsDadosWordpress.wordpress_url + "xmlrpc.php", clsDadosWordpress.UserAdmin, clsDadosWordpress.PasswordAdmin);
                        var objBD = Motor.DSO.Plat.RegistryDrarotro.DaPercursoDados("GCP", "Default");
                        // The path is the data path, then \ANEXOS\, then the attachment id and
                        // extension. For a path that does not start with a backslash, doubled
                        // separators from a trailing one on the data path are collapsed: C:\Dados\
                        // gives C:\Dados\\ANEXOS\12.pdf, which becomes C:\Dados\ANEXOS\12.pdf. A
                        // UNC path starting with \\ is left alone so its leading pair survives.
                        Ficheiro = objBD + "\\ANEXOS\\" + FicheiroCode + Extensao;
                        if (Ficheiro.Substring(0, 1) != "\\")
                            Ficheiro = Ficheiro.Replace("\\\\", "\\");

                        if (chkLogCompleto.Checked == true)
                            DaLog("Ficheiro a Sincronizar: " + Ficheiro);

                        if (System.IO.File.Exists(Ficheiro) == false)
                        {
                            DaLog(string.Format("Importação de Documentos - Artigo ({0}) - Ficheiro Inexistente ({1})", Produto.sku, Ficheiro.Replace("\\\\", "\\")));

                        }
                        else

                        {

                            Byte[] DocumentoBytes = System.IO.File.ReadAllBytes(Ficheiro);

                            // Maps the extension to the MIME type sent with the upload; .doc and
                            // .docx share one type, and so do .xls and .xlsx.
                            switch (Extensao.Replace(".", "").ToUpper())
                            {
                                case "DOC":
                                case "DOCX":
                                    mimetype = "application/msword";
                                    break;

                                case "XLS":
                                case "XLSX":
                                    mimetype = "application/excel";
                                    break;

                                case "PDF":
                                    mimetype = "application/pdf";
                                    break;

                            }

                            if (chkLogCompleto.Checked == true)
                                DaLog("Inicio da importação do Ficheiro: " + Ficheiro);

                            var objMO = objMediaContents.NewMediaObject(new JoeBlogs.MediaObject() { Bits = DocumentoBytes, Name = FicheiroOrig, Type = mimetype });


                            // The URL the media library returns becomes the download file; on a
                            // product update ActualizaIDsDocumentosProduto stores it in
                            // CDU_LinkWordpress.
                            objDownload.file = objMO.URL;

                            if (chkLogCompleto.Checked == true)
                                DaLog("Importado com sucesso: " + Ficheiro);

                            objDownload.name = (objListaDocumentos.Valor(2)).ToString();
                            lstDownloads.Add(objDownload);
                        }


                    }


                }
                catch (Exception err)
                {
                    DaLog(string.Format("Ocorreu um Erro - Importação de Documentos - Artigo '{0}' - Documento '{1}' - {2}", Produto.sku, Ficheiro, this.TrataErro(err.Message)));

                }

                objListaDocumentos.Seguinte();

            }

            // The collected list replaces any downloads already on the product.
            Produto.downloads = lstDownloads;

            if (chkLogCompleto.Checked == true)           
                DaLog("Importação de Documentos do Artigo (Fim): " + Produto.sku);
        }

        /// <summary>
        /// Collects the article's images flagged Web='1'. Rows already linked reuse their stored
        /// URL and id. Others are uploaded over FTP by UploadFiletoFTP and get no id until the
        /// product reply is written back. Position follows the query order and counts every row,
        /// skipped ones included, so positions can have gaps.
        /// </summary>
        private void ImagensProduto(ref Wordpress.Product Produto)
        {
            Wordpress.ImageList lstImagens = new Wordpress.ImageList();

            string strSql = "";
            int Ordem = 0;

            if (chkLogCompleto.Checked == true)
                DaLog("Importação das Imagens: " + Produto.sku);

            strSql = " SELECT id, FicheiroOrig, Descricao, CDU_LinkWordpress, isnull(CDU_IDWordpress,'0') as CDU_IDWordpress FROM Anexos WHERE Tabela = 4 AND Chave = '{0}'";
            strSql += " AND (FicheiroOrig like '%.jpg' OR FicheiroOrig like '%.jpeg' OR FicheiroOrig like '%.png' OR FicheiroOrig like '%.gif')";
            strSql += " AND Web='1'";
            strSql += " Order By Descricao";

            strSql = string.Format(strSql, Produto.sku);

            StdBELista objListaDocumentos = Motor.Consulta(strSql);
            objListaDocumentos.NoInicio();

            while (!objListaDocumentos.NoFim())
            {
                Wordpress.Image objImagem = new Wordpress.Image();

                string Ficheiro = "";
                string mimetype = "";
                string FicheiroOrig = "";
                string Picture_LinkWordpress = "";

                string FicheiroCode = "";

                string Picture_IDWordpress = "";
                string Extensao = "";

                FicheiroOrig = (objListaDocumentos.Valor(1)).ToString();
                FicheiroCode = (objListaDocumentos.Valor(0)).ToString();
                Picture_LinkWordpress = (objListaDocumentos.Valor(3)).ToString();
                Picture_IDWordpress = (objListaDocumentos.Valor(4)).ToString();

                Extensao = Path.GetExtension(FicheiroOrig);

                try
                {
                    if (Picture_LinkWordpress.Trim().Length > 0)
                    {
                        objImagem.src = Picture_LinkWordpress;
                        objImagem.title = (objListaDocumentos.Valor(2)).ToString();
                        objImagem.alt = FicheiroOrig;
                        objImagem.position = Ordem;
                        // The id is '0' when the column is NULL, through the isnull in the query.
                        objImagem.id = Convert.ToInt32(Picture_IDWordpress);
                        lstImagens.Add(objImagem);
                    }
                    else
                    {

                        JoeBlogs.WordPressWrapper objMediaContents = new WordPressWrapper(clsDadosWordpress.wordpress_url + "xmlrpc.php", clsDadosWordpress.UserAdmin, clsDadosWordpress.PasswordAdmin);
                        var objBD = Motor.DSO.Plat.RegistryDrarotro.DaPercursoDados("GCP", "Default");
                        // Same path rule as for documents: doubled backslashes are collapsed
                        // unless the path starts with a backslash.
                        Ficheiro = objBD + "\\ANEXOS\\" + FicheiroCode + Extensao;

                        if (Ficheiro.Substring(0, 1) != "\\")
                            Ficheiro=Ficheiro.Replace("\\\\", "\\");

                        if (chkLogCompleto.Checked == true)
                            DaLog("Imagem a Sincronizar: " + Ficheiro);

                        if (System.IO.File.Exists(Ficheiro) == false)
                        {
                            DaLog(string.Format("Importação de Imagens - Artigo ({0}) - Ficheiro Inexistente ({1})", Produto.sku, Ficheiro.Replace("\\\\", "\\")));

                        }
                        else

                        {

                            switch (Extensao.Replace(".", "").ToUpper())
                            {
                                case "JPG":
                                case "JPEG":
                                    mimetype = "image/jpeg";
                                    break;

                                case "PNG":
                                    mimetype = "image/png";
                                    break;

                                case "GIF":
                                    mimetype = "image/gif";
                                    break;

                                default:
                                    mimetype = "image/jpeg";
                                    break;


                            }

                            if (chkLogCompleto.Checked == true)
                                DaLog("Inicio da importação da Imagem: " + Ficheiro);

                            // An empty return means the upload failed and was already logged; the
                            // image is then left out.
                            string ImageUploaded = UploadFiletoFTP(Ficheiro, FicheiroOrig);

                            if (ImageUploaded.Length > 0)
                            {
                                if (chkLogCompleto.Checked == true)
                                    DaLog("Importado com sucesso: " + Ficheiro);

                                objImagem.src = ImageUploaded;
                                objImagem.title = (objListaDocumentos.Valor(2)).ToString();
                                objImagem.alt = FicheiroOrig;
                                objImagem.position = Ordem;
                                lstImagens.Add(objImagem);
                            }
                        }


                    }


                }
                catch (Exception err)
                {
                    DaLog(string.Format("Ocorreu um Erro - Importação de Imagens - Artigo '{0}' - Imagem '{1}' - {2}", Produto.sku, Ficheiro, this.TrataErro(err.Message)));

                }

                objListaDocumentos.Seguinte();

                Ordem += 1;

            }

            Produto.images = lstImagens;

            if (chkLogCompleto.Checked == true)
                DaLog("Importação de Imagens do Artigo (Fim): " + Produto.sku);
        }

        /// <summary>
        /// Uploads one file over FTP to FTPAddress plus the destination name, and returns its
        /// public URL, FTPWebSite plus the same name. If anything fails, it logs the error and
        /// returns an empty string. The source path comes from the platform's file location for
        /// OriginalFile, and the whole file is read into memory and sent in binary mode.
        /// </summary>
        private string UploadFiletoFTP(string OriginalFile, string DestinationFile)
        {
            var result = "";
            try
            {

                var website = this.clsDadosWordpress.FTPAddress + DestinationFile;

                string source = Plataforma.Ficheiros.DaLocalizacaoFicheiro(OriginalFile);

                FtpWebRequest odRq = (FtpWebRequest)WebRequest.Create(website);
                odRq.UseBinary = true;
                odRq.Method = WebRequestMethods.Ftp.UploadFile;
                odRq.Credentials = new NetworkCredential(this.clsDadosWordpress.FTPLogin, this.clsDadosWordpress.FTPPassword);
                byte[] b = File.ReadAllBytes(source);

                odRq.ContentLength = b.Length;
                using (Stream s = odRq.GetRequestStream())
                    s.Write(b, 0, b.Length);
                odRq.GetResponse().Close();

                result = this.clsDadosWordpress.FTPWebSite + DestinationFile;

            }
            catch (Exception err)
            {
                DaLog("Ocorreu um Erro - Upload de Imagem - " + OriginalFile + " - " + this.TrataErro(err.ToString()));
            }

            return result;


        }

        /// <summary>
        /// Deletes from the shop each article that still has a shop ID but is no longer flagged for
        /// export, then sets its ID to '0'. The reset runs only after the DELETE returns, so a
        /// failed deletion keeps the ID. The rethrow stops the loop at that article and leaves the
        /// rest for a later run.
        /// </summary>
        private void EliminaArtigosIntegrados()
        {
            string strSql = "";
            string IDWordPress = "";
            string Artigo = "";

            DaLog(" ***************** Sincronização de Artigos - Iniciada ***************** ");

            strSql = " ";
            strSql += " select Artigo, isnull(Artigo.CDU_IDWORDPRESS,'') as ID";
            strSql += " from Artigo WITH (NOLOCK)";
            strSql += " Where 1=1";
            strSql += " AND isnull(Artigo.CDU_ExportaWordpress,0)=0";
            strSql += " AND isnull(Artigo.CDU_IDWORDPRESS,'0')<>'0'";
            strSql += " order by Artigo";

            StdBELista objArtigos = Motor.Consulta(strSql);
            objArtigos.NoInicio();

            if (!objArtigos.NoFim())
            {
                DaLog(" ***************** Remoção dos Dados (Artigos) do Site - Iniciada ***************** ");
                while (!objArtigos.NoFim())
                {
                    Artigo = (objArtigos.Valor(0)).ToString();
                    IDWordPress = (objArtigos.Valor(1)).ToString();

                    try
                    {
                        this.DeleteWoocommerceProduct(IDWordPress);
                        this.ExecutaSql(string.Format("Update Artigo Set CDU_IDWORDPRESS='0' Where Artigo='{0}'",Artigo ));
                        DaLog(string.Format("Dados do artigo '{0}' eliminados do site",Artigo ));

                    }
                    catch (Exception)
                    {

                        throw;
                    }



                    objArtigos.Seguinte();
                }

                DaLog(" ***************** Remoção dos Dados (Artigos) do Site - Finalizada ***************** ");
            }
           
        }




        #endregion


        #region Clientes

        /// <summary>
        /// Sends flagged customers along with their CRM contacts. The full mode picks only
        /// customers changed since their stored version; demo mode takes ten flagged customers and
        /// stops after ten.
        /// </summary>
        private void IntegraClientes()
        {
            string strSql = "";
            int NumRegistosTeste = 0;

            var objResposta = "";

            GcpBECliente objCliente = new GcpBECliente();

            CrmBEContactos objContactos = new CrmBEContactos();

            DaLog(" ***************** Sincronização de Clientes - Inicializada ***************** ");
            strSql = " ";
            if (this.clsDadosWordpress.IsDemoVersion == true)
            {
                strSql += " select Top 10 cliente";
                strSql += " from clientes WITH (NOLOCK)";
                strSql += " Where 1=1";
                strSql += " AND isnull(Clientes.CDU_ExportaWordpress,0)=1";
                strSql += " order by cliente";
            }
            else
            {
                strSql += " select distinct clientes.cliente";
                strSql += " from clientes WITH (NOLOCK)";
                strSql += " LEFT JOIN [dbo].[TDU_SyncWordpress] TDU WITH (NOLOCK) on clientes.cliente=Tdu.CDU_Codigo AND TDU.CDU_Tabela='Clientes'";
                strSql += " Where 1=1 ";
                // Same version test as for articles, comparing clientes.VersaoUltAct with the
                // 'Clientes' row in TDU_SyncWordpress; a missing row or a NULL version also
                // selects the customer.
                strSql += " AND (CONVERT(NVARCHAR(MAX), CONVERT(BINARY(8), clientes.VersaoUltAct), 1)>TDU.CDU_VersaoUltAct OR TDU.CDU_VersaoUltAct IS NULL)";
                strSql += " AND isnull(Clientes.CDU_ExportaWordpress,0)=1";
                
                
            }

            StdBELista objClientes = Motor.Consulta(strSql);
            objClientes.NoInicio();

            while (!objClientes.NoFim())
            {
                objCliente = Motor.Comercial.Clientes.Edita((objClientes.Valor(0)).ToString());

                // Contacts are listed for entity type "C" and this customer code;
                // IntegrateCustomer takes the email address from them.
                objContactos = Motor.CRM.Contactos.ListaContactosDaEntidade("C", objCliente.get_Cliente());

                IntegrateCustomer(objCliente, objContactos, out objResposta);
                objClientes.Seguinte();

                NumRegistosTeste += 1;
                if (NumRegistosTeste > 9 && this.clsDadosWordpress.IsDemoVersion == true)
                {
                    break;
                }
            }

            DaLog(" ***************** Sincronização de Clientes - Finalizada ***************** ");

            CarregaLista("Clientes");
        }

        /// <summary>
        /// Creates or updates a shop customer from an ERP customer. The username is the customer
        /// code and the first name is the customer's name. Billing and shipping addresses are both
        /// the customer's main address, and billing also carries the phone. A customer with no
        /// email at all is only logged and not sent. A new customer gets a generated password,
        /// which is stored with the new id.
        /// </summary>
        private void IntegrateCustomer(GcpBECliente Cliente, CrmBEContactos Contactos, out string Erros)
        {
            var objResposta = "";
            var IDWordPress = "";
            Erros = "";

            StdBECampos objCampos = new StdBECampos();
            CrmBEContacto objContacto = new CrmBEContacto();

            objCampos = Cliente.get_CamposUtil();



            foreach (StdBECampo Campo in objCampos)
            {
                if (Campo.Nome.ToUpper() == "CDU_IDWORDPRESS")
                    IDWordPress = (Campo.Valor).ToString();
            }

            Wordpress.Customer wpCustomer = new Wordpress.Customer();
            Wordpress.BillingAddress wpBillingAddress = new Wordpress.BillingAddress();
            Wordpress.ShippingAddress wpShippingAddress = new Wordpress.ShippingAddress();

            wpCustomer.first_name = Cliente.get_Nome();
            wpCustomer.username = Cliente.get_Cliente();

            // Each contact is reloaded by its ID, and within it Email, then EmailAssist, then
            // EmailResid are tried; the first non-blank one ends the search over all contacts.
            foreach (CrmBEContacto objContactoTemp in Contactos)
            {
                 objContacto = Motor.CRM.Contactos.EditaID(objContactoTemp.get_ID());

                if (objContacto.get_Email() != null)
                {
                    if (objContacto.get_Email().Trim() != "")
                    {
                        wpCustomer.email = objContacto.get_Email();
                        break;
                    }
                        
                }

                if (objContacto.get_EmailAssist() != null)
                {
                    if (objContacto.get_EmailAssist().Trim() != "")
                    {
                        wpCustomer.email = objContacto.get_EmailAssist();
                        break;
                    }

                }

                if (objContacto.get_EmailResid() != null)
                {
                    if (objContacto.get_EmailResid().Trim() != "")
                    {
                        wpCustomer.email = objContacto.get_EmailResid();
                        break;
                    }

                }
            }
            

            // A password is generated only when the customer has no shop ID; updates do not
            // generate one.
            if (IDWordPress.Length == 0 || IDWordPress == "0")
                wpCustomer.password = GeneratePassword();


            wpBillingAddress.address_1 = Cliente.get_Morada();
            wpBillingAddress.address_2 = Cliente.get_Morada2();
            wpBillingAddress.city = Cliente.get_Localidade();
            wpBillingAddress.country = Cliente.get_Pais();
            wpBillingAddress.postcode = Cliente.get_CodigoPostal();
            wpBillingAddress.phone = Cliente.get_Telefone();

            wpCustomer.billing_address = wpBillingAddress;

            wpShippingAddress.address_1 = Cliente.get_Morada();
            wpShippingAddress.address_2 = Cliente.get_Morada2();
            wpShippingAddress.city = Cliente.get_Localidade();
            wpShippingAddress.country = Cliente.get_Pais();
            wpShippingAddress.postcode = Cliente.get_CodigoPostal();

            wpCustomer.shipping_address = wpShippingAddress;

            if (wpCustomer.email == null)
                DaLog("Cliente - " + wpCustomer.username + " - Cliente sem Email definido");
            else
            {
                try
                {
                    if (IDWordPress.Length > 0 && IDWordPress != "0")
                    {
                        // An update sends the payload to customers/{id} and keeps the stored ID
                        // without reading the reply.
                        objResposta = this.SendHttpClientRequest<Wordpress.Customer>(this.clsDadosWordpress.wordpress_API + "customers/" + IDWordPress, FrmImportWordpress.RequestMethod.POST, wpCustomer);

                        ActualizaSyncWordpress("Clientes", wpCustomer.username, IDWordPress);
                        DaLog("Cliente Atualizado - " + wpCustomer.username);
                    }
                    else
                    {
                        objResposta = this.SendHttpClientRequest<Wordpress.Customer>(this.clsDadosWordpress.wordpress_API + "customers", FrmImportWordpress.RequestMethod.POST, wpCustomer);
                        objResposta = objResposta.Substring(objResposta.IndexOf(':') + 1, objResposta.Length - objResposta.IndexOf(':') - 2);
                        Wordpress.Customer customerWP = DeserializeJSon<Wordpress.Customer>(objResposta);

                        ActualizaSyncWordpress("Clientes", wpCustomer.username, customerWP.id.ToString(), wpCustomer.password);
                        DaLog("Cliente Sincronizado - " + wpCustomer.username);
                    }
                }
                catch (Exception err)
                {
                    DaLog("Ocorreu um Erro - Cliente - " + wpCustomer.username + " - " + this.TrataErro(err.Message));
                }

            }
        }
        #endregion

        #region Encomendas

        /// <summary>
        /// Reads the shop's orders page by page, starting at page 1, and creates a sales document
        /// for each order that no document is linked to yet; it stops at the first empty page.
        /// </summary>
        private void IntegraEncomendas()
        {
            DaLog(" ***************** Sincronização de Encomendas - Inicializada ***************** ");
            string adRq = "";
            var result = "";
            Wordpress.OrderList lstEncomendas;
            int Pagina = 0;

            // The shop lists its orders a page at a time: each page is read until one comes back empty.
            do
            {
                Pagina += 1;
                // The page number goes in through parms, so it becomes a signed parameter over
                // http or a plain query string over https.
                adRq = this.SendHttpClientRequest<string>(this.clsDadosWordpress.wordpress_API + "orders", FrmImportWordpress.RequestMethod.GET, string.Empty, new Dictionary<string, string> { { "page", Pagina.ToString() } });
                adRq = adRq.Substring(adRq.IndexOf(':') + 1, adRq.Length - adRq.IndexOf(':') - 2);

                lstEncomendas = DeserializeJSon<Wordpress.OrderList>(adRq);

                foreach (Wordpress.Order ordemCompra in lstEncomendas)
                {
                    // An order counts as new when no CabecDoc row has its id in CDU_IDWordPress;
                    // DaValorAtributo returns "" when there is no row.
                    result = string.Format("select isnull(tipodoc,'') as Result from CabecDoc where CDU_IDWordPress='{0}'", ordemCompra.id.ToString());

                    result = DaValorAtributo(result);

                    if (result.Trim().Length == 0)
                         CriaEncomenda(ordemCompra);
                }
            } while (lstEncomendas.Count > 0);

            DaLog(" ***************** Sincronização de Encomendas - Finalizada ***************** ");

            CarregaLista("Encomendas");
        }

        /// <summary>
        /// Returns column 0 of the first row as text, or "" when the query returns no rows or the
        /// value cannot be turned into text. The loop never reads past the first row.
        /// </summary>
        private string DaValorAtributo(String sql)
        {
            var result = "";
            StdBELista objLista;
            objLista = Motor.Consulta(sql);
            objLista.NoInicio();
            while (!objLista.NoFim())
            {
                try
                {
                    result = (objLista.Valor(0)).ToString();
                }
                catch (Exception)
                {
                    result = "";
                }
                break;
            }
            return result;
        }


        /// <summary>
        /// Turns one shop order into an ERP sales document of the configured type. The entity is
        /// the customer whose CDU_IDWordpress equals the order's customer_id, or the generic sale
        /// customer from the parameters for guest orders and unknown ids; with neither, no document
        /// is created. Each line with an SKU becomes an article line at the order's price, and
        /// shipping and two comment lines are added. Totals are then computed, the document is
        /// saved, and its ID is linked to the order id.
        /// </summary>
        private void CriaEncomenda(Wordpress.Order WPEncomenda)
        {
            var result = "";
            var sql = "";
            var ActualizaDoc = "";

            string CliVendaGeral = Motor.Comercial.Params.get_ClienteVD();

            sql = "select top 1 cliente as Result from clientes where CDU_IDWordpress='{0}'";
            sql = string.Format(sql, WPEncomenda.customer_id);
            result = this.DaValorAtributo(sql);

            if (result == "" || WPEncomenda.customer_id == 0)
            {
                result = CliVendaGeral;
            }

               

            if (result != "")
            {

                GcpBEDocumentoVenda objEncomenda = new GcpBEDocumentoVenda();

                objEncomenda.set_Tipodoc(this.clsDadosWordpress.TipoDoc);

                // The configured series is used only when it exists for this document type;
                // otherwise the default series for the type at the current date is used.
                if (this.clsDadosWordpress.SerieDoc.Length > 0 && Motor.Comercial.Series.Existe("V", this.clsDadosWordpress.TipoDoc, this.clsDadosWordpress.SerieDoc))
                    objEncomenda.set_Serie(this.clsDadosWordpress.SerieDoc);
                else
                    objEncomenda.set_Serie(Motor.Comercial.Series.DaSerieDefeito("V", this.clsDadosWordpress.TipoDoc, DateTime.Now));

                objEncomenda.set_Entidade(result);
                objEncomenda.set_TipoEntidade("C");
                objEncomenda.set_CondPag("1");
                objEncomenda.set_ModoPag("NUM");
                
                // Called after the entity and payment fields are set, so the engine fills the
                // remaining data from the customer. The notes, and for the generic customer the
                // name and address, are set afterwards and so are not replaced by this fill.
                Motor.Comercial.Vendas.PreencheDadosRelacionados(ref objEncomenda);


                objEncomenda.set_Observacoes(WPEncomenda.note);
            
                // For the generic customer, the document carries the buyer's name and billing
                // address from the order, since the generic customer record does not identify the
                // buyer.
                if (result == CliVendaGeral)
                {
                    objEncomenda.set_Nome(WPEncomenda.customer.first_name + " " + WPEncomenda.customer.last_name);
                    objEncomenda.set_Morada(WPEncomenda.billing_address.address_1);
                    objEncomenda.set_Morada2(WPEncomenda.billing_address.address_2);
                    objEncomenda.set_Localidade(WPEncomenda.billing_address.city);
                    // The billing city is used both as the locality and as the postcode locality.
                    objEncomenda.set_LocalidadeCodigoPostal(WPEncomenda.billing_address.city);
                    objEncomenda.set_CodigoPostal(WPEncomenda.billing_address.postcode);

                }


                string Artigo="";
                double qtd = 0;
                double PVP = 0;
                double desconto = 0;
                string Armazem="";
                string Localizacao="";
                

                foreach (Wordpress.LineItem prodVenda in WPEncomenda.line_items)
                {

                    // Lines without an SKU cannot be matched to an article and are skipped; the
                    // SKU is taken as the article code, as IntegrateProduct set it.
                    if (prodVenda.sku != null && prodVenda.sku != "")
                    {
                        Artigo = prodVenda.sku;

                        // The warehouse is the article's suggested warehouse, or else the general
                        // suggested one from the parameters; the location falls back to the
                        // warehouse code.
                        Armazem = Motor.Comercial.Artigos.DaValorAtributo(Artigo, "ArmazemSugestao");

                        if (Armazem.Length == 0)
                        {
                            Armazem = Motor.Comercial.Params.get_ArmazemSugestao();
                        }

                        Localizacao = Motor.Comercial.Artigos.DaValorAtributo(Artigo, "LocalizacaoSugestao");

                        if (Localizacao.Length == 0)
                        {
                            Localizacao = Armazem;
                        }

                        qtd = (double)prodVenda.quantity;
                        PVP = (double)prodVenda.price;

                        // The discount stays 0, so each line is priced exactly at the order line's
                        // price.
                        Motor.Comercial.Vendas.AdicionaLinha(ref objEncomenda, Artigo, qtd, Armazem, Localizacao, PVP, desconto);
                    }
                }

                // A shipping line is added only when shipping is non-zero; the two comment lines
                // that follow always record the order number and the payment method title.
                if (WPEncomenda.total_shipping != 0m)
                {
                    Motor.Comercial.Vendas.AdicionaLinhaEspecial(ref objEncomenda, vdTipoLinhaEspecial.vdLinha_portes, (double)WPEncomenda.total_shipping, "Portes");
                }

                Motor.Comercial.Vendas.AdicionaLinhaEspecial(ref objEncomenda, vdTipoLinhaEspecial.vdLinha_Comentario, 0d, "Encomenda WooCommerce #" + WPEncomenda.id.ToString());
                Motor.Comercial.Vendas.AdicionaLinhaEspecial(ref objEncomenda, vdTipoLinhaEspecial.vdLinha_Comentario, 0d, "Método de Pagamento: " + WPEncomenda.payment_details.method_title);

                Motor.Comercial.Vendas.CalculaValoresTotais(ref objEncomenda);

                try
                {
                    Motor.Comercial.Vendas.Actualiza(ref objEncomenda, ActualizaDoc, "", "");

                    if (ActualizaDoc != "")
                    {
                        ActualizaDoc = " - Aviso - " + ActualizaDoc;
                    }

                    
                    // Linking the document ID to the order id is what stops IntegraEncomendas from
                    // creating the document twice. If saving throws, no link is stored and the
                    // order is tried again on the next run.
                    ActualizaSyncWordpress("CabecDoc", objEncomenda.get_ID(), WPEncomenda.id.ToString());

                    DaLog("Criação de Encomenda (" + objEncomenda.get_Tipodoc() + " " + objEncomenda.get_Serie() + "/" + objEncomenda.get_NumDoc() + ") " + ActualizaDoc);
                
                }
                catch (Exception err)
                {
                    DaLog("Criação de Encomenda - Erro na Criação - " + this.TrataErro(err.Message));
                }                

            }           
        }
        #endregion

        #region WebServices

        /// <summary>
        /// Sends one request to the shop and returns the reply body as text. The URL is
        /// wordpress_url followed by the endpoint and the query from GetOAuthEndPoint; over https
        /// the key and secret go as network credentials instead of a signature. Non-string bodies
        /// are serialized to wrapped JSON and written as UTF-8. When the server answers with an
        /// error and a body, that body becomes the message of a new Exception, which TrataErro
        /// later parses.
        /// </summary>
        public string SendHttpClientRequest<T>(string endpoint, RequestMethod method, T requestBody, Dictionary<string, string> parms = null)
        {
            var myEndPoint = "";
            HttpWebRequest httpRequest = null;

            
            try
            {
                myEndPoint = this.clsDadosWordpress.wordpress_url + GetOAuthEndPoint(method.ToString(), endpoint, parms);

                httpRequest = (HttpWebRequest)WebRequest.Create(myEndPoint);

                if (this.clsDadosWordpress.wordpress_url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    httpRequest.Credentials = new NetworkCredential(this.clsDadosWordpress.wordpress_key, this.clsDadosWordpress.wordpress_secret);
                }
                httpRequest.Method = method.ToString();
                httpRequest.ContentType = "application/json";

                // The check is on the runtime type, so the string.Empty passed by GET and DELETE
                // calls writes no body at all.
                if (requestBody.GetType() != typeof(string))
                {
                    byte[] _byteVersion = Encoding.UTF8.GetBytes(SerializeJSon<T>(requestBody));
                    using (Stream stream = httpRequest.GetRequestStream())
                        stream.Write(_byteVersion, 0, _byteVersion.Length);
                }
                using (WebResponse response = httpRequest.GetResponse())
                    return GetStreamContent(response.GetResponseStream(), Common.Charset(response.ContentType));
            }
            catch (WebException ex)
            {
                // When there is no response, or the response has no body to read, the original
                // WebException is rethrown unchanged.
                if ((httpRequest != null) && (httpRequest.HaveResponse))
                {
                    if (ex.Response != null)
                        throw new Exception(GetStreamContent(ex.Response.GetResponseStream(), Common.Charset(ex.Response.ContentType)));
                    else
                        throw ex;
                   
                   
                }
                else
                    throw ex;
            }
        }

        /// <summary>
        /// Returns the endpoint with its query string. Over https the query holds only the given
        /// parameters, so page=2 gives orders?page=2. Otherwise an OAuth 1.0a style signature is
        /// built. The consumer key, nonce, signature method, timestamp and given parameters are
        /// sorted by key into the base string METHOD&amp;encoded-URL&amp;params. That string is
        /// signed with the secret through Common.GetSHA256, and every value, signature included, is
        /// escaped into the query.
        /// </summary>
        private string GetOAuthEndPoint(string method, string endpoint, Dictionary<string, string> parms = null)
        {
            if (this.clsDadosWordpress.wordpress_url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                if (parms == null)
                {
                    return endpoint;
                }
                else
                {
                    string ps = string.Empty;
                    foreach (KeyValuePair<string, string> x in parms)
                        ps += x.Key + "=" + x.Value + "&";
                    return endpoint + "?" + ps.TrimEnd('&');
                }
            }

            // The nonce is a SHA-1 hash taken from Common.GetUnixTime(true), and the timestamp is
            // Common.GetUnixTime(false).
            var oauth_nonce = Common.GetSHA1(Common.GetUnixTime(true));
            var oauth_timestamp = Common.GetUnixTime(false);
            var oauth_signature = string.Empty;
            var base_request_uri = this.clsDadosWordpress.wordpress_url + endpoint;

            Dictionary<string, string> oauth_parameters = new Dictionary<string, string>();
            oauth_parameters.Add("oauth_consumer_key", this.clsDadosWordpress.wordpress_key);
            oauth_parameters.Add("oauth_nonce", oauth_nonce);
            oauth_parameters.Add("oauth_signature_method", "HMAC-SHA256");
            oauth_parameters.Add("oauth_timestamp", oauth_timestamp);

            if (parms != null)
            {
                foreach (KeyValuePair<string, string> x in parms)
                    oauth_parameters.Add(x.Key, x.Value);
            }

            // The full URL is percent-encoded as one value, so the : and / characters become %3A
            // and %2F in the base string; the two replacements make sure those escapes are
            // uppercase.
            base_request_uri = Uri.EscapeDataString(base_request_uri);
            base_request_uri = base_request_uri.Replace("%2f", "%2F").Replace("%3a", "%3A");

            String p1 = string.Empty;
            // Each pair is appended as key%3Dvalue%26, that is key=value& already encoded once.
            // The next line cuts the final %26, three characters, so with parameters a=1 and b=2
            // the base string ends in a%3D1%26b%3D2.
            foreach (KeyValuePair<string, string> x in oauth_parameters.OrderBy(x => x.Key))
                p1 += x.Key + "%3D" + x.Value + "%26";

            var signature_base_string = method.ToUpper() + "&" + base_request_uri + "&" + p1.Substring(0, p1.Length - 3);
            // The base string is appended to Common.DebugInfo before signing.
            Common.DebugInfo.Append(signature_base_string);
            p1 += "oauth_signature%3D" + Common.GetSHA256(this.clsDadosWordpress.wordpress_secret, signature_base_string);
            // The signature joins the parameters that go into the URL, after the base string was
            // built without it.
            oauth_parameters.Add("oauth_signature", Common.GetSHA256(this.clsDadosWordpress.wordpress_secret, signature_base_string));
            string p = string.Empty;
            foreach (KeyValuePair<string, string> x in oauth_parameters)
                p += x.Key + "=" + Uri.EscapeDataString(x.Value) + "&";
            return endpoint + "?" + p.TrimEnd('&');
        }

        /// <summary>
        /// Reads the whole stream in 512-byte blocks and returns it decoded with the named charset.
        /// The char buffer is sized for the most characters 512 bytes can decode to, so a single
        /// GetChars call always fits.
        /// </summary>
        private string GetStreamContent(Stream s, string charset)
        {
            StringBuilder sb = new StringBuilder();
            byte[] b = new byte[512];
            int r = 0;
            // A character split between two reads is kept by the decoder until its last bytes come.
            Encoding encoding = Encoding.GetEncoding(charset);
            Decoder decoder = encoding.GetDecoder();
            char[] c = new char[encoding.GetMaxCharCount(b.Length)];
            r = s.Read(b, 0, b.Length);
            while (r > 0)
            {
                sb.Append(c, 0, decoder.GetChars(b, 0, r, c, 0));
                r = s.Read(b, 0, b.Length);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Serializes with DataContractJsonSerializer and wraps the result in an object keyed by
        /// the lower-cased type name. A Wordpress.Product becomes {"product":{...}}, a Product_Tag
        /// becomes {"product_tag":{...}}, and an array type Product[] becomes {"products":[...]}.
        /// Dates use yyyy-MM-ddTHH:mm:ssZ, and dictionaries are written as plain JSON objects.
        /// </summary>
        public static string SerializeJSon<T>(T t)
        {
            DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings()
            {
                DateTimeFormat = new DateTimeFormat("yyyy-MM-ddTHH:mm:ssZ"),
                UseSimpleDictionaryFormat = true
            };
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), settings);
            serializer.WriteObject(ms, t);
            byte[] json = ms.ToArray();
            string s = Encoding.UTF8.GetString(json, 0, json.Length);
            if (typeof(T).IsArray)
                s = "{\"" + typeof(T).Name.ToLower().Replace("[]", "s") + "\":" + s + "}";
            else
                s = "{\"" + typeof(T).Name.ToLower() + "\":" + s + "}";

            ms.Dispose();

            return s;
        }

        /// <summary>
        /// Reads JSON text that has already been unwrapped into T, using the same date and
        /// dictionary settings; callers strip the one-key wrapper first with the Substring step.
        /// </summary>
        public static T DeserializeJSon<T>(string jsonString)
        {
            DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings()
            {
                DateTimeFormat = new DateTimeFormat("yyyy-MM-ddTHH:mm:ssZ"),
                UseSimpleDictionaryFormat = true
            };
            DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(T), settings);
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            T result = (T)deserializer.ReadObject(ms);
            ms.Dispose();

            return result;
        }
        #endregion

    }

}
