// Stands in for the ERP's platform Interop.StdPlatBS900 (StdBSInterfPub, "Plataforma"): registry paths, databases and files.
using System;
using System.IO;
using Interop.ErpBS900;

namespace Interop.StdPlatBS900
{
    public interface StdBSInterfPub
    {
        StdBSRegistry RegistryDRAROTRO { get; }
        StdBSBaseDados BaseDados { get; }
        StdBSFicheiros Ficheiros { get; }
    }

    /// <summary>The platform of the company that the engine has open.</summary>
    public class StdBSInterfPubClass : StdBSInterfPub
    {
        public StdBSInterfPubClass(ErpBSClass motor)
        {
            RegistryDRAROTRO = new StdBSRegistry(motor);
            BaseDados = new StdBSBaseDados(motor);
            Ficheiros = new StdBSFicheiros();
        }

        public StdBSRegistry RegistryDRAROTRO { get; private set; }
        public StdBSBaseDados BaseDados { get; private set; }
        public StdBSFicheiros Ficheiros { get; private set; }
    }

    /// <summary>The platform as the engine sees it (Motor.DSO.Plat).</summary>
    public class StdPlatBS
    {
        internal StdPlatBS(ErpBSClass motor)
        {
            RegistryDrarotro = new StdBSRegistry(motor);
            BaseDados = new StdBSBaseDados(motor);
        }

        public StdBSRegistry RegistryDrarotro { get; private set; }
        public StdBSBaseDados BaseDados { get; private set; }
    }

    public class StdBSRegistry
    {
        private readonly ErpBSClass motor;

        internal StdBSRegistry(ErpBSClass motor)
        {
            this.motor = motor;
        }

        /// <summary>The data folder of a module and instance: the company data folder, where ANEXOS lies.</summary>
        public string DaPercursoDados(string Modulo, string Instancia)
        {
            return motor.PercursoDados;
        }

        /// <summary>The attachments folder, ending with its separator.</summary>
        public string DaPercursoAnexos
        {
            get { return Path.Combine(motor.PercursoDados, "ANEXOS") + Path.DirectorySeparatorChar; }
        }
    }

    public class StdBSBaseDados
    {
        private readonly ErpBSClass motor;

        internal StdBSBaseDados(ErpBSClass motor)
        {
            this.motor = motor;
        }

        /// <summary>The database of a company; this stand-in has one company, whose code is its database name.</summary>
        public string DaNomeBDdaEmpresa(ref string CodEmpresa)
        {
            return motor.Ligacao.BaseDados;
        }

        /// <summary>The connection string of a database on the company's server.</summary>
        public string DaConnectionStringNETEx(string BaseDados, string Instancia, string Extra)
        {
            MySqlConnector.MySqlConnectionStringBuilder construtor = new MySqlConnector.MySqlConnectionStringBuilder(motor.Ligacao.TextoLigacao);
            construtor.Database = BaseDados;
            return construtor.ConnectionString;
        }
    }

    public class StdBSFicheiros
    {
        /// <summary>Where a file of the company lies: its full path, backslashes read as folder separators.</summary>
        public string DaLocalizacaoFicheiro(string Ficheiro)
        {
            string caminho = Ficheiro;
            if (Path.DirectorySeparatorChar != '\\')
                caminho = caminho.Replace('\\', Path.DirectorySeparatorChar);
            return Path.GetFullPath(caminho);
        }
    }
}
