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
        void set_TipoEntidade(ref string valor);
        void set_CondPag(ref string valor);
        void set_ModoPag(ref string valor);
        void set_Observacoes(ref string valor);
        string get_Nome();
        void set_Nome(ref string valor);
        string get_Morada();
        void set_Morada(ref string valor);
        void set_Morada2(ref string valor);
        void set_Localidade(ref string valor);
        string get_CodigoPostal();
        void set_CodigoPostal(ref string valor);
        string get_LocalidadeCodigoPostal();
        void set_LocalidadeCodigoPostal(ref string valor);
        void set_Pais(ref string valor);
        void set_NumContribuinte(ref string valor);
        void set_NomeFac(ref string valor);
        void set_MoradaFac(ref string valor);
        void set_LocalidadeFac(ref string valor);
        void set_CodigoPostalFac(ref string valor);
        void set_LocalidadeCodigoPostalFac(ref string valor);
        void set_PaisFac(ref string valor);
        void set_NumContribuinteFac(ref string valor);
        string get_Filial();
        void set_DataDoc(ref DateTime valor);
        string get_ID();
        int get_NumDoc();
        GcpBECargaDescarga get_CargaDescarga();
        void set_CargaDescarga(ref GcpBECargaDescarga valor);
        GcpBELinhasDocumento<GcpBELinhaDocumentoVenda> get_Linhas();
    }

    public class GcpBEDocumentoVendaClass : StdBEEntidade, GcpBEDocumentoVenda
    {
        internal GcpBECargaDescarga CargaDescarga = new GcpBECargaDescarga();
        internal readonly GcpBELinhasDocumento<GcpBELinhaDocumentoVenda> Linhas = new GcpBELinhasDocumento<GcpBELinhaDocumentoVenda>();

        public string get_Tipodoc() { return Texto("Tipodoc"); }
        public void set_Tipodoc(ref string valor) { Define("Tipodoc", valor); }
        public string get_Serie() { return Texto("Serie"); }
        public void set_Serie(ref string valor) { Define("Serie", valor); }
        public string get_Entidade() { return Texto("Entidade"); }
        public void set_Entidade(ref string valor) { Define("Entidade", valor); }
        public void set_TipoEntidade(ref string valor) { Define("TipoEntidade", valor); }
        public void set_CondPag(ref string valor) { Define("CondPag", valor); }
        public void set_ModoPag(ref string valor) { Define("ModoPag", valor); }
        public string get_Moeda() { return Texto("Moeda"); }
        public void set_Observacoes(ref string valor) { Define("Observacoes", valor); }
        public string get_Nome() { return Texto("Nome"); }
        public void set_Nome(ref string valor) { Define("Nome", valor); }
        public string get_Morada() { return Texto("Morada"); }
        public void set_Morada(ref string valor) { Define("Morada", valor); }
        public void set_Morada2(ref string valor) { Define("Morada2", valor); }
        public void set_Localidade(ref string valor) { Define("Localidade", valor); }
        public string get_CodigoPostal() { return Texto("CodigoPostal"); }
        public void set_CodigoPostal(ref string valor) { Define("CodigoPostal", valor); }
        public string get_LocalidadeCodigoPostal() { return Texto("LocalidadeCodigoPostal"); }
        public void set_LocalidadeCodigoPostal(ref string valor) { Define("LocalidadeCodigoPostal", valor); }
        public void set_Pais(ref string valor) { Define("Pais", valor); }
        public void set_NumContribuinte(ref string valor) { Define("NumContribuinte", valor); }
        public void set_NomeFac(ref string valor) { Define("NomeFac", valor); }
        public void set_MoradaFac(ref string valor) { Define("MoradaFac", valor); }
        public void set_LocalidadeFac(ref string valor) { Define("LocalidadeFac", valor); }
        public void set_CodigoPostalFac(ref string valor) { Define("CodigoPostalFac", valor); }
        public void set_LocalidadeCodigoPostalFac(ref string valor) { Define("LocalidadeCodigoPostalFac", valor); }
        public void set_PaisFac(ref string valor) { Define("PaisFac", valor); }
        public void set_NumContribuinteFac(ref string valor) { Define("NumContribuinteFac", valor); }
        public string get_Filial() { return Texto("Filial"); }
        public void set_DataDoc(ref DateTime valor) { Define("DataDoc", valor); }
        public string get_ID() { return Texto("Id"); }
        public int get_NumDoc() { return Inteiro("NumDoc"); }
        public GcpBECargaDescarga get_CargaDescarga() { return CargaDescarga; }
        public void set_CargaDescarga(ref GcpBECargaDescarga valor) { CargaDescarga = valor ?? new GcpBECargaDescarga(); }
        public GcpBELinhasDocumento<GcpBELinhaDocumentoVenda> get_Linhas() { return Linhas; }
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
        void set_TipoEntidade(ref string valor);
        void set_Observacoes(ref string valor);
        void set_NumDocExterno(ref string valor);
        string get_Morada();
        string get_CodigoPostal();
        string get_LocalidadeCodigoPostal();
        string get_Filial();
        void set_DataDoc(ref DateTime valor);
        void set_DataIntroducao(ref DateTime valor);
        int get_NumDoc();
        GcpBECargaDescarga get_CargaDescarga();
        void set_CargaDescarga(ref GcpBECargaDescarga valor);
        GcpBELinhasDocumento<GcpBELinhaDocumentoCompra> get_Linhas();
    }

    public class GcpBEDocumentoCompraClass : StdBEEntidade, GcpBEDocumentoCompra
    {
        internal GcpBECargaDescarga CargaDescarga = new GcpBECargaDescarga();
        internal readonly GcpBELinhasDocumento<GcpBELinhaDocumentoCompra> Linhas = new GcpBELinhasDocumento<GcpBELinhaDocumentoCompra>();

        public string get_Tipodoc() { return Texto("Tipodoc"); }
        public void set_Tipodoc(ref string valor) { Define("Tipodoc", valor); }
        public string get_Serie() { return Texto("Serie"); }
        public void set_Serie(ref string valor) { Define("Serie", valor); }
        public string get_Entidade() { return Texto("Entidade"); }
        public void set_Entidade(ref string valor) { Define("Entidade", valor); }
        public void set_TipoEntidade(ref string valor) { Define("TipoEntidade", valor); }
        public string get_Moeda() { return Texto("Moeda"); }
        public void set_Observacoes(ref string valor) { Define("Observacoes", valor); }
        public void set_NumDocExterno(ref string valor) { Define("NumDocExterno", valor); }
        public string get_Morada() { return Texto("Morada"); }
        public string get_CodigoPostal() { return Texto("CodigoPostal"); }
        public string get_LocalidadeCodigoPostal() { return Texto("LocalidadeCodigoPostal"); }
        public string get_Filial() { return Texto("Filial"); }
        public void set_DataDoc(ref DateTime valor) { Define("DataDoc", valor); }
        public void set_DataIntroducao(ref DateTime valor) { Define("DataIntroducao", valor); }
        public int get_NumDoc() { return Inteiro("NumDoc"); }
        public GcpBECargaDescarga get_CargaDescarga() { return CargaDescarga; }
        public void set_CargaDescarga(ref GcpBECargaDescarga valor) { CargaDescarga = valor ?? new GcpBECargaDescarga(); }
        public GcpBELinhasDocumento<GcpBELinhaDocumentoCompra> get_Linhas() { return Linhas; }
    }

    /// <summary>A stock document; saved by Stocks.Actualiza. The setters take their value by ref, as the ERP's do; callers may leave the ref out.</summary>
    [ComImport, Guid("477F9CC2-2C3E-468B-ADE7-635D29DE591F"), CoClass(typeof(GcpBEDocumentoStockClass))]
    public interface GcpBEDocumentoStock
    {
        string get_Tipodoc();
        void set_Tipodoc(ref string valor);
        string get_Serie();
        void set_Serie(ref string valor);
        void set_Entidade(ref string valor);
        void set_TipoEntidade(ref string valor);
        void set_ArmazemOrigem(ref string valor);
        void set_Observacoes(ref string valor);
        void set_DataDoc(ref DateTime valor);
        int get_NumDoc();
    }

    public class GcpBEDocumentoStockClass : StdBEEntidade, GcpBEDocumentoStock
    {
        internal readonly GcpBELinhasDocumento<GcpBELinhaDocumentoStock> Linhas = new GcpBELinhasDocumento<GcpBELinhaDocumentoStock>();

        public string get_Tipodoc() { return Texto("Tipodoc"); }
        public void set_Tipodoc(ref string valor) { Define("Tipodoc", valor); }
        public string get_Serie() { return Texto("Serie"); }
        public void set_Serie(ref string valor) { Define("Serie", valor); }
        public string get_Entidade() { return Texto("Entidade"); }
        public void set_Entidade(ref string valor) { Define("Entidade", valor); }
        public string get_TipoEntidade() { return Texto("TipoEntidade"); }
        public void set_TipoEntidade(ref string valor) { Define("TipoEntidade", valor); }
        public void set_ArmazemOrigem(ref string valor) { Define("ArmazemOrigem", valor); }
        public string get_Observacoes() { return Texto("Observacoes"); }
        public void set_Observacoes(ref string valor) { Define("Observacoes", valor); }
        public DateTime get_DataDoc() { return Data("DataDoc"); }
        public void set_DataDoc(ref DateTime valor) { Define("DataDoc", valor); }
        public string get_ID() { return Texto("Id"); }
        public int get_NumDoc() { return Inteiro("NumDoc"); }
    }

    /// <summary>An internal document; saved by Internos.Actualiza. The setters take their value by ref, as the ERP's do; callers may leave the ref out.</summary>
    [ComImport, Guid("D13EC662-640A-4B07-BAD2-B110681047C0"), CoClass(typeof(GcpBEDocumentoInternoClass))]
    public interface GcpBEDocumentoInterno
    {
        string get_Tipodoc();
        void set_Tipodoc(ref string valor);
        string get_Serie();
        void set_Serie(ref string valor);
        void set_Observacoes(ref string valor);
        void set_Data(ref DateTime valor);
        int get_NumDoc();
    }

    public class GcpBEDocumentoInternoClass : StdBEEntidade, GcpBEDocumentoInterno
    {
        internal readonly GcpBELinhasDocumento<GcpBELinhaDocumentoInterno> Linhas = new GcpBELinhasDocumento<GcpBELinhaDocumentoInterno>();

        public string get_Tipodoc() { return Texto("Tipodoc"); }
        public void set_Tipodoc(ref string valor) { Define("Tipodoc", valor); }
        public string get_Serie() { return Texto("Serie"); }
        public void set_Serie(ref string valor) { Define("Serie", valor); }
        public void set_Observacoes(ref string valor) { Define("Observacoes", valor); }
        public void set_Data(ref DateTime valor) { Define("DataDoc", valor); }
        public int get_NumDoc() { return Inteiro("NumDoc"); }
    }

    public class GcpBELinhaDocumentoVenda : StdBEEntidade
    {
        public string get_Artigo() { return Texto("Artigo"); }
        public double get_Quantidade() { return Numero("Quantidade"); }
        public double get_PrecUnit() { return Numero("PrecUnit"); }
        public string get_Armazem() { return Texto("Armazem"); }
    }

    public class GcpBELinhaDocumentoCompra : StdBEEntidade
    {
        public string get_Artigo() { return Texto("Artigo"); }
    }

    public class GcpBELinhaDocumentoStock : StdBEEntidade
    {
        public string get_Artigo() { return Texto("Artigo"); }
        public double get_Quantidade() { return Numero("Quantidade"); }
        public string get_Armazem() { return Texto("Armazem"); }
    }

    public class GcpBELinhaDocumentoInterno : StdBEEntidade
    {
    }

    /// <summary>The lines of a document, for the code's foreach.</summary>
    public class GcpBELinhasDocumento<T> : IEnumerable
    {
        internal readonly List<T> Itens = new List<T>();

        public IEnumerator GetEnumerator() { return Itens.GetEnumerator(); }
    }
}
