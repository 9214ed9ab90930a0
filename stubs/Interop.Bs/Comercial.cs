// Stands in for the ERP's commercial engine (Motor.Comercial): catalogue, customers, parameters, series and the document services.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Interop.GcpBE900;
using Interop.IGcpBS900;

namespace Interop.ErpBS900
{
    public class GcpBSComercial
    {
        internal GcpBSComercial(ErpBSClass motor)
        {
            Ligacao ligacao = motor.Ligacao;
            Marcas = new GcpBSMarcas(ligacao);
            Familias = new GcpBSFamilias(ligacao);
            Artigos = new GcpBSArtigosClass(ligacao);
            ArtigosPrecos = new GcpBSArtigosPrecos(ligacao);
            ArtigosIdiomas = new GcpBSArtigosIdiomas(ligacao);
            Iva = new GcpBSIva(ligacao);
            Clientes = new GcpBSClientes(ligacao);
            Armazens = new GcpBSArmazens(ligacao);
            MoradasAlternativas = new GcpBSMoradasAlternativas(ligacao);
            Params = new GcpBSParams(ligacao);
            TabCompras = new GcpBSTabCompras(ligacao);

            MotorDocumentos documentos = new MotorDocumentos(motor);
            Series = new GcpBSSeries(documentos);
            Vendas = new GcpBSVendas(documentos);
            Compras = new GcpBSCompras(documentos);
            Stocks = new GcpBSStocks(documentos);
            Internos = new GcpBSInternosClass(documentos);
        }

        public GcpBSMarcas Marcas { get; private set; }
        public GcpBSFamilias Familias { get; private set; }
        public GcpBSArtigos Artigos { get; private set; }
        public GcpBSArtigosPrecos ArtigosPrecos { get; private set; }
        public GcpBSArtigosIdiomas ArtigosIdiomas { get; private set; }
        public GcpBSIva Iva { get; private set; }
        public GcpBSClientes Clientes { get; private set; }
        public GcpBSArmazens Armazens { get; private set; }
        public GcpBSMoradasAlternativas MoradasAlternativas { get; private set; }
        public GcpBSParams Params { get; private set; }
        public GcpBSTabCompras TabCompras { get; private set; }
        public _IGcpBSSeries Series { get; private set; }
        public _IGcpBSVendas Vendas { get; private set; }
        public _IGcpBSCompras Compras { get; private set; }
        public _IGcpBSStocks Stocks { get; private set; }
        public GcpBSInternos Internos { get; private set; }

        internal static Dictionary<string, object> Obrigatoria(Dictionary<string, object> linha, string mensagem)
        {
            if (linha == null)
                throw new COMException(mensagem);
            return linha;
        }

        /// <summary>A VARIANT attribute that the ERP reads from a row that does not exist comes back empty.</summary>
        internal static object Variante(object valor)
        {
            return valor ?? "";
        }
    }

    public class GcpBSMarcas
    {
        private readonly Ligacao ligacao;

        internal GcpBSMarcas(Ligacao ligacao) { this.ligacao = ligacao; }

        public GcpBeMarca Edita(string Marca)
        {
            return Ligacao.Entidade<GcpBeMarca>(GcpBSComercial.Obrigatoria(
                ligacao.Linha("SELECT * FROM Marcas WHERE Marca = @p0", Marca), "A marca '" + Marca + "' não existe."));
        }
    }

    public class GcpBSFamilias
    {
        private readonly Ligacao ligacao;

        internal GcpBSFamilias(Ligacao ligacao) { this.ligacao = ligacao; }

        public GcpBEFamilia Edita(string Familia)
        {
            return Ligacao.Entidade<GcpBEFamilia>(GcpBSComercial.Obrigatoria(
                ligacao.Linha("SELECT * FROM Familias WHERE Familia = @p0", Familia), "A família '" + Familia + "' não existe."));
        }

        public GcpBESubFamilia EditaSubFamilia(string SubFamilia, string Familia)
        {
            return Ligacao.Entidade<GcpBESubFamilia>(GcpBSComercial.Obrigatoria(
                ligacao.Linha("SELECT * FROM SubFamilias WHERE SubFamilia = @p0 AND Familia = @p1", SubFamilia, Familia),
                "A subfamília '" + SubFamilia + "' da família '" + Familia + "' não existe."));
        }
    }

