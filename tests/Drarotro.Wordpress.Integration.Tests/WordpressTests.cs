/*
 * Runs the WordPress window's jobs, then checks what reached the shop through Loja's signed reads
 * and which ids and flags were written back to the ERP tables. Each test gets a new window from
 * Janelas.AbreWordpress after Erp.Reinicia. Most tests mark records with the Ativar buttons, tick
 * the kinds to send and click BtnIntegrar. Several tests run BtnIntegrar twice to check that the
 * second run updates or skips rather than creating duplicates.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Interop.ErpBS900;
using Xunit;

namespace Drarotro.Wordpress.Integration.Tests
{
    /// <summary>
    /// The WordPress window's jobs, from IntegrationService and the window's own buttons and boxes.
    /// </summary>
    public class WordpressTests
    {
        private readonly FrmImportWordpress janela;
        private readonly ErpBS motor;

        public WordpressTests()
        {
            Erp.Reinicia();
            janela = Janelas.AbreWordpress(out motor);
        }

        private void Marca(string caixa, bool valor = true)
        {
            Ui.Executa(() => Erp.Campo<CheckBox>(janela, caixa).Checked = valor);
        }

        private string[] Clica(string botao, params DialogResult[] respostas)
        {
            return Ui.Clica(Erp.Campo<Button>(janela, botao), respostas);
        }

        private string Log => Ui.Executa(() => Erp.Campo<TextBox>(janela, "TxtLog").Text);

        /// <summary>
        /// Runs raw SQL on the company database through BDAPL, bypassing the window, to set up
        /// cases the ERP screens would otherwise be needed for.
        /// </summary>
        private void Sql(string sql)
        {
            object nulo;
            motor.DSO.BDAPL.Execute(sql, out nulo, -1);
        }

        private string Valor(string sql) => Erp.Coluna(motor, sql).Single();

        /// <summary>Marks families, brands and articles for export and ticks "Artigos".</summary>
        private void AtivaTudoEMarcaArtigos()
        {
            // Each Ativar button asks once and marks its records only on Yes.
            Clica("BtnAtivarFamilias", DialogResult.Yes);
            Clica("BtnAtivarMarcas", DialogResult.Yes);
            Clica("BtnAtivarArtigos", DialogResult.Yes);
            Marca("ChkArtigos");
        }

        /// <summary>
        /// WooCommerce v3 gives categories and tags as names, so each element's text is one name,
        /// sorted for comparison.
        /// </summary>
        private static string[] Nomes(object lista) => ((IEnumerable)lista).Cast<object>().Select(i => i.ToString()).OrderBy(n => n).ToArray();

        [Fact]
        public void Familias_TornamSeCategoriasComAsSubFamiliasDentro()
        {
            Clica("BtnAtivarFamilias", DialogResult.Yes);
            Marca("ChkFamilias");
            Clica("BtnIntegrar");

            // Families and their subfamilies make five categories. S02's parent equals F01's
            // WordPress id as stored in Familias.
            var categorias = Loja.Lista("products/categories");
            Assert.Equal(5, categorias.Count);
            string f01 = Valor("select CDU_IDWordpress from Familias where Familia='F01'");
            Assert.Equal(f01, categorias.Com("name", "F01")["id"].ToString());
            Assert.Equal(f01, categorias.Com("name", "S02")["parent"].ToString());
            Assert.Equal(categorias.Com("name", "S03")["id"].ToString(), Valor("select CDU_IDWordpress from SubFamilias where SubFamilia='S03'"));
            // LstFamilias shows two rows, so the other three categories come from subfamilies.
            Assert.Equal(2, Ui.Executa(() => Erp.Campo<DataGridView>(janela, "LstFamilias").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow)));

            // The second run still leaves five, so synced categories are not created again.
            Clica("BtnIntegrar");
            Assert.Equal(5, Loja.Lista("products/categories").Count);
        }

        [Fact]
        public void Marcas_TornamSeEtiquetas()
        {
            Clica("BtnAtivarMarcas", DialogResult.Yes);
            Marca("ChkMarcas");
            Clica("BtnIntegrar");

            var etiquetas = Loja.Lista("products/tags");
            Assert.Equal(new[] { "M01", "M02", "M03" }, etiquetas.Select(e => e["name"].ToString()).OrderBy(n => n));
            Assert.Equal(etiquetas.Com("name", "M02")["id"].ToString(), Valor("select CDU_IDWordpress from Marcas where Marca='M02'"));
        }

        [Fact]
        public void Ativar_PerguntaAntesEMarcaTodosParaExportar()
        {
            // No leaves every article unmarked. With Yes, the single returned text shows that
            // exactly one question was asked.
            Clica("BtnAtivarArtigos", DialogResult.No);
            Assert.Equal("0", Valor("select count(*) from Artigo where CDU_ExportaWordpress=1"));

            string[] perguntas = Clica("BtnAtivarArtigos", DialogResult.Yes);
            Assert.Single(perguntas);
            Assert.Equal("0", Valor("select count(*) from Artigo where isnull(CDU_ExportaWordpress,0)=0"));
            // Activating families also marks every subfamily.
            Clica("BtnAtivarFamilias", DialogResult.Yes);
            Assert.Equal("0", Valor("select count(*) from SubFamilias where isnull(CDU_ExportaWordpress,0)=0"));
            Clica("BtnAtivarMarcas", DialogResult.Yes);
            Assert.Equal("0", Valor("select count(*) from Marcas where isnull(CDU_ExportaWordpress,0)=0"));
        }

        [Fact]
        public void Artigos_TornamSeProdutosComTaxasPrecosCategoriasDocumentosEImagens()
        {
            AtivaTudoEMarcaArtigos();
            // Families and brands end up ticked, although the helper ticks only ChkArtigos.
            Assert.True(Ui.Executa(() => Erp.Campo<CheckBox>(janela, "ChkFamilias").Checked && Erp.Campo<CheckBox>(janela, "ChkMarcas").Checked));
            Clica("BtnIntegrar");

            // Three tax rates are created, and each Iva row's CDU_IDWordpressClass names an
            // existing tax class.
            Assert.Equal(3, Loja.Lista("taxes").Count);
            var classes = Loja.Lista("taxes/classes").Select(c => c["name"].ToString()).ToList();
            Assert.All(Erp.Coluna(motor, "select CDU_IDWordpressClass from Iva"), classe => Assert.Contains(classe, classes));

            var produtos = Loja.Lista("products");
            Assert.Equal(5, produtos.Count);
            var a001 = produtos.Com("sku", "A001");
            Assert.Equal(a001["id"].ToString(), Valor("select CDU_IDWordpress from Artigo where Artigo='A001'"));
            // A001's regular price of 29.90 comes from PVP1. The price is parsed with the
            // invariant culture because the shop writes it with a dot.
            Assert.Equal(29.90m, decimal.Parse(a001["regular_price"].ToString(), CultureInfo.InvariantCulture));
            Assert.Equal(new[] { "F01", "S01" }, Nomes(a001["categories"]));
            Assert.Equal(new[] { "M01" }, Nomes(a001["tags"]));
            Assert.Equal(Valor("select CDU_IDWordpressClass from Iva where Iva='23'"), a001["tax_class"].ToString());

            // At least one product gets a download and one gets an image. An attachment whose file
            // is missing is logged as 'Ficheiro Inexistente' and the run goes on.
            Assert.Contains(produtos, p => ((IEnumerable)p["downloads"]).Cast<object>().Any());
            Assert.Contains(produtos, p => ((IEnumerable)p["images"]).Cast<object>().Any());
            Assert.Contains("Ficheiro Inexistente", Log);
        }

        [Fact]
        public void Artigos_SemTabelaDePromocaoNaoTemPrecoDePromocao()
        {
            // The static price settings are changed after Initialize, and the run reads them.
            // A001's price then comes from PVP2 (26.90), and with no promo table sale_price stays
            // null.
            Common.clsDadosWordpress.TabelaPVP = "PVP2";
            Common.clsDadosWordpress.TabelaPVPPromo = "";
            AtivaTudoEMarcaArtigos();
            Clica("BtnIntegrar");

            var a001 = Loja.Lista("products").Com("sku", "A001");
            Assert.Equal(26.90m, decimal.Parse(a001["regular_price"].ToString(), CultureInfo.InvariantCulture));
            Assert.Null(a001["sale_price"]);
        }

        [Fact]
        public void DefineFTP_AsImagensVaoParaODestinoFtpEOSiteTiraAsDoEnderecoWeb()
        {
            // The subfolder must exist under the FTP user's root. Adding 'artigos/' to both the
            // FTP address and the site URL sends the image there, leaves the site root empty and
            // gives the product one image.
            Directory.CreateDirectory(Path.Combine(Servidores.Estado, "ftp", "ftp_user", "site", "artigos"));
            Janelas.Servico.DefineFTP(Erp.Setting("FTP.Endereco") + "artigos/", Erp.Setting("FTP.Utilizador"), Erp.Setting("FTP.Password"),
                Erp.Setting("FTP.Site") + "artigos/");
            AtivaTudoEMarcaArtigos();
            Clica("BtnIntegrar");

            Assert.Contains("racao-cao.jpg", Servidores.Ficheiros("ftp_user/site/artigos"));
            Assert.Empty(Servidores.Ficheiros("ftp_user/site"));
            Assert.Single((IEnumerable)Loja.Lista("products").Com("sku", "A001")["images"]);
        }

        [Fact]
        public void Artigos_NaVersaoDemoSoDezVaoParaOSite()
        {
            // Each pass copies every article and its prices. The second pass also copies the X
            // copies, so 5 articles become 10 and then 20, well above the 10 the demo version
            // sends.
            foreach (string sufixo in new[] { "X", "Y" })
            {
                Sql("insert into Artigo (Artigo, Descricao, Familia, SubFamilia, Marca, Iva, UnidadeBase) select Artigo + '" + sufixo + "', Descricao, Familia, SubFamilia, Marca, Iva, UnidadeBase from Artigo");
                Sql("insert into ArtigoMoeda (Artigo, Moeda, Unidade, PVP1, PVP2) select Artigo + '" + sufixo + "', Moeda, Unidade, PVP1, PVP2 from ArtigoMoeda");
            }
            AtivaTudoEMarcaArtigos();
            Clica("BtnIntegrar");

            // Only 10 products reach the shop, and only those 10 get a WordPress id.
            Assert.Equal(10, Loja.Lista("products").Count);
            Assert.Equal("10", Valor("select count(*) from Artigo where isnull(CDU_IDWordpress,'0')<>'0'"));
        }

        [Fact]
        public void Artigos_SemFamiliaIntegradaPerguntamEIntegramNaResposta()
        {
            // Families and brands are neither activated nor ticked, so A001's family has no id.
            // Ten Yes answers cover the per-article question and whatever follows it.
            Clica("BtnAtivarArtigos", DialogResult.Yes);
            Marca("ChkArtigos");
            Marca("ChkFamilias", false);
            Marca("ChkMarcas", false);
            string[] perguntas = Clica("BtnIntegrar", Enumerable.Repeat(DialogResult.Yes, 10).ToArray());

            Assert.Contains(perguntas, p => p.Contains("'A001'") && p.Contains("Família"));
            // The Yes answer integrates F01 on the spot, and A001 then carries F01 and S01.
            Assert.NotEqual("0", Valor("select isnull(CDU_IDWordpress,'0') from Familias where Familia='F01'"));
            var a001 = Loja.Lista("products").Com("sku", "A001");
            Assert.Equal(new[] { "F01", "S01" }, Nomes(a001["categories"]));
        }

        [Fact]
        public void Artigos_AlteradosAtualizamEDesativadosSaoApagadosDoSite()
        {
            AtivaTudoEMarcaArtigos();
            Clica("BtnIntegrar");
            // The id kept in the ERP is used after the second run to find the same product.
            string idA001 = Valor("select CDU_IDWordpress from Artigo where Artigo='A001'");

            Sql("update Artigo set Descricao='Ração Cão Sénior 10kg' where Artigo='A001'");
            Sql("update Artigo set CDU_ExportaWordpress=0 where Artigo='A005'");
            // A005 is now unmarked, and the run asks to delete it; Yes is the answer.
            string[] perguntas = Clica("BtnIntegrar", DialogResult.Yes);

            Assert.Contains(perguntas, p => p.StartsWith("Deseja Eliminar"));
            var produtos = Loja.Lista("products");
            Assert.DoesNotContain(produtos, p => p["sku"].ToString() == "A005");
            // Finding the product by its old id with the new title shows it was updated, not
            // created again.
            Assert.Equal("Ração Cão Sénior 10kg", produtos.Com("id", idA001)["title"].ToString());
        }

        [Fact]
        public void Clientes_ComEmailTornamSeClientesDoSite()
        {
            // C002 is marked too but does not reach the shop; it is named in the log instead.
            Sql("update Clientes set CDU_ExportaWordpress=1 where Cliente in ('C001','C002')");
            Marca("ChkClientes");
            Clica("BtnIntegrar");

            var clientes = Loja.Lista("customers");
            var maria = clientes.Com("username", "C001");
            Assert.DoesNotContain(clientes, c => c["username"].ToString() == "C002");
            Assert.Equal("maria@example.com", maria["email"].ToString());
            Assert.Equal(maria["id"].ToString(), Valor("select CDU_IDWordpress from Clientes where Cliente='C001'"));
            // The password written back for C001 has 8 characters.
            Assert.Equal(8, Valor("select CDU_PasswordWordpress from Clientes where Cliente='C001'").Length);
            Assert.Contains("C002", Log);

            // A run again updates the customer and keeps the password the ERP holds: the customer still logs in with it.
            Clica("BtnIntegrar");
            var entrada = new JoeBlogs.WordPressWrapper(Erp.Setting("Loja.URL") + "xmlrpc.php", "C001", Valor("select CDU_PasswordWordpress from Clientes where Cliente='C001'"));
            // A working login shows as an upload refused for lack of permission ('not allowed')
            // rather than as a failed login.
            Exception recusa = Assert.ThrowsAny<Exception>(() => entrada.NewMediaObject(new JoeBlogs.MediaObject { Bits = new byte[1], Name = "a.txt", Type = "text/plain" }));
            Assert.Contains("not allowed", recusa.Message);
        }

        [Fact]
        public void Encomendas_DoSiteTornamSeDocumentosDeVendaUmaSoVez()
        {
            // The company already holds ECL documents, so the count before the run is the
            // baseline.
            string antes = Valor("select count(*) from CabecDoc where TipoDoc='ECL'");
            Sql("update Clientes set CDU_ExportaWordpress=1 where Cliente='C001'");
            Marca("ChkClientes");
            Marca("ChkEncomendas");
            Clica("BtnIntegrar");

            // The shop's 11 orders: a page of 10 and a second page.
            string[] documentos = Erp.Coluna(motor, "select Entidade from CabecDoc where TipoDoc='ECL' and isnull(CDU_IDWordpress,'0')<>'0'");
            // One order belongs to C001 and ten are under entity VD.
            Assert.Equal(new[] { "C001" }.Concat(Enumerable.Repeat("VD", 10)), documentos.OrderBy(d => d));
            // Order 101 has an A003 line and a text line naming the order.
            string linhas = string.Join("|", Erp.Coluna(motor, "select isnull(L.Artigo,'') + ':' + L.Descricao + ':' + convert(nvarchar(10), L.PrecUnit) from LinhasDoc L inner join CabecDoc C on L.IdCabecDoc=C.Id where C.CDU_IDWordpress='101'"));
            Assert.Contains("A003:", linhas);
            Assert.Contains("Encomenda WooCommerce #101", linhas);
            // LstEncomendas lists all 11 orders.
            Assert.Equal(11, Ui.Executa(() => Erp.Campo<DataGridView>(janela, "LstEncomendas").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow)));

            Clica("BtnIntegrar");
            // The second run adds nothing, so the total stays 11 above the baseline.
            Assert.Equal((int.Parse(antes) + 11).ToString(), Valor("select count(*) from CabecDoc where TipoDoc='ECL'"));
        }

        [Fact]
        public void Limpar_ApagaOsDadosDeSincronizacaoEOSiteQuandoPedido()
        {
            AtivaTudoEMarcaArtigos();
            Clica("BtnIntegrar");
            // With products of the shop's own, more than one page of them.
            for (int i = 1; i <= 6; i++)
                Janelas.Servico.SendHttpClientRequest("wc-api/v3/products", IntegrationService.RequestMethod.POST, new Wordpress.Product { title = "Produto " + i, sku = "P" + i, regular_price = 5m });
            // Five synced products plus six more make 11, but one read returns a page of 10.
            Assert.Equal(10, Loja.Lista("products").Count);

            // Answers, in order, for the clean-up's confirmation and information dialogs.
            Clica("BtnLimparSync", DialogResult.Yes, DialogResult.OK, DialogResult.Yes, DialogResult.OK);

            // Clean-up empties TDU_SyncWordpress and resets the ids and export flags. It removes
            // every product, on later pages too, along with all categories and tags, leaving only
            // the 'standard' tax class.
            Assert.Equal("0", Valor("select count(*) from TDU_SyncWordpress"));
            Assert.Equal("0", Valor("select count(*) from Artigo where CDU_IDWordpress<>'0' or CDU_ExportaWordpress<>0"));
            Assert.Empty(Loja.Lista("products"));
            Assert.Empty(Loja.Lista("products/categories"));
            Assert.Empty(Loja.Lista("products/tags"));
            Assert.Equal(new[] { "standard" }, Loja.Lista("taxes/classes").Select(c => c["slug"].ToString()));

            // The tax classes are created again on the next run.
            AtivaTudoEMarcaArtigos();
            Clica("BtnIntegrar");
            var classes = Loja.Lista("taxes/classes").Select(c => c["name"].ToString()).ToList();
            Assert.All(Erp.Coluna(motor, "select CDU_IDWordpressClass from Iva"), classe => Assert.Contains(classe, classes));
        }
    }
}
