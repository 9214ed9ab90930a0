/*
 * Checks the three entry points of IntegrationService against a company database. Initialize must
 * add the sync table and the user fields, and only once. IntegrateERP must open the WordPress
 * window, whose tab lists show the rows that carry a WordPress id. InitializeIntranet must open
 * the intranet window with its combo boxes filled from the ERP. xUnit builds a new instance for
 * every test, so the constructor's Erp.Reinicia runs before each one.
 */
using System.Linq;
using System.Windows.Forms;
using Interop.ErpBS900;
using Xunit;

namespace Drarotro.Wordpress.Integration.Tests
{
    public class IntegrationServiceTests
    {
        public IntegrationServiceTests()
        {
            Erp.Reinicia();
        }

        /// <summary>
        /// Builds one fingerprint string of the schema so that two states can be compared with a
        /// single Equal. It holds the sorted 'Tabela.Campo' list from StdCamposVar, then '|' and
        /// the table-exists flag, then '|' and three field-exists flags run together. A complete
        /// schema therefore ends in '|1|111'.
        /// </summary>
        private static string Campos(ErpBS motor)
        {
            return string.Join(",", Erp.Coluna(motor, "select Tabela + '.' + Campo from StdCamposVar order by Tabela, Campo"))
                + "|" + Erp.Coluna(motor, "select dbo.STD_TableExists('TDU_SyncWordpress')")[0]
                + "|" + Erp.Coluna(motor, "select dbo.STD_FieldExists('Artigo', 'CDU_IDWordpress')")[0]
                + Erp.Coluna(motor, "select dbo.STD_FieldExists('Iva', 'CDU_IDWordpressClass')")[0]
                + Erp.Coluna(motor, "select dbo.STD_FieldExists('Clientes', 'CDU_PasswordWordpress')")[0];
        }

        [Fact]
        public void Initialize_SemLicencaEDemoECriaOsCamposUmaSoVez()
        {
            ErpBS motor = Erp.AbreEmpresa();
            // The sync table must be absent at the start, so the later '|1|111' shows that
            // Initialize created it.
            Assert.Equal("0", Erp.Coluna(motor, "select dbo.STD_TableExists('TDU_SyncWordpress')")[0]);

            new IntegrationService().Initialize(Erp.Setting("Loja.URL"), Erp.Setting("Loja.Key"), Erp.Setting("Loja.Secret"), "admin", "admin",
                motor, "PVP1", "PVP2", false, true, true);

            // Initialize leaves the demo flag in the static clsDadosWordpress, which
            // WordpressTests also reads and writes.
            Assert.True(Common.clsDadosWordpress.IsDemoVersion);
            string depois = Campos(motor);
            Assert.EndsWith("|1|111", depois);
            Assert.Contains("Artigo.CDU_ExportaWordpress", depois);
            Assert.Contains("Marcas.CDU_IDWordpress", depois);

            // A second Initialize on the same company must give the same fingerprint, so nothing
            // is added twice.
            new IntegrationService().Initialize(Erp.Setting("Loja.URL"), Erp.Setting("Loja.Key"), Erp.Setting("Loja.Secret"), "admin", "admin",
                motor, "PVP1", "PVP2", false, true, true);
            Assert.Equal(depois, Campos(motor));
        }

        [Fact]
        public void IntegrateERP_AbreAJanelaECadaSeparadorListaOsSincronizados()
        {
            ErpBS motor;
            FrmImportWordpress janela = Janelas.AbreWordpress(out motor);
            Assert.NotNull(janela);
            // Right after opening, no row has a WordPress id yet, so the articles grid is empty.
            Assert.Equal(0, Ui.Executa(() => Erp.Campo<DataGridView>(janela, "LstArtigos").Rows.Count));

            object nulo;
            // Giving every row of all six tables the non-zero id '7' makes each of them count as
            // synchronized for its tab's list.
            foreach (string tabela in new[] { "Artigo", "Familias", "SubFamilias", "Marcas", "Clientes", "CabecDoc" })
                motor.DSO.BDAPL.Execute("update " + tabela + " set CDU_IDWordpress='7'", out nulo, -1);

            TabControl separadores = Erp.Campo<TabControl>(janela, "Tabulador");
            var listas = new[] { "LstArtigos", "LstFamilias", "LstSubFamilias", "LstMarcas", "LstClientes", "LstEncomendas" };
            // Walks the tabs from last to first, so each assignment after the first moves to a
            // different tab and tab 0 is reached only after it has been left.
            for (int i = listas.Length - 1; i >= 0; i--)
            {
                Ui.Executa(() => separadores.SelectedIndex = i);
                // Rows whose IsNewRow is true are not counted, because Rows.Count includes the
                // blank row an editable grid keeps for new entries.
                int linhas = Ui.Executa(() => Erp.Campo<DataGridView>(janela, listas[i]).Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                Assert.True(linhas > 0, listas[i]);
            }
            Assert.Contains("A001", Ui.Executa(() => Erp.Campo<DataGridView>(janela, "LstArtigos").Rows[0].Cells[0].Value.ToString()));
        }

        [Fact]
        public void InitializeIntranet_AbreAJanelaComAsListasDoErpELimpaOLog()
        {
            ErpBS motor;
            FrmIntegrateIntranet janela = Janelas.AbreIntranet(out motor);
            Assert.NotNull(janela);

            // Reads each item's public Value field by reflection and joins the values in ordinal
            // order. The empty first entry in every expected list is an item with an empty Value.
            // The order also explains ",1,100,20": "100" sorts before "20".
            string Valores(string combo) => Ui.Executa(() => string.Join(",", Erp.Campo<ComboBox>(janela, combo).Items.Cast<object>()
                .Select(i => i.GetType().GetField("Value").GetValue(i).ToString()).OrderBy(v => v)));
            Assert.Equal(",ECF/A,VFA/A", Valores("cmbDocFatura"));
            Assert.Equal(",VNC/A", Valores("cmbDocCredito"));
            Assert.Equal(",DI/A", Valores("cmbDocInterno"));
            Assert.Equal(",TRA/A", Valores("cmbDocTransf"));
            Assert.Equal(",FA/A", Valores("cmbDocVenda"));
            Assert.Equal(",GR/A,GT/A", Valores("cmbDocVendaGuia"));
            Assert.Equal(",1,100,20", Valores("cmbFornecedor"));
            // Contains rather than Equal, because only this one warehouse is pinned down.
            Assert.Contains("LJ01", Valores("cmbArmazem"));

            TextBox log = Erp.Campo<TextBox>(janela, "TxtLog");
            Ui.Executa(() => log.Text = "linha");
            // Whatever text the log holds, the clear button must leave it empty.
            Ui.Clica(Erp.Campo<Button>(janela, "btnLimparLog"));
            Assert.Equal("", Ui.Executa(() => log.Text));
        }
    }
}