    /// <summary>The articles. Arguments are taken by ref, as the ERP's are; callers may leave the ref out.</summary>
    [ComImport, Guid("DB7230E6-092B-4601-A76D-00476C22BEA1")]
    public interface GcpBSArtigos
    {
        GcpBEArtigo Edita(ref string Artigo);
        bool Existe(ref string Artigo);
        /// <summary>One column of the article (a VARIANT: text, number or flag).</summary>
        dynamic DaValorAtributo(ref string Artigo, ref string Campo);
        /// <summary>The article that has the barcode, or null.</summary>
        string DaArtigoComCodBarras(ref string CodBarras);
        /// <summary>Creates a new article; an article with no code, or whose code exists, is refused with an error.</summary>
        void Actualiza(ref GcpBEArtigo Artigo, [Optional, DefaultParameterValue("")] ref string strAvisos);
    }

    public class GcpBSArtigosClass : GcpBSArtigos
    {
        private readonly Ligacao ligacao;

        internal GcpBSArtigosClass(Ligacao ligacao) { this.ligacao = ligacao; }

        public GcpBEArtigo Edita(ref string Artigo)
        {
            return Ligacao.Entidade<GcpBEArtigoClass>(GcpBSComercial.Obrigatoria(
                ligacao.Linha("SELECT * FROM Artigo WHERE Artigo = @p0", Artigo), "O artigo '" + Artigo + "' não existe."));
        }

        public bool Existe(ref string Artigo)
        {
            return ligacao.Valor("SELECT COUNT(*) FROM Artigo WHERE Artigo = @p0", Artigo ?? "") is long n && n > 0;
        }

        public dynamic DaValorAtributo(ref string Artigo, ref string Campo)
        {
            return GcpBSComercial.Variante(ligacao.Atributo("Artigo", Campo, "Artigo = @p0", Artigo));
        }

        public string DaArtigoComCodBarras(ref string CodBarras)
        {
            if (string.IsNullOrEmpty(CodBarras))
                return null;
            return (string)ligacao.Valor("SELECT Artigo FROM Artigo WHERE CodBarras = @p0 ORDER BY Artigo LIMIT 1", CodBarras);
        }

        public void Actualiza(ref GcpBEArtigo Artigo, ref string strAvisos)
        {
            GcpBEArtigoClass artigo = (GcpBEArtigoClass)Artigo;
            string codigo = artigo.get_Artigo().Trim();
            if (codigo.Length == 0)
                throw new COMException("O código do artigo é obrigatório.");
            // This stub refuses an article that already exists, unlike the ERP, whose Actualiza
            // also saves changes to an existing article.
            if (Existe(ref codigo))
                throw new COMException("O artigo '" + codigo + "' já existe.");

            Dictionary<string, object> dados = new Dictionary<string, object>(artigo.Dados, StringComparer.OrdinalIgnoreCase);
            dados["Artigo"] = codigo;
            if (string.IsNullOrEmpty(artigo.get_UnidadeBase()))
                dados["UnidadeBase"] = "UN";
            if (string.IsNullOrEmpty(artigo.get_IVA()))
                dados["Iva"] = ligacao.Valor("SELECT IvaDefeito FROM Parametros");
            dados["DataCriacao"] = DateTime.Now;

            using (MySqlConnector.MySqlConnection ligacaoBD = ligacao.Abre())
            using (MySqlConnector.MySqlTransaction transacao = ligacaoBD.BeginTransaction())
            {
                Ligacao.Insere(ligacaoBD, transacao, ligacao.Colunas("Artigo"), "Artigo", dados);
                Ligacao.Executa(ligacaoBD, transacao,
                    "INSERT INTO ArtigoMoeda (Artigo, Moeda, Unidade) SELECT @p0, MoedaBase, @p1 FROM Parametros", codigo, dados["UnidadeBase"]);
                transacao.Commit();
            }
            foreach (KeyValuePair<string, object> campo in dados)
                artigo.Dados[campo.Key] = campo.Value;
            strAvisos = "";
        }
    }

    public class GcpBSArtigosPrecos
    {
        private readonly Ligacao ligacao;

        internal GcpBSArtigosPrecos(Ligacao ligacao) { this.ligacao = ligacao; }

        public GcpBEArtigoMoeda Edita(string Artigo, string Moeda, string Unidade)
        {
            return Ligacao.Entidade<GcpBEArtigoMoeda>(GcpBSComercial.Obrigatoria(
                ligacao.Linha("SELECT * FROM ArtigoMoeda WHERE Artigo = @p0 AND Moeda = @p1 AND Unidade = @p2", Artigo, Moeda, Unidade),
                "O artigo '" + Artigo + "' não tem preços em " + Moeda + " / " + Unidade + "."));
        }
    }

