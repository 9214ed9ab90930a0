// Stands in for the ERP's CRM engine (Motor.CRM): the contacts of customers and other entities.
using System.Collections.Generic;
using Interop.CrmBE900;

namespace Interop.ErpBS900
{
    public class CrmBS
    {
        internal CrmBS(Ligacao ligacao)
        {
            Contactos = new CrmBSContactos(ligacao);
        }

        public CrmBSContactos Contactos { get; private set; }
    }

    public class CrmBSContactos
    {
        private readonly Ligacao ligacao;

        internal CrmBSContactos(Ligacao ligacao) { this.ligacao = ligacao; }

        /// <summary>The contacts linked to an entity ("C" customer, "F" supplier, ...).</summary>
        public CrmBEContactos ListaContactosDaEntidade(string TipoEntidade, string Entidade)
        {
            CrmBEContactos contactos = new CrmBEContactos();
            string sql = "SELECT C.* FROM Contactos C INNER JOIN LinhasContactoEntidades L ON L.IdContacto = C.Id "
                       + "WHERE L.TipoEntidade = @p0 AND L.Entidade = @p1 ORDER BY C.Contacto";
            foreach (Dictionary<string, object> linha in ligacao.Linhas(sql, TipoEntidade, Entidade))
                contactos.Itens.Add(Ligacao.Entidade<CrmBEContacto>(linha));
            return contactos;
        }

        public CrmBEContacto EditaID(string ID)
        {
            return Ligacao.Entidade<CrmBEContacto>(GcpBSComercial.Obrigatoria(
                ligacao.Linha("SELECT * FROM Contactos WHERE Id = @p0", ID), "O contacto '" + ID + "' não existe."));
        }
    }
}
