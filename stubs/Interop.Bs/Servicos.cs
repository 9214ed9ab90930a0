// Stands in for the ERP's document services: Series, Vendas, Compras, Stocks and Internos (Motor.Comercial.*).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Interop.GcpBE900;
using Interop.IGcpBS900;
using Interop.StdBE900;

namespace Interop.ErpBS900
{
    public class GcpBSSeries : _IGcpBSSeries
    {
        private readonly MotorDocumentos documentos;

        internal GcpBSSeries(MotorDocumentos documentos) { this.documentos = documentos; }

        public bool Existe(string strModulo, string strDocumento, string strSerie)
        {
            return documentos.ExisteSerie(MotorDocumentos.Modulo(strModulo), strDocumento, strSerie);
        }

        public string DaSerieDefeito(string strModulo, string strDocumento, object datDataDoc)
        {
            return documentos.SerieDefeito(MotorDocumentos.Modulo(strModulo), strDocumento, datDataDoc);
        }
    }

    public class GcpBSVendas : _IGcpBSVendas
    {
        private readonly MotorDocumentos documentos;

        internal GcpBSVendas(MotorDocumentos documentos) { this.documentos = documentos; }

        public void Actualiza(ref GcpBEDocumentoVenda clsDocumentoVenda, ref string strAvisos, ref string IdDocLiqRet, ref string IdDocLiqRetGar)
        {
            GcpBEDocumentoVendaClass documento = (GcpBEDocumentoVendaClass)clsDocumentoVenda;
            documentos.Grava(MotorDocumentos.Vendas, documento, documento.Linhas.Itens.Cast<StdBEEntidade>().ToList(), documento.CargaDescarga);
            // Warnings always come back empty in this stub. The ERP's Actualiza gives its warnings
            // in strAvisos.
            strAvisos = "";
        }

        public void CalculaValoresTotais(ref GcpBEDocumentoVenda clsDocumentoVenda)
        {
            GcpBEDocumentoVendaClass documento = (GcpBEDocumentoVendaClass)clsDocumentoVenda;
            MotorDocumentos.CalculaTotais(documento, documento.Linhas.Itens);
        }

        public GcpBEDocumentoVenda PreencheDadosRelacionados(ref GcpBEDocumentoVenda clsDocVenda, ref short Preenche)
        {
            documentos.PreencheDados(MotorDocumentos.Vendas, (GcpBEDocumentoVendaClass)clsDocVenda);
            return clsDocVenda;
        }

        /// <summary>
        /// This stub ignores the variable quantities, DescEntidade, Desc, the rounding flags,
        /// AdicionaArtigoAssociado and PrecoTaxaIva. The ERP applies them, and adds associated
        /// articles' lines when asked.
        /// </summary>
        public GcpBEDocumentoVenda AdicionaLinha(ref GcpBEDocumentoVenda clsDocVenda, ref string Artigo, ref double Quantidade, ref string Armazem,
            ref string Localizacao, ref double PrecoUnitario, ref double Desconto, ref string Lote, ref double QntVariavelA, ref double QntVariavelB,
            ref double QntVariavelC, ref double DescEntidade, ref double Desc, ref short Arredondamento, ref short ArredondaIva,
            ref bool AdicionaArtigoAssociado, ref bool PrecoIvaIncluido, ref double PrecoTaxaIva)
        {
            GcpBEDocumentoVendaClass documento = (GcpBEDocumentoVendaClass)clsDocVenda;
            GcpBELinhaDocumentoVenda linha = new GcpBELinhaDocumentoVenda();
            documentos.PreencheLinhaArtigo(MotorDocumentos.Vendas, linha, Artigo, Quantidade, Armazem, Localizacao, PrecoUnitario, Desconto, Lote,
                PrecoIvaIncluido, documento.get_Moeda());
            documento.Linhas.Itens.Add(linha);
            return clsDocVenda;
        }

