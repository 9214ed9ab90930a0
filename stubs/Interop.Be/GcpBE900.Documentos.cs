// Stands in for the ERP's Interop.GcpBE900 documents (sales, purchase, stock, internal) and their lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Interop.StdBE900;

namespace Interop.GcpBE900
{
    /// <summary>A sales document: header fields, loading/delivery data and lines; saved by Vendas.Actualiza. The setters take their value by ref, as the ERP's do; callers may leave the ref out.</summary>
    [ComImport, Guid("E846C4D6-47F9-4474-9324-28A61B52D09B"), CoClass(typeof(GcpBEDocumentoVendaClass))]
    public interface GcpBEDocumentoVenda
    {
        string get_Tipodoc();
        void set_Tipodoc(ref string valor);
        string get_Serie();
        void set_Serie(ref string valor);
        string get_Entidade();
        void set_Entidade(ref string valor);
        string get_TipoEntidade();
        void set_TipoEntidade(ref string valor);
        string get_CondPag();
        void set_CondPag(ref string valor);
        string get_ModoPag();
        void set_ModoPag(ref string valor);
        string get_Moeda();
        void set_Moeda(ref string valor);
        string get_Observacoes();
        void set_Observacoes(ref string valor);
        string get_Nome();
        void set_Nome(ref string valor);
        string get_Morada();
        void set_Morada(ref string valor);
        string get_Morada2();
        void set_Morada2(ref string valor);
        string get_Localidade();
        void set_Localidade(ref string valor);
        string get_CodigoPostal();
        void set_CodigoPostal(ref string valor);
        string get_LocalidadeCodigoPostal();
        void set_LocalidadeCodigoPostal(ref string valor);
        string get_Pais();
        void set_Pais(ref string valor);
        string get_NumContribuinte();
        void set_NumContribuinte(ref string valor);
        string get_NomeFac();
        void set_NomeFac(ref string valor);
        string get_MoradaFac();
        void set_MoradaFac(ref string valor);
        string get_LocalidadeFac();
        void set_LocalidadeFac(ref string valor);
        string get_CodigoPostalFac();
        void set_CodigoPostalFac(ref string valor);
        string get_LocalidadeCodigoPostalFac();
        void set_LocalidadeCodigoPostalFac(ref string valor);
        string get_PaisFac();
        void set_PaisFac(ref string valor);
        string get_NumContribuinteFac();
        void set_NumContribuinteFac(ref string valor);
        string get_Filial();
        void set_Filial(ref string valor);
        DateTime get_DataDoc();
        void set_DataDoc(ref DateTime valor);
        string get_ID();
        int get_NumDoc();
        double get_TotalDocumento();
        GcpBECargaDescarga get_CargaDescarga();
        void set_CargaDescarga(ref GcpBECargaDescarga valor);
        GcpBELinhasDocumentoVenda get_Linhas();
    }

    public class GcpBEDocumentoVendaClass : StdBEEntidade, GcpBEDocumentoVenda
    {
        internal GcpBECargaDescarga CargaDescarga = new GcpBECargaDescarga();
        internal readonly GcpBELinhasDocumentoVenda Linhas = new GcpBELinhasDocumentoVenda();