    public class GcpBSArtigosIdiomas
    {
        private readonly Ligacao ligacao;

        internal GcpBSArtigosIdiomas(Ligacao ligacao) { this.ligacao = ligacao; }

        public GcpBEArtigoIdiomas ListaArtigosIdiomas(string Artigo)
        {
            GcpBEArtigoIdiomas idiomas = new GcpBEArtigoIdiomas();
            foreach (Dictionary<string, object> linha in ligacao.Linhas("SELECT * FROM ArtigoIdioma WHERE Artigo = @p0 ORDER BY Idioma", Artigo))
                idiomas.Itens.Add(Ligacao.Entidade<GcpBEArtigoIdioma>(linha));
            return idiomas;
        }
    }

    public class GcpBSIva
    {
        private readonly Ligacao ligacao;

        internal GcpBSIva(Ligacao ligacao) { this.ligacao = ligacao; }

        public GcpBEIva Edita(string Iva)
        {
            return Ligacao.Entidade<GcpBEIva>(GcpBSComercial.Obrigatoria(
                ligacao.Linha("SELECT * FROM Iva WHERE Iva = @p0", Iva), "A taxa de IVA '" + Iva + "' não existe."));
        }
    }

    public class GcpBSClientes
    {
        private readonly Ligacao ligacao;

        internal GcpBSClientes(Ligacao ligacao) { this.ligacao = ligacao; }

        public GcpBECliente Edita(string Cliente)
        {
            return Ligacao.Entidade<GcpBECliente>(GcpBSComercial.Obrigatoria(
                ligacao.Linha("SELECT * FROM Clientes WHERE Cliente = @p0", Cliente), "O cliente '" + Cliente + "' não existe."));
        }

        /// <summary>The customer that has the tax number, or "".</summary>
        public string ExisteContribuinte(string NumContribuinte)
        {
            if (string.IsNullOrEmpty(NumContribuinte))
                return "";
            return (string)ligacao.Valor("SELECT Cliente FROM Clientes WHERE NumContrib = @p0 ORDER BY Cliente LIMIT 1", NumContribuinte.Trim()) ?? "";
        }
    }

    public class GcpBSArmazens
    {
        private readonly Ligacao ligacao;

        internal GcpBSArmazens(Ligacao ligacao) { this.ligacao = ligacao; }

        public GcpBEArmazem Edita(string Armazem)
        {
            return Ligacao.Entidade<GcpBEArmazem>(GcpBSComercial.Obrigatoria(
                ligacao.Linha("SELECT * FROM Armazens WHERE Armazem = @p0", Armazem), "O armazém '" + Armazem + "' não existe."));
        }
    }

    public class GcpBSMoradasAlternativas
    {
        private readonly Ligacao ligacao;

        internal GcpBSMoradasAlternativas(Ligacao ligacao) { this.ligacao = ligacao; }

        /// <summary>One column of an entity's alternative address (a VARIANT).</summary>
        public dynamic DaValorAtributo(string TipoEntidade, string Entidade, string MoradaAlternativa, string Campo)
        {
            return GcpBSComercial.Variante(ligacao.Atributo("MoradasAlternativas", Campo,
                "TipoEntidade = @p0 AND Entidade = @p1 AND MoradaAlternativa = @p2", TipoEntidade, Entidade, MoradaAlternativa));
        }
    }

    /// <summary>The company's commercial parameters.</summary>
    public class GcpBSParams
    {
        private readonly Ligacao ligacao;

        internal GcpBSParams(Ligacao ligacao) { this.ligacao = ligacao; }

        public string get_ClienteVD()
        {
            return Convert.ToString(ligacao.Valor("SELECT ClienteVD FROM Parametros") ?? "");
        }

        public string get_ArmazemSugestao()
        {
            return Convert.ToString(ligacao.Valor("SELECT ArmazemSugestao FROM Parametros") ?? "");
        }
    }

    /// <summary>The purchase document types.</summary>
    public class GcpBSTabCompras
    {
        private readonly Ligacao ligacao;

        internal GcpBSTabCompras(Ligacao ligacao) { this.ligacao = ligacao; }

        /// <summary>One column of a purchase document type (a VARIANT: TipoDocumento is a number, LigaStocks a flag).</summary>
        public dynamic DaValorAtributo(ref string Documento, ref string Campo)
        {
            return GcpBSComercial.Variante(ligacao.Atributo("DocumentosCompra", Campo, "Documento = @p0", Documento));
        }
    }
}