        public void AdicionaLinhaEspecial(ref GcpBEDocumentoVenda ClsDoc, ref vdTipoLinhaEspecial TipoLinha, ref double PrecUnit, ref string Descricao)
        {
            GcpBEDocumentoVendaClass documento = (GcpBEDocumentoVendaClass)ClsDoc;
            GcpBELinhaDocumentoVenda linha = new GcpBELinhaDocumentoVenda();
            if (TipoLinha == vdTipoLinhaEspecial.vdLinha_portes)
                documentos.PreencheLinhaPortes(linha, PrecUnit, Descricao);
            else
                MotorDocumentos.PreencheLinhaComentario(linha, Descricao);
            documento.Linhas.Itens.Add(linha);
        }

        public void AnulaDocumentoID(string ID, string Motivo, string Observacoes, ref string Avisos)
        {
            int n = documentos.Ligacao.Executa("UPDATE CabecDoc SET Anulado = 1, MotivoAnulacao = @p0 WHERE Id = @p1",
                string.IsNullOrEmpty(Motivo) ? Observacoes : Motivo, ID);
            if (n == 0)
                throw new COMException("O documento com o Id '" + ID + "' não existe.");
            Avisos = "";
        }

        /// <summary>
        /// Numvias, NomeReport and SegundaVia are ignored here. The ERP prints that many copies
        /// with the named report.
        /// </summary>
        public bool ImprimeDocumento(ref string TipoDoc, ref string Serie, ref int NumDoc, ref string Filial, ref short Numvias, ref string NomeReport,
            ref bool SegundaVia, ref string DestinoPDF, ref short EntidadeFacturacao)
        {
            return documentos.Imprime(MotorDocumentos.Vendas, TipoDoc, Serie, NumDoc, Filial, DestinoPDF);
        }
    }

    public class GcpBSCompras : _IGcpBSCompras
    {
        private readonly MotorDocumentos documentos;

        internal GcpBSCompras(MotorDocumentos documentos) { this.documentos = documentos; }

        /// <summary>A saved purchase document with its lines (in order).</summary>
        public GcpBEDocumentoCompra EditaID(ref string ID)
        {
            Tuple<Dictionary<string, object>, List<Dictionary<string, object>>> carregado = documentos.Carrega(MotorDocumentos.Compras, "Id = @p0", ID);
            if (carregado == null)
                throw new COMException("O documento de compra com o Id '" + ID + "' não existe.");

            GcpBEDocumentoCompraClass documento = Ligacao.Entidade<GcpBEDocumentoCompraClass>(carregado.Item1);
            foreach (string campo in new[] { "TipoEntidadeEntrega", "EntidadeDescarga", "UsaMoradaAlternativaEntrega", "MoradaAlternativaEntrega", "MoradaCarga",
                "CodPostalCarga", "CodPostalLocalidadeCarga", "LocalidadeCarga", "PaisCarga", "MoradaEntrega", "CodPostalEntrega", "CodPostalLocalidadeEntrega",
                "LocalidadeEntrega", "PaisEntrega" })
            {
                documento.CargaDescarga.Define(campo, carregado.Item1[campo]);
            }
            foreach (Dictionary<string, object> linha in carregado.Item2)
                documento.Linhas.Itens.Add(Ligacao.Entidade<GcpBELinhaDocumentoCompra>(linha));
            return documento;
        }

        public void Actualiza(ref GcpBEDocumentoCompra clsDocCompra, ref string strAvisos, ref string IdDocLiqRet, ref string IdDocLiqRetGar)
        {
            GcpBEDocumentoCompraClass documento = (GcpBEDocumentoCompraClass)clsDocCompra;
            documentos.Grava(MotorDocumentos.Compras, documento, documento.Linhas.Itens.Cast<StdBEEntidade>().ToList(), documento.CargaDescarga);
            strAvisos = "";
        }

        public GcpBEDocumentoCompra PreencheDadosRelacionados(ref GcpBEDocumentoCompra clsDocCompra, ref short Preenche)
        {
            documentos.PreencheDados(MotorDocumentos.Compras, (GcpBEDocumentoCompraClass)clsDocCompra);
            return clsDocCompra;
        }