        public string get_Tipodoc() { return Texto("Tipodoc"); }
        public void set_Tipodoc(ref string valor) { Define("Tipodoc", valor); }
        public string get_Serie() { return Texto("Serie"); }
        public void set_Serie(ref string valor) { Define("Serie", valor); }
        public string get_Entidade() { return Texto("Entidade"); }
        public void set_Entidade(ref string valor) { Define("Entidade", valor); }
        public string get_TipoEntidade() { return Texto("TipoEntidade"); }
        public void set_TipoEntidade(ref string valor) { Define("TipoEntidade", valor); }
        public string get_CondPag() { return Texto("CondPag"); }
        public void set_CondPag(ref string valor) { Define("CondPag", valor); }
        public string get_ModoPag() { return Texto("ModoPag"); }
        public void set_ModoPag(ref string valor) { Define("ModoPag", valor); }
        public string get_Moeda() { return Texto("Moeda"); }
        public void set_Moeda(ref string valor) { Define("Moeda", valor); }
        public string get_Observacoes() { return Texto("Observacoes"); }
        public void set_Observacoes(ref string valor) { Define("Observacoes", valor); }
        public string get_Nome() { return Texto("Nome"); }
        public void set_Nome(ref string valor) { Define("Nome", valor); }
        public string get_Morada() { return Texto("Morada"); }
        public void set_Morada(ref string valor) { Define("Morada", valor); }
        public string get_Morada2() { return Texto("Morada2"); }
        public void set_Morada2(ref string valor) { Define("Morada2", valor); }
        public string get_Localidade() { return Texto("Localidade"); }
        public void set_Localidade(ref string valor) { Define("Localidade", valor); }
        public string get_CodigoPostal() { return Texto("CodigoPostal"); }
        public void set_CodigoPostal(ref string valor) { Define("CodigoPostal", valor); }
        public string get_LocalidadeCodigoPostal() { return Texto("LocalidadeCodigoPostal"); }
        public void set_LocalidadeCodigoPostal(ref string valor) { Define("LocalidadeCodigoPostal", valor); }
        public string get_Pais() { return Texto("Pais"); }
        public void set_Pais(ref string valor) { Define("Pais", valor); }
        public string get_NumContribuinte() { return Texto("NumContribuinte"); }
        public void set_NumContribuinte(ref string valor) { Define("NumContribuinte", valor); }
        public string get_NomeFac() { return Texto("NomeFac"); }
        public void set_NomeFac(ref string valor) { Define("NomeFac", valor); }
        public string get_MoradaFac() { return Texto("MoradaFac"); }
        public void set_MoradaFac(ref string valor) { Define("MoradaFac", valor); }
        public string get_LocalidadeFac() { return Texto("LocalidadeFac"); }
        public void set_LocalidadeFac(ref string valor) { Define("LocalidadeFac", valor); }
        public string get_CodigoPostalFac() { return Texto("CodigoPostalFac"); }
        public void set_CodigoPostalFac(ref string valor) { Define("CodigoPostalFac", valor); }
        public string get_LocalidadeCodigoPostalFac() { return Texto("LocalidadeCodigoPostalFac"); }
        public void set_LocalidadeCodigoPostalFac(ref string valor) { Define("LocalidadeCodigoPostalFac", valor); }
        public string get_PaisFac() { return Texto("PaisFac"); }
        public void set_PaisFac(ref string valor) { Define("PaisFac", valor); }
        public string get_NumContribuinteFac() { return Texto("NumContribuinteFac"); }
        public void set_NumContribuinteFac(ref string valor) { Define("NumContribuinteFac", valor); }
        public string get_Filial() { return Texto("Filial"); }
        public void set_Filial(ref string valor) { Define("Filial", valor); }
        public DateTime get_DataDoc() { return Data("DataDoc"); }
        public void set_DataDoc(ref DateTime valor) { Define("DataDoc", valor); }
        public string get_ID() { return Texto("Id"); }
        public int get_NumDoc() { return Inteiro("NumDoc"); }
        public double get_TotalDocumento() { return Numero("TotalDocumento"); }
        public GcpBECargaDescarga get_CargaDescarga() { return CargaDescarga; }
        public void set_CargaDescarga(ref GcpBECargaDescarga valor) { CargaDescarga = valor ?? new GcpBECargaDescarga(); }
        public GcpBELinhasDocumentoVenda get_Linhas() { return Linhas; }
    }

    /// <summary>A purchase document; saved by Compras.Actualiza, read back by Compras.EditaID. The setters take their value by ref, as the ERP's do; callers may leave the ref out.</summary>
    [ComImport, Guid("E38BA3D8-1646-4C71-AFD5-5CDDFBA04311"), CoClass(typeof(GcpBEDocumentoCompraClass))]
    public interface GcpBEDocumentoCompra
    {
        string get_Tipodoc();
        void set_Tipodoc(ref string valor);
        string get_Serie();
        void set_Serie(ref string valor);
        string get_Entidade();
        void set_Entidade(ref string valor);
        string get_TipoEntidade();
        void set_TipoEntidade(ref string valor);
        string get_CondPag();
        void set_CondPag(ref string valor);
        string get_ModoPag();
        void set_ModoPag(ref string valor);
        string get_Moeda();
        void set_Moeda(ref string valor);
        string get_Observacoes();
        void set_Observacoes(ref string valor);
        string get_NumDocExterno();
        void set_NumDocExterno(ref string valor);
        string get_Nome();
        void set_Nome(ref string valor);
        string get_Morada();
        void set_Morada(ref string valor);
        string get_Morada2();
        void set_Morada2(ref string valor);
        string get_Localidade();
        void set_Localidade(ref string valor);
        string get_CodigoPostal();
        void set_CodigoPostal(ref string valor);
        string get_LocalidadeCodigoPostal();
        void set_LocalidadeCodigoPostal(ref string valor);
        string get_Pais();
        void set_Pais(ref string valor);
        string get_NumContribuinte();
        void set_NumContribuinte(ref string valor);
        string get_Filial();
        void set_Filial(ref string valor);
        DateTime get_DataDoc();
        void set_DataDoc(ref DateTime valor);
        DateTime get_DataIntroducao();
        void set_DataIntroducao(ref DateTime valor);
        string get_ID();
        int get_NumDoc();
        double get_TotalDocumento();
        GcpBECargaDescarga get_CargaDescarga();
        void set_CargaDescarga(ref GcpBECargaDescarga valor);
        GcpBELinhasDocumentoCompra get_Linhas();
    }

