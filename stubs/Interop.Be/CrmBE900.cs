// Stands in for the ERP's Interop.CrmBE900: the CRM contacts of an entity.
using System.Collections;
using System.Collections.Generic;
using Interop.StdBE900;

namespace Interop.CrmBE900
{
    public class CrmBEContacto : StdBEEntidade
    {
        public string get_ID() { return Texto("Id"); }
        public string get_Email() { return Texto("Email"); }
        public string get_EmailAssist() { return Texto("EmailAssist"); }
        public string get_EmailResid() { return Texto("EmailResid"); }
    }

    public class CrmBEContactos : IEnumerable
    {
        internal readonly List<CrmBEContacto> Itens = new List<CrmBEContacto>();

        public IEnumerator GetEnumerator() { return Itens.GetEnumerator(); }
    }
}
