// Stands in for the ERP's Interop.GcpBE900 catalogue entities (brands, families, articles, prices, VAT, customers, warehouses).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Interop.StdBE900;

namespace Interop.GcpBE900
{
    public class GcpBeMarca : StdBEEntidade
    {
        public string get_Marca() { return Texto("Marca"); }
        public string get_Descricao() { return Texto("Descricao"); }
        public StdBECampos get_CamposUtil() { return CamposUtil(); }
    }

    public class GcpBEFamilia : StdBEEntidade
    {
        public string get_Familia() { return Texto("Familia"); }
        public string get_Descricao() { return Texto("Descricao"); }
        public StdBECampos get_CamposUtil() { return CamposUtil(); }
    }

    public class GcpBESubFamilia : StdBEEntidade
    {
        public string get_SubFamilia() { return Texto("SubFamilia"); }
        public string get_Descricao() { return Texto("Descricao"); }
        public StdBECampos get_CamposUtil() { return CamposUtil(); }
    }

    public class GcpBEIva : StdBEEntidade
    {
        public string get_IVA() { return Texto("Iva"); }
        public string get_Descricao() { return Texto("Descricao"); }
        public double get_Taxa() { return Numero("Taxa"); }
        public StdBECampos get_CamposUtil() { return CamposUtil(); }
    }

    /// <summary>An article; a new one (new GcpBEArtigo()) is created through Artigos.Actualiza.</summary>
    [ComImport, Guid("033A1E49-6593-4290-8847-60CBBC9A9B74"), CoClass(typeof(GcpBEArtigoClass))]
    public interface GcpBEArtigo
    {
        /// <summary>
        /// Only the code, description and barcode can be set in this stub; in the ERP the article's
        /// other fields have setters as well.
        /// </summary>
        string get_Artigo();
        void set_Artigo(ref string valor);
        string get_Descricao();
        void set_Descricao(ref string valor);
        string get_CodBarras();
        void set_CodBarras(ref string valor);
        string get_Familia();
        string get_SubFamilia();
        string get_Marca();
        string get_UnidadeBase();
        double get_Peso();
        double get_StkActual();
        string get_ArtigoSubstituto();
        string get_ArtigoAssociado();
        StdBECampos get_CamposUtil();
    }

    public class GcpBEArtigoClass : StdBEEntidade, GcpBEArtigo
    {
        public string get_Artigo() { return Texto("Artigo"); }
        public void set_Artigo(ref string valor) { Define("Artigo", valor); }
        public string get_Descricao() { return Texto("Descricao"); }
        public void set_Descricao(ref string valor) { Define("Descricao", valor); }
        public string get_CodBarras() { return Texto("CodBarras"); }
        public void set_CodBarras(ref string valor) { Define("CodBarras", valor); }
        public string get_Familia() { return Texto("Familia"); }
        public string get_SubFamilia() { return Texto("SubFamilia"); }
        public string get_Marca() { return Texto("Marca"); }
        public string get_IVA() { return Texto("Iva"); }
        public string get_UnidadeBase() { return Texto("UnidadeBase"); }
        public double get_Peso() { return Numero("Peso"); }
        public double get_StkActual() { return Numero("StkActual"); }
        public string get_ArtigoSubstituto() { return Texto("ArtigoSubstituto"); }
        public string get_ArtigoAssociado() { return Texto("ArtigoAssociado"); }
        public StdBECampos get_CamposUtil() { return CamposUtil(); }
    }

    /// <summary>The prices (PVP1-PVP6) of an article in a currency and unit.</summary>
    public class GcpBEArtigoMoeda : StdBEEntidade
    {
        public double get_PVP1() { return Numero("PVP1"); }
        public double get_PVP2() { return Numero("PVP2"); }
        public double get_PVP3() { return Numero("PVP3"); }
        public double get_PVP4() { return Numero("PVP4"); }
        public double get_PVP5() { return Numero("PVP5"); }
        public double get_PVP6() { return Numero("PVP6"); }
    }

    public class GcpBEArtigoIdioma : StdBEEntidade
    {
        public string get_Idioma() { return Texto("Idioma"); }
        public string get_Descricao() { return Texto("Descricao"); }
        public string get_Caracteristicas() { return Texto("Caracteristicas"); }
        public string get_DescricaoComercial() { return Texto("DescricaoComercial"); }
    }

    public class GcpBEArtigoIdiomas : IEnumerable
    {
        internal readonly List<GcpBEArtigoIdioma> Itens = new List<GcpBEArtigoIdioma>();

        public IEnumerator GetEnumerator() { return Itens.GetEnumerator(); }
    }

    /// <summary>A customer, read from its row in Clientes.</summary>
    public class GcpBECliente : StdBEEntidade
    {
        public string get_Cliente() { return Texto("Cliente"); }
        public string get_Nome() { return Texto("Nome"); }
        public string get_Morada() { return Texto("Fac_Mor"); }
        public string get_Morada2() { return Texto("Fac_Mor2"); }
        public string get_Localidade() { return Texto("Fac_Local"); }
        public string get_CodigoPostal() { return Texto("Fac_Cp"); }
        public string get_Telefone() { return Texto("Fac_Tel"); }
        public string get_Pais() { return Texto("Pais"); }
        public StdBECampos get_CamposUtil() { return CamposUtil(); }
    }

    public class GcpBEArmazem : StdBEEntidade
    {
        public string get_Morada() { return Texto("Morada"); }
        public string get_Localidade() { return Texto("Localidade"); }
        public string get_CodigoPostal() { return Texto("Cp"); }
        public string get_LocalidadeCodigoPostal() { return Texto("CpLocalidade"); }
        public string get_Pais() { return Texto("Pais"); }
    }

    /// <summary>The loading and delivery data of a document (saved with its header).</summary>
    public class GcpBECargaDescarga : StdBEEntidade
    {
        public string TipoEntidadeEntrega { set { Define("TipoEntidadeEntrega", value); } }
        public string EntidadeDescarga { set { Define("EntidadeDescarga", value); } }
        public string MoradaCarga { set { Define("MoradaCarga", value); } }
        public string CodPostalCarga { set { Define("CodPostalCarga", value); } }
        public string CodPostalLocalidadeCarga { set { Define("CodPostalLocalidadeCarga", value); } }
        public string LocalidadeCarga { set { Define("LocalidadeCarga", value); } }
        public string PaisCarga { set { Define("PaisCarga", value); } }
        public string MoradaEntrega { get { return Texto("MoradaEntrega"); } set { Define("MoradaEntrega", value); } }
        public string CodPostalEntrega { get { return Texto("CodPostalEntrega"); } set { Define("CodPostalEntrega", value); } }
        public string CodPostalLocalidadeEntrega { get { return Texto("CodPostalLocalidadeEntrega"); } set { Define("CodPostalLocalidadeEntrega", value); } }
        public string LocalidadeEntrega { set { Define("LocalidadeEntrega", value); } }
        public string PaisEntrega { set { Define("PaisEntrega", value); } }

        public void set_UsaMoradaAlternativaEntrega(bool valor) { Define("UsaMoradaAlternativaEntrega", valor); }
        public void set_MoradaAlternativaEntrega(string valor) { Define("MoradaAlternativaEntrega", valor); }
    }

    public enum vdTipoLinhaEspecial
    {
        vdLinha_Comentario = 0,
        vdLinha_portes = 1
    }

    public enum compTipoLinhaEspecial
    {
        compLinha_Comentario = 0
    }
}
