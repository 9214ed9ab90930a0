/*
 * Drives the intranet window's buttons, then checks what each job wrote to the company tables. It
 * also checks which documents the intranet feeds marked or still list as pending, the ICP
 * requests, and the files left in FTP folders. Each test gets a new window after Erp.Reinicia. The
 * helpers choose documents in the combo boxes by value, click buttons with ready answers for the
 * dialogs, and read single columns from the company database. Every job needs its document types
 * chosen first, and the tests that choose none check that nothing is written or marked.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Interop.ErpBS900;
using Xunit;

namespace Drarotro.Wordpress.Integration.Tests
{
    /// <summary>
    /// The intranet window's jobs, from InitializeIntranet and the window's own buttons.
    /// </summary>
    public class IntranetTests
    {
        private readonly FrmIntegrateIntranet janela;
        private readonly ErpBS motor;

        public IntranetTests()
        {
            Erp.Reinicia();
            janela = Janelas.AbreIntranet(out motor);
        }

        private void Escolhe(string combo, string valor) => Janelas.Escolhe(janela, combo, valor);

        /// <summary>
        /// The DialogResult values answer, in order, the dialogs that the click raises, and the
        /// texts of those dialogs come back as the array.
        /// </summary>
        private string[] Clica(string botao, params DialogResult[] respostas) => Ui.Clica(Erp.Campo<Button>(janela, botao), respostas);

        private string Log => Ui.Executa(() => Erp.Campo<TextBox>(janela, "TxtLog").Text);

        private string[] Coluna(string sql) => Erp.Coluna(motor, sql);

        /// <summary>
        /// Single throws unless the query yields exactly one row, so every use also checks that
        /// there is one row.
        /// </summary>
        private string Valor(string sql) => Coluna(sql).Single();

        /// <summary>
        /// Formats each document as 'Entidade:TipoDoc/Serie NumDoc' in number order, for example
        /// '20:VFA/A 1'. tipo is pasted straight into the SQL text.
        /// </summary>
        private string[] Documentos(string tabela, string tipo) => Coluna("select Entidade + ':' + TipoDoc + '/' + Serie + ' ' + convert(nvarchar(10), NumDoc) from " + tabela + " where TipoDoc='" + tipo + "' order by NumDoc");

        [Fact]
        public void Fornecedores_DocumentosPendentesTornamSeComprasEMarcamSeExportados()
        {
            // The job needs both an invoice type and a credit note type. The two Yes answers cover
            // the dialogs it raises.
            Escolhe("cmbDocFatura", "VFA/A");
            Escolhe("cmbDocCredito", "VNC/A");
            Clica("BtnFornecedores", DialogResult.Yes, DialogResult.Yes);

            // Numbers follow the order in which the documents are created: supplier 20's invoice
            // gets 1 and supplier 1's invoice gets 2.
            Assert.Equal(new[] { "20:VFA/A 1", "1:VFA/A 2" }, Documentos("CabecCompras", "VFA"));
            Assert.Equal(new[] { "100:VNC/A 1" }, Documentos("CabecCompras", "VNC"));
            // Each line reads 'Artigo Quantidade PrecUnit Desconto1 Armazem', so A002 carries a
            // discount of 5.
            Assert.Equal("A001 10 18.5 0 LJ01|A002 12 5.8 5 LJ01", string.Join("|", Coluna("select L.Artigo + ' ' + convert(nvarchar(20), L.Quantidade) + ' ' + convert(nvarchar(20), L.PrecUnit) + ' ' + convert(nvarchar(20), L.Desconto1) + ' ' + L.Armazem from LinhasCompras L inner join CabecCompras C on L.IdCabecCompras=C.Id where C.Entidade='20' and C.TipoDoc='VFA' order by L.NumLinha")));
            Assert.Equal("A1", Valor("select distinct L.Armazem from LinhasCompras L inner join CabecCompras C on L.IdCabecCompras=C.Id where C.Entidade='1' and C.TipoDoc='VFA'"));
            // F1003's warehouse is no code but the name of the store's warehouse.
            Assert.Equal("LJ02", Valor("select distinct L.Armazem from LinhasCompras L inner join CabecCompras C on L.IdCabecCompras=C.Id where C.TipoDoc='VNC'"));
            // Three of the four pending supplier documents are marked as exported, and F1004 is
            // still pending.
            Assert.Equal(new[] { "F1001", "F1002", "F1003" }, Servidores.Marcacoes("suppliers").Keys.OrderBy(k => k));
            Assert.Equal(new[] { "F1004" }, Servidores.Pendentes("suppliers", "id"));
            Assert.Contains("5609999999999", Log);
        }

        [Fact]
        public void Fornecedores_FornecedorQueOErpNaoTemMostraOErroELibertaOsBotoes()
        {
            object nulo;
            // Deleting supplier '1' leaves a pending document that points to a supplier the ERP
            // does not have.
            motor.DSO.BDAPL.Execute("delete from Fornecedores where Fornecedor='1'", out nulo, -1);
            Escolhe("cmbDocFatura", "VFA/A");
            Escolhe("cmbDocCredito", "VNC/A");
            string[] avisos = Clica("BtnFornecedores", DialogResult.Yes, DialogResult.Yes);

            Assert.Contains(avisos, a => a.Contains("O fornecedor '1' não existe"));
            // After the error the button is enabled again, so the failure path gives the buttons
            // back.
            Assert.True(Ui.Executa(() => Erp.Campo<Button>(janela, "BtnFornecedores").Enabled));
        }

        [Fact]
        public void Fornecedores_SemTipoDeDocumentoAvisaENaoFazNada()
        {
            string[] avisos = Clica("BtnFornecedores");
            // The warning is the only dialog text, so the job stops before asking anything else.
            Assert.Equal(new[] { "Deve seleccionar um documento de Fatura e de Nota de Crédito a ser gerado" }, avisos);
            // Nothing is written and all four supplier documents stay pending.
            Assert.Equal("0", Valor("select count(*) from CabecCompras where TipoDoc in ('VFA','VNC')"));
            Assert.Equal(4, Servidores.Pendentes("suppliers", "id").Length);
        }

        private void EscolheDocumentosDasLojas()
        {
            Escolhe("cmbDocInterno", "DI/A");
            Escolhe("cmbDocTransf", "TRA/A");
            Escolhe("cmbDocCompra", "ECF/A");
        }

        /// <summary>E1001: internal document; E1002: ICP; E1004: supplier orders; E1005: unknown article, nothing.</summary>
        [Fact]
        public void EncomendasLojas_TornamSeDocumentoInternoTransferenciaIcpEComprasAosFornecedores()
        {
            EscolheDocumentosDasLojas();
            Clica("BtnEncomendas");

            // E1001 becomes internal document DI/A 1, found through its 'Enc. Intranet - E1001'
            // note.
            Assert.Equal(new[] { "DI/A 1" }, Coluna("select TipoDoc + '/' + Serie + ' ' + convert(nvarchar(10), NumDoc) from CabecInternos where Observacoes='Enc. Intranet - E1001'"));
            Assert.Equal("A001 2 LJ01|A003 1 LJ01", string.Join("|", Coluna("select L.Artigo + ' ' + convert(nvarchar(20), L.Quantidade) + ' ' + L.Armazem from LinhasInternos L inner join CabecInternos C on L.IdCabecInternos=C.Id order by L.NumLinha")));
            // The mark sent back carries the document as ' (DI/A 1)', including the leading space.
            Assert.Equal(" (DI/A 1)", Servidores.Marcacoes("orders")["E1001"]);

            // E1002 takes the ICP path: a transfer whose source warehouse is ICP.
            string transferencia = Valor("select TipoDoc + '/' + Serie + ' ' + convert(nvarchar(10), NumDoc) + ' ' + ArmazemOrigem from CabecStk where Observacoes='Enc. Intranet (ICP) - E1002'");
            Assert.Equal("TRA/A 1 ICP", transferencia);
            // The guide key is built as TipoDoc_Serie_NumDoc, the same form used for the PDF name
            // on the FTP and for CodEntrega in the ICP request.
            string guia = Valor("select TipoDoc + '_' + Serie + '_' + convert(nvarchar(10), NumDoc) + '|' + MoradaEntrega + '|' + isnull(CodigoAT,'') from CabecDoc where TipoDoc='GT'");
            string[] partes = guia.Split('|');
            Assert.Equal(Valor("select Morada from MoradasAlternativas where MoradaAlternativa='LJ02'"), partes[1]);
            // The guide must have a CodigoAT.
            Assert.NotEqual("", partes[2]);
            Assert.Contains(partes[0] + ".pdf", Servidores.Ficheiros("icp/GT"));

            var pedido = Servidores.PedidosIcp().Single();
            Assert.Equal(partes[0], pedido["CodEntrega"].ToString());
            // Each line of the ICP request reads 'NumLinea:Referencia:Cantidad', and its lines are
            // numbered from 1.
            var linhas = ((System.Collections.IEnumerable)pedido["Lineas"]).Cast<System.Collections.Generic.Dictionary<string, object>>()
                .Select(l => l["NumLinea"] + ":" + l["Referencia"] + ":" + l["Cantidad"]);
            Assert.Equal(new[] { "1:A002:4", "2:A004:6" }, linhas);
            Assert.Contains("TRA/A 1 - GT/A", Servidores.Marcacoes("orders")["E1002"]);

            // Skip(1) drops ECF/A 1, which exists before any job runs; the ICP reception test
            // reads that order's lines without creating it.
            Assert.Equal(new[] { "1:ECF/A 2", "20:ECF/A 3", "100:ECF/A 4" }, Documentos("CabecCompras", "ECF").Skip(1));
            // Lines of ECF/A 2 read as 'Artigo:Descricao'. Lines without an article hold text such
            // as the delivery address.
            string compra = string.Join("|", Coluna("select isnull(L.Artigo,'') + ':' + isnull(L.Descricao,'') from LinhasCompras L inner join CabecCompras C on L.IdCabecCompras=C.Id where C.TipoDoc='ECF' and C.NumDoc=2 order by L.NumLinha"));
            Assert.Contains("A003:", compra);
            Assert.Contains(":Morada de Entrega", compra);
            Assert.Contains(":" + Valor("select Morada from MoradasAlternativas where MoradaAlternativa='LJ01'"), compra);
            // The PDF of ECF/A 2 is left in the temp folder, named with '_' where the document
            // name has '/'.
            Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), "ECF_A_2.pdf")));
            // E1004 splits into two supplier orders, ECF/A 3 and ECF/A 4, and both are sent back
            // in one mark.
            Assert.Equal(" (ECF/A 3),  (ECF/A 4)", Servidores.Marcacoes("orders")["E1004"]);

            // E1005 has the unknown article X999. It is logged, no internal document is made for
            // it, and it stays pending.
            Assert.Contains("X999", Log);
            Assert.Equal("0", Valor("select count(*) from CabecInternos where Observacoes like '%E1005%'"));
            Assert.Equal(new[] { "E1005" }, Servidores.Pendentes("orders", "numencomenda"));
        }

        [Fact]
        public void EncomendasLojas_SemDocumentosAvisaENaoFazNada()
        {
            string[] avisos = Clica("BtnEncomendas");
            Assert.Equal(new[] { "Deve seleccionar os documentos a serem utilizados" }, avisos);
            // No order is marked when the documents are missing.
            Assert.Empty(Servidores.Marcacoes("orders"));
        }

        [Fact]
        public void EncomendasInternet_TornamSeVendasComPdfNoFtpEMarcamSe()
        {
            Escolhe("cmbDocVenda", "FA/A");
            Escolhe("cmbDocVendaGuia", "GR/A");
            Clica("BtnEncomendasInternet");

            // Customer C001's order becomes FA/A 1, and the guide GR/A 1 goes to entity FS.
            Assert.Equal(new[] { "C001:FA/A 1" }, Documentos("CabecDoc", "FA"));
            Assert.Equal(new[] { "FS:GR/A 1" }, Documentos("CabecDoc", "GR"));
            // Shipping becomes a line described as 'Custos de Envio'. Its text is parsed with the
            // invariant culture and compared with 5.0 to two decimal places.
            string portes = Valor("select convert(nvarchar(20), L.PrecUnit) from LinhasDoc L inner join CabecDoc C on L.IdCabecDoc=C.Id where C.TipoDoc='FA' and L.Descricao='Custos de Envio'");
            Assert.Equal(5.0, double.Parse(portes, System.Globalization.CultureInfo.InvariantCulture), 2);
            // Two files reach the site folder on the FTP.
            Assert.Equal(2, Servidores.Ficheiros("site").Length);
            Assert.Equal(new[] { "W5001", "W5002" }, Servidores.Marcacoes("internet").Keys.OrderBy(k => k));
            // An email failure is only logged; both orders are still marked.
            Assert.Contains("Ocorreu um erro no envio de email", Log);
        }

        [Fact]
        public void EncomendasInternet_FalhaNoEnvioDoPdfAnulaODocumento()
        {
            // With the site folder gone the PDF upload fails. Both documents must then be voided
            // (Anulado=1), and both orders stay unmarked and pending.
            Directory.Delete(Path.Combine(Servidores.Estado, "ftp", "site"), true);
            Escolhe("cmbDocVenda", "FA/A");
            Escolhe("cmbDocVendaGuia", "GR/A");
            Clica("BtnEncomendasInternet");

            Assert.Equal("0", Valor("select count(*) from CabecDoc where TipoDoc in ('FA','GR') and Anulado=0"));
            Assert.Empty(Servidores.Marcacoes("internet"));
            Assert.Equal(2, Servidores.Pendentes("internet", "numencomenda").Length);
        }

        [Fact]
        public void FornecedoresIcp_FicheiroDeRececaoTransformaAEncomendaDoFornecedor()
        {
            // The ICP reception needs only the invoice type.
            Escolhe("cmbDocFatura", "VFA/A");
            Clica("BtnFornecedoresICP");

            // The reception file becomes VFA/A 1 for supplier 1.
            Assert.Equal(new[] { "1:VFA/A 1" }, Documentos("CabecCompras", "VFA"));
            Assert.Equal("A001 10|A002 3", string.Join("|", Coluna("select L.Artigo + ' ' + convert(nvarchar(20), L.Quantidade) from LinhasCompras L inner join CabecCompras C on L.IdCabecCompras=C.Id where C.TipoDoc='VFA' order by L.NumLinha")));
            // The lines of order ECF/A 1 are satisfied by 10 and 3, the quantities of the invoice
            // lines.
            Assert.Equal("10 3", string.Join(" ", Coluna("select convert(nvarchar(20), QuantSatisfeita) from LinhasCompras L inner join CabecCompras C on L.IdCabecCompras=C.Id where C.TipoDoc='ECF' and C.NumDoc=1 order by L.NumLinha")));
            Assert.Contains("A003", Log);
        }

        [Fact]
        public void FornecedoresIcp_DocumentoSemLigacaoAStocksERecusado()
        {
            // ECF has no stock link, so it is refused: one warning and no invoice.
            Escolhe("cmbDocFatura", "ECF/A");
            string[] avisos = Clica("BtnFornecedoresICP");

            Assert.Single(avisos);
            Assert.StartsWith("O documento de Fatura 'ECF'", avisos[0]);
            Assert.Equal("0", Valor("select count(*) from CabecCompras where TipoDoc='VFA'"));
        }

        [Fact]
        public void CriacaoDeProdutos_CriaArtigoQueOCodigoDeBarrasEncontra()
        {
            // The button opens FrmNewSKU, and its three boxes are filled in one call.
            Clica("BtnCriarProdutos");
            FrmNewSKU produtos = Ui.Janela<FrmNewSKU>();
            Ui.Executa(() =>
            {
                Erp.Campo<TextBox>(produtos, "TxtArtigo").Text = "A100";
                Erp.Campo<TextBox>(produtos, "TxtDescricao").Text = "Escova Pelo";
                Erp.Campo<TextBox>(produtos, "TxtCodBarras").Text = "5601234000100";
            });
            Ui.Clica(Erp.Campo<Button>(produtos, "BtnCriar"));
            // The new article is found again through the ERP's own barcode lookup.
            Assert.Equal("A100", (string)motor.Comercial.Artigos.DaArtigoComCodBarras("5601234000100"));

            // Clicking again with the same code, and then with an empty code, fails twice. Each
            // failure adds one 'não foi criado' line to the log.
            Ui.Clica(Erp.Campo<Button>(produtos, "BtnCriar"));
            Ui.Executa(() => Erp.Campo<TextBox>(produtos, "TxtArtigo").Text = "");
            Ui.Clica(Erp.Campo<Button>(produtos, "BtnCriar"));
            string log = Ui.Executa(() => Erp.Campo<TextBox>(produtos, "TxtLog").Text);
            Assert.Equal(2, log.Split('\n').Count(l => l.Contains("não foi criado")));
        }
    }
}