        public GcpBEDocumentoCompra AdicionaLinha(ref GcpBEDocumentoCompra clsDocCompra, ref string Artigo, ref double Quantidade, ref string Armazem,
            ref string Localizacao, ref double PrecoUnitario, ref double Desconto, ref string Lote, ref double QntVariavelA, ref double QntVariavelB,
            ref double QntVariavelC, ref double DescEntidade, ref double Desc, ref short Arredondamento, ref short ArredondaIva,
            ref bool AdicionaArtigoAssociado, ref bool PrecoIvaIncluido, ref double PrecoTaxaIva)
        {
            GcpBEDocumentoCompraClass documento = (GcpBEDocumentoCompraClass)clsDocCompra;
            GcpBELinhaDocumentoCompra linha = new GcpBELinhaDocumentoCompra();
            documentos.PreencheLinhaArtigo(MotorDocumentos.Compras, linha, Artigo, Quantidade, Armazem, Localizacao, PrecoUnitario, Desconto, Lote,
                PrecoIvaIncluido, documento.get_Moeda());
            documento.Linhas.Itens.Add(linha);
            return clsDocCompra;
        }

        public void AdicionaLinhaEspecial(ref GcpBEDocumentoCompra ClsDoc, ref compTipoLinhaEspecial TipoLinha, ref double PrecUnit, ref string Descricao)
        {
            GcpBEDocumentoCompraClass documento = (GcpBEDocumentoCompraClass)ClsDoc;
            GcpBELinhaDocumentoCompra linha = new GcpBELinhaDocumentoCompra();
            MotorDocumentos.PreencheLinhaComentario(linha, Descricao);
            documento.Linhas.Itens.Add(linha);
        }

        /// <summary>
        /// Adds a line transformed from line NumLinEnc (1-based) of the saved document TipoDocEnc [strSerieEnc]/NumDocEnc:
        /// its article, price, discount and warehouse, with the quantity QuantSatisf (what is left of it when -1). When
        /// the document is saved, the satisfied quantity of that line grows by the line's quantity.
        /// </summary>
        public GcpBEDocumentoCompra AdicionaLinhaTransformada(ref GcpBEDocumentoCompra objDocCompra, ref string TipoDocEnc, ref int NumDocEnc, ref int NumLinEnc,
            ref string FilialEnc, ref string strSerieEnc, ref double QuantSatisf)
        {
            GcpBEDocumentoCompraClass documento = (GcpBEDocumentoCompraClass)objDocCompra;
            string condicao = "TipoDoc = @p0 AND NumDoc = @p1 AND Filial = @p2" + (string.IsNullOrEmpty(strSerieEnc) ? "" : " AND Serie = @p3");
            Tuple<Dictionary<string, object>, List<Dictionary<string, object>>> origem = documentos.Carrega(MotorDocumentos.Compras, condicao,
                TipoDocEnc, NumDocEnc, string.IsNullOrEmpty(FilialEnc) ? "000" : FilialEnc, strSerieEnc);
            if (origem == null)
                throw new COMException("O documento " + TipoDocEnc + " " + strSerieEnc + "/" + NumDocEnc + " não existe.");
            if (NumLinEnc < 1 || NumLinEnc > origem.Item2.Count)
                throw new COMException("O documento " + TipoDocEnc + " " + origem.Item1["Serie"] + "/" + NumDocEnc + " não tem a linha " + NumLinEnc + ".");

            Dictionary<string, object> linhaOrigem = origem.Item2[NumLinEnc - 1];
            double pendente = Convert.ToDouble(linhaOrigem["Quantidade"]) - Convert.ToDouble(linhaOrigem["QuantSatisfeita"]);

            GcpBELinhaDocumentoCompra linha = new GcpBELinhaDocumentoCompra();
            foreach (string campo in new[] { "TipoLinha", "Artigo", "Descricao", "Unidade", "PrecUnit", "PrecoIvaIncluido", "Desconto1", "CodIva", "TaxaIva", "Armazem", "Localizacao", "Lote" })
                linha.Define(campo, linhaOrigem[campo]);
            linha.Define("Quantidade", QuantSatisf < 0 ? pendente : QuantSatisf);
            linha.Define("IdLinhaOrigem", linhaOrigem["Id"]);
            documento.Linhas.Itens.Add(linha);
            return objDocCompra;
        }

