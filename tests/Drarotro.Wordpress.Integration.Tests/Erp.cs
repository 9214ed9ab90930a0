using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Interop.ErpBS900;
using Interop.StdBE900;
using Interop.StdPlatBS900;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Drarotro.Wordpress.Integration.Tests
{
    /// <summary>
    /// What the tests share: the stand-ins reset to their demo data, the company opened as the host program opens it, and
    /// one UI thread on which the plug-in's windows live, as in the ERP.
    /// </summary>
    public static class Erp
    {
        public static readonly string Raiz = ProcuraRaiz();

        /// <summary>The company database and the stand-in servers back to their demo data.</summary>
        public static void Reinicia()
        {
            Executa("bash", Path.Combine(Raiz, "stubs", "erp", "load-company.sh"));
            using (WebClient cliente = new WebClient())
                cliente.UploadString("http://localhost/__reset", "");
            Ui.FechaJanelas();
        }

        public static ErpBSClass AbreEmpresa()
        {
            return new ErpBSClass(ConfigurationManager.ConnectionStrings["Empresa"].ConnectionString);
        }

        public static string Setting(string chave)
        {
            return ConfigurationManager.AppSettings[chave];
        }

        /// <summary>The first column of the query's rows, through the ERP's own Consulta.</summary>
        public static string[] Coluna(ErpBS motor, string sql)
        {
            StdBELista lista = motor.Consulta(sql);
            var valores = new System.Collections.Generic.List<string>();
            lista.NoInicio();
            while (!lista.NoFim())
            {
                valores.Add(lista.Valor(0).ToString());
                lista.Seguinte();
            }
            return valores.ToArray();
        }

        public static T Campo<T>(object objeto, string nome)
        {
            return (T)objeto.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objeto);
        }

        private static void Executa(string programa, string argumentos)
        {
            var inicio = new ProcessStartInfo(programa, argumentos) { UseShellExecute = false, RedirectStandardError = true };
            using (Process processo = Process.Start(inicio))
            {
                string erro = processo.StandardError.ReadToEnd();
                processo.WaitForExit();
                Assert.True(processo.ExitCode == 0, programa + " " + argumentos + ": " + erro);
            }
        }

        private static string ProcuraRaiz()
        {
            string pasta = Path.GetDirectoryName(new Uri(typeof(Erp).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(pasta, "Drarotro.Wordpress.Integration.slnx")))
                pasta = Path.GetDirectoryName(pasta);
            return pasta;
        }
    }

    /// <summary>
    /// One STA thread with a message loop on which every window is created and clicked; a message box that a click opens
    /// is answered in turn from the answers given.
    /// </summary>
    public static class Ui
    {
        private static readonly Form ancora;

        static Ui()
        {
            // Mono completes asynchronous socket reads (WCF's over TLS) on pool threads: keep enough of them ready.
            ThreadPool.SetMinThreads(64, 64);
            Form criada = null;
            Exception falha = null;
            var pronta = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                try
                {
                    criada = new Form();
                    IntPtr handle = criada.Handle;
                }
                catch (Exception ex) { falha = ex; }
                pronta.Set();
                if (falha == null)
                    Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            pronta.WaitOne();
            if (falha != null)
                throw new InvalidOperationException("The UI thread could not open its window.", falha);
            ancora = criada;
        }

        public static T Executa<T>(Func<T> funcao)
        {
            return (T)ancora.Invoke(funcao);
        }

        public static void Executa(Action acao)
        {
            ancora.Invoke(acao);
        }

        public static TForm Janela<TForm>() where TForm : Form
        {
            return Executa(() => Application.OpenForms.OfType<TForm>().LastOrDefault());
        }

        public static void FechaJanelas()
        {
            Executa(() =>
            {
                foreach (Form janela in Application.OpenForms.Cast<Form>().Where(f => f != ancora).ToList())
                    janela.Close();
            });
        }

        /// <summary>
        /// Clicks the button and waits until its handler ends, answering each message box it shows with the next answer;
        /// returns the texts of the message boxes.
        /// </summary>
        public static string[] Clica(Button botao, params DialogResult[] respostas)
        {
            var textos = new System.Collections.Generic.List<string>();
            var fim = new ManualResetEvent(false);
            Exception erro = null;
            ancora.BeginInvoke((Action)(() =>
            {
                try { botao.PerformClick(); }
                catch (Exception ex) { erro = ex; }
                fim.Set();
            }));
            int respondidas = 0;
            DateTime limite = DateTime.Now.AddMinutes(5);
            while (!fim.WaitOne(100))
            {
                Assert.True(DateTime.Now < limite, "o clique não terminou");
                Executa(() =>
                {
                    Form caixa = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (caixa == null)
                        return;
                    textos.Add(TextoDaCaixa(caixa));
                    caixa.DialogResult = respondidas < respostas.Length ? respostas[respondidas] : DialogResult.OK;
                    respondidas++;
                });
            }
            if (erro != null)
                throw erro;
            return textos.ToArray();
        }

        private static string TextoDaCaixa(Form caixa)
        {
            FieldInfo campo = caixa.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return campo == null ? caixa.Text : (string)campo.GetValue(caixa);
        }
    }
}