    public class GcpBEDocumentoCompraClass : StdBEEntidade, GcpBEDocumentoCompra
    {
        internal GcpBECargaDescarga CargaDescarga = new GcpBECargaDescarga();
        internal readonly GcpBELinhasDocumentoCompra Linhas = new GcpBELinhasDocumentoCompra();

        public string get_Tipodoc() { return Texto("Tipodoc"); }
        public void set_Tipodoc(ref string valor) { Define("Tipodoc", valor); }
        public string get_Serie() { return Texto("Serie"); }
        public void set_Serie(ref string valor) { Define("Serie", valor); }
        public string get_Entidade() { return Texto("Entidade"); }
        public void set_Entidade(ref string valor) { Define("Entidade", valor); }
        public string get_TipoEntidade() { return Texto("TipoEntidade"); }
        public void set_TipoEntidade(ref string valor) { Define("TipoEntidade", valor); }
        public string get_CondPag() { return Texto("CondPag"); }
        public void set_CondPag(ref string valor) { Define("CondPag", valor); }
        public string get_ModoPag() { return Texto("ModoPag"); }
        public void set_ModoPag(ref string valor) { Define("ModoPag", valor); }
        public string get_Moeda() { return Texto("Moeda"); }
        public void set_Moeda(ref string valor) { Define("Moeda", valor); }
        public string get_Observacoes() { return Texto("Observacoes"); }
        public void set_Observacoes(ref string valor) { Define("Observacoes", valor); }
        public string get_NumDocExterno() { return Texto("NumDocExterno"); }
        public void set_NumDocExterno(ref string valor) { Define("NumDocExterno", valor); }
        public string get_Nome() { return Texto("Nome"); }
        public void set_Nome(ref string valor) { Define("Nome", valor); }
        public string get_Morada() { return Texto("Morada"); }
        public void set_Morada(ref string valor) { Define("Morada", valor); }
        public string get_Morada2() { return Texto("Morada2"); }
        public void set_Morada2(ref string valor) { Define("Morada2", valor); }
        public string get_Localidade() { return Texto("Localidade"); }
        public void set_Localidade(ref string valor) { Define("Localidade", valor); }
        public string get_CodigoPostal() { return Texto("CodigoPostal"); }
        public void set_CodigoPostal(ref string valor) { Define("CodigoPostal", valor); }
        public string get_LocalidadeCodigoPostal() { return Texto("LocalidadeCodigoPostal"); }
        public void set_LocalidadeCodigoPostal(ref string valor) { Define("LocalidadeCodigoPostal", valor); }
        public string get_Pais() { return Texto("Pais"); }
        public void set_Pais(ref string valor) { Define("Pais", valor); }
        public string get_NumContribuinte() { return Texto("NumContribuinte"); }
        public void set_NumContribuinte(ref string valor) { Define("NumContribuinte", valor); }
        public string get_Filial() { return Texto("Filial"); }
        public void set_Filial(ref string valor) { Define("Filial", valor); }
        public DateTime get_DataDoc() { return Data("DataDoc"); }
        public void set_DataDoc(ref DateTime valor) { Define("DataDoc", valor); }
        public DateTime get_DataIntroducao() { return Data("DataIntroducao"); }
        public void set_DataIntroducao(ref DateTime valor) { Define("DataIntroducao", valor); }
        public string get_ID() { return Texto("Id"); }
        public int get_NumDoc() { return Inteiro("NumDoc"); }
        public double get_TotalDocumento() { return Numero("TotalDocumento"); }
        public GcpBECargaDescarga get_CargaDescarga() { return CargaDescarga; }
        public void set_CargaDescarga(ref GcpBECargaDescarga valor) { CargaDescarga = valor ?? new GcpBECargaDescarga(); }
        public GcpBELinhasDocumentoCompra get_Linhas() { return Linhas; }
    }

