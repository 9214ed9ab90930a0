/*
 * Declares a COM-visible interface whose methods take ERP engine and platform objects, connection
 * settings and flags, and report errors through a ref string.
 */
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace Drarotro.Wordpress.Integration
{
    [ComVisible(true)]
    public interface IIntegrationService
    {
        void Initialize(string URL, string Key, string Secret,
            string Username_Wordpress, string Password_Wordpress,
            Interop.ErpBS900.ErpBS Motor, string TabelaPVP, string TabelaPVPPromo, bool UtilizaIdiomas, bool IntegraStocks, bool IntegraTaxasIva);
        /// <summary>
        /// Motor and Plataforma are passed by ref, so an implementation can replace the caller's
        /// references; Erros comes back the same way.
        /// </summary>
        void IntegrateERP(ref Interop.ErpBS900.ErpBS Motor, ref Interop.StdPlatBS900.StdBSInterfPub Plataforma, string TipoDocEncomenda, string SerieDocEncomenda, ref string Erros);
     

        void DefineFTP(string FTPAddress, string FTPLogin, string FTPPassword, string FTPWebSite);

        void InitializeIntranet(string URL, string BDLojas, Interop.ErpBS900.ErpBS Motor, Interop.StdPlatBS900.StdBSInterfPub Plataforma);
        void IntegrateIntranet(ref Interop.ErpBS900.ErpBS Motor, ref Interop.StdPlatBS900.StdBSInterfPub Plataforma, ref string Erros);
    }
}
