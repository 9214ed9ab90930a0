// Stands in for ADODB (Microsoft ActiveX Data Objects): the ERP's open connection to the company database (DSO.BDAPL).
using System;
using Interop.ErpBS900;

namespace ADODB
{
    public enum CommandTypeEnum
    {
        adCmdUnspecified = -1
    }

    public interface Connection
    {
        /// <summary>Runs a T-SQL command or batch (translated for MariaDB); RecordsAffected gets the rows it changed.</summary>
        object Execute(string CommandText, out object RecordsAffected, int Options = -1);
    }

    internal sealed class ConnectionClass : Connection
    {
        private readonly Ligacao ligacao;

        internal ConnectionClass(Ligacao ligacao)
        {
            this.ligacao = ligacao;
        }

        public object Execute(string CommandText, out object RecordsAffected, int Options = -1)
        {
            string sql = TraducaoSql.Traduz(CommandText);
            RecordsAffected = sql.Length == 0 ? 0 : ligacao.Executa(sql);
            return null;
        }
    }
}