    /// <summary>A stock document; saved by Stocks.Actualiza. The setters take their value by ref, as the ERP's do; callers may leave the ref out.</summary>
    [ComImport, Guid("477F9CC2-2C3E-468B-ADE7-635D29DE591F"), CoClass(typeof(GcpBEDocumentoStockClass))]
    public interface GcpBEDocumentoStock
    {
        string get_Tipodoc();
        void set_Tipodoc(ref string valor);
        string get_Serie();
        void set_Serie(ref string valor);
        string get_Entidade();
        void set_Entidade(ref string valor);
        string get_TipoEntidade();
        void set_TipoEntidade(ref string valor);
        string get_Nome();
        void set_Nome(ref string valor);
        string get_ArmazemOrigem();
        void set_ArmazemOrigem(ref string valor);
        string get_Observacoes();
        void set_Observacoes(ref string valor);
        string get_Filial();
        void set_Filial(ref string valor);
        DateTime get_DataDoc();
        void set_DataDoc(ref DateTime valor);
        string get_ID();
        int get_NumDoc();
        GcpBELinhasDocumentoStock get_Linhas();
    }

    public class GcpBEDocumentoStockClass : StdBEEntidade, GcpBEDocumentoStock
    {
        internal readonly GcpBELinhasDocumentoStock Linhas = new GcpBELinhasDocumentoStock();

        public string get_Tipodoc() { return Texto("Tipodoc"); }
        public void set_Tipodoc(ref string valor) { Define("Tipodoc", valor); }
        public string get_Serie() { return Texto("Serie"); }
        public void set_Serie(ref string valor) { Define("Serie", valor); }
        public string get_Entidade() { return Texto("Entidade"); }
        public void set_Entidade(ref string valor) { Define("Entidade", valor); }
        public string get_TipoEntidade() { return Texto("TipoEntidade"); }
        public void set_TipoEntidade(ref string valor) { Define("TipoEntidade", valor); }
        public string get_Nome() { return Texto("Nome"); }
        public void set_Nome(ref string valor) { Define("Nome", valor); }
        public string get_ArmazemOrigem() { return Texto("ArmazemOrigem"); }
        public void set_ArmazemOrigem(ref string valor) { Define("ArmazemOrigem", valor); }
        public string get_Observacoes() { return Texto("Observacoes"); }
        public void set_Observacoes(ref string valor) { Define("Observacoes", valor); }
        public string get_Filial() { return Texto("Filial"); }
        public void set_Filial(ref string valor) { Define("Filial", valor); }
        public DateTime get_DataDoc() { return Data("DataDoc"); }
        public void set_DataDoc(ref DateTime valor) { Define("DataDoc", valor); }
        public string get_ID() { return Texto("Id"); }
        public int get_NumDoc() { return Inteiro("NumDoc"); }
        public GcpBELinhasDocumentoStock get_Linhas() { return Linhas; }
    }

    /// <summary>An internal document; saved by Internos.Actualiza. The setters take their value by ref, as the ERP's do; callers may leave the ref out.</summary>
    [ComImport, Guid("D13EC662-640A-4B07-BAD2-B110681047C0"), CoClass(typeof(GcpBEDocumentoInternoClass))]
    public interface GcpBEDocumentoInterno
    {
        string get_Tipodoc();
        void set_Tipodoc(ref string valor);
        string get_Serie();
        void set_Serie(ref string valor);
        string get_Entidade();
        void set_Entidade(ref string valor);
        string get_TipoEntidade();
        void set_TipoEntidade(ref string valor);
        string get_Nome();
        void set_Nome(ref string valor);
        string get_Observacoes();
        void set_Observacoes(ref string valor);
        string get_Filial();
        void set_Filial(ref string valor);
        DateTime get_Data();
        void set_Data(ref DateTime valor);
        string get_ID();
        int get_NumDoc();
        GcpBELinhasDocumentoInterno get_Linhas();
    }

    public class GcpBEDocumentoInternoClass : StdBEEntidade, GcpBEDocumentoInterno
    {
        internal readonly GcpBELinhasDocumentoInterno Linhas = new GcpBELinhasDocumentoInterno();