        public bool ImprimeDocumento(ref string TipoDoc, ref string Serie, ref int NumDoc, ref string Filial, ref short Numvias, ref string NomeReport,
            ref bool SegundaVia, ref string DestinoPDF)
        {
            return documentos.Imprime(MotorDocumentos.Compras, TipoDoc, Serie, NumDoc, Filial, DestinoPDF);
        }
    }

    public class GcpBSStocks : _IGcpBSStocks
    {
        private readonly MotorDocumentos documentos;

        internal GcpBSStocks(MotorDocumentos documentos) { this.documentos = documentos; }

        public void Actualiza(ref GcpBEDocumentoStock clsDocStock, ref string strAvisos, ref object clsTab)
        {
            GcpBEDocumentoStockClass documento = (GcpBEDocumentoStockClass)clsDocStock;
            documentos.Grava(MotorDocumentos.Stocks, documento, documento.Linhas.Itens.Cast<StdBEEntidade>().ToList(), null);
            strAvisos = "";
        }

        public GcpBEDocumentoStock PreencheDadosRelacionados(ref GcpBEDocumentoStock ClsDocStk, ref short Preenche)
        {
            documentos.PreencheDados(MotorDocumentos.Stocks, (GcpBEDocumentoStockClass)ClsDocStk);
            return ClsDocStk;
        }

        public GcpBEDocumentoStock AdicionaLinha(ref GcpBEDocumentoStock ClsDocStk, ref string Artigo, ref string EntradaSaida, ref double Quantidade,
            ref string Armazem, ref double PrecoUnitario, ref double Desconto, ref string Lote, ref string Localizacao, ref double QntVariavelA,
            ref double QntVariavelB, ref double QntVariavelC)
        {
            GcpBEDocumentoStockClass documento = (GcpBEDocumentoStockClass)ClsDocStk;
            GcpBELinhaDocumentoStock linha = new GcpBELinhaDocumentoStock();
            documentos.PreencheLinhaArtigo(MotorDocumentos.Stocks, linha, Artigo, Quantidade, Armazem, Localizacao, PrecoUnitario, Desconto, Lote, false, "");
            linha.Define("EntradaSaida", string.IsNullOrEmpty(EntradaSaida) ? "E" : EntradaSaida);
            documento.Linhas.Itens.Add(linha);
            return ClsDocStk;
        }

        /// <summary>
        /// The transport guide of a stock document: a new sales document of the company's transport-guide type (or
        /// TipoDoc), for the stock document's entity and date, with its article lines at their prices.
        /// </summary>
        public dynamic GeraDocumentoBensCirculacao(ref GcpBEDocumentoStock DocStocks, string TipoDoc = "", int TipoPreco = -1)
        {
            GcpBEDocumentoStockClass stock = (GcpBEDocumentoStockClass)DocStocks;
            string tipoDoc = string.IsNullOrEmpty(TipoDoc)
                ? Convert.ToString(documentos.Ligacao.Valor("SELECT TipoDocBensCirculacao FROM Parametros") ?? "")
                : TipoDoc;

            GcpBEDocumentoVendaClass guia = new GcpBEDocumentoVendaClass();
            guia.Define("Tipodoc", tipoDoc);
            guia.Define("Serie", documentos.SerieDefeito(MotorDocumentos.Vendas, tipoDoc, stock.get_DataDoc()));
            guia.Define("TipoEntidade", string.IsNullOrEmpty(stock.get_TipoEntidade()) ? "C" : stock.get_TipoEntidade());
            guia.Define("Entidade", stock.get_Entidade());
            guia.Define("DataDoc", stock.get_DataDoc());
            documentos.PreencheDados(MotorDocumentos.Vendas, guia);
            guia.Define("Observacoes", stock.get_Observacoes());
            guia.Define("IdCabecOrigem", stock.get_ID());

            foreach (GcpBELinhaDocumentoStock linhaStock in stock.Linhas.Itens)
            {
                GcpBELinhaDocumentoVenda linha = new GcpBELinhaDocumentoVenda();
                documentos.PreencheLinhaArtigo(MotorDocumentos.Vendas, linha, linhaStock.get_Artigo(), linhaStock.get_Quantidade(), linhaStock.get_Armazem(),
                    linhaStock.Texto("Localizacao"), TipoPreco == -1 ? linhaStock.Numero("PrecUnit") : -1, linhaStock.Numero("Desconto1"),
                    linhaStock.Texto("Lote"), false, guia.get_Moeda());
                guia.Linhas.Itens.Add(linha);
            }
            return guia;
        }

