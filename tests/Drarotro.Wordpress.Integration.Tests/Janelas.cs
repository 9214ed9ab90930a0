/*
 * Opens the two plug-in windows the way the ERP does. It opens the company, wraps it in a platform
 * object, sets up IntegrationService from values read through Erp.Setting, and calls the entry
 * point inside Ui.Executa. It then fetches the open form of the expected type with Ui.Janela. The
 * WordPress path keeps its service in Servico, so Loja and the tests can later send signed
 * requests and change the FTP settings.
 */
using System.Linq;
using System.Windows.Forms;
using Interop.ErpBS900;
using Interop.StdPlatBS900;

namespace Drarotro.Wordpress.Integration.Tests
{
    /// <summary>
    /// Opens the plug-in's windows as the ERP does: IntegrationService, then the window.
    /// </summary>
    public static class Janelas
    {
        /// <summary>The service that opened the last WordPress window.</summary>
        public static IntegrationService Servico;

        /// <summary>
        /// Initialize and DefineFTP must come before IntegrateERP. IntegrateERP takes the engine
        /// and the platform by ref, and motor is copied from motorErp afterwards, so it holds
        /// whatever IntegrateERP left there.
        /// </summary>
        public static FrmImportWordpress AbreWordpress(out ErpBS motor)
        {
            ErpBSClass empresa = Erp.AbreEmpresa();
            ErpBS motorErp = empresa;
            StdBSInterfPub plataforma = new StdBSInterfPubClass(empresa);
            var servico = Servico = new IntegrationService();
            servico.Initialize(Erp.Setting("Loja.URL"), Erp.Setting("Loja.Key"), Erp.Setting("Loja.Secret"), Erp.Setting("Loja.Utilizador"),
                Erp.Setting("Loja.Password"), motorErp, Erp.Setting("Loja.TabelaPVP"), Erp.Setting("Loja.TabelaPVPPromo"), false, true, true);
            servico.DefineFTP(Erp.Setting("FTP.Endereco"), Erp.Setting("FTP.Utilizador"), Erp.Setting("FTP.Password"), Erp.Setting("FTP.Site"));
            Ui.Executa(() =>
            {
                string erros = "";
                servico.IntegrateERP(ref motorErp, ref plataforma, Erp.Setting("Encomenda.TipoDoc"), Erp.Setting("Encomenda.Serie"), ref erros);
            });
            motor = motorErp;
            return Ui.Janela<FrmImportWordpress>();
        }

        /// <summary>
        /// The intranet path calls no Initialize and does not keep its service in Servico; only the
        /// FTP and the intranet entry point are set.
        /// </summary>
        public static FrmIntegrateIntranet AbreIntranet(out ErpBS motor)
        {
            ErpBSClass empresa = Erp.AbreEmpresa();
            ErpBS motorErp = empresa;
            StdBSInterfPub plataforma = new StdBSInterfPubClass(empresa);
            var servico = new IntegrationService();
            servico.DefineFTP(Erp.Setting("FTP.Endereco"), Erp.Setting("FTP.Utilizador"), Erp.Setting("FTP.Password"), Erp.Setting("FTP.Site"));
            Ui.Executa(() => servico.InitializeIntranet(Erp.Setting("Intranet.URL"), Erp.Setting("Intranet.BDLojas"), motorErp, plataforma));
            motor = motorErp;
            return Ui.Janela<FrmIntegrateIntranet>();
        }

        /// <summary>Selects the combo box item whose value is the given one.</summary>
        public static void Escolhe(Form janela, string combo, string valor)
        {
            ComboBox caixa = Erp.Campo<ComboBox>(janela, combo);
            // Matches on each item's public Value field by reflection, and First throws when no
            // item has that value.
            Ui.Executa(() => caixa.SelectedItem = caixa.Items.Cast<object>().First(i => i.GetType().GetField("Value").GetValue(i).ToString() == valor));
        }
    }
}