        public string get_Tipodoc() { return Texto("Tipodoc"); }
        public void set_Tipodoc(ref string valor) { Define("Tipodoc", valor); }
        public string get_Serie() { return Texto("Serie"); }
        public void set_Serie(ref string valor) { Define("Serie", valor); }
        public string get_Entidade() { return Texto("Entidade"); }
        public void set_Entidade(ref string valor) { Define("Entidade", valor); }
        public string get_TipoEntidade() { return Texto("TipoEntidade"); }
        public void set_TipoEntidade(ref string valor) { Define("TipoEntidade", valor); }
        public string get_Nome() { return Texto("Nome"); }
        public void set_Nome(ref string valor) { Define("Nome", valor); }
        public string get_Observacoes() { return Texto("Observacoes"); }
        public void set_Observacoes(ref string valor) { Define("Observacoes", valor); }
        public string get_Filial() { return Texto("Filial"); }
        public void set_Filial(ref string valor) { Define("Filial", valor); }
        public DateTime get_Data() { return Data("DataDoc"); }
        public void set_Data(ref DateTime valor) { Define("DataDoc", valor); }
        public string get_ID() { return Texto("Id"); }
        public int get_NumDoc() { return Inteiro("NumDoc"); }
        public GcpBELinhasDocumentoInterno get_Linhas() { return Linhas; }
    }

    public class GcpBELinhaDocumentoVenda : StdBEEntidade
    {
        public string get_Artigo() { return Texto("Artigo"); }
        public string get_Descricao() { return Texto("Descricao"); }
        public double get_Quantidade() { return Numero("Quantidade"); }
        public double get_PrecUnit() { return Numero("PrecUnit"); }
        public double get_Desconto1() { return Numero("Desconto1"); }
        public double get_TaxaIva() { return Numero("TaxaIva"); }
        public string get_Armazem() { return Texto("Armazem"); }
    }

    public class GcpBELinhasDocumentoVenda : IEnumerable
    {
        internal readonly List<GcpBELinhaDocumentoVenda> Itens = new List<GcpBELinhaDocumentoVenda>();

        public int get_NumItens() { return Itens.Count; }
        public IEnumerator GetEnumerator() { return Itens.GetEnumerator(); }
    }

    public class GcpBELinhaDocumentoCompra : StdBEEntidade
    {
        public string get_Artigo() { return Texto("Artigo"); }
        public string get_Descricao() { return Texto("Descricao"); }
        public double get_Quantidade() { return Numero("Quantidade"); }
        public double get_QuantSatisfeita() { return Numero("QuantSatisfeita"); }
        public double get_PrecUnit() { return Numero("PrecUnit"); }
        public double get_Desconto1() { return Numero("Desconto1"); }
        public string get_Armazem() { return Texto("Armazem"); }
    }

    public class GcpBELinhasDocumentoCompra : IEnumerable
    {
        internal readonly List<GcpBELinhaDocumentoCompra> Itens = new List<GcpBELinhaDocumentoCompra>();

        public int get_NumItens() { return Itens.Count; }
        public IEnumerator GetEnumerator() { return Itens.GetEnumerator(); }
    }

    public class GcpBELinhaDocumentoStock : StdBEEntidade
    {
        public string get_Artigo() { return Texto("Artigo"); }
        public double get_Quantidade() { return Numero("Quantidade"); }
        public string get_Armazem() { return Texto("Armazem"); }
    }

    public class GcpBELinhasDocumentoStock : IEnumerable
    {
        internal readonly List<GcpBELinhaDocumentoStock> Itens = new List<GcpBELinhaDocumentoStock>();

        public int get_NumItens() { return Itens.Count; }
        public IEnumerator GetEnumerator() { return Itens.GetEnumerator(); }
    }

    public class GcpBELinhaDocumentoInterno : StdBEEntidade
    {
        public string get_Artigo() { return Texto("Artigo"); }
        public double get_Quantidade() { return Numero("Quantidade"); }
        public string get_Armazem() { return Texto("Armazem"); }
    }

    public class GcpBELinhasDocumentoInterno : IEnumerable
    {
        internal readonly List<GcpBELinhaDocumentoInterno> Itens = new List<GcpBELinhaDocumentoInterno>();

        public int get_NumItens() { return Itens.Count; }
        public IEnumerator GetEnumerator() { return Itens.GetEnumerator(); }
    }
}