        public void ActualizaDocumentoBensCirculacao(ref object Documento, ref string Avisos)
        {
            GcpBEDocumentoVendaClass guia = (GcpBEDocumentoVendaClass)Documento;
            documentos.Grava(MotorDocumentos.Vendas, guia, guia.Linhas.Itens.Cast<StdBEEntidade>().ToList(), guia.CargaDescarga);
            Avisos = "";
        }
    }

    /// <summary>The internal documents. Arguments are taken by ref, as the ERP's are; callers may leave the ref out.</summary>
    [ComImport, Guid("E7393453-1237-4CB6-9FA6-5AEB51B7CA7E")]
    public interface GcpBSInternos
    {
        /// <summary>Adds an article line; no warehouse means the suggested one.</summary>
        GcpBEDocumentoInterno AdicionaLinha(ref GcpBEDocumentoInterno clsDocInterno, ref string Artigo,
            [Optional, DefaultParameterValue(1.0)] ref double Quantidade,
            [Optional, DefaultParameterValue("")] ref string Armazem,
            [Optional, DefaultParameterValue("")] ref string Localizacao,
            [Optional, DefaultParameterValue(0.0)] ref double PrecoUnitario,
            [Optional, DefaultParameterValue(0.0)] ref double Desconto,
            [Optional, DefaultParameterValue("")] ref string Lote);

        /// <summary>Saves a new internal document with the next number of its series.</summary>
        void Actualiza(ref GcpBEDocumentoInterno clsDocInterno, [Optional, DefaultParameterValue("")] ref string strAvisos);

        /// <summary>Communicates a saved document of a module (V, C, S, N) to the tax authority.</summary>
        void ATComunicaDocumento(string Filial, string TipoDoc, string Serie, int NumDoc, string Modulo, [Optional, DefaultParameterValue("")] ref string Avisos);
    }

    public class GcpBSInternosClass : GcpBSInternos
    {
        private readonly MotorDocumentos documentos;

        internal GcpBSInternosClass(MotorDocumentos documentos) { this.documentos = documentos; }

        public GcpBEDocumentoInterno AdicionaLinha(ref GcpBEDocumentoInterno clsDocInterno, ref string Artigo, ref double Quantidade, ref string Armazem,
            ref string Localizacao, ref double PrecoUnitario, ref double Desconto, ref string Lote)
        {
            GcpBEDocumentoInternoClass documento = (GcpBEDocumentoInternoClass)clsDocInterno;
            GcpBELinhaDocumentoInterno linha = new GcpBELinhaDocumentoInterno();
            documentos.PreencheLinhaArtigo(MotorDocumentos.Internos, linha, Artigo, Quantidade, Armazem, Localizacao, PrecoUnitario, Desconto, Lote, false, "");
            documento.Linhas.Itens.Add(linha);
            return clsDocInterno;
        }

        public void Actualiza(ref GcpBEDocumentoInterno clsDocInterno, ref string strAvisos)
        {
            GcpBEDocumentoInternoClass documento = (GcpBEDocumentoInternoClass)clsDocInterno;
            documentos.Grava(MotorDocumentos.Internos, documento, documento.Linhas.Itens.Cast<StdBEEntidade>().ToList(), null);
            strAvisos = "";
        }

        public void ATComunicaDocumento(string Filial, string TipoDoc, string Serie, int NumDoc, string Modulo, ref string Avisos)
        {
            documentos.ComunicaAT(MotorDocumentos.Modulo(Modulo), Filial, TipoDoc, Serie, NumDoc);
            Avisos = "";
        }
    }
}
