/*
 * Moves documents between an intranet site and the ERP behind Motor: supplier invoices and credit
 * notes, store orders, web orders, ICP receptions and store sales each travel through their own
 * button handler. Most flows load an XML export with XmlDocument.Load, turn each node into an ERP
 * document object, save it through Motor.Comercial, and then call an intranet export URL to mark
 * the source as exported. Every flow reads the document type and series from combo boxes that
 * CarregaDocumentos fills at startup with "TYPE/SERIES" values, so Motor must be set and the
 * combos loaded before any button runs. Some flows also print a PDF to the temp folder, email it,
 * upload it by FTP or send it to the ICP web service inside a TransactionScope. All progress and
 * every error go to the TxtLog box through DaLog, and the handlers disable the main buttons and
 * combos while they run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Transactions;
using System.Windows.Forms;
using System.Xml;
using ADODB;
using FluentFTP;
using Interop.ErpBS900;
using Interop.GcpBE900;
using Interop.StdBE900;
using Interop.StdPlatBS900;

namespace Drarotro.Wordpress.Integration
{
    public partial class FrmIntegrateIntranet : Form
    {
        /// <summary>
        /// ERP engine assigned by the first constructor; every query (Consulta), document save and
        /// attribute lookup in this class goes through it, so it must be set before Inicializa
        /// runs.
        /// </summary>
        private ErpBS Motor;
        /// <summary>
        /// Platform interface, read for the attachments folder in btnSincIntranet_Click and to
        /// build the ADO.NET connection string in GetDataSet.
        /// </summary>
        private StdBSInterfPub Plataforma;
        /// <summary>
        /// Database name substituted for the [BDLOJAS] placeholder of the store sales query, so
        /// that query can read tables of another database on the same server.
        /// </summary>
        private string BDLojas;
        private string UrlSite;
        private Globals.Wordpress clsDadosWordpress;
        private object motor;
        private object plataforma;

        /// <summary>
        /// Multiline log box; it is written only through DaLog and cleared by btnLimparLog_Click.
        /// </summary>
        private TextBox TxtLog;
        private Label label1;
        private Label label2;
        private PictureBox pictureBox1;
        private Button BtnFornecedores;
        private GroupBox GrpFornecedores;
        private Label lblDocCredito;
        private ComboBox cmbDocCredito;
        private Label lblDocFatura;
        private ComboBox cmbDocFatura;
        private CheckBox chkLogCompleto;
        private Button btnLimparLog;
        private Label label3;
        private ComboBox cmbArmazem;
        private GroupBox groupBox1;
        private Label label6;
        private ComboBox cmbDocInterno;
        private Button BtnEncomendas;
        private Button BtnFornecedoresICP;
        private Label label5;
        private ComboBox cmbDocCompra;
        private Label label4;
        private ComboBox cmbDocTransf;
        private Label label7;
        /// <summary>
        /// Holds a fixed list of supplier codes ("20", "1", "100") that become the FORNECEDOR
        /// filter of the supplier export and match the cases of the switch in TrataXMLFornecedores.
        /// </summary>
        private ComboBox cmbFornecedor;
        private GroupBox groupBox2;
        private Button BtnCriarProdutos;
        private Label LblVersao;
        private GroupBox groupBox3;
        private Label label8;
        private ComboBox cmbDocVenda;
        private Button BtnEncomendasInternet;
        private Label label9;
        private ComboBox cmbDocVendaGuia;
        /// <summary>
        /// When checked, each flow logs a line for every article it adds; when unchecked, only the
        /// document-level messages are written.
        /// </summary>
        private CheckBox chkApresentaDetalhes;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Motor and the other fields are assigned before Inicializa because Inicializa runs
        /// queries through Motor; InitializeComponent must come first because CarregaDocumentos
        /// fills controls it creates. The ref parameters are only read.
        /// </summary>
        public FrmIntegrateIntranet(ref string URL, ref string BaseDadosLojas, ref ErpBS MotorERP, ref StdBSInterfPub PlataformaERP)
        {
            InitializeComponent();
            Motor = MotorERP;
            Plataforma = PlataformaERP;
            BDLojas = BaseDadosLojas;
            UrlSite = URL;
            Inicializa();
        }

        public FrmIntegrateIntranet(ref object motor, ref object plataforma)
        {
            this.motor = motor;
            this.plataforma = plataforma;
        }

        /// <summary>
        /// Runs once at construction: fills every document combo from the ERP and shows the
        /// assembly version in the corner label.
        /// </summary>
        private void Inicializa()
        {
            CarregaDocumentos();
            Version versao = Assembly.GetExecutingAssembly().GetName().Version;
            LblVersao.Text = string.Format(" - Ver.: {0} -  ", versao.Major + "." + versao.Minor + "." + versao.Build);
        }

        /// <summary>
        /// Fills the combos that every flow reads its document type and series from. Each combo
        /// first gets a " - Selecione - " item with value "", then one item per row whose value is
        /// "TYPE/SERIES", for example type FT and series A give "FT/A". The combos are cleared
        /// first, so calling this again does not duplicate items.
        /// </summary>
        private void CarregaDocumentos()
        {
            string sql = "";
            StdBELista lista;

            // Only active series whose start year is at least last year are listed: run in year N,
            // a series starting in N-1 or N appears, one starting in N-2 does not. Only the first
            // three columns are read below.
            sql = "select Documento + '/' + SC.Serie, DC.Descricao + ' - ' +  Documento + '/' + SC.Serie as Descricao, PagarReceber, TipoDocSTK, TipoDocumento ";
            sql += "from DocumentosCompra DC WITH (NOLOCK) Inner Join SeriesCompras SC  WITH (NOLOCK) on DC.Documento=SC.TipoDoc ";
            sql += "Where SC.SerieInactiva='0' AND YEAR(SC.DataInicial) >= Year(getdate())-1 ";
            sql += "order by TipoDocumento, Descricao";
            lista = Motor.Consulta(ref sql);

            cmbDocFatura.Items.Clear();
            cmbDocFatura.Items.Add(new ItemComboBox(" - Selecione - ", ""));
            cmbDocCompra.Items.Clear();
            cmbDocCompra.Items.Add(new ItemComboBox(" - Selecione - ", ""));
            cmbDocCredito.Items.Clear();
            cmbDocCredito.Items.Add(new ItemComboBox(" - Selecione - ", ""));

            // NoInicio/NoFim/Seguinte is the cursor pattern used for every result list here;
            // Seguinte must run on each pass or the loop never ends.
            lista.NoInicio();
            while (!lista.NoFim())
            {
                string codigo = lista.Valor(0).ToString();
                string descricao = lista.Valor(1).ToString();
                // Documents with PagarReceber "P" feed both the invoice and the store-purchase
                // combos; any other value, including an empty one, goes only to the credit-note
                // combo.
                if (lista.Valor(2).ToString() == "P")
                {
                    cmbDocFatura.Items.Add(new ItemComboBox(descricao, codigo));
                    cmbDocCompra.Items.Add(new ItemComboBox(descricao, codigo));
                }
                else
                {
                    cmbDocCredito.Items.Add(new ItemComboBox(descricao, codigo));
                }
                lista.Seguinte();
            }

            // Lists every warehouse, with no active or date filter; the value is the warehouse
            // code and it becomes the ARMAZEM filter of the supplier export.
            sql = "select Armazem, Descricao ";
            sql += "from Armazens ";
            sql += "order by Descricao";
            lista = Motor.Consulta(ref sql);

            cmbArmazem.Items.Clear();
            cmbArmazem.Items.Add(new ItemComboBox(" - Selecione - ", ""));
            lista.NoInicio();
            while (!lista.NoFim())
            {
                string codigo = lista.Valor(0).ToString();
                string descricao = lista.Valor(1).ToString();
                cmbArmazem.Items.Add(new ItemComboBox(descricao, codigo));
                lista.Seguinte();
            }

            // Internal document series, filtered like the purchase series; this list feeds
            // cmbDocInterno, which CriaDocumentoInternoEncomenda reads.
            sql = "select Documento + '/' + SC.Serie, DC.Descricao + ' - ' +  Documento + '/' + SC.Serie as Descricao, PagarReceber, TipoDocSTK, TipoDocumento ";
            sql += "from DocumentosInternos DC WITH (NOLOCK) Inner Join SeriesInternos SC  WITH (NOLOCK) on DC.Documento=SC.TipoDoc ";
            sql += "Where SC.SerieInactiva='0'  AND YEAR(SC.DataInicial) >= Year(getdate())-1 ";
            sql += "order by TipoDocumento, Descricao";
            lista = Motor.Consulta(ref sql);

            cmbDocInterno.Items.Clear();
            cmbDocInterno.Items.Add(new ItemComboBox(" - Selecione - ", ""));
            lista.NoInicio();
            while (!lista.NoFim())
            {
                string codigo = lista.Valor(0).ToString();
                string descricao = lista.Valor(1).ToString();
                cmbDocInterno.Items.Add(new ItemComboBox(descricao, codigo));
                lista.Seguinte();
            }

            // Only stock documents with TipoDocumento '3' are offered; cmbDocTransf is read by
            // CriaDocumentoStockICP and TrataXMLEncomendasICP.
            sql = "select Documento + '/' + SS.Serie, SS.Descricao + ' - ' +  Documento + '/' + SS.Serie as Descricao ";
            sql += " from DocumentosStk DS WITH (NOLOCK) Inner Join SeriesStocks SS  WITH (NOLOCK) on DS.Documento=SS.TipoDoc ";
            sql += " Where SS.SerieInactiva='0'  AND YEAR(SS.DataInicial) >= Year(getdate())-1 ";
            sql += " and DS.TipoDocumento='3' ";
            sql += "order by TipoDocumento, Descricao";
            lista = Motor.Consulta(ref sql);

            cmbDocTransf.Items.Clear();
            cmbDocTransf.Items.Add(new ItemComboBox(" - Selecione - ", ""));
            lista.NoInicio();
            while (!lista.NoFim())
            {
                string codigo = lista.Valor(0).ToString();
                string descricao = lista.Valor(1).ToString();
                cmbDocTransf.Items.Add(new ItemComboBox(descricao, codigo));
                lista.Seguinte();
            }

            // The supplier list is fixed rather than queried; changing a code here also changes
            // which branch of the recipient clean-up in TrataXMLFornecedores applies.
            cmbFornecedor.Items.Clear();
            cmbFornecedor.Items.Add(new ItemComboBox(" - Selecione - ", ""));
            cmbFornecedor.Items.Add(new ItemComboBox("Cesman", "20"));
            cmbFornecedor.Items.Add(new ItemComboBox("Orniex", "1"));
            cmbFornecedor.Items.Add(new ItemComboBox("Propecuaria", "100"));

            // Sales documents with TipoDocumento '4' feed cmbDocVenda, which CriaDocumentoVenda
            // uses when the web order's state is "FA".
            sql = "select Documento + '/' + SS.Serie, SS.Descricao + ' - ' +  Documento + '/' + SS.Serie as Descricao ";
            sql += " from DocumentosVenda DS WITH (NOLOCK) Inner Join SeriesVendas SS  WITH (NOLOCK) on DS.Documento=SS.TipoDoc ";
            sql += " Where SS.SerieInactiva='0'  AND YEAR(SS.DataInicial) >= Year(getdate())-1 ";
            sql += " and DS.TipoDocumento='4' ";
            sql += "order by TipoDocumento, Descricao";
            lista = Motor.Consulta(ref sql);

            cmbDocVenda.Items.Clear();
            cmbDocVenda.Items.Add(new ItemComboBox(" - Selecione - ", ""));
            lista.NoInicio();
            while (!lista.NoFim())
            {
                string codigo = lista.Valor(0).ToString();
                string descricao = lista.Valor(1).ToString();
                cmbDocVenda.Items.Add(new ItemComboBox(descricao, codigo));
                lista.Seguinte();
            }

            // Sales documents with TipoDocumento '3' feed cmbDocVendaGuia, used by
            // CriaDocumentoVenda for any other order state.
            sql = "select Documento + '/' + SS.Serie, SS.Descricao + ' - ' +  Documento + '/' + SS.Serie as Descricao ";
            sql += " from DocumentosVenda DS WITH (NOLOCK) Inner Join SeriesVendas SS  WITH (NOLOCK) on DS.Documento=SS.TipoDoc ";
            sql += " Where SS.SerieInactiva='0'  AND YEAR(SS.DataInicial) >= Year(getdate())-1 ";
            sql += " and DS.TipoDocumento='3' ";
            sql += "order by TipoDocumento, Descricao";
            lista = Motor.Consulta(ref sql);

            cmbDocVendaGuia.Items.Clear();
            cmbDocVendaGuia.Items.Add(new ItemComboBox(" - Selecione - ", ""));
            lista.NoInicio();
            while (!lista.NoFim())
            {
                string codigo = lista.Valor(0).ToString();
                string descricao = lista.Valor(1).ToString();
                cmbDocVendaGuia.Items.Add(new ItemComboBox(descricao, codigo));
                lista.Seguinte();
            }
        }

        /// <summary>
        /// Appends one entry to the log. Every entry begins with a line break, so the first entry
        /// after a clear starts on the second line.
        /// </summary>
        private void DaLog(string Texto)
        {
            // An empty text adds only a blank line, with no time stamp, which the flows use to
            // separate documents.
            if (Texto.Length == 0)
                TxtLog.Text = TxtLog.Text + Environment.NewLine;
            else
                TxtLog.Text = TxtLog.Text + Environment.NewLine + DateTime.Now.ToShortTimeString() + " - " + Texto;

            // Moving the caret to the end keeps the newest entry in view; DoEvents lets the box
            // repaint while long loops keep the UI thread busy.
            TxtLog.Select(TxtLog.Text.Length, 0);
            TxtLog.SelectionStart = TxtLog.TextLength + 1;
            Application.DoEvents();
        }

        /// <summary>
        /// Removes every carriage return, line feed and tab; "a\r\n\tb" becomes "ab", so words
        /// separated only by a line break end up joined.
        /// </summary>
        public string Transform(string data)
        {
            string resultado = data;
            resultado = resultado.Replace("\r", "");
            resultado = resultado.Replace("\n", "");
            resultado = resultado.Replace("\t", "");
            return resultado;
        }

        private void ExecutaSql(string sql)
        {
            object registos;
            string comando = Transform(sql);
            Motor.DSO.BDAPL.Execute(comando, out registos, (int)CommandTypeEnum.adCmdUnspecified);
        }

        private string DaValorAtributo(string sql)
        {
            string valor = "";
            StdBELista lista = Motor.Consulta(ref sql);

            lista.NoInicio();
            while (!lista.NoFim())
            {
                try
                {
                    valor = lista.Valor(0).ToString();
                }
                catch (Exception)
                {
                    valor = "";
                }
                break;
            }
            return valor;
        }

        /// <summary>
        /// Enables or disables the main buttons and document combos together around each long flow.
        /// BtnFornecedoresICP, cmbFornecedor and the check boxes are not in this list and keep
        /// their state. DoEvents makes the change visible before the work starts.
        /// </summary>
        private void MudaEstadoBotoes(bool Estado)
        {
            BtnFornecedores.Enabled = Estado;
            btnLimparLog.Enabled = Estado;
            BtnEncomendas.Enabled = Estado;
            BtnEncomendasInternet.Enabled = Estado;
            BtnCriarProdutos.Enabled = Estado;
            cmbArmazem.Enabled = Estado;
            cmbDocCredito.Enabled = Estado;
            cmbDocFatura.Enabled = Estado;
            cmbDocInterno.Enabled = Estado;
            cmbDocTransf.Enabled = Estado;
            cmbDocCompra.Enabled = Estado;
            cmbDocVenda.Enabled = Estado;
            cmbDocVendaGuia.Enabled = Estado;
            Application.DoEvents();
        }

        /// <summary>
        /// Validates the two chosen documents, then downloads and saves supplier documents; the
        /// buttons are re-enabled whatever the outcome.
        /// </summary>
        private void BtnFornecedores_Click(object sender, EventArgs e)
        {
            MudaEstadoBotoes(false);

            // SelectedItem is null only when nothing was picked; the " - Selecione - " item has a
            // non-empty ToString, so choosing it passes this check.
            if (string.IsNullOrEmpty(cmbDocCredito.SelectedItem?.ToString()) || string.IsNullOrEmpty(cmbDocFatura.SelectedItem?.ToString()))
            {
                MessageBox.Show("Deve seleccionar um documento de Fatura e de Nota de Crédito a ser gerado");
            }
            else
            {
                // ValidaTiposDoc may ask the user to confirm. An exception that escapes
                // TrataXMLFornecedores, such as a load failure or a missing child node, stops the
                // remaining documents and is shown in a message box.
                if (ValidaTiposDoc())
                {
                    try
                    {
                        DaLog("A descarregar Faturas dos fornecedores....");
                        TrataXMLFornecedores();
                        DaLog("Processo de sincronização de Faturas terminado.");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
            // Runs on every path, including validation failure and caught exceptions, so the form
            // never stays disabled.
            MudaEstadoBotoes(true);
        }

        /// <summary>
        /// Checks only the invoice combo for the ICP reception flow. A value without "/" after its
        /// first character, such as the empty placeholder, skips the check and counts as valid.
        /// </summary>
        private bool ValidaTiposDocICP()
        {
            bool valido = true;
            string docFatura = "";
            int tipoDocumento = 0;

            ItemComboBox item = (ItemComboBox)cmbDocFatura.SelectedItem;
            if (item.Value.IndexOf("/") > 0)
            {
                docFatura = item.Value.Split('/')[0];

                string documento = docFatura;
                string campo = "TipoDocumento";
                // The attribute values come back untyped and are assigned to int and bool, so the
                // TabCompras fields must hold values of those kinds.
                tipoDocumento = Motor.Comercial.TabCompras.DaValorAtributo(ref documento, ref campo);

                documento = docFatura;
                campo = "LigaStocks";
                bool ligaStocks = Motor.Comercial.TabCompras.DaValorAtributo(ref documento, ref campo);

                // The user is blocked only when both conditions hold: a type-2 document with stock
                // link passes, and a type-2 document without it is rejected. Unlike
                // ValidaTiposDoc, there is no option to continue.
                if (!ligaStocks && tipoDocumento < 3)
                {
                    MessageBox.Show("O documento de Fatura '" + docFatura + "' não é de um tipo Stock/Trans ou Financeiro ou não possui ligação a Stocks. Altere por favor o documento.", "Atenção", MessageBoxButtons.OK);
                    valido = false;
                }
            }
            return valido;
        }

        /// <summary>
        /// Checks the invoice and then the credit-note document. Each one that has a stock link or
        /// a type of 4 or more triggers a Yes/No question, and a No on either makes the result
        /// false. Both questions are asked even after the first No.
        /// </summary>
        private bool ValidaTiposDoc()
        {
            bool valido = true;
            ItemComboBox item;
            string docFatura = "";
            string docCredito = "";
            int tipoDocumento = 0;
            bool ligaStocks;
            string documento, campo;

            item = (ItemComboBox)cmbDocFatura.SelectedItem;
            if (item.Value.IndexOf("/") > 0)
            {
                docFatura = item.Value.Split('/')[0];

                documento = docFatura;
                campo = "TipoDocumento";
                tipoDocumento = Motor.Comercial.TabCompras.DaValorAtributo(ref documento, ref campo);

                documento = docFatura;
                campo = "LigaStocks";
                ligaStocks = Motor.Comercial.TabCompras.DaValorAtributo(ref documento, ref campo);

                // Either condition alone triggers the question: a type-4 document without a stock
                // link still asks.
                if (ligaStocks || tipoDocumento >= 4)
                {
                    if (MessageBox.Show("O documento de Fatura '" + docFatura + "' é de um tipo Stock/Trans ou Financeiro ou possui ligação a Stocks. Deseja Avançar?", "Atenção", MessageBoxButtons.YesNo) == DialogResult.No)
                        valido = false;
                }
            }

            item = (ItemComboBox)cmbDocCredito.SelectedItem;
            if (item.Value.IndexOf("/") > 0)
            {
                docCredito = item.Value.Split('/')[0];

                documento = docCredito;
                campo = "TipoDocumento";
                tipoDocumento = Motor.Comercial.TabCompras.DaValorAtributo(ref documento, ref campo);

                documento = docCredito;
                campo = "LigaStocks";
                ligaStocks = Motor.Comercial.TabCompras.DaValorAtributo(ref documento, ref campo);

                if (ligaStocks || tipoDocumento >= 4)
                {
                    if (MessageBox.Show("O documento de Nota de Crédito '" + docCredito + "' é de um tipo Stock/Trans ou Financeiro ou possui ligação a Stocks. Deseja Avançar?", "Atenção", MessageBoxButtons.YesNo) == DialogResult.No)
                        valido = false;
                }
            }
            return valido;
        }

        /// <summary>
        /// Returns the first warehouse, ordered by code, whose code, name or address fields contain
        /// the text. A search by code or by name returns "" when the text is empty or nothing
        /// matches, so the caller can try the next; the address search then returns "ERM".
        /// </summary>
        private string DaArmazemDocumentos(string campo, bool procuracodigo = false, bool procuranome = false)
        {
            // A search by code or by name starts from "" so the caller can tell "not found"; the
            // address search starts from "ERM". An empty search text skips the query and returns
            // this value.
            string armazem = procuracodigo || procuranome ? "" : "ERM";
            string sql = "";

            if (campo.Length > 0)
            {
                // Quotes are doubled so the text stays inside the SQL literal: "O'Neil" becomes
                // "O''Neil".
                campo = campo.Replace("'", "''");

                sql += " select Top 1 Armazem ";
                sql += " from Armazens WITH (NOLOCK)";
                // "1=1 AND (" lets each branch below append its own condition without
                // special-casing the first one.
                sql += " Where 1=1 AND (";
                if (procuracodigo)
                    sql = sql + " isnull(armazem,'') like '%" + campo + "%'";
                else if (procuranome)
                    sql = sql + " isnull(Descricao,'') like '%" + campo + "%'";
                else
                {
                    sql = sql + " isnull(Morada,'') like '%" + campo + "%'";
                    sql = sql + " or isnull(Localidade,'') like '%" + campo + "%'";
                    sql = sql + " or isnull(CpLocalidade,'') like '%" + campo + "%'";
                }
                sql += " )";
                sql += " order by Armazem";

                StdBELista lista = Motor.Consulta(ref sql);
                lista.NoInicio();
                // Only the first row is read, and rows are ordered by code, so among several
                // matches the lowest code wins.
                if (!lista.NoFim())
                {
                    armazem = lista.Valor(0).ToString();
                }
            }
            return armazem;
        }

        /// <summary>
        /// Downloads the supplier export and turns each document node into a purchase invoice or
        /// credit note. For each node it picks the document type and series, resolves the
        /// warehouse, then maps each line to an article by barcode or by reference. The document is
        /// saved only if every line found an article, and the intranet is told only after a
        /// successful save.
        /// </summary>
        private void TrataXMLFornecedores()
        {
            string idDoc = "";
            string fornecedor = "";
            string tipoDocOrig = "";
            string serieOrig = "";
            string numDocOrig = "";
            string dataDoc = "";
            string destinatario = "";
            string referencia = "";
            string ean = "";
            string descricao = "";
            string lote = "";
            string quantidade = "";
            string preco = "";
            string desconto = "";
            string armazem = "";
            string codArmazem = "";
            string nomeFornecedor = "";
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities referenced by
            // the downloaded XML.
            xmlDoc.XmlResolver = null;
            string filtro = "?ARMAZEM=[ARM]&FORNECEDOR=[FORN]";
            string artigosEmFalta;

            // Picking warehouse "a1" and supplier "20" gives "?ARMAZEM=A1&FORNECEDOR=20"; the
            // placeholder item or no selection leaves the value empty, as in
            // "?ARMAZEM=&FORNECEDOR=".
            if (!string.IsNullOrEmpty(cmbArmazem.SelectedItem?.ToString()))
            {
                ItemComboBox itemArmazem = (ItemComboBox)cmbArmazem.SelectedItem;
                filtro = filtro.Replace("[ARM]", itemArmazem.Value.ToUpper());
            }
            else
                filtro = filtro.Replace("[ARM]", "");

            if (!string.IsNullOrEmpty(cmbFornecedor.SelectedItem?.ToString()))
            {
                ItemComboBox itemFornecedor = (ItemComboBox)cmbFornecedor.SelectedItem;
                filtro = filtro.Replace("[FORN]", itemFornecedor.Value.ToUpper());
            }
            else
                filtro = filtro.Replace("[FORN]", "");

            xmlDoc.Load(Common.Endereco("https://www.intranet.example/melribex/suppliers/export.php" + filtro));

            // Each child of the root element is one supplier document; its fields are read by
            // position, so the export's element order must stay fixed.
            foreach (XmlNode xnode in xmlDoc.DocumentElement)
            {
                // These values are reset for each document; nomeFornecedor is not reset, so it
                // keeps the name from the last document that reached a named supplier case.
                artigosEmFalta = "";
                bool temErros = false;
                GcpBEDocumentoCompra documentoCompra = new GcpBEDocumentoCompra();
                string docExterno = "";
                string serieFinal = "";
                string avisos = "";

                // Fields read by position: 0 intranet id, 1 supplier code, 3 type, 4 series, 5
                // number, 6 date, 11 recipient, 17 warehouse code; node 18 holds the lines. All of
                // them are URL-decoded.
                idDoc = WebUtility.UrlDecode(xnode.ChildNodes[0].InnerText);
                fornecedor = WebUtility.UrlDecode(xnode.ChildNodes[1].InnerText);
                tipoDocOrig = WebUtility.UrlDecode(xnode.ChildNodes[3].InnerText);
                serieOrig = WebUtility.UrlDecode(xnode.ChildNodes[4].InnerText);
                numDocOrig = WebUtility.UrlDecode(xnode.ChildNodes[5].InnerText);
                dataDoc = WebUtility.UrlDecode(xnode.ChildNodes[6].InnerText);
                destinatario = WebUtility.UrlDecode(xnode.ChildNodes[11].InnerText);
                codArmazem = WebUtility.UrlDecode(xnode.ChildNodes[17].InnerText);

                ItemComboBox itemDoc;
                // Only an original type of exactly "NC" uses the credit-note document; every other
                // type uses the invoice document.
                if (tipoDocOrig == "NC")
                    itemDoc = (ItemComboBox)cmbDocCredito.SelectedItem;
                else
                    itemDoc = (ItemComboBox)cmbDocFatura.SelectedItem;

                // A "TYPE/SERIES" value is split directly. Otherwise the default purchase series
                // is asked for the document date and then with no date. Exceptions from both calls
                // are ignored, so the series can remain "".
                if (itemDoc.Value.IndexOf("/") > 0)
                {
                    string[] partes = itemDoc.Value.Split('/');
                    documentoCompra.set_Tipodoc(ref partes[0]);
                    documentoCompra.set_Serie(ref partes[1]);
                }
                else
                {
                    string tipodoc = itemDoc.Value;
                    documentoCompra.set_Tipodoc(ref tipodoc);
                    try
                    {
                        serieFinal = Motor.Comercial.Series.DaSerieDefeito("C", documentoCompra.get_Tipodoc(), Utils.FData(dataDoc));
                    }
                    catch
                    {
                    }
                    if (string.IsNullOrEmpty(serieFinal))
                    {
                        try
                        {
                            serieFinal = Motor.Comercial.Series.DaSerieDefeito("C", documentoCompra.get_Tipodoc(), Type.Missing);
                        }
                        catch
                        {
                        }
                    }
                    documentoCompra.set_Serie(ref serieFinal);
                }

                // Entity and date are set before PreencheDadosRelacionados, which fills the
                // dependent fields from them; DataIntroducao is assigned after that call, so it
                // always ends as the document date.
                documentoCompra.set_TipoEntidade("F");
                documentoCompra.set_Entidade(ref fornecedor);
                documentoCompra.set_DataDoc(Utils.FData(dataDoc));
                Motor.Comercial.Compras.PreencheDadosRelacionados(documentoCompra);
                documentoCompra.set_DataIntroducao(Utils.FData(dataDoc));

                // Type "FT", series "A" and number "123" give "FT/A 123"; this text is stored as
                // the external number, in the notes and in the log.
                docExterno = tipoDocOrig + "/" + serieOrig + " " + numDocOrig;
                documentoCompra.set_NumDocExterno(ref docExterno);
                documentoCompra.set_Observacoes("Doc. Orig.:" + docExterno);

                DaLog("");
                DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
                DaLog("Doc. Orig.:" + docExterno);
                DaLog("Destinatário:" + destinatario);

                // The warehouse is resolved in order: code match on field 17, then name match,
                // then a supplier-specific clean-up of the recipient searched against address
                // fields. When none of these matches, the address search returns "ERM".
                armazem = DaArmazemDocumentos(codArmazem, true, false);
                if (armazem == "")
                    armazem = DaArmazemDocumentos(codArmazem, false, true);

                if (armazem == "")
                {
                    // For supplier "100", a recipient "(P - CENTRO)" loses its parentheses and
                    // then "P - ", leaving "CENTRO" to search in Morada, Localidade and
                    // CpLocalidade. A fixed company-name prefix is removed first when present.
                    switch (fornecedor)
                    {
                        case "100":
                            nomeFornecedor = "Propecuaria";
                            armazem = destinatario;
                            armazem = armazem.Replace("DALNOVEL, LDª", "");
                            armazem = armazem.Replace("DALNOVEL LDA", "");
                            armazem = armazem.Replace("(", "");
                            armazem = armazem.Replace(")", "");
                            armazem = armazem.Replace("P - ", "");
                            armazem = armazem.Replace("P ", "");
                            armazem = armazem.Trim();
                            armazem = DaArmazemDocumentos(armazem, false, false);
                            break;
                        case "1":
                            nomeFornecedor = "Orniex";
                            armazem = destinatario;
                            armazem = armazem.Replace("DALNOVEL - COMERCIO DE PRODUTOS, LDA.", "");
                            armazem = armazem.Replace("(", "");
                            armazem = armazem.Replace(")", "");
                            armazem = armazem.Trim();
                            armazem = DaArmazemDocumentos(armazem, false, false);
                            break;
                        case "20":
                            nomeFornecedor = "Cesman";
                            armazem = destinatario;
                            armazem = armazem.Trim();
                            armazem = DaArmazemDocumentos(armazem, false, false);
                            break;
                        // For an unlisted supplier the recipient is not used; the empty search
                        // text makes DaArmazemDocumentos return "ERM" at once.
                        default:
                            armazem = DaArmazemDocumentos("", false, false);
                            break;
                    }
                }

                // Line fields by position: 1 reference, 2 EAN, 3 description, 4 lot, 6 quantity, 7
                // price, 8 discount.
                foreach (XmlNode linha in xnode.ChildNodes[18])
                {
                    referencia = WebUtility.UrlDecode(linha.ChildNodes[1].InnerText);
                    ean = WebUtility.UrlDecode(linha.ChildNodes[2].InnerText);
                    descricao = WebUtility.UrlDecode(linha.ChildNodes[3].InnerText);
                    lote = WebUtility.UrlDecode(linha.ChildNodes[4].InnerText);
                    quantidade = WebUtility.UrlDecode(linha.ChildNodes[6].InnerText);
                    preco = WebUtility.UrlDecode(linha.ChildNodes[7].InnerText);
                    desconto = WebUtility.UrlDecode(linha.ChildNodes[8].InnerText);

                    string artigo = "";
                    // A line needs both an EAN and a reference. The barcode lookup runs first;
                    // only a null result falls back to the reference, and only when an article
                    // with that code exists.
                    if (!string.IsNullOrEmpty(ean) && !string.IsNullOrEmpty(referencia))
                    {
                        artigo = Motor.Comercial.Artigos.DaArtigoComCodBarras(ref ean);
                        if (artigo == null)
                        {
                            if (Motor.Comercial.Artigos.Existe(ref referencia))
                                artigo = referencia;
                        }

                        if (!string.IsNullOrEmpty(artigo))
                        {
                            double dblQuant = 0;
                            double dblPreco = 0;
                            double dblDesconto = 0;
                            // The export uses a dot decimal, which is turned into a comma before
                            // Utils.FDbl parses it: "12.50" reaches it as "12,50".
                            dblQuant = Utils.FDbl(quantidade.Replace(".", ","));
                            dblPreco = Utils.FDbl(preco.Replace(".", ","));
                            dblDesconto = Utils.FDbl(desconto.Replace(".", ","));

                            // The resolved warehouse is passed for both warehouse arguments and
                            // the supplier's lot goes into the line, so every line of one document
                            // goes to the same warehouse.
                            Motor.Comercial.Compras.AdicionaLinha(documentoCompra, artigo, dblQuant, armazem, armazem, dblPreco, dblDesconto, lote, 1, 1, 1, 0, 0, 0, 0, true, false, 0);
                            if (chkApresentaDetalhes.Checked)
                                DaLog("Artigo adicionado - Artigo: '" + artigo + "' - Referência: '" + referencia + "' - EAN: '" + ean + "'");
                        }
                        else
                        {
                            temErros = true;
                            artigosEmFalta = artigosEmFalta + Environment.NewLine + "Artigo não encontrado - Referência: '" + referencia + "' - EAN: '" + ean + "' - Descrição: '" + descricao + "'";
                        }
                    }
                    else
                    {
                        temErros = true;
                        artigosEmFalta = artigosEmFalta + Environment.NewLine + "Artigo sem EAN: '" + referencia + "' - Descrição: '" + descricao + "'";
                    }
                }

                // One unmatched line is enough to skip the whole document: it is neither saved nor
                // marked as exported, and all unmatched lines are listed in a single log entry.
                if (temErros)
                {
                    DaLog("Erro ao criar documento - No documento '" + docExterno + "', não foi possível encontra artigo(s) com o código de barras enviado pelo fornecedor '" + nomeFornecedor + "'." + Environment.NewLine + "Dados enviados pelo fornecedor: " + artigosEmFalta + Environment.NewLine + "Deve associar um código de barras ao(s) artigo(s) para que o documento possa ser gerado.");
                    DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
                }
                else
                {
                    try
                    {
                        // The intranet id is marked only after Actualiza succeeds; a marking
                        // failure is only logged and the saved document stays in the ERP.
                        Motor.Comercial.Compras.Actualiza(documentoCompra, avisos, "", "");
                        DaLog("Documento criado com sucesso: " + documentoCompra.get_Tipodoc() + "/" + documentoCompra.get_Serie() + " " + documentoCompra.get_NumDoc().ToString() + " (Doc. Forn. : " + docExterno + ")");

                        if (MarcaDocumentoComoExportado(idDoc) == false)
                            DaLog("Ocorreu um erro ao marcar o documento (com o id: '" + idDoc + "') como exportado na intranet");
                    }
                    catch (Exception ex)
                    {
                        // The inner exception's message is preferred because it usually carries
                        // the ERP's own error text.
                        string msgErro = "";
                        if (ex.InnerException != null)
                            msgErro = Common.TrataErro(ex.InnerException.Message);
                        else
                            msgErro = Common.TrataErro(ex.Message);

                        DaLog("Ocorreu um erro na gravação do documento - " + msgErro);
                    }
                    DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
                }
            }
        }

        /// <summary>
        /// Tells the supplier export that a document was imported. The result is true only when the
        /// reply is exactly "OK"; a network error is not caught here and reaches the caller.
        /// </summary>
        private bool MarcaDocumentoComoExportado(string iddoc)
        {
            bool ret = false;
            string resposta = "";
            WebClient client = new WebClient();
            resposta = client.DownloadString(Common.Endereco("https://www.intranet.example/melribex/suppliers/export.php?IDDOC=" + iddoc));
            if (resposta == "OK")
                ret = true;
            return ret;
        }

        /// <summary>
        /// Same protocol as MarcaDocumentoComoExportado for store orders, also sending the ERP
        /// document numbers so the intranet can record them.
        /// </summary>
        private bool MarcaEncomendaComoExportada(string iddoc, string iddocerp)
        {
            bool ret = false;
            string resposta = "";
            WebClient client = new WebClient();
            resposta = client.DownloadString(Common.Endereco("https://www.intranet.example/melribex/orders/export.php?IDDOC=" + iddoc + "&IDDOCERP=" + iddocerp));
            if (resposta == "OK")
                ret = true;
            return ret;
        }

        /// <summary>
        /// Same protocol for web orders; iddocerp is the created sale's "TYPE_SERIES_NUM" name.
        /// </summary>
        private bool MarcaEncomendaInternetComoExportada(string iddoc, string iddocerp)
        {
            bool ret = false;
            string resposta = "";
            WebClient client = new WebClient();
            string url = Common.Endereco("https://www.intranet.example/melribex/internet/export.php?IDDOC=" + iddoc + "&IDDOCERP=" + iddocerp);
            resposta = client.DownloadString(url);
            if (resposta == "OK")
                ret = true;
            return ret;
        }

        /// <summary>
        /// Same protocol for ICP transfer orders, sending "TYPE/SERIES NUMBER" of the created stock
        /// document.
        /// </summary>
        private bool MarcaEncomendaICPComoExportada(string iddoc, string iddocerp)
        {
            bool ret = false;
            string resposta = "";
            WebClient client = new WebClient();
            resposta = client.DownloadString(Common.Endereco("https://www.intranet.example/melribex/orders/export_icp.php?IDDOC=" + iddoc + "&IDDOCERP=" + iddocerp));
            if (resposta == "OK")
                ret = true;
            return ret;
        }

        /// <summary>
        /// Exports the stores' sales lines since the start of the previous month as XML and uploads
        /// it by FTP. An error is logged instead of shown, and the buttons are re-enabled
        /// afterwards.
        /// </summary>
        private void btnSincIntranet_Click(object sender, EventArgs e)
        {
            MudaEstadoBotoes(false);
            string sql = "";
            string msgRet = "";
            try
            {
                sql += " Select Year(Cab.doc_datetime) as Ano, Month(Cab.doc_datetime) as Mes, Day(Cab.doc_datetime) as Dia";
                sql += " , '1' as Vendedor, Cab.lojcod as CodLoja, Lojas.lojnome as Loja, TD.docnome as Documento, cab.doc_number as NumDoc, convert(nvarchar(10), doc_datetime, 121) as Data";
                // Document types with cash_flow 'S' get Multi -1, so the consumer can flip their
                // totals; the totals themselves are left unsigned.
                sql += " , Case When TD.cash_flow = 'S' Then - 1 Else 1 END as Multi";
                sql += " , SUM(cab.doc_total) as TotalDoc";
                sql += " , Lin.art_code as Artigo, Lin.art_desc as Descricao, SUM(lin.DescTotal) as DescLinha, SUM(Lin.quantity) as Qtd, SUM(Lin.price) as PrecUnit, SUM(Lin.total - lin.DescTotal) as TotalLinha";
                sql += " , Fam.Familia as CodFamilia, Fam.Descricao as Familia";
                sql += " from [BDLOJAS]..PeT_Movim1 as Cab WITH(NOLOCK)";
                sql += " INNER JOIN [BDLOJAS]..Lojas WITH(NOLOCK) on Cab.lojcod = Lojas.lojsm";
                sql += " INNER JOIN [BDLOJAS]..PeT_TiposDocumentos as TD WITH(NOLOCK)";
                sql += "     ON Cab.lojcod = TD.lojcod";
                sql += "     AND Cab.doc_type = TD.doccod";
                // Only store document types whose docsaft code is FR, FS, FT, NC or ND and whose
                // Ano is not '0' are joined, so other movements are left out.
                sql += "     AND TD.docsaft in ('FR', 'FS', 'FT', 'NC', 'ND')";
                sql += "     AND TD.Ano<>'0'";
                sql += " INNER JOIN [BDLOJAS]..PeT_Movim2 as Lin WITH(NOLOCK)";
                sql += "     ON Cab.doc_type = Lin.doc_type";
                sql += "     AND Cab.doc_number = Lin.doc_number";
                sql += "     AND Cab.lojcod = lin.lojcod";
                sql += " INNER JOIN [BDLOJAS]..PeT_Artigos as Art WITH(NOLOCK)";
                sql += "     ON Lin.art_code = Art.procod";
                sql += "     and Lin.lojcod = Art.lojcod";
                sql += " INNER JOIN [BDLOJAS]..PeT_Familias as Fam WITH(NOLOCK)";
                sql += "     ON Art.profamilia = Fam.Familia";
                sql += "     AND Art.lojcod = Fam.LojCod";
                // The lower bound is day 1 of the previous month, built as text: run in month M of
                // year Y, it is Y-(M-1)-01, and in January the year part also moves back one.
                sql += " where cab.doc_datetime >= cast(Year(Dateadd(mm, -1, getdate())) as nvarchar(4)) + '-' + cast(Month(Dateadd(mm, -1, getdate())) as nvarchar(2)) + '-01' ";
                sql += " GROUP BY Year(Cab.doc_datetime), Month(Cab.doc_datetime), Day(Cab.doc_datetime)";
                sql += " , Cab.lojcod, Lojas.lojnome, TD.docnome, cab.doc_number, convert(nvarchar(10), doc_datetime, 121)";
                sql += " , Case When TD.cash_flow = 'S' Then - 1 Else 1 END";
                sql += " , Lin.art_code, Lin.art_desc";
                sql += " , Fam.Familia, Fam.Descricao";
                // Every [BDLOJAS] prefix becomes the configured database name, so the tables are
                // read as "<database>..PeT_Movim1" and so on.
                sql = sql.Replace("[BDLOJAS]", BDLojas);

                DaLog("Processo de Sincronização com a Intranet - Iniciado....");
                DaLog("A recolher Vendas....");
                // The query runs through GetDataSet on a separate SqlConnection to the company
                // database, which reaches the store tables through the prefix above.
                DataSet vendas = GetDataSet(sql);
                // The file sits in the platform's attachments folder; WriteXml replaces a file
                // left by an earlier run.
                string ficheiro = Plataforma.RegistryDRAROTRO.DaPercursoAnexos + "vendaslojas.xml";
                vendas.WriteXml(ficheiro);

                DaLog("A enviar Vendas....");
                // The upload helper returns "OK" on success and error text otherwise; that text is
                // logged as it is.
                msgRet = Common.UploadLargeFiletoFTP(ficheiro, "/melribex/sales/vendaslojas.xml");
                if (msgRet == "OK")
                    DaLog("Vendas enviadas com sucesso....");
                else
                    DaLog(msgRet);

                DaLog("Processo de Sincronização com a Intranet - Terminado");
            }
            catch (Exception ex)
            {
                DaLog("Ocorreu um erro ao Sincronizar as Vendas - " + Common.TrataErro(ex.Message));
            }
            MudaEstadoBotoes(true);
        }

        /// <summary>
        /// Clears the log; disabling the buttons around the clear keeps the pattern of the other
        /// handlers.
        /// </summary>
        private void btnLimparLog_Click(object sender, EventArgs e)
        {
            MudaEstadoBotoes(false);
            TxtLog.Text = "";
            MudaEstadoBotoes(true);
        }

        /// <summary>
        /// Joins column names with ", ": columns A, B and C give "A, B, C", and a table without
        /// columns gives "".
        /// </summary>
        public static string BuildAllFieldsSQL(DataTable table)
        {
            string campos = "";
            foreach (DataColumn coluna in table.Columns)
            {
                if (campos.Length > 0)
                    campos += ", ";
                campos += coluna.ColumnName;
            }
            return campos;
        }

        private string cleanSQL(string SQL)
        {
            string resultado = SQL;
            resultado = resultado.Replace("'", "");
            resultado = resultado.Replace("\\", "");
            return resultado;
        }

        /// <summary>
        /// Runs a query through ADO.NET instead of Motor.Consulta and returns a DataSet holding a
        /// single unnamed table with every row.
        /// </summary>
        private DataSet GetDataSet(string sqlCommand)
        {
            string connectionString = "";
            string codEmpresa = Motor.Contexto.CodEmp;
            // The connection string is built by the platform for the database of the company open
            // in Motor, with the "DEFAULT" profile.
            connectionString = Plataforma.BaseDados.DaConnectionStringNETEx(Motor.DSO.Plat.BaseDados.DaNomeBDdaEmpresa(ref codEmpresa), "DEFAULT", "");

            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(sqlCommand, connection))
            {
                cmd.Connection.Open();
                DataTable table = new DataTable();
                // DataTable.Load reads the whole result before the using blocks close the command
                // and the connection.
                table.Load(cmd.ExecuteReader());
                ds.Tables.Add(table);
            }
            return ds;
        }

        /// <summary>
        /// Requires the internal, transfer and purchase combos to have a selection, because each
        /// store order can become any of the three document kinds.
        /// </summary>
        private void BtnEncomendas_Click(object sender, EventArgs e)
        {
            MudaEstadoBotoes(false);

            if (string.IsNullOrEmpty(cmbDocInterno.SelectedItem?.ToString()) || string.IsNullOrEmpty(cmbDocTransf.SelectedItem?.ToString()) || string.IsNullOrEmpty(cmbDocCompra.SelectedItem?.ToString()))
            {
                MessageBox.Show("Deve seleccionar os documentos a serem utilizados");
            }
            else
            {
                try
                {
                    DaLog("A descarregar Encomendas das Lojas....");
                    TrataXMLEncomendas();
                    DaLog("Processo de sincronização de Encomendas das Lojas terminado.");
                }
                catch (Exception ex)
                {
                    // Only exceptions thrown outside the per-document saves end up here, such as
                    // download, parse or marking errors; they stop the remaining orders.
                    string msgErro = "";
                    if (ex.InnerException != null)
                        msgErro = Common.TrataErro(ex.InnerException.Message);
                    else
                        msgErro = Common.TrataErro(ex.Message);

                    DaLog("Ocorreu um erro no processo de Encomendas das Lojas - " + msgErro);
                }
            }
            MudaEstadoBotoes(true);
        }

        /// <summary>
        /// Reads the store orders export, where each node is one part of an order and consecutive
        /// nodes can share the same order id. Each part becomes an internal, ICP stock or supplier
        /// purchase document according to two flags. When the order id changes, and once more after
        /// the loop, the previous order is marked as exported with the list of documents created
        /// for it.
        /// </summary>
        private void TrataXMLEncomendas()
        {
            string idEncomenda = "";
            string encomendaICP = "0";
            string encomendaFornecedor = "0";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(Common.Endereco("https://www.intranet.example/melribex/orders/export.php"));

            List<Tuple<string, string, string>> documentosCriados = new List<Tuple<string, string, string>>();
            string documentoCriado = "";
            string idAnterior = "";

            foreach (XmlNode xnode in xmlDoc.DocumentElement)
            {
                idEncomenda = WebUtility.UrlDecode(xnode.ChildNodes[0].InnerText);

                // Grouping depends on nodes of one order being adjacent: ids A, A, B mark A when
                // the B node arrives, and an A appearing again after B is marked a second time.
                if (idAnterior != idEncomenda && idAnterior != "")
                {
                    string documentosErp = "";
                    foreach (Tuple<string, string, string> documento in documentosCriados)
                    {
                        if (!string.IsNullOrEmpty(documentosErp))
                            documentosErp += ", ";
                        // Only the created document text is used: parts "INT/1 5" and "STK/1 9"
                        // give " (INT/1 5),  (STK/1 9)". A part whose creation failed adds " ()".
                        documentosErp = documentosErp + " (" + documento.Item3 + ")";
                    }

                    bool marcado = MarcaEncomendaComoExportada(idAnterior, documentosErp);
                    documentosCriados = new List<Tuple<string, string, string>>();
                    if (!marcado)
                        DaLog("Ocorreu um erro ao marcar o documento (com o id: '" + idAnterior + "') como exportado na intranet");
                }

                // Fields 6 and 7 are the ICP and supplier flags of this part.
                encomendaICP = WebUtility.UrlDecode(xnode.ChildNodes[6].InnerText);
                encomendaFornecedor = WebUtility.UrlDecode(xnode.ChildNodes[7].InnerText);
                idAnterior = idEncomenda;

                // Flags "0","0" give an internal document, "1","0" an ICP stock document and
                // "0","1" a supplier purchase; any other pair creates nothing, but the order id is
                // still marked when its group ends.
                if (encomendaICP == "0" && encomendaFornecedor == "0")
                {
                    documentoCriado = CriaDocumentoInternoEncomenda(xnode);
                    documentosCriados.Add(new Tuple<string, string, string>("INT", idEncomenda, documentoCriado));
                }
                else if (encomendaICP == "1" && encomendaFornecedor == "0")
                {
                    documentoCriado = CriaDocumentoStockICP(xnode);
                    documentosCriados.Add(new Tuple<string, string, string>("STK", idEncomenda, documentoCriado));
                }
                else if (encomendaICP == "0" && encomendaFornecedor == "1")
                {
                    documentoCriado = CriaDocumentoCompraForn(xnode);
                    documentosCriados.Add(new Tuple<string, string, string>("STK", idEncomenda, documentoCriado));
                }
            }

            // Flushes the last group, which has no following id to trigger it; nothing is marked
            // when the export is empty.
            if (idAnterior != "")
            {
                string documentosErp = "";
                foreach (Tuple<string, string, string> documento in documentosCriados)
                {
                    if (!string.IsNullOrEmpty(documentosErp))
                        documentosErp += ", ";
                    documentosErp = documentosErp + " (" + documento.Item3 + ")";
                }

                bool marcado = MarcaEncomendaComoExportada(idAnterior, documentosErp);
                if (!marcado)
                    DaLog("Ocorreu um erro ao marcar o documento (com o id: '" + idEncomenda + "') como exportado na intranet");
            }

            DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
        }

        /// <summary>
        /// Needs at least one of the two sale combos selected; CriaDocumentoVenda then reads one of
        /// them according to each order's state.
        /// </summary>
        private void BtnEncomendasInternet_Click(object sender, EventArgs e)
        {
            MudaEstadoBotoes(false);

            if (string.IsNullOrEmpty(cmbDocVenda.SelectedItem?.ToString()) && string.IsNullOrEmpty(cmbDocVendaGuia.SelectedItem?.ToString()))
            {
                MessageBox.Show("Deve seleccionar o documento a ser utilizado");
            }
            else
            {
                try
                {
                    DaLog("A descarregar Encomendas da Internet....");

                    TrataXMLEncomendasInternet();

                    DaLog("Processo de sincronização de Encomendas da Internet terminado.");

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            MudaEstadoBotoes(true);

        }

        /// <summary>
        /// Reads the web orders export and creates one sale per node. Each node runs in its own
        /// try, so a failure is logged with its stack trace and the loop continues. The order is
        /// marked as exported only when a document name comes back.
        /// </summary>
        private void TrataXMLEncomendasInternet()
        {
            string status = "";
            string iddoc = "";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(Common.Endereco("https://www.intranet.example/melribex/internet/export.php"));

            string docCriado = "";

            foreach (XmlNode xnode in xmlDoc.DocumentElement)
            {
                try
                {
                    // Field 0 is the status and field 1 the intranet id that is sent back when
                    // marking.
                    status = System.Net.WebUtility.UrlDecode(xnode.ChildNodes[0].InnerText);
                    iddoc = System.Net.WebUtility.UrlDecode(xnode.ChildNodes[1].InnerText);

                    docCriado = CriaDocumentoVenda(xnode);
                    // CriaDocumentoVenda returns "" when the save fails or the PDF upload fails
                    // (in which case it cancels the sale), so those orders stay unmarked.
                    if (!string.IsNullOrEmpty(docCriado))
                    {
                        if (MarcaEncomendaInternetComoExportada(iddoc, docCriado) == false)
                            DaLog("Ocorreu um erro ao marcar o documento (com o id: '" + iddoc + "') como exportado na intranet");
                    }
                }

                catch (Exception ex)
                {
                    string exMsg = "";
                    if (ex.InnerException != null)
                        exMsg = Common.TrataErro(ex.InnerException.Message);
                    else
                        exMsg = Common.TrataErro(ex.Message);

                    exMsg += ex.StackTrace;

                    DaLog("Ocorreu um erro na gravação do documento - " + exMsg);

                }
            }

            DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");

        }

        /// <summary>
        /// An order whose flags are "0" and "0" becomes an internal document of the type chosen in
        /// "Doc. Interno", with the store as the warehouse of each line. Returns "TYPE/SERIES
        /// NUMBER", or "" after logging the error.
        /// </summary>
        private string CriaDocumentoInternoEncomenda(XmlNode documento)
        {
            string docfinal = "";
            string numEncomenda = "";
            string dataEncomenda = "";
            string artigo = "";
            string quantidade = "";
            string loja = "";
            string encomendaCliente = "0";

            GcpBEDocumentoInterno documentoInterno = new GcpBEDocumentoInterno();
            string observacoes = "";
            string serieFinal = "";
            string avisos = "";

            // Fields by position: 0 order number, 1 store, 2 date, 9 customer-order flag; node 10
            // holds the lines.
            numEncomenda = WebUtility.UrlDecode(documento.ChildNodes[0].InnerText);
            loja = WebUtility.UrlDecode(documento.ChildNodes[1].InnerText);
            dataEncomenda = WebUtility.UrlDecode(documento.ChildNodes[2].InnerText);
            encomendaCliente = WebUtility.UrlDecode(documento.ChildNodes[9].InnerText);

            ItemComboBox itemInterno = (ItemComboBox)cmbDocInterno.SelectedItem;
            // When no series is chosen, only the dated default series is tried, without the
            // undated retry used elsewhere; a failure leaves the series "".
            if (itemInterno.Value.IndexOf("/") > 0)
            {
                string[] partes = itemInterno.Value.Split('/');
                documentoInterno.set_Tipodoc(partes[0]);
                documentoInterno.set_Serie(partes[1]);
            }
            else
            {
                documentoInterno.set_Tipodoc(itemInterno.Value);
                try
                {
                    serieFinal = Motor.Comercial.Series.DaSerieDefeito("N", itemInterno.Value, Utils.FData(dataEncomenda));
                }
                catch
                {
                }
                documentoInterno.set_Serie(serieFinal);
            }
            documentoInterno.set_Data(Utils.FData(dataEncomenda));

            // Flag "0" marks a store's own order and any other value a customer order; the two
            // differ only in the notes text, which is also logged.
            if (encomendaCliente == "0")
                observacoes = "Enc. Intranet - " + numEncomenda;
            else
                observacoes = "Enc. Intranet Cliente - " + numEncomenda;
            documentoInterno.set_Observacoes(observacoes);

            DaLog("");
            DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
            DaLog(observacoes);

            foreach (XmlNode linha in documento.ChildNodes[10])
            {
                artigo = WebUtility.UrlDecode(linha.ChildNodes[0].InnerText);
                // Line field 0 is the article code and field 1 the dot-decimal quantity.
                quantidade = WebUtility.UrlDecode(linha.ChildNodes[1].InnerText);

                // Each line takes the store as its warehouse.
                Motor.Comercial.Internos.AdicionaLinha(documentoInterno, artigo, Utils.FDbl(quantidade.Replace(".", ",")), loja);
                if (chkApresentaDetalhes.Checked)
                    DaLog("Artigo adicionado - Artigo: '" + artigo + "'");
            }

            try
            {
                // A failed save is logged and "" is returned, so the caller records " ()" for this
                // part.
                Motor.Comercial.Internos.Actualiza(documentoInterno, ref avisos);
                docfinal = documentoInterno.get_Tipodoc() + "/" + documentoInterno.get_Serie() + " " + documentoInterno.get_NumDoc().ToString();
                DaLog("Documento criado com sucesso: " + docfinal + " (" + observacoes + ")");
            }
            catch (Exception ex)
            {
                string msgErro = "";
                if (ex.InnerException != null)
                    msgErro = Common.TrataErro(ex.InnerException.Message);
                else
                    msgErro = Common.TrataErro(ex.Message);

                DaLog("Ocorreu um erro na gravação do documento - " + msgErro);
            }

            return docfinal;
        }

        /// <summary>
        /// Creates a stock document from warehouse "ICP" to the ordering store, then, inside one
        /// transaction scope, saves it, generates and saves the transport guide, communicates it to
        /// the AT, prints it to PDF, sends it to the ICP and emails the store. Returns "STOCK DOC -
        /// GUIDE DOC", or "" if any step throws.
        /// </summary>
        private string CriaDocumentoStockICP(XmlNode documento)
        {
            string docfinal = "";
            string numEncomenda = "";
            string artigo = "";
            string quantidade = "";
            string loja = "";
            string lojaEncomenda = "";
            string encomendaCliente = "0";
            DateTime dataDoc = DateTime.Now;

            GcpBEDocumentoStock documentoStock = new GcpBEDocumentoStock();
            string observacoes = "";
            string serieFinal = "";
            string avisos = "";

            // Fields 0 (order number), 1 (store) and 9 (customer-order flag) are read; the order
            // date is not, so the document takes the current time.
            numEncomenda = WebUtility.UrlDecode(documento.ChildNodes[0].InnerText);
            lojaEncomenda = WebUtility.UrlDecode(documento.ChildNodes[1].InnerText);
            encomendaCliente = WebUtility.UrlDecode(documento.ChildNodes[9].InnerText);

            ItemComboBox itemTransf = (ItemComboBox)cmbDocTransf.SelectedItem;
            if (itemTransf.Value.IndexOf("/") > 0)
            {
                string[] partes = itemTransf.Value.Split('/');
                documentoStock.set_Tipodoc(ref partes[0]);
                documentoStock.set_Serie(ref partes[1]);
            }
            else
            {
                string tipodoc = itemTransf.Value;
                documentoStock.set_Tipodoc(ref tipodoc);
                try
                {
                    // The default series is looked up for today, then without a date; failures are
                    // ignored and can leave the series "".
                    serieFinal = Motor.Comercial.Series.DaSerieDefeito("S", documentoStock.get_Tipodoc(), Utils.FData(DateTime.Now));
                }
                catch
                {
                }
                if (string.IsNullOrEmpty(serieFinal))
                {
                    try
                    {
                        serieFinal = Motor.Comercial.Series.DaSerieDefeito("S", documentoStock.get_Tipodoc(), Type.Missing);
                    }
                    catch
                    {
                    }
                }
                documentoStock.set_Serie(ref serieFinal);
            }

            // The date is set before and after PreencheDadosRelacionados, so whatever the fill
            // does, the document ends with the current time.
            documentoStock.set_DataDoc(ref dataDoc);
            documentoStock.set_TipoEntidade("C");
            documentoStock.set_ArmazemOrigem("ICP");
            documentoStock.set_Entidade("4");
            Motor.Comercial.Stocks.PreencheDadosRelacionados(documentoStock);

            // An empty store field leaves loja as "", which is then used as both line warehouse
            // and delivery address key.
            if (!string.IsNullOrEmpty(lojaEncomenda))
            {
                loja = lojaEncomenda;
            }

            documentoStock.set_DataDoc(ref dataDoc);

            if (encomendaCliente == "0")
                observacoes = "Enc. Intranet (ICP) - " + numEncomenda;
            else
                observacoes = "Enc. Intranet Cliente (ICP) - " + numEncomenda;
            documentoStock.set_Observacoes(ref observacoes);

            DaLog("");
            DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
            DaLog(observacoes);

            foreach (XmlNode linha in documento.ChildNodes[10])
            {
                artigo = WebUtility.UrlDecode(linha.ChildNodes[0].InnerText);
                quantidade = WebUtility.UrlDecode(linha.ChildNodes[1].InnerText);

                double dblQuant = 0;
                double dblPreco = 0;
                dblQuant = Utils.FDbl(quantidade.Replace(".", ","));

                // Lines carry price 0 and movement "E", with the store as the target warehouse;
                // the source warehouse comes from the document's "ICP" origin.
                Motor.Comercial.Stocks.AdicionaLinha(documentoStock, artigo, "E", dblQuant, loja, dblPreco, 0, "", loja, 0, 0, 0);
                if (chkApresentaDetalhes.Checked)
                    DaLog("Artigo adicionado - Artigo: '" + artigo + "'");
            }

            try
            {
                // The stock save, the transport guide, the AT communication, the PDF and the ICP
                // order all run inside the scope from GetNewTransaction, completed at its end.
                using (TransactionScope transacao = GetNewTransaction())
                {
                    Motor.Comercial.Stocks.Actualiza(documentoStock, avisos, null);
                    DaLog("Documento criado com sucesso: " + documentoStock.get_Tipodoc() + "/" + documentoStock.get_Serie() + " " + documentoStock.get_NumDoc().ToString() + " (" + observacoes + ")");

                    string strAvisosAT = string.Empty;

                    // The transport guide is generated from the saved stock document; its own
                    // address becomes the loading address and the store's alternative address of
                    // customer "4" the delivery address.
                    GcpBEDocumentoVenda guiaTransporte = Motor.Comercial.Stocks.GeraDocumentoBensCirculacao(documentoStock, "", -1);
                    //Loja
                    string strMorada = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "Morada");
                    string strCp = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "Cp");
                    string strCpLoc = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "CpLocalidade");
                    // CodigoLocal is the store label used in the email and passed to
                    // CriaEncomendaNoICP; CDU_EmailLoja is the store's email address.
                    string strCodigoLocal = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "CodigoLocal");
                    string stremailloja = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "CDU_EmailLoja");

                    //Definir campos de carregar/descarregar
                    GcpBECargaDescarga objinfo = guiaTransporte.get_CargaDescarga();
                    objinfo.TipoEntidadeEntrega = "C";
                    objinfo.EntidadeDescarga = "4";
                    objinfo.set_UsaMoradaAlternativaEntrega(true);
                    objinfo.set_MoradaAlternativaEntrega(loja);
                    objinfo.MoradaCarga = guiaTransporte.get_Morada();
                    objinfo.CodPostalCarga = guiaTransporte.get_CodigoPostal();
                    objinfo.CodPostalLocalidadeCarga = guiaTransporte.get_LocalidadeCodigoPostal();
                    objinfo.LocalidadeCarga = guiaTransporte.get_LocalidadeCodigoPostal();
                    objinfo.PaisCarga = "PT";
                    objinfo.MoradaEntrega = strMorada;
                    objinfo.CodPostalEntrega = strCp;
                    objinfo.CodPostalLocalidadeEntrega = strCpLoc;
                    objinfo.LocalidadeEntrega = strCpLoc;
                    objinfo.PaisEntrega = "PT";
                    guiaTransporte.set_CargaDescarga(objinfo);

                    Motor.Comercial.Stocks.ActualizaDocumentoBensCirculacao(guiaTransporte, ref strAvisosAT);
                    if (!string.IsNullOrEmpty(strAvisosAT))
                        DaLog("A gravação do documento de acompanhamento de bens gerou avisos:" + Environment.NewLine + strAvisosAT);

                    // The guide is communicated to the AT right after it is saved; any warnings
                    // are logged and do not stop the flow.
                    Motor.Comercial.Internos.ATComunicaDocumento(guiaTransporte.get_Filial(), guiaTransporte.get_Tipodoc(), guiaTransporte.get_Serie(), guiaTransporte.get_NumDoc(), "V", ref strAvisosAT);
                    if (!string.IsNullOrEmpty(strAvisosAT))
                        DaLog("A comunicação à AT do documento de acompanhamento de bens gerou avisos:" + Environment.NewLine + strAvisosAT);

                    //Guardar o pdf do documento
                    string strDoc, strFile;
                    strDoc = guiaTransporte.get_Tipodoc() + "_" + guiaTransporte.get_Serie() + "_" + guiaTransporte.get_NumDoc().ToString();
                    // The PDF name is "TYPE_SERIES_NUM.pdf" in the temp folder; the same base name
                    // becomes the ICP delivery code and the FTP file name.
                    strFile = Path.GetTempPath() + strDoc + ".pdf";

                    Motor.Comercial.Vendas.ImprimeDocumento(guiaTransporte.get_Tipodoc(), guiaTransporte.get_Serie(), guiaTransporte.get_NumDoc(), guiaTransporte.get_Filial(), 1,
                        "", false, strFile, 1);

                    // The returned request id is not checked here: a failed ICP request is only
                    // logged inside CriaEncomendaNoICP and the scope still completes below.
                    CriaEncomendaNoICP(guiaTransporte, strDoc, strFile, strCodigoLocal);

                    // Type "TR", series "1", number 5 and a guide "GT/A 12" give "TR/1 5 - GT/A
                    // 12".
                    docfinal = documentoStock.get_Tipodoc() + "/" + documentoStock.get_Serie() + " " + documentoStock.get_NumDoc().ToString()
                        + " - " + guiaTransporte.get_Tipodoc() + "/" + guiaTransporte.get_Serie() + " " + guiaTransporte.get_NumDoc().ToString();

                    string corpo = "";
                    corpo += "Bom dia," + Environment.NewLine;
                    corpo += Environment.NewLine;
                    corpo += "Foi realizada a encomenda em anexo ao Operador Logístico ICP para a loja " + strCodigoLocal + Environment.NewLine;
                    corpo += Environment.NewLine;
                    corpo += "Atentamente" + Environment.NewLine;
                    corpo += Environment.NewLine;
                    corpo += "AlvoRa";

                    // The store address is both the main recipient and the copy. When it is empty,
                    // the message has no main recipient, the send fails inside
                    // EnviarEmailFornecedor and only a log line results.
                    bool enviado = EnviarEmailFornecedor(stremailloja, "AlvoRa - Nova Encomenda de Loja " + strCodigoLocal, corpo, stremailloja, strFile, "");
                    if (!enviado)
                    {
                        DaLog("Ocorreu um erro no envio do email da encomenda Operador Logístico ICP, do documento " + strDoc);
                    }
                    // Complete is the last step, so an exception thrown by any earlier step
                    // disposes the scope without completing it and the transaction it governs is
                    // not committed.
                    transacao.Complete();
                }
            }
            catch (Exception ex)
            {
                string msgErro = "";
                if (ex.InnerException != null)
                    msgErro = Common.TrataErro(ex.InnerException.Message);
                else
                    msgErro = Common.TrataErro(ex.Message);

                DaLog("Ocorreu um erro na gravação do documento - " + msgErro);
            }

            return docfinal;
        }

        /// <summary>
        /// Creates a supplier purchase for a store order, adds delivery comment lines and the store
        /// delivery address, saves it, prints it to PDF and emails it to the supplier with the
        /// store in copy. Returns "TYPE/SERIES NUMBER", or "" when saving or a later step in the
        /// same try throws.
        /// </summary>
        private string CriaDocumentoCompraForn(XmlNode documento)
        {
            string docfinal = "";
            string numEncomenda = "";
            string dataEncomenda = "";
            string artigo = "";
            string quantidade = "";
            string loja = "";
            string lojaEncomenda = "";
            string fornecedor = "";
            string emailFornecedor = "";
            string encomendaCliente = "0";

            DateTime hoje = DateTime.Now.Date;

            GcpBEDocumentoCompra documentoCompra = new GcpBEDocumentoCompra();
            string observacoes = "";
            string serieFinal = "";
            string avisos = "";

            numEncomenda = WebUtility.UrlDecode(documento.ChildNodes[0].InnerText);
            lojaEncomenda = WebUtility.UrlDecode(documento.ChildNodes[1].InnerText);
            dataEncomenda = WebUtility.UrlDecode(documento.ChildNodes[2].InnerText);
            // Fields used: 0 order number, 1 store, 2 date, 4 supplier code, 8 supplier email, 9
            // customer-order flag; node 10 holds the lines.
            fornecedor = WebUtility.UrlDecode(documento.ChildNodes[4].InnerText);
            emailFornecedor = WebUtility.UrlDecode(documento.ChildNodes[8].InnerText);
            encomendaCliente = WebUtility.UrlDecode(documento.ChildNodes[9].InnerText);

            ItemComboBox itemCompra = (ItemComboBox)cmbDocCompra.SelectedItem;
            if (itemCompra.Value.IndexOf("/") > 0)
            {
                string[] partes = itemCompra.Value.Split('/');
                documentoCompra.set_Tipodoc(ref partes[0]);
                documentoCompra.set_Serie(ref partes[1]);
            }
            else
            {
                string tipodoc = itemCompra.Value;
                documentoCompra.set_Tipodoc(ref tipodoc);
                try
                {
                    serieFinal = Motor.Comercial.Series.DaSerieDefeito("C", documentoCompra.get_Tipodoc(), Utils.FData(DateTime.Now));
                }
                catch
                {
                }
                if (string.IsNullOrEmpty(serieFinal))
                {
                    try
                    {
                        serieFinal = Motor.Comercial.Series.DaSerieDefeito("C", documentoCompra.get_Tipodoc(), Type.Missing);
                    }
                    catch
                    {
                    }
                }
                documentoCompra.set_Serie(ref serieFinal);
            }

            // The dates are first set to today and then to the order date; the order date is
            // applied before and after PreencheDadosRelacionados, so both end as the order date.
            documentoCompra.set_DataDoc(ref hoje);
            documentoCompra.set_DataIntroducao(ref hoje);
            documentoCompra.set_TipoEntidade("F");
            documentoCompra.set_Entidade(ref fornecedor);
            documentoCompra.set_DataDoc(Utils.FData(dataEncomenda));
            Motor.Comercial.Compras.PreencheDadosRelacionados(documentoCompra);
            documentoCompra.set_DataIntroducao(Utils.FData(dataEncomenda));

            loja = lojaEncomenda;

            if (encomendaCliente == "0")
                observacoes = "Enc. Intranet - " + numEncomenda;
            else
                observacoes = "Enc. Intranet Cliente - " + numEncomenda;
            // The same notes text is stored as the external document number, so the supplier sees
            // the intranet order number.
            documentoCompra.set_NumDocExterno(ref observacoes);
            documentoCompra.set_Observacoes(ref observacoes);

            DaLog("");
            DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
            DaLog(observacoes);

            foreach (XmlNode linha in documento.ChildNodes[10])
            {
                artigo = WebUtility.UrlDecode(linha.ChildNodes[0].InnerText);
                quantidade = WebUtility.UrlDecode(linha.ChildNodes[1].InnerText);

                double dblQuant = 0;
                double dblPreco = 0;
                double dblDesconto = 0;
                dblQuant = Utils.FDbl(quantidade.Replace(".", ","));

                // Lines go in with price and discount 0 and the store as warehouse; prices are
                // left to whatever Actualiza or the supplier applies.
                Motor.Comercial.Compras.AdicionaLinha(documentoCompra, artigo, dblQuant, loja, loja, dblPreco, dblDesconto, "", 1, 1, 1, 0, 0, 0, 0, true, false, 0);
                if (chkApresentaDetalhes.Checked)
                    DaLog("Artigo adicionado - Artigo: '" + artigo + "'");
            }

            //Loja
            string strMorada = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "Morada");
            string strCp = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "Cp");
            string strCpLoc = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "CpLocalidade");

            //Definir campos de carregar/descarregar
            GcpBECargaDescarga objinfo = documentoCompra.get_CargaDescarga();
            objinfo.TipoEntidadeEntrega = "C";
            objinfo.EntidadeDescarga = "4";
            // Unlike the ICP guide, no alternative address is selected; the delivery fields are
            // filled directly from the store's alternative address values read above.
            objinfo.set_UsaMoradaAlternativaEntrega(false);
            objinfo.MoradaCarga = documentoCompra.get_Morada();
            objinfo.CodPostalCarga = documentoCompra.get_CodigoPostal();
            objinfo.CodPostalLocalidadeCarga = documentoCompra.get_LocalidadeCodigoPostal();
            objinfo.LocalidadeCarga = documentoCompra.get_LocalidadeCodigoPostal();
            objinfo.PaisCarga = "PT";
            objinfo.MoradaEntrega = strMorada;
            objinfo.CodPostalEntrega = strCp;
            objinfo.CodPostalLocalidadeEntrega = strCpLoc;
            objinfo.LocalidadeEntrega = strCpLoc;
            objinfo.PaisEntrega = "PT";

            string stremailloja = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "CDU_EmailLoja");
            string strCodigoLocal = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "CodigoLocal");

            string corpo = "";
            corpo += "Bom dia," + Environment.NewLine;
            corpo += Environment.NewLine;
            corpo += "Em anexo enviamos a encomenda referente a nossa loja " + strCodigoLocal + Environment.NewLine;
            corpo += Environment.NewLine;
            corpo += "Atentamente" + Environment.NewLine;
            corpo += Environment.NewLine;
            corpo += "AlvoRa";

            // Four comment lines carry the delivery address on the printed order; the store label
            // falls back to the raw store code when CodigoLocal is empty.
            Motor.Comercial.Compras.AdicionaLinhaEspecial(documentoCompra, compTipoLinhaEspecial.compLinha_Comentario, 0, "Morada de Entrega");
            if (string.IsNullOrEmpty(strCodigoLocal))
                Motor.Comercial.Compras.AdicionaLinhaEspecial(documentoCompra, compTipoLinhaEspecial.compLinha_Comentario, 0, "Loja - " + loja);
            else
                Motor.Comercial.Compras.AdicionaLinhaEspecial(documentoCompra, compTipoLinhaEspecial.compLinha_Comentario, 0, "Loja - " + strCodigoLocal);
            Motor.Comercial.Compras.AdicionaLinhaEspecial(documentoCompra, compTipoLinhaEspecial.compLinha_Comentario, 0, strMorada);
            Motor.Comercial.Compras.AdicionaLinhaEspecial(documentoCompra, compTipoLinhaEspecial.compLinha_Comentario, 0, strCp + " - " + strCpLoc);

            // The loading and delivery data are attached after the comment lines and before the
            // save, so Actualiza stores them.
            documentoCompra.set_CargaDescarga(objinfo);

            try
            {
                Motor.Comercial.Compras.Actualiza(documentoCompra, avisos, "", "");
                DaLog("Documento criado com sucesso: " + documentoCompra.get_Tipodoc() + "/" + documentoCompra.get_Serie() + " " + documentoCompra.get_NumDoc().ToString() + " (Doc. Forn. : " + observacoes + ")");

                string strDoc, strFile, strFileFinal;
                strDoc = documentoCompra.get_Tipodoc() + "_" + documentoCompra.get_Serie() + "_" + documentoCompra.get_NumDoc().ToString();
                strFile = Path.GetTempPath() + strDoc + ".pdf";
                strFileFinal = Path.GetTempPath() + "Encomenda_" + strDoc + ".pdf";

                // The order is printed with layout "GCPCLS01" to the temp file, which is then
                // copied under an "Encomenda_" name for the attachment.
                Motor.Comercial.Compras.ImprimeDocumento(documentoCompra.get_Tipodoc(), documentoCompra.get_Serie(), documentoCompra.get_NumDoc(), documentoCompra.get_Filial(), 1,
                    "GCPCLS01", false, strFile);

                // File.Copy without the overwrite flag throws when the target already exists; that
                // exception lands in the catch below after the document has been saved, and "" is
                // returned.
                if (File.Exists(strFile))
                    File.Copy(strFile, strFileFinal);

                // If the PDF was not produced, the attachment file does not exist, the send fails
                // inside EnviarEmailFornecedor and only a log line results.
                bool enviado = EnviarEmailFornecedor(emailFornecedor, "AlvoRa - Nova Encomenda de Loja " + strCodigoLocal, corpo, stremailloja, strFileFinal, "");
                if (!enviado)
                {
                    DaLog("Ocorreu um erro no envio do email da encomenda ao Fornecedor " + fornecedor + ", do documento " + strDoc);
                }

                // The result is set even when the email failed, so the intranet still records this
                // document.
                docfinal = documentoCompra.get_Tipodoc() + "/" + documentoCompra.get_Serie() + " " + documentoCompra.get_NumDoc().ToString();
            }
            catch (Exception ex)
            {
                string msgErro = "";
                if (ex.InnerException != null)
                    msgErro = Common.TrataErro(ex.InnerException.Message);
                else
                    msgErro = Common.TrataErro(ex.Message);

                DaLog("Ocorreu um erro na gravação do documento - " + msgErro);
            }

            return docfinal;
        }

        /// <summary>
        /// Creates a sale for one web order: picks the invoice or guide document by order state,
        /// finds the customer by tax number, copies the billing and delivery data, adds lines,
        /// shipping and comments, and saves. The PDF is then uploaded; if the upload fails the sale
        /// is cancelled and "" is returned. Emails depend on the order's local code.
        /// </summary>
        private string CriaDocumentoVenda(XmlNode documento)
        {
            string docfinal = "";

            string numEncomenda = "";
            string nome = "";
            string moradafac = "";
            string codigopostalfac = "";
            string localidadefac = "";
            string paisfac = "";
            string clientefinal = "";
            string morada = "";
            string codigopostal = "";
            string localidade = "";
            string pais = "";
            string contribuinte = "";
            string portes = "";
            string idintranet = "";
            string codigolocal = "";
            string estadodoc = "";
            string moradaentrega = "";

            DateTime hoje = DateTime.Now.Date;

            GcpBEDocumentoVenda Documento = new GcpBEDocumentoVenda();

            string serieFinal = "";
            string avisos = "";

            // Fields by position: 1 order number, 3 name, 5-8 billing address, 9 final customer,
            // 11-14 delivery address, 16 tax number, 17 shipping, 18 intranet id, 19 local code,
            // 20 state, 21 store key; node 22 holds the lines.
            numEncomenda = System.Net.WebUtility.UrlDecode(documento.ChildNodes[1].InnerText);
            nome = System.Net.WebUtility.UrlDecode(documento.ChildNodes[3].InnerText);
            moradafac = System.Net.WebUtility.UrlDecode(documento.ChildNodes[5].InnerText);
            codigopostalfac = System.Net.WebUtility.UrlDecode(documento.ChildNodes[6].InnerText);
            localidadefac = System.Net.WebUtility.UrlDecode(documento.ChildNodes[7].InnerText);
            paisfac = System.Net.WebUtility.UrlDecode(documento.ChildNodes[8].InnerText);
            clientefinal = System.Net.WebUtility.UrlDecode(documento.ChildNodes[9].InnerText);
            morada = System.Net.WebUtility.UrlDecode(documento.ChildNodes[11].InnerText);
            codigopostal = System.Net.WebUtility.UrlDecode(documento.ChildNodes[12].InnerText);
            localidade = System.Net.WebUtility.UrlDecode(documento.ChildNodes[13].InnerText);
            pais = System.Net.WebUtility.UrlDecode(documento.ChildNodes[14].InnerText);
            contribuinte = System.Net.WebUtility.UrlDecode(documento.ChildNodes[16].InnerText);
            portes = System.Net.WebUtility.UrlDecode(documento.ChildNodes[17].InnerText);
            idintranet = System.Net.WebUtility.UrlDecode(documento.ChildNodes[18].InnerText);
            codigolocal = System.Net.WebUtility.UrlDecode(documento.ChildNodes[19].InnerText);
            estadodoc = System.Net.WebUtility.UrlDecode(documento.ChildNodes[20].InnerText);
            moradaentrega = System.Net.WebUtility.UrlDecode(documento.ChildNodes[21].InnerText);

            //doc final
            ItemComboBox itemfinal;
            // Only state "FA" uses the invoice combo; any other state uses the guide combo, so the
            // matching combo must have a selection.
            if (estadodoc == "FA")
                itemfinal = (ItemComboBox)cmbDocVenda.SelectedItem;
            else
                itemfinal = (ItemComboBox)cmbDocVendaGuia.SelectedItem;

            if (itemfinal.Value.IndexOf("/") > 0)
            {
                string[] linha = itemfinal.Value.Split('/');
                Documento.set_Tipodoc(ref linha[0]);
                Documento.set_Serie(ref linha[1]);
            }
            else
            {
                string tipodoc = itemfinal.Value;
                Documento.set_Tipodoc(ref tipodoc);
                try
                {
                    serieFinal = Motor.Comercial.Series.DaSerieDefeito("V", Documento.get_Tipodoc(), Utils.FData(DateTime.Now));
                }
                catch
                {

                }
                if (string.IsNullOrEmpty(serieFinal))
                {
                    try
                    {
                        serieFinal = Motor.Comercial.Series.DaSerieDefeito("V", Documento.get_Tipodoc(), System.Type.Missing);
                    }
                    catch
                    {
                    }
                }
                Documento.set_Serie(ref serieFinal);
            }

            Documento.set_DataDoc(ref hoje);


            string strcontrib;

            // A tax number of an existing customer gives that customer's code; an empty number or
            // one with no customer gives the fixed entity "FS".
            if (!string.IsNullOrEmpty(contribuinte))
            {
                strcontrib = Motor.Comercial.Clientes.ExisteContribuinte(contribuinte);
            }
            else
                strcontrib = "FS";

            if (string.IsNullOrEmpty(strcontrib))
                strcontrib = "FS";

            // PreencheDadosRelacionados fills the customer's stored data first; the name,
            // addresses and tax number set after it replace those values with the order's own
            // data.
            Documento.set_TipoEntidade("C");
            Documento.set_Entidade(strcontrib);
            Documento.set_DataDoc(Utils.FData(hoje));
            Motor.Comercial.Vendas.PreencheDadosRelacionados(Documento);

            //Properties of the Customer 
            Documento.set_Nome(ref nome);
            Documento.set_Morada(ref morada);
            Documento.set_Localidade(ref localidade);
            Documento.set_CodigoPostal(ref codigopostal);
            // The postal-code locality is filled with the same locality text, both for delivery
            // and billing.
            Documento.set_LocalidadeCodigoPostal(ref localidade);
            Documento.set_Pais(ref pais);

            if (!string.IsNullOrEmpty(contribuinte))
            {
                Documento.set_NumContribuinte(ref contribuinte);
            }

            Documento.set_NomeFac(ref nome);
            Documento.set_MoradaFac(ref moradafac);
            Documento.set_LocalidadeFac(ref localidadefac);
            Documento.set_CodigoPostalFac(ref codigopostalfac);
            Documento.set_LocalidadeCodigoPostalFac(ref localidadefac);
            Documento.set_PaisFac(ref paisfac);

            if (!string.IsNullOrEmpty(contribuinte))
            {
                Documento.set_NumContribuinteFac(ref contribuinte);
            }

            string strobs;
            // Local code "home" and order "1001" give "Encomenda HOME - 1001", which goes to the
            // notes, the log and a comment line.
            strobs = String.Format("Encomenda {0} - {1}", codigolocal.ToUpper(), numEncomenda);
            Documento.set_Observacoes(ref strobs);

            DaLog("");
            DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
            DaLog(strobs);

            //linhas do documento
            string docproduto;
            double docqtd, docprc;

            // Line fields: 0 product, 1 quantity, 2 price, both dot-decimal; every line is taken
            // from warehouse "ERM".
            for (int i = 0; i < documento.ChildNodes[22].ChildNodes.Count; i++)
            {
                docproduto = System.Net.WebUtility.UrlDecode(documento.ChildNodes[22].ChildNodes[i].ChildNodes[0].InnerText);
                docqtd = 0;
                docprc = 0;
                docqtd = Utils.FDbl(System.Net.WebUtility.UrlDecode(documento.ChildNodes[22].ChildNodes[i].ChildNodes[1].InnerText).Replace(".", ","));
                docprc = Utils.FDbl(System.Net.WebUtility.UrlDecode(documento.ChildNodes[22].ChildNodes[i].ChildNodes[2].InnerText).Replace(".", ","));

                Motor.Comercial.Vendas.AdicionaLinha(Documento, docproduto, docqtd, "ERM", "ERM", docprc, -1, "", 0, 0, 0, 0, 0, 0, 0, true, true, 0);
                if (chkApresentaDetalhes.Checked)
                    DaLog("Artigo adicionado - Artigo: '" + docproduto + "'");

            }

            // A shipping value of 0 adds no line. Otherwise it is divided by the number parsed
            // from "1,23" with the current culture and rounded to 2 places: where the comma is the
            // decimal separator, 6.15 becomes 5.00.
            double valorPortes = 0;
            valorPortes = Utils.FDbl(portes.Replace(".", ","));
            if (valorPortes != 0)
            {
                valorPortes = Math.Round(valorPortes / Convert.ToDouble("1,23"), 2);
                Motor.Comercial.Vendas.AdicionaLinhaEspecial(Documento, vdTipoLinhaEspecial.vdLinha_portes, valorPortes, "Custos de Envio");
            }

            Motor.Comercial.Vendas.AdicionaLinhaEspecial(Documento, vdTipoLinhaEspecial.vdLinha_Comentario, 0, strobs);
            Motor.Comercial.Vendas.AdicionaLinhaEspecial(Documento, vdTipoLinhaEspecial.vdLinha_Comentario, 0, "Nº Interno - " + idintranet);

            //Definir campos de carregar/descarregar
            GcpBECargaDescarga objinfo = Documento.get_CargaDescarga();
            objinfo.TipoEntidadeEntrega = "C";
            objinfo.EntidadeDescarga = Documento.get_Entidade();
            objinfo.set_UsaMoradaAlternativaEntrega(false);
            // The loading address comes from the "ERM" warehouse record and the delivery address
            // from the order, with no alternative address.
            GcpBEArmazem objArmazem = Motor.Comercial.Armazens.Edita("ERM");
            objinfo.MoradaCarga = objArmazem.get_Morada();
            objinfo.CodPostalCarga = objArmazem.get_CodigoPostal();
            objinfo.CodPostalLocalidadeCarga = objArmazem.get_LocalidadeCodigoPostal();
            objinfo.LocalidadeCarga = objArmazem.get_Localidade();
            objinfo.PaisCarga = objArmazem.get_Pais();
            objinfo.MoradaEntrega = morada;
            objinfo.CodPostalEntrega = codigopostal;
            objinfo.CodPostalLocalidadeEntrega = localidade;
            objinfo.LocalidadeEntrega = localidade;
            objinfo.PaisEntrega = pais;
            Documento.set_CargaDescarga(objinfo);

            try
            {
                // Until this save nothing is written; a failure here is logged with the stack
                // trace and "" is returned.
                Motor.Comercial.Vendas.Actualiza(Documento, avisos, "", "");
                DaLog("Documento criado com sucesso: " + Documento.get_Tipodoc() + "/" + Documento.get_Serie() + " " + Documento.get_NumDoc().ToString() + " (" + strobs + ")");

                //Guardar o pdf do documento
                string strDoc, strFile, strFileFinal;
                strDoc = Documento.get_Tipodoc() + "_" + Documento.get_Serie() + "_" + Documento.get_NumDoc().ToString();
                // A slash in the type or series would act as a folder separator in the temp and
                // FTP paths, so it becomes a dash.
                strDoc = strDoc.Replace("/", "-");
                strFile = System.IO.Path.GetTempPath() + strDoc + ".pdf";
                strFileFinal = System.IO.Path.GetTempPath() + "Encomenda_Internet_" + strDoc + ".pdf";

                Motor.Comercial.Vendas.ImprimeDocumento(Documento.get_Tipodoc(), Documento.get_Serie(), Documento.get_NumDoc(), Documento.get_Filial(), 1,
                    "GCPVLS01", false, strFile, 1);

                if (File.Exists(strFile))
                    File.Copy(strFile, strFileFinal);

                // Only a successful upload sets the result. Otherwise the saved sale is cancelled
                // by its ID and "" is returned, so the caller does not mark the order.
                if (EnviarFicheiroVenda(numEncomenda, strDoc, strFileFinal))
                    docfinal = strDoc;
                else
                {
                    string avisoAnulacao = "";
                    Motor.Comercial.Vendas.AnulaDocumentoID(Documento.get_ID(), "", "", ref avisoAnulacao);
                    DaLog("Ocorreu um erro no envio do ficheiro da Encomenda da Internet nº: " + numEncomenda + ". O documento " + strDoc + " foi anulado");
                }

                try
                {
                    string corpo = "";
                    bool enviado = false;

                    // The email block runs whatever the upload result. "INTERNET" emails the
                    // warehouse; "HOME" also emails the store found through field 21; any other
                    // code sends nothing.
                    switch (codigolocal.ToUpper())
                    {
                        case "INTERNET":
                            corpo = "";
                            corpo += "Bom dia," + Environment.NewLine;
                            corpo += Environment.NewLine;
                            corpo += string.Format("Foi emitida a fatura '{0}' da encomenda de internet com o nº: {1}", strDoc, numEncomenda) + Environment.NewLine;
                            corpo += Environment.NewLine;
                            corpo += "Dados de Entrega:";
                            corpo += Environment.NewLine + string.Format("Cliente: {0}", clientefinal);
                            corpo += Environment.NewLine + string.Format("Morada: {0} {1} - {2}", morada, codigopostal, localidade);
                            corpo += Environment.NewLine;
                            corpo += Environment.NewLine;
                            corpo += "Atentamente" + Environment.NewLine;
                            corpo += Environment.NewLine;
                            corpo += "AlvoRa";

                            enviado = EnviarEmailArmazem(string.Format("AlvoRa - Nova Encomenda de Internet com o numero {0}", numEncomenda), corpo, strFile);
                            if (!enviado)
                            {
                                DaLog("Ocorreu um erro no envio do email da encomenda para o armazém, com o documento " + strDoc);
                            }
                            break;

                        case "HOME":
                            corpo = "";
                            corpo += "Bom dia," + Environment.NewLine;
                            corpo += Environment.NewLine;
                            corpo += string.Format("Foi emitida a fatura '{0}' da encomenda de entrega ao domicílio com o nº: {1}", strDoc, numEncomenda) + Environment.NewLine;
                            corpo += Environment.NewLine;
                            corpo += "Dados de Entrega:";
                            corpo += Environment.NewLine + string.Format("Cliente: {0}", clientefinal);
                            corpo += Environment.NewLine + string.Format("Morada: {0} {1} - {2}", morada, codigopostal, localidade);
                            corpo += Environment.NewLine;
                            corpo += Environment.NewLine;
                            corpo += "Atentamente" + Environment.NewLine;
                            corpo += Environment.NewLine;
                            corpo += "AlvoRa";

                            enviado = EnviarEmailArmazem(string.Format("AlvoRa - Nova Encomenda de Internet com o numero {0}", numEncomenda), corpo, strFile);
                            if (!enviado)
                            {
                                DaLog("Ocorreu um erro no envio do email da encomenda para o armazém, com o documento " + strDoc);
                            }

                            //Loja
                            string stremailloja = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", moradaentrega, "CDU_EmailLoja");
                            if (!string.IsNullOrEmpty(stremailloja.Trim()))
                            {
                                corpo = "";
                                corpo += "Bom dia," + Environment.NewLine;
                                corpo += Environment.NewLine;
                                corpo += "Foi expedida a encomenda ao domicílio com o nº " + numEncomenda + Environment.NewLine;
                                corpo += Environment.NewLine;
                                corpo += "Atentamente" + Environment.NewLine;
                                corpo += Environment.NewLine;
                                corpo += "AlvoRa";

                                enviado = EnviarEmailFornecedor(stremailloja, string.Format("AlvoRa - Encomenda '{0}' ao domicílio - Expedida", numEncomenda), corpo, stremailloja, strFile, "");
                                if (!enviado)
                                {
                                    DaLog("Ocorreu um erro no envio do email para a loja, do documento " + strDoc);
                                }
                            }
                            break;
                    }
                }
                catch
                {
                    // Email exceptions are caught here, so they never reach the outer catch and
                    // the result set above is kept.
                    DaLog("Ocorreu um erro no envio do email da encomenda para o armazém, com o documento " + strDoc);
                }
            }
            catch (Exception ex)
            {
                string exMsg = "";
                if (ex.InnerException != null)
                    exMsg = Common.TrataErro(ex.InnerException.Message);
                else
                    exMsg = Common.TrataErro(ex.Message);
                exMsg += ex.StackTrace;
                DaLog("Ocorreu um erro na gravação do documento - " + exMsg);

            }

            return docfinal;

        }

        private bool RemoteServerCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Sends one email over SMTP with optional attachment and returns true only when Send
        /// completes. Empty supplier and ICP addresses are skipped, and the fixed copy address is
        /// always added. Errors, such as a missing attachment file or no main recipient, are logged
        /// and give false.
        /// </summary>
        private bool EnviarEmailFornecedor(string emailforn, string assunto, string corpo, string emailloja = "", string ficheiro = "", string emailICP = "")
        {
            bool ret = false;
            try
            {
                //Envio do email com a encomenda
                using (System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage())
                {
                    msg.From = new System.Net.Mail.MailAddress("encomendas@shop.example");
                    if (!string.IsNullOrEmpty(emailforn))
                        msg.To.Add(emailforn);


                    if (!string.IsNullOrEmpty(emailICP))
                        msg.To.Add(emailICP);

                    if (!string.IsNullOrEmpty(emailloja))
                        msg.CC.Add(emailloja);

                    msg.CC.Add("emails@intranet.example");

                    msg.Subject = assunto;
                    msg.Body = corpo;

                    if (!string.IsNullOrEmpty(ficheiro))
                        msg.Attachments.Add(new System.Net.Mail.Attachment(ficheiro));

                    using (System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(Common.Endereco("smtp.gmail.com"), 587))
                    {
                        smtpClient.Host = Common.Endereco("smtp.gmail.com");
                        smtpClient.Port = 587;
                        smtpClient.EnableSsl = true;
                        smtpClient.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                        // Setting Credentials after UseDefaultCredentials replaces the default
                        // credentials that line set, so the explicit account is the one used.
                        smtpClient.UseDefaultCredentials = true;
                        smtpClient.Credentials = new System.Net.NetworkCredential("<smtp-user>", "<smtp-password>");
                        smtpClient.Send(msg);
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string msgErro = "";
                if (ex.InnerException != null)
                    msgErro = Common.TrataErro(ex.InnerException.Message);
                else
                    msgErro = Common.TrataErro(ex.Message);

                DaLog("Ocorreu um erro no envio de email da encomenda - " + msgErro);
            }

            return ret;
        }

        /// <summary>
        /// Same sending steps as EnviarEmailFornecedor, but with fixed warehouse, copy and
        /// blind-copy recipients, so only subject, body and attachment vary.
        /// </summary>
        private bool EnviarEmailArmazem(string assunto, string corpo, string ficheiro = "")
        {
            bool ret = false;
            try
            {
                //Envio do email com a encomenda
                using (System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage())
                {
                    msg.From = new System.Net.Mail.MailAddress("encomendas@shop.example");

                    msg.To.Add("armazem@shop.example");
                    msg.CC.Add("gestao@shop.example");
                    msg.Bcc.Add("supervisao@shop.example");
                    msg.Subject = assunto;
                    msg.Body = corpo;

                    if (!string.IsNullOrEmpty(ficheiro))
                        msg.Attachments.Add(new System.Net.Mail.Attachment(ficheiro));

                    using (System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(Common.Endereco("smtp.gmail.com"), 587))
                    {
                        smtpClient.Host = Common.Endereco("smtp.gmail.com");
                        smtpClient.Port = 587;
                        smtpClient.EnableSsl = true;
                        smtpClient.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                        smtpClient.UseDefaultCredentials = true;
                        smtpClient.Credentials = new System.Net.NetworkCredential("<smtp-user>", "<smtp-password>");
                        smtpClient.Send(msg);
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string msgErro = "";
                if (ex.InnerException != null)
                    msgErro = Common.TrataErro(ex.InnerException.Message);
                else
                    msgErro = Common.TrataErro(ex.Message);

                DaLog("Ocorreu um erro no envio de email da encomenda - " + msgErro);
            }
            return ret;
        }



        //Envio de um ficheiro de Documento de Venda
        public bool EnviarFicheiroVenda(string id_order, string DocFinal, string FicheiroFinal)
        {
            // Returns true only when a document name is given, the PDF exists and the FTP helper
            // answers "OK"; any other case returns false, which makes CriaDocumentoVenda cancel
            // the sale.
            bool ret = false;

            try
            {
                //Envia o Documento
                if (!string.IsNullOrEmpty(DocFinal) && File.Exists(FicheiroFinal))
                {
                    string msgRet = "";
                    // The file is stored at the FTP root as "<DocFinal>.pdf"; the logged link
                    // shows where it is then served on the site.
                    msgRet = Common.UploadFiletoICPFTP(Common.Endereco("ftp://intranet.example"), "<ftp-site-user>", "<ftp-site-password>", FicheiroFinal, "/" + DocFinal + ".pdf");
                    if (msgRet == "OK")
                    {
                        DaLog("Ficheiro da Fatura carregado com sucesso....");
                        DaLog("https://intranet.example/FATURAS/" + DocFinal + ".pdf");
                        ret = true;
                    }
                    else
                        DaLog(msgRet);
                }
            }
            catch (Exception ex)
            {
                DaLog("Erro ao Criar carregar documento da Fatura no FTP - " + ex.Message + Environment.NewLine + ex.StackTrace);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Requires a transfer document and processes the ICP orders export; exceptions that escape
        /// it are shown in a message box.
        /// </summary>
        private void BtnTranfsICP_Click(object sender, EventArgs e)
        {
            MudaEstadoBotoes(false);

            if (string.IsNullOrEmpty(cmbDocTransf.SelectedItem?.ToString()))
            {
                MessageBox.Show("Deve seleccionar um documento de transferência a ser gerado");
            }
            else
            {
                try
                {
                    DaLog("A descarregar Encomendas das Lojas ao ICP....");
                    TrataXMLEncomendasICP();
                    DaLog("Processo de sincronização de Encomendas das Lojas ao ICP terminado.");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            MudaEstadoBotoes(true);
        }

        /// <summary>
        /// Reads the ICP orders export and, for each order, builds a stock document from warehouse
        /// "ICP" to the store. It then saves it and its transport guide, communicates the guide,
        /// prints it and sends it to the ICP inside one transaction scope. The order is marked only
        /// after the ICP request succeeds.
        /// </summary>
        private void TrataXMLEncomendasICP()
        {
            string idEncomenda = "";
            string artigo = "";
            string quantidade = "";
            string lojaEncomenda = "";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(Common.Endereco("https://www.intranet.example/melribex/orders/export_icp.php"));

            foreach (XmlNode xnode in xmlDoc.DocumentElement)
            {
                string loja = "";
                DateTime dataDoc = DateTime.Now;
                GcpBEDocumentoStock documentoStock = new GcpBEDocumentoStock();
                string observacoes = "";
                string serieFinal = "";
                string avisos = "";

                // Field 0 is the order id and field 1 the store; node 3 holds the lines, with
                // article at 0 and quantity at 1.
                idEncomenda = WebUtility.UrlDecode(xnode.ChildNodes[0].InnerText);
                lojaEncomenda = WebUtility.UrlDecode(xnode.ChildNodes[1].InnerText);

                ItemComboBox itemTransf = (ItemComboBox)cmbDocTransf.SelectedItem;
                if (itemTransf.Value.IndexOf("/") > 0)
                {
                    string[] partes = itemTransf.Value.Split('/');
                    documentoStock.set_Tipodoc(ref partes[0]);
                    documentoStock.set_Serie(ref partes[1]);
                }
                else
                {
                    string tipodoc = itemTransf.Value;
                    documentoStock.set_Tipodoc(ref tipodoc);
                    try
                    {
                        serieFinal = Motor.Comercial.Series.DaSerieDefeito("S", documentoStock.get_Tipodoc(), Utils.FData(DateTime.Now));
                    }
                    catch
                    {
                    }
                    if (string.IsNullOrEmpty(serieFinal))
                    {
                        try
                        {
                            serieFinal = Motor.Comercial.Series.DaSerieDefeito("S", documentoStock.get_Tipodoc(), Type.Missing);
                        }
                        catch
                        {
                        }
                    }
                    documentoStock.set_Serie(ref serieFinal);
                }

                documentoStock.set_DataDoc(ref dataDoc);
                documentoStock.set_TipoEntidade("C");
                documentoStock.set_ArmazemOrigem("ICP");
                documentoStock.set_Entidade("4");
                Motor.Comercial.Stocks.PreencheDadosRelacionados(documentoStock);

                if (!string.IsNullOrEmpty(lojaEncomenda))
                {
                    loja = lojaEncomenda;
                }

                documentoStock.set_DataDoc(ref dataDoc);

                // Unlike CriaDocumentoStockICP there is no customer-order flag here; every notes
                // text uses the ICP prefix with the order id.
                observacoes = "Enc. Intranet (ICP) - " + idEncomenda;
                documentoStock.set_Observacoes(ref observacoes);

                DaLog("");
                DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
                DaLog(observacoes);

                foreach (XmlNode linha in xnode.ChildNodes[3])
                {
                    artigo = WebUtility.UrlDecode(linha.ChildNodes[0].InnerText);
                    quantidade = WebUtility.UrlDecode(linha.ChildNodes[1].InnerText);

                    double dblQuant = 0;
                    double dblPreco = 0;
                    dblQuant = Utils.FDbl(quantidade.Replace(".", ","));

                    Motor.Comercial.Stocks.AdicionaLinha(documentoStock, artigo, "E", dblQuant, loja, dblPreco, 0, "", loja, 0, 0, 0);
                }

                try
                {
                    // Each order has its own scope; an exception in one order is logged and the
                    // loop moves on to the next order.
                    using (TransactionScope transacao = GetNewTransaction())
                    {
                        Motor.Comercial.Stocks.Actualiza(documentoStock, avisos, null);
                        DaLog("Documento criado com sucesso: " + documentoStock.get_Tipodoc() + "/" + documentoStock.get_Serie() + " " + documentoStock.get_NumDoc().ToString() + " (" + observacoes + ")");

                        string strAvisosAT = string.Empty;

                        GcpBEDocumentoVenda guiaTransporte = Motor.Comercial.Stocks.GeraDocumentoBensCirculacao(documentoStock, "", -1);
                        //Loja
                        string strMorada = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "Morada");
                        string strCp = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "Cp");
                        string strCpLoc = Motor.Comercial.MoradasAlternativas.DaValorAtributo("C", "4", loja, "CpLocalidade");

                        //Definir campos de carregar/descarregar
                        GcpBECargaDescarga objinfo = guiaTransporte.get_CargaDescarga();
                        objinfo.TipoEntidadeEntrega = "C";
                        objinfo.EntidadeDescarga = "4";
                        objinfo.set_UsaMoradaAlternativaEntrega(true);
                        objinfo.set_MoradaAlternativaEntrega(loja);
                        objinfo.MoradaCarga = guiaTransporte.get_Morada();
                        objinfo.CodPostalCarga = guiaTransporte.get_CodigoPostal();
                        objinfo.CodPostalLocalidadeCarga = guiaTransporte.get_LocalidadeCodigoPostal();
                        objinfo.LocalidadeCarga = guiaTransporte.get_LocalidadeCodigoPostal();
                        objinfo.PaisCarga = "PT";
                        objinfo.MoradaEntrega = strMorada;
                        objinfo.CodPostalEntrega = strCp;
                        objinfo.CodPostalLocalidadeEntrega = strCpLoc;
                        objinfo.LocalidadeEntrega = strCpLoc;
                        objinfo.PaisEntrega = "PT";
                        guiaTransporte.set_CargaDescarga(objinfo);

                        Motor.Comercial.Stocks.ActualizaDocumentoBensCirculacao(guiaTransporte, ref strAvisosAT);
                        if (!string.IsNullOrEmpty(strAvisosAT))
                            DaLog("A gravação do documento de acompanhamento de bens gerou avisos:" + Environment.NewLine + strAvisosAT);

                        Motor.Comercial.Internos.ATComunicaDocumento(guiaTransporte.get_Filial(), guiaTransporte.get_Tipodoc(), guiaTransporte.get_Serie(), guiaTransporte.get_NumDoc(), "V", ref strAvisosAT);
                        if (!string.IsNullOrEmpty(strAvisosAT))
                            DaLog("A comunicação à AT do documento de acompanhamento de bens gerou avisos:" + Environment.NewLine + strAvisosAT);

                        //Guardar o pdf do documento
                        string strDoc, strFile;
                        strDoc = guiaTransporte.get_Tipodoc() + "_" + guiaTransporte.get_Serie() + "_" + guiaTransporte.get_NumDoc().ToString();
                        strFile = Path.GetTempPath() + strDoc + ".pdf";

                        Motor.Comercial.Vendas.ImprimeDocumento(guiaTransporte.get_Tipodoc(), guiaTransporte.get_Serie(), guiaTransporte.get_NumDoc(), guiaTransporte.get_Filial(), 1,
                            "", false, strFile, 1);

                        // An empty request id throws here, so the scope is disposed without
                        // Complete and the order is not marked; the intranet keeps offering it.
                        if (CriaEncomendaNoICP(guiaTransporte, strDoc, strFile, null) == "")
                            throw new Exception("O pedido de transferência não foi criado no ICP");

                        // Marking happens inside the scope after the ICP accepted the request; a
                        // marking failure is only logged and the scope still completes.
                        string docErp = documentoStock.get_Tipodoc() + "/" + documentoStock.get_Serie() + " " + documentoStock.get_NumDoc().ToString();
                        if (MarcaEncomendaICPComoExportada(idEncomenda, docErp) == false)
                            DaLog("Ocorreu um erro ao marcar o documento (com o id: '" + idEncomenda + "') como exportado na intranet");
                        transacao.Complete();
                    }
                }
                catch (Exception ex)
                {
                    string msgErro = "";
                    if (ex.InnerException != null)
                        msgErro = Common.TrataErro(ex.InnerException.Message);
                    else
                        msgErro = Common.TrataErro(ex.Message);

                    DaLog("Ocorreu um erro na gravação do documento - " + msgErro);
                }
            }

            DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
        }

        /// <summary>
        /// Sends one transfer request to the ICP web service built from a saved transport guide,
        /// and uploads the guide's PDF by FTP first. Returns the request id when the service
        /// answers code 0; any error, including a non-zero code, is logged and "" is returned.
        /// </summary>
        public string CriaEncomendaNoICP(GcpBEDocumentoVenda guiaTransporte, string DocFinal, string FicheiroFinal, string NomeLoja = null)
        {
            string resultado = "";

            // Transport security mode makes the binding use HTTPS for the endpoint.
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.Name = "BasicHttpBinding_IServicios1";
            binding.Security.Mode = BasicHttpSecurityMode.Transport;
            string endpointUrl = Common.Endereco("https://logistica2.icp.es/WS_I2C/Servicios.svc");
            EndpointAddress endpoint = new EndpointAddress(endpointUrl);

            try
            {
                ICPService.Solicitud pedidoICP = new ICPService.Solicitud();

                string idSolicitud = "";
                // The request id is the current time to the second, so two requests in the same
                // second share an id.
                idSolicitud = DateTime.Now.ToString("yyyyMMddHHmmss");
                pedidoICP.IdSolicitud = idSolicitud;
                pedidoICP.Login = "<icp-login>";
                pedidoICP.Password = "<icp-password>";
                pedidoICP.CodEntrega = DocFinal;
                pedidoICP.TipoOrden = 1;
                pedidoICP.TipoPedido = 1;
                pedidoICP.Operacion = 1;
                pedidoICP.SFID = "SFID";

                GcpBECargaDescarga objinfo = guiaTransporte.get_CargaDescarga();
                // A null store name uses the guide's customer name; any other value, including "",
                // gives "Loja " followed by the value.
                pedidoICP.NombreCliente = NomeLoja == null ? guiaTransporte.get_Nome() : "Loja " + NomeLoja;
                pedidoICP.TelefonoContacto1 = "210000000";
                pedidoICP.PersonaContacto = "Gerente loja";
                pedidoICP.DireccionEntrega = objinfo.MoradaEntrega;
                pedidoICP.CodigoPostal = objinfo.CodPostalEntrega;
                pedidoICP.Poblacion = objinfo.CodPostalLocalidadeEntrega;
                pedidoICP.Provincia = objinfo.CodPostalLocalidadeEntrega;
                pedidoICP.CodigoPais = "PT";
                pedidoICP.EMail = "site@shop.example";
                pedidoICP.FechaEntregaConcertada = DateTime.Now.AddDays(2);
                pedidoICP.ImporteContrareembolso = 0m;
                pedidoICP.ServicioEntrega = 1;

                ICPService.Linea[] linhas = new ICPService.Linea[0];
                int indice = -1;

                foreach (GcpBELinhaDocumentoVenda linha in guiaTransporte.get_Linhas())
                {
                    if (linha.get_Quantidade() != 0)
                    {
                        indice++;
                        ICPService.Linea linhaICP = new ICPService.Linea();
                        pedidoICP.CodigoPuntoEntrega = linha.get_Armazem();
                        linhaICP.NumLinea = indice + 1;
                        linhaICP.Referencia = linha.get_Artigo();
                        // Convert.ToInt32 rounds to the nearest even integer on a tie, so 2.5
                        // becomes 2 and 3.5 becomes 4.
                        linhaICP.Cantidad = Convert.ToInt32(linha.get_Quantidade());
                        linhaICP.PrecioUnitario = Convert.ToDecimal(linha.get_PrecUnit());
                        Array.Resize(ref linhas, linhas.Length + 1);
                        linhas[indice] = linhaICP;
                    }
                }
                pedidoICP.Lineas = linhas;

                // The PDF goes under "/GT/" before the service call; an upload failure is only
                // logged and the request is still sent.
                if (!string.IsNullOrEmpty(DocFinal) && File.Exists(FicheiroFinal))
                {
                    string msgRet = "";
                    msgRet = Common.UploadFiletoICPFTP(Common.Endereco("ftp://intranet.example"), "<ftp-user>", "<ftp-password>", FicheiroFinal, "/GT/" + DocFinal + ".pdf");
                    if (msgRet == "OK")
                        DaLog("Ficheiro da GT enviado com sucesso....");
                    else
                        DaLog(msgRet);
                }

                ICPService.ServiciosClient cliente = new ICPService.ServiciosClient(binding, endpoint);
                ICPService.Respuesta resposta = cliente.GrabarPedido(pedidoICP);
                if (resposta.CodResultado == 0)
                {
                    resultado = pedidoICP.IdSolicitud;
                }
                else
                {
                    // A rejection is turned into an exception so it reaches the same log path as
                    // transport errors and the method returns "".
                    throw new Exception(resposta.DescripcionError);
                }
            }
            catch (Exception ex)
            {
                DaLog("Erro ao Criar Pedido de Transferência no no ICP - " + ex.Message + Environment.NewLine + ex.StackTrace);
            }

            return resultado;
        }

        /// <summary>
        /// Creates a TransactionScope that joins any ambient transaction, with read-uncommitted
        /// isolation and a timeout of at least one hour.
        /// </summary>
        private TransactionScope GetNewTransaction()
        {
            TimeSpan maximumTimeout = TransactionManager.MaximumTimeout;

            // TransactionManager.MaximumTimeout caps any scope timeout. When it is below one hour,
            // its private static field is set through reflection; Single throws if no field has
            // that exact name.
            if (maximumTimeout < TimeSpan.FromHours(1))
            {
                FieldInfo field = typeof(TransactionManager)
                    .GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                    .Single(item => item.Name == "_maximumTimeout");
                field.SetValue(null, TimeSpan.FromHours(1));
            }

            // The timeout is taken from the maximum after the change, so it is one hour unless the
            // maximum was already larger.
            TransactionOptions options = new TransactionOptions
            {
                IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted,
                Timeout = TransactionManager.MaximumTimeout
            };

            return new TransactionScope(TransactionScopeOption.Required, options);
        }

        /// <summary>
        /// Processes every reception file in the FTP "/EF" folder into purchase documents. It
        /// checks only the invoice combo and asks no confirmation beyond ValidaTiposDocICP.
        /// </summary>
        private void BtnFornecedoresICP_Click(object sender, EventArgs e)
        {
            MudaEstadoBotoes(false);

            if (string.IsNullOrEmpty(cmbDocFatura.SelectedItem?.ToString()))
            {
                MessageBox.Show("Deve seleccionar um documento de Fatura a ser gerado");
            }
            else
            {
                if (ValidaTiposDocICP())
                {
                    try
                    {
                        using (FtpClient ftp = new FtpClient())
                        {
                            ftp.Host = Common.Endereco("ftp://intranet.example");
                            ftp.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
                            ftp.Connect();

                            // Only plain files are processed; folders and links in the listing are
                            // skipped.
                            FtpListItem[] ficheiros = ftp.GetListing("/EF");
                            foreach (FtpListItem item in ficheiros)
                            {
                                if (item.Type == FtpFileSystemObjectType.File)
                                {
                                    string ficheiroLocal = Path.GetTempPath() + item.Name;
                                    // A temp file left by an earlier run with the same name is replaced.
                                    ftp.DownloadFile(ficheiroLocal, item.FullName, FtpLocalExists.Overwrite, FtpVerify.None);
                                    // Each file is processed right after it is downloaded; an
                                    // exception that escapes stops the remaining files and is
                                    // shown in a message box.
                                    TrataFicheiroVGRICP(ficheiroLocal);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
            MudaEstadoBotoes(true);
        }

        /// <summary>
        /// An ICP reception file reports the goods received against supplier orders, one line per
        /// article: "&lt;supplier order ID&gt;;&lt;article&gt;;&lt;quantity&gt;", the quantity with a dot decimal.
        /// Each order becomes a purchase document of the type chosen in "Doc. Fatura", its lines
        /// transformed from the order's lines.
        /// </summary>
        private void TrataFicheiroVGRICP(string ficheiro)
        {
            // Blank lines are dropped and the rest grouped by their first field: "E1;A;2.0",
            // "E1;B;1", "E2;A;3" give two documents, E1 with two lines and E2 with one.
            var encomendas = File.ReadAllLines(ficheiro).Where(l => l.Trim().Length > 0).Select(l => l.Split(';')).GroupBy(campos => campos[0]);

            foreach (var encomenda in encomendas)
            {
                string avisos = "";
                string docOrigem = "";
                GcpBEDocumentoCompra documentoCompra = new GcpBEDocumentoCompra();

                DaLog("");
                DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
                try
                {
                    // The group key is used as the ERP ID of the original order; an unknown ID
                    // throws and only this group is logged as failed.
                    GcpBEDocumentoCompra documentoEncomenda = Motor.Comercial.Compras.EditaID(encomenda.Key);
                    docOrigem = documentoEncomenda.get_Tipodoc() + "/" + documentoEncomenda.get_Serie() + " " + documentoEncomenda.get_NumDoc().ToString();
                    DaLog("Doc. Orig.:" + docOrigem);

                    // The combo value must be "TYPE/SERIES": a value without "/" yields one part,
                    // so partes[1] throws and this group is logged as failed.
                    string[] partes = ((ItemComboBox)cmbDocFatura.SelectedItem).Value.Split('/');
                    documentoCompra.set_Tipodoc(ref partes[0]);
                    documentoCompra.set_Serie(ref partes[1]);
                    documentoCompra.set_TipoEntidade("F");
                    documentoCompra.set_Entidade(documentoEncomenda.get_Entidade());
                    Motor.Comercial.Compras.PreencheDadosRelacionados(documentoCompra);
                    documentoCompra.set_NumDocExterno(ref docOrigem);

                    foreach (string[] campos in encomenda)
                    {
                        string artigo = campos[1];
                        int numLinha = DaLinhaArtigo(documentoEncomenda, artigo);
                        // An article not present in the order is logged and skipped, and the
                        // document is still saved with the other lines.
                        if (numLinha == 0)
                        {
                            DaLog("Artigo não encontrado na encomenda '" + docOrigem + "' - Artigo: '" + artigo + "'");
                            continue;
                        }
                        // Each line is transformed from the matching order line with the received
                        // quantity, so the new document stays linked to the order.
                        Motor.Comercial.Compras.AdicionaLinhaTransformada(documentoCompra, documentoEncomenda.get_Tipodoc(), documentoEncomenda.get_NumDoc(), numLinha,
                            documentoEncomenda.get_Filial(), documentoEncomenda.get_Serie(), Utils.FDbl(campos[2].Replace(".", ",")));
                        if (chkApresentaDetalhes.Checked)
                            DaLog("Artigo adicionado - Artigo: '" + artigo + "'");
                    }

                    Motor.Comercial.Compras.Actualiza(documentoCompra, avisos, "", "");
                    DaLog("Documento criado com sucesso: " + documentoCompra.get_Tipodoc() + "/" + documentoCompra.get_Serie() + " " + documentoCompra.get_NumDoc().ToString() + " (Doc. Orig. : " + docOrigem + ")");
                }
                catch (Exception ex)
                {
                    string msgErro = "";
                    if (ex.InnerException != null)
                        msgErro = Common.TrataErro(ex.InnerException.Message);
                    else
                        msgErro = Common.TrataErro(ex.Message);

                    DaLog("Ocorreu um erro na gravação do documento - " + msgErro);
                }
                DaLog("--------------------------------------------------------------------------------------------------------------------------------------------");
            }
        }

        /// <summary>
        /// Returns the 1-based position of the first line whose article matches, ignoring case, or
        /// 0 when none does: lines X, Y, y with "Y" give 2.
        /// </summary>
        private int DaLinhaArtigo(GcpBEDocumentoCompra DocECF, string Artigo)
        {
            int linhaNaoEncontrada = 0;
            int numLinha = 0;

            foreach (GcpBELinhaDocumentoCompra linha in DocECF.get_Linhas())
            {
                numLinha++;
                if (string.Equals(linha.get_Artigo(), Artigo, StringComparison.InvariantCultureIgnoreCase))
                {
                    return numLinha;
                }
            }
            return linhaNaoEncontrada;
        }

        /// <summary>
        /// Opens the product-creation form without blocking this one, sharing the same engine and
        /// platform objects.
        /// </summary>
        private void BtnCriarProdutos_Click(object sender, EventArgs e)
        {
            FrmNewSKU frmNewSKU = new FrmNewSKU(ref Motor, ref Plataforma);
            frmNewSKU.Activate();
            frmNewSKU.Show();
        }

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the form's controls and wires the click handlers; CarregaDocumentos
        /// depends on the combos it creates.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmIntegrateIntranet));
            this.TxtLog = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.BtnFornecedores = new System.Windows.Forms.Button();
            this.GrpFornecedores = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbFornecedor = new System.Windows.Forms.ComboBox();
            this.BtnFornecedoresICP = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbArmazem = new System.Windows.Forms.ComboBox();
            this.lblDocCredito = new System.Windows.Forms.Label();
            this.cmbDocCredito = new System.Windows.Forms.ComboBox();
            this.lblDocFatura = new System.Windows.Forms.Label();
            this.cmbDocFatura = new System.Windows.Forms.ComboBox();
            this.chkLogCompleto = new System.Windows.Forms.CheckBox();
            this.btnLimparLog = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbDocCompra = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbDocTransf = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbDocInterno = new System.Windows.Forms.ComboBox();
            this.BtnEncomendas = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.BtnCriarProdutos = new System.Windows.Forms.Button();
            this.LblVersao = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbDocVendaGuia = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmbDocVenda = new System.Windows.Forms.ComboBox();
            this.BtnEncomendasInternet = new System.Windows.Forms.Button();
            this.chkApresentaDetalhes = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.GrpFornecedores.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // TxtLog
            // 
            this.TxtLog.Location = new System.Drawing.Point(13, 310);
            this.TxtLog.Multiline = true;
            this.TxtLog.Name = "TxtLog";
            this.TxtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TxtLog.Size = new System.Drawing.Size(1012, 227);
            this.TxtLog.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 290);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(25, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Log";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(374, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(183, 24);
            this.label2.TabIndex = 14;
            this.label2.Text = "Integração Intranet";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Drarotro.Wordpress.Integration.Properties.Resources.Melribex_XS;
            this.pictureBox1.Location = new System.Drawing.Point(13, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(150, 21);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 15;
            this.pictureBox1.TabStop = false;
            // 
            // BtnFornecedores
            // 
            this.BtnFornecedores.Location = new System.Drawing.Point(245, 143);
            this.BtnFornecedores.Name = "BtnFornecedores";
            this.BtnFornecedores.Size = new System.Drawing.Size(185, 33);
            this.BtnFornecedores.TabIndex = 16;
            this.BtnFornecedores.Text = "Descarregar e Criar Documentos";
            this.BtnFornecedores.UseVisualStyleBackColor = true;
            this.BtnFornecedores.Click += new System.EventHandler(this.BtnFornecedores_Click);
            // 
            // GrpFornecedores
            // 
            this.GrpFornecedores.Controls.Add(this.label7);
            this.GrpFornecedores.Controls.Add(this.cmbFornecedor);
            this.GrpFornecedores.Controls.Add(this.BtnFornecedoresICP);
            this.GrpFornecedores.Controls.Add(this.label3);
            this.GrpFornecedores.Controls.Add(this.cmbArmazem);
            this.GrpFornecedores.Controls.Add(this.lblDocCredito);
            this.GrpFornecedores.Controls.Add(this.cmbDocCredito);
            this.GrpFornecedores.Controls.Add(this.lblDocFatura);
            this.GrpFornecedores.Controls.Add(this.cmbDocFatura);
            this.GrpFornecedores.Controls.Add(this.BtnFornecedores);
            this.GrpFornecedores.Location = new System.Drawing.Point(19, 39);
            this.GrpFornecedores.Name = "GrpFornecedores";
            this.GrpFornecedores.Size = new System.Drawing.Size(448, 237);
            this.GrpFornecedores.TabIndex = 17;
            this.GrpFornecedores.TabStop = false;
            this.GrpFornecedores.Text = "Documentos de Fornecedores";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(307, 73);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(61, 13);
            this.label7.TabIndex = 25;
            this.label7.Text = "Fornecedor";
            // 
            // cmbFornecedor
            // 
            this.cmbFornecedor.FormattingEnabled = true;
            this.cmbFornecedor.Location = new System.Drawing.Point(245, 94);
            this.cmbFornecedor.Name = "cmbFornecedor";
            this.cmbFornecedor.Size = new System.Drawing.Size(185, 21);
            this.cmbFornecedor.TabIndex = 24;
            // 
            // BtnFornecedoresICP
            // 
            this.BtnFornecedoresICP.Enabled = true;
            this.BtnFornecedoresICP.Location = new System.Drawing.Point(23, 143);
            this.BtnFornecedoresICP.Name = "BtnFornecedoresICP";
            this.BtnFornecedoresICP.Size = new System.Drawing.Size(184, 33);
            this.BtnFornecedoresICP.TabIndex = 23;
            this.BtnFornecedoresICP.Text = "Criar Documentos ICP";
            this.BtnFornecedoresICP.UseVisualStyleBackColor = true;
            this.BtnFornecedoresICP.Click += new System.EventHandler(this.BtnFornecedoresICP_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(307, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "Armazém";
            // 
            // cmbArmazem
            // 
            this.cmbArmazem.FormattingEnabled = true;
            this.cmbArmazem.Location = new System.Drawing.Point(247, 40);
            this.cmbArmazem.Name = "cmbArmazem";
            this.cmbArmazem.Size = new System.Drawing.Size(182, 21);
            this.cmbArmazem.TabIndex = 21;
            // 
            // lblDocCredito
            // 
            this.lblDocCredito.AutoSize = true;
            this.lblDocCredito.Location = new System.Drawing.Point(68, 74);
            this.lblDocCredito.Name = "lblDocCredito";
            this.lblDocCredito.Size = new System.Drawing.Size(92, 13);
            this.lblDocCredito.TabIndex = 20;
            this.lblDocCredito.Text = "Doc. Nota Crédito";
            // 
            // cmbDocCredito
            // 
            this.cmbDocCredito.FormattingEnabled = true;
            this.cmbDocCredito.Location = new System.Drawing.Point(22, 95);
            this.cmbDocCredito.Name = "cmbDocCredito";
            this.cmbDocCredito.Size = new System.Drawing.Size(185, 21);
            this.cmbDocCredito.TabIndex = 19;
            // 
            // lblDocFatura
            // 
            this.lblDocFatura.AutoSize = true;
            this.lblDocFatura.Location = new System.Drawing.Point(83, 20);
            this.lblDocFatura.Name = "lblDocFatura";
            this.lblDocFatura.Size = new System.Drawing.Size(63, 13);
            this.lblDocFatura.TabIndex = 18;
            this.lblDocFatura.Text = "Doc. Fatura";
            // 
            // cmbDocFatura
            // 
            this.cmbDocFatura.FormattingEnabled = true;
            this.cmbDocFatura.Location = new System.Drawing.Point(23, 40);
            this.cmbDocFatura.Name = "cmbDocFatura";
            this.cmbDocFatura.Size = new System.Drawing.Size(182, 21);
            this.cmbDocFatura.TabIndex = 17;
            // 
            // chkLogCompleto
            // 
            this.chkLogCompleto.AutoSize = true;
            this.chkLogCompleto.Checked = true;
            this.chkLogCompleto.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLogCompleto.Location = new System.Drawing.Point(707, 284);
            this.chkLogCompleto.Name = "chkLogCompleto";
            this.chkLogCompleto.Size = new System.Drawing.Size(91, 17);
            this.chkLogCompleto.TabIndex = 12;
            this.chkLogCompleto.Text = "Log Completo";
            this.chkLogCompleto.UseVisualStyleBackColor = true;
            this.chkLogCompleto.Visible = false;
            // 
            // btnLimparLog
            // 
            this.btnLimparLog.Location = new System.Drawing.Point(949, 281);
            this.btnLimparLog.Name = "btnLimparLog";
            this.btnLimparLog.Size = new System.Drawing.Size(75, 23);
            this.btnLimparLog.TabIndex = 22;
            this.btnLimparLog.Text = "Limpar Log";
            this.btnLimparLog.UseVisualStyleBackColor = true;
            this.btnLimparLog.Click += new System.EventHandler(this.btnLimparLog_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cmbDocCompra);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.cmbDocTransf);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.cmbDocInterno);
            this.groupBox1.Controls.Add(this.BtnEncomendas);
            this.groupBox1.Location = new System.Drawing.Point(484, 39);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(233, 237);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Encomendas das Lojas";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(78, 130);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(69, 13);
            this.label5.TabIndex = 22;
            this.label5.Text = "Doc. Compra";
            // 
            // cmbDocCompra
            // 
            this.cmbDocCompra.FormattingEnabled = true;
            this.cmbDocCompra.Location = new System.Drawing.Point(21, 150);
            this.cmbDocCompra.Name = "cmbDocCompra";
            this.cmbDocCompra.Size = new System.Drawing.Size(182, 21);
            this.cmbDocCompra.TabIndex = 21;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(63, 76);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(98, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "Doc. Transferência";
            // 
            // cmbDocTransf
            // 
            this.cmbDocTransf.FormattingEnabled = true;
            this.cmbDocTransf.Location = new System.Drawing.Point(21, 96);
            this.cmbDocTransf.Name = "cmbDocTransf";
            this.cmbDocTransf.Size = new System.Drawing.Size(182, 21);
            this.cmbDocTransf.TabIndex = 19;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(79, 20);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(66, 13);
            this.label6.TabIndex = 18;
            this.label6.Text = "Doc. Interno";
            // 
            // cmbDocInterno
            // 
            this.cmbDocInterno.FormattingEnabled = true;
            this.cmbDocInterno.Location = new System.Drawing.Point(21, 40);
            this.cmbDocInterno.Name = "cmbDocInterno";
            this.cmbDocInterno.Size = new System.Drawing.Size(182, 21);
            this.cmbDocInterno.TabIndex = 17;
            // 
            // BtnEncomendas
            // 
            this.BtnEncomendas.Location = new System.Drawing.Point(6, 181);
            this.BtnEncomendas.Name = "BtnEncomendas";
            this.BtnEncomendas.Size = new System.Drawing.Size(208, 33);
            this.BtnEncomendas.TabIndex = 16;
            this.BtnEncomendas.Text = "Descarregar e Criar Documentos";
            this.BtnEncomendas.UseVisualStyleBackColor = true;
            this.BtnEncomendas.Click += new System.EventHandler(this.BtnEncomendas_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.BtnCriarProdutos);
            this.groupBox2.Location = new System.Drawing.Point(732, 39);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(195, 61);
            this.groupBox2.TabIndex = 23;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Operações";
            // 
            // BtnCriarProdutos
            // 
            this.BtnCriarProdutos.Location = new System.Drawing.Point(18, 17);
            this.BtnCriarProdutos.Name = "BtnCriarProdutos";
            this.BtnCriarProdutos.Size = new System.Drawing.Size(159, 33);
            this.BtnCriarProdutos.TabIndex = 16;
            this.BtnCriarProdutos.Text = "Criação de Produtos";
            this.BtnCriarProdutos.UseVisualStyleBackColor = true;
            this.BtnCriarProdutos.Click += new System.EventHandler(this.BtnCriarProdutos_Click);
            // 
            // LblVersao
            // 
            this.LblVersao.AutoSize = true;
            this.LblVersao.Dock = System.Windows.Forms.DockStyle.Right;
            this.LblVersao.Location = new System.Drawing.Point(982, 0);
            this.LblVersao.Name = "LblVersao";
            this.LblVersao.Size = new System.Drawing.Size(54, 13);
            this.LblVersao.TabIndex = 24;
            this.LblVersao.Text = "LblVersao";
            this.LblVersao.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.cmbDocVendaGuia);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.cmbDocVenda);
            this.groupBox3.Controls.Add(this.BtnEncomendasInternet);
            this.groupBox3.Location = new System.Drawing.Point(732, 106);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(195, 170);
            this.groupBox3.TabIndex = 24;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Encomendas Internet";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(50, 73);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(95, 13);
            this.label9.TabIndex = 27;
            this.label9.Text = "Doc. Venda (Guia)";
            // 
            // cmbDocVendaGuia
            // 
            this.cmbDocVendaGuia.FormattingEnabled = true;
            this.cmbDocVendaGuia.Location = new System.Drawing.Point(6, 93);
            this.cmbDocVendaGuia.Name = "cmbDocVendaGuia";
            this.cmbDocVendaGuia.Size = new System.Drawing.Size(182, 21);
            this.cmbDocVendaGuia.TabIndex = 26;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(65, 23);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(64, 13);
            this.label8.TabIndex = 25;
            this.label8.Text = "Doc. Venda";
            // 
            // cmbDocVenda
            // 
            this.cmbDocVenda.FormattingEnabled = true;
            this.cmbDocVenda.Location = new System.Drawing.Point(6, 43);
            this.cmbDocVenda.Name = "cmbDocVenda";
            this.cmbDocVenda.Size = new System.Drawing.Size(182, 21);
            this.cmbDocVenda.TabIndex = 24;
            // 
            // BtnEncomendasInternet
            // 
            this.BtnEncomendasInternet.Location = new System.Drawing.Point(6, 130);
            this.BtnEncomendasInternet.Name = "BtnEncomendasInternet";
            this.BtnEncomendasInternet.Size = new System.Drawing.Size(183, 33);
            this.BtnEncomendasInternet.TabIndex = 23;
            this.BtnEncomendasInternet.Text = "Descarregar e Criar Documentos";
            this.BtnEncomendasInternet.UseVisualStyleBackColor = true;
            this.BtnEncomendasInternet.Click += new System.EventHandler(this.BtnEncomendasInternet_Click);
            // 
            // chkApresentaDetalhes
            // 
            this.chkApresentaDetalhes.AutoSize = true;
            this.chkApresentaDetalhes.Location = new System.Drawing.Point(821, 284);
            this.chkApresentaDetalhes.Name = "chkApresentaDetalhes";
            this.chkApresentaDetalhes.Size = new System.Drawing.Size(122, 17);
            this.chkApresentaDetalhes.TabIndex = 25;
            this.chkApresentaDetalhes.Text = "Apresentar Detalhes";
            this.chkApresentaDetalhes.UseVisualStyleBackColor = true;
            // 
            // FrmIntegrateIntranet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1036, 548);
            this.Controls.Add(this.chkApresentaDetalhes);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.LblVersao);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnLimparLog);
            this.Controls.Add(this.GrpFornecedores);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkLogCompleto);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TxtLog);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmIntegrateIntranet";
            this.Text = "Melribex - Integração Intranet";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.GrpFornecedores.ResumeLayout(false);
            this.GrpFornecedores.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// One combo entry: Name is what the user sees and Value is the code the flows read, such
        /// as "TYPE/SERIES" or a warehouse code.
        /// </summary>
        private class ItemComboBox
        {
            public string Name;
            public string Value;

            public ItemComboBox(string name, string value)
            {
                Name = name;
                Value = value;
            }

            /// <summary>
            /// Returning Name makes the ComboBox show it, and it is why the placeholder's
            /// SelectedItem?.ToString() is never empty.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        public enum RequestMethod : int
        {
            HEAD = 1,
            GET = 2,
            POST = 3,
            PUT = 4,
            PATCH = 5,
            DELETE = 6,
        }
    }
}
