// Stand-in for the ERP host program: opens the stand-in company and calls the plug-in as the ERP does.
using System;
using System.Configuration;
using System.Threading;
using System.Windows.Forms;
using Drarotro.Wordpress.Integration;
using Interop.ErpBS900;
using Interop.StdPlatBS900;

namespace ErpHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1 || (args[0] != "wordpress" && args[0] != "intranet"))
            {
                Console.Error.WriteLine("uso: ErpHost.exe wordpress|intranet");
                return 2;
            }

            // Mono completes asynchronous socket reads (WCF's over TLS) on pool threads: keep enough of them ready.
            ThreadPool.SetMinThreads(64, 64);
            ErpBSClass empresa = new ErpBSClass(ConfigurationManager.ConnectionStrings["Empresa"].ConnectionString);
            ErpBS motor = empresa;
            StdBSInterfPub plataforma = new StdBSInterfPubClass(empresa);
            IntegrationService servico = new IntegrationService();
            string erros = "";

            if (args[0] == "wordpress")
            {
                servico.Initialize(Valor("Loja.URL"), Valor("Loja.Key"), Valor("Loja.Secret"), Valor("Loja.Utilizador"), Valor("Loja.Password"),
                    motor, Valor("Loja.TabelaPVP"), Valor("Loja.TabelaPVPPromo"), false, true, true);
                servico.DefineFTP(Valor("FTP.Endereco"), Valor("FTP.Utilizador"), Valor("FTP.Password"), Valor("FTP.Site"));
                servico.IntegrateERP(ref motor, ref plataforma, Valor("Encomenda.TipoDoc"), Valor("Encomenda.Serie"), ref erros);
            }
            else
            {
                servico.DefineFTP(Valor("FTP.Endereco"), Valor("FTP.Utilizador"), Valor("FTP.Password"), Valor("FTP.Site"));
                servico.InitializeIntranet(Valor("Intranet.URL"), Valor("Intranet.BDLojas"), motor, plataforma);
            }

            // The windows are shown modeless, as in the ERP: run until the last one closes.
            Application.OpenForms[0].FormClosed += (s, e) => Application.ExitThread();
            Application.Run();
            return 0;
        }

        private static string Valor(string chave)
        {
            return ConfigurationManager.AppSettings[chave] ?? "";
        }
    }
}
