// Stands in for the ERP's engine Interop.ErpBS900 (ErpBS, "Motor"): the company, its queries, Comercial, CRM, DSO and Contexto.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Interop.StdBE900;
using Interop.StdPlatBS900;

namespace Interop.ErpBS900
{
    /// <summary>The engine of an open company. Consulta takes its query by ref, as the ERP's does; callers may leave the ref out.</summary>
    [ComImport, Guid("91B0C9A7-491E-45D8-8DC6-5B7B154AC7F9")]
    public interface ErpBS
    {
        StdBELista Consulta(ref string Query);
        GcpBSComercial Comercial { get; }
        CrmBS CRM { get; }
        ErpBSDSO DSO { get; }
        ErpBSContexto Contexto { get; }
    }

    /// <summary>
    /// Opens the company whose database the connection string names. The company data folder (attachments in
    /// ANEXOS) is stubs/erp/data of the repository that holds the running program.
    /// </summary>
    public class ErpBSClass : ErpBS
    {
        internal readonly Ligacao Ligacao;
        internal readonly string PercursoDados;

        public ErpBSClass(string connectionString)
        {
            Ligacao = new Ligacao(connectionString);
            PercursoDados = PercursoDadosDefeito();
            Comercial = new GcpBSComercial(this);
            CRM = new CrmBS(Ligacao);
            DSO = new ErpBSDSO(this);
            Contexto = new ErpBSContexto(this);
        }

        public GcpBSComercial Comercial { get; private set; }
        public CrmBS CRM { get; private set; }
        public ErpBSDSO DSO { get; private set; }
        public ErpBSContexto Contexto { get; private set; }

        public StdBELista Consulta(ref string Query)
        {
            return Ligacao.Lista(TraducaoSql.Traduz(Query));
        }

        private static string PercursoDadosDefeito()
        {
            DirectoryInfo pasta = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(pasta.FullName, "stubs", "erp", "data")))
                pasta = pasta.Parent;
            return Path.Combine(pasta.FullName, "stubs", "erp", "data");
        }
    }

    public class ErpBSContexto
    {
        private readonly ErpBSClass motor;

        internal ErpBSContexto(ErpBSClass motor)
        {
            this.motor = motor;
        }

        /// <summary>The company code: the name of its database.</summary>
        public string CodEmp
        {
            get { return motor.Ligacao.BaseDados; }
        }

        public string MoedaBase
        {
            get { return Convert.ToString(motor.Ligacao.Valor("SELECT MoedaBase FROM Parametros") ?? "EUR"); }
        }
    }

    /// <summary>The engine's data services: the open connection (BDAPL) and the platform (Plat).</summary>
    public class ErpBSDSO
    {
        internal ErpBSDSO(ErpBSClass motor)
        {
            BDAPL = new ADODB.ConnectionClass(motor.Ligacao);
            Plat = new StdPlatBS(motor);
        }

        public ADODB.Connection BDAPL { get; private set; }
        public StdPlatBS Plat { get; private set; }
    }
}
