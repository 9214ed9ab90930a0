// Stands in for the ERP's document engine: series, filling from the entity, lines from the article, numbering and saving, totals, AT and printing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Interop.GcpBE900;
using Interop.StdBE900;
using MySqlConnector;

namespace Interop.ErpBS900
{
    /// <summary>Where the documents of one module live: types, series, header and line tables.</summary>
    internal sealed class ModuloDocumentos
    {
        public readonly string TabelaTipos, TabelaSeries, TabelaCabec, TabelaLinhas, ColunaCabec, TipoEntidadeDefeito;

        public ModuloDocumentos(string tabelaTipos, string tabelaSeries, string tabelaCabec, string tabelaLinhas, string colunaCabec, string tipoEntidadeDefeito)
        {
            TabelaTipos = tabelaTipos;
            TabelaSeries = tabelaSeries;
            TabelaCabec = tabelaCabec;
            TabelaLinhas = tabelaLinhas;
            ColunaCabec = colunaCabec;
            TipoEntidadeDefeito = tipoEntidadeDefeito;
        }

        /// <summary>The column of the header table that holds the document date.</summary>
        public string ColunaData { get { return TabelaCabec == "CabecDoc" ? "Data" : "DataDoc"; } }
    }

    internal sealed class MotorDocumentos
    {
        internal static readonly ModuloDocumentos Vendas = new ModuloDocumentos("DocumentosVenda", "SeriesVendas", "CabecDoc", "LinhasDoc", "IdCabecDoc", "C");
        internal static readonly ModuloDocumentos Compras = new ModuloDocumentos("DocumentosCompra", "SeriesCompras", "CabecCompras", "LinhasCompras", "IdCabecCompras", "F");
        internal static readonly ModuloDocumentos Stocks = new ModuloDocumentos("DocumentosStk", "SeriesStocks", "CabecStk", "LinhasStk", "IdCabecStk", "C");
        internal static readonly ModuloDocumentos Internos = new ModuloDocumentos("DocumentosInternos", "SeriesInternos", "CabecInternos", "LinhasInternos", "IdCabecInternos", "C");

        internal readonly ErpBSClass Motor;
        internal readonly Ligacao Ligacao;

        internal MotorDocumentos(ErpBSClass motor)
        {
            Motor = motor;
            Ligacao = motor.Ligacao;
        }

        /// <summary>The module of a code: V sales, C purchases, S stock, N (or I) internal documents.</summary>
        internal static ModuloDocumentos Modulo(string codigo)
        {
            switch ((codigo ?? "").ToUpperInvariant())
            {
                case "V": return Vendas;
                case "C": return Compras;
                case "S": return Stocks;
                case "N":
                case "I": return Internos;
            }
            throw new COMException("O módulo '" + codigo + "' não existe.");
        }

        #region Series

        internal bool ExisteSerie(ModuloDocumentos modulo, string tipoDoc, string serie)
        {
            object n = Ligacao.Valor("SELECT COUNT(*) FROM " + modulo.TabelaSeries + " WHERE TipoDoc = @p0 AND Serie = @p1 AND SerieInactiva = 0", tipoDoc, serie);
            return Convert.ToInt64(n) > 0;
        }

        /// <summary>The default active series of a document type on a date (today when none is given), or "".</summary>
        internal string SerieDefeito(ModuloDocumentos modulo, string tipoDoc, object data)
        {
            DateTime dia = data is DateTime ? ((DateTime)data).Date : DateTime.Today;
            object serie = Ligacao.Valor("SELECT Serie FROM " + modulo.TabelaSeries
                + " WHERE TipoDoc = @p0 AND SerieInactiva = 0 AND @p1 BETWEEN DataInicial AND DataFinal ORDER BY SeriePorDefeito DESC, Serie LIMIT 1", tipoDoc, dia);
            return serie == null ? "" : (string)serie;
        }

        #endregion

        #region Filling and lines

        /// <summary>Fills the header from its entity (customer "C" or supplier "F"), and the date, branch and currency.</summary>
        internal void PreencheDados(ModuloDocumentos modulo, StdBEEntidade cabec)
        {
            if (cabec.Texto("TipoEntidade").Length == 0)
                cabec.Define("TipoEntidade", modulo.TipoEntidadeDefeito);

            string entidade = cabec.Texto("Entidade");
            if (entidade.Length > 0)
            {
                Dictionary<string, object> linha = LinhaEntidade(cabec.Texto("TipoEntidade"), entidade);
                if (cabec.Texto("TipoEntidade").ToUpperInvariant() == "C")
                {
                    Copia(linha, cabec, "Nome", "Nome", "Morada", "Fac_Mor", "Morada2", "Fac_Mor2", "Localidade", "Fac_Local",
                        "CodigoPostal", "Fac_Cp", "LocalidadeCodigoPostal", "Fac_Cploc", "Pais", "Pais", "NumContribuinte", "NumContrib",
                        "CondPag", "CondPag", "ModoPag", "ModoPag", "Moeda", "Moeda");
                    if (modulo == Vendas)
                    {
                        Copia(linha, cabec, "NomeFac", "Nome", "MoradaFac", "Fac_Mor", "LocalidadeFac", "Fac_Local", "CodigoPostalFac", "Fac_Cp",
                            "LocalidadeCodigoPostalFac", "Fac_Cploc", "PaisFac", "Pais", "NumContribuinteFac", "NumContrib");
                    }
                }
                else
                {
                    Copia(linha, cabec, "Nome", "Nome", "Morada", "Morada", "Morada2", "Morada2", "Localidade", "Local",
                        "CodigoPostal", "Cp", "LocalidadeCodigoPostal", "CpLoc", "Pais", "Pais", "NumContribuinte", "NumContrib",
                        "CondPag", "CondPag", "ModoPag", "ModoPag", "Moeda", "Moeda");
                }
            }

            if (cabec.Data("DataDoc") == DateTime.MinValue)
                cabec.Define("DataDoc", DateTime.Today);
            if (modulo == Compras)
                cabec.Define("DataIntroducao", cabec.Data("DataDoc"));
            if (cabec.Texto("Filial").Length == 0)
                cabec.Define("Filial", "000");
            if (cabec.Texto("Moeda").Length == 0)
                cabec.Define("Moeda", Motor.Contexto.MoedaBase);
        }

        private Dictionary<string, object> LinhaEntidade(string tipoEntidade, string entidade)
        {
            switch (tipoEntidade.ToUpperInvariant())
            {
                case "C":
                    return GcpBSComercial.Obrigatoria(Ligacao.Linha("SELECT * FROM Clientes WHERE Cliente = @p0", entidade), "O cliente '" + entidade + "' não existe.");
                case "F":
                    return GcpBSComercial.Obrigatoria(Ligacao.Linha("SELECT * FROM Fornecedores WHERE Fornecedor = @p0", entidade), "O fornecedor '" + entidade + "' não existe.");
            }
            throw new COMException("O tipo de entidade '" + tipoEntidade + "' não existe.");
        }

        private static void Copia(Dictionary<string, object> linha, StdBEEntidade cabec, params string[] pares)
        {
            for (int i = 0; i < pares.Length; i += 2)
            {
                object valor;
                linha.TryGetValue(pares[i + 1], out valor);
                cabec.Define(pares[i], valor == null ? "" : Convert.ToString(valor, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Fills an article line: the article's description, unit and VAT; a price of -1 is the article's price (PVP1
        /// for sales, last cost for purchases), a discount of -1 none; no warehouse is the suggested one.
        /// </summary>
        internal void PreencheLinhaArtigo(ModuloDocumentos modulo, StdBEEntidade linha, string artigo, double quantidade, string armazem,
            string localizacao, double preco, double desconto, string lote, bool precoIvaIncluido, string moeda)
        {
            Dictionary<string, object> dados = GcpBSComercial.Obrigatoria(
                Ligacao.Linha("SELECT A.*, I.Taxa FROM Artigo A LEFT JOIN Iva I ON I.Iva = A.Iva WHERE A.Artigo = @p0", artigo),
                "O artigo '" + artigo + "' não existe.");

            string unidade = Convert.ToString(dados["UnidadeBase"] ?? "");
            if (preco < 0)
            {
                if (modulo == Compras)
                    preco = Convert.ToDouble(dados["PCUltimo"] ?? 0.0);
                else
                    preco = Convert.ToDouble(Ligacao.Valor("SELECT PVP1 FROM ArtigoMoeda WHERE Artigo = @p0 AND Moeda = @p1 AND Unidade = @p2",
                        artigo, string.IsNullOrEmpty(moeda) ? Motor.Contexto.MoedaBase : moeda, unidade) ?? 0.0);
            }
            if (string.IsNullOrEmpty(armazem))
                armazem = Convert.ToString(dados["ArmazemSugestao"] ?? "");
            if (string.IsNullOrEmpty(armazem))
                armazem = Motor.Comercial.Params.get_ArmazemSugestao();

            linha.Define("TipoLinha", "Artigo");
            linha.Define("Artigo", dados["Artigo"]);
            linha.Define("Descricao", dados["Descricao"]);
            linha.Define("Quantidade", quantidade);
            linha.Define("Unidade", unidade);
            linha.Define("PrecUnit", preco);
            linha.Define("PrecoIvaIncluido", precoIvaIncluido);
            linha.Define("Desconto1", desconto < 0 ? 0 : desconto);
            linha.Define("CodIva", dados["Iva"]);
            linha.Define("TaxaIva", Convert.ToDouble(dados["Taxa"] ?? 0.0));
            linha.Define("Armazem", armazem);
            linha.Define("Localizacao", string.IsNullOrEmpty(localizacao) ? armazem : localizacao);
            linha.Define("Lote", lote ?? "");
        }

        internal static void PreencheLinhaComentario(StdBEEntidade linha, string descricao)
        {
            linha.Define("TipoLinha", "Comentario");
            linha.Define("Descricao", descricao ?? "");
            linha.Define("Quantidade", 0.0);
        }

        /// <summary>A shipping line: quantity 1 at the price given, with the company's shipping VAT.</summary>
        internal void PreencheLinhaPortes(StdBEEntidade linha, double preco, string descricao)
        {
            string iva = Convert.ToString(Ligacao.Valor("SELECT IvaPortes FROM Parametros") ?? "");
            linha.Define("TipoLinha", "Portes");
            linha.Define("Descricao", string.IsNullOrEmpty(descricao) ? "Portes" : descricao);
            linha.Define("Quantidade", 1.0);
            linha.Define("PrecUnit", preco);
            linha.Define("Desconto1", 0.0);
            linha.Define("CodIva", iva);
            linha.Define("TaxaIva", Convert.ToDouble(Ligacao.Valor("SELECT Taxa FROM Iva WHERE Iva = @p0", iva) ?? 0.0));
        }

        /// <summary>Line and document totals: goods (net of VAT), discount, VAT and total.</summary>
        internal static void CalculaTotais(StdBEEntidade cabec, IEnumerable<StdBEEntidade> linhas)
        {
            double mercadoria = 0, descontos = 0, iva = 0;
            foreach (StdBEEntidade linha in linhas)
            {
                double taxa = linha.Numero("TaxaIva");
                double bruto = linha.Numero("Quantidade") * linha.Numero("PrecUnit");
                if (linha.Logico("PrecoIvaIncluido"))
                    bruto = bruto / (1 + taxa / 100);
                double desconto = bruto * linha.Numero("Desconto1") / 100;
                double liquido = bruto - desconto;
                double ivaLinha = liquido * taxa / 100;
                linha.Define("TotalIliquido", Math.Round(bruto, 2));
                linha.Define("TotalDesc", Math.Round(desconto, 2));
                linha.Define("TotalIva", Math.Round(ivaLinha, 2));
                linha.Define("PrecoLiquido", Math.Round(liquido, 2));
                mercadoria += bruto;
                descontos += desconto;
                iva += ivaLinha;
            }
            cabec.Define("TotalMerc", Math.Round(mercadoria, 2));
            cabec.Define("TotalDesc", Math.Round(descontos, 2));
            cabec.Define("TotalIva", Math.Round(iva, 2));
            cabec.Define("TotalDocumento", Math.Round(mercadoria - descontos, 2) + Math.Round(iva, 2));
        }

        #endregion

        #region Saving

        /// <summary>
        /// Saves a new document: checks its type, series and entity, takes the next number of its series, writes its
        /// header (with the loading/delivery data) and lines, and grows the satisfied quantity of the lines it was
        /// transformed from. The document gets its Id and number.
        /// </summary>
        internal void Grava(ModuloDocumentos modulo, StdBEEntidade cabec, IList<StdBEEntidade> linhas, GcpBECargaDescarga cargaDescarga)
        {
            if (cabec.Texto("Id").Length > 0)
                throw new COMException("O documento " + cabec.Texto("Tipodoc") + " " + cabec.Texto("Serie") + "/" + cabec.Inteiro("NumDoc") + " já está gravado.");

            string tipoDoc = cabec.Texto("Tipodoc");
            if (Ligacao.Linha("SELECT Documento FROM " + modulo.TabelaTipos + " WHERE Documento = @p0", tipoDoc) == null)
                throw new COMException("O tipo de documento '" + tipoDoc + "' não existe.");
            if (cabec.Texto("Serie").Length == 0)
                cabec.Define("Serie", SerieDefeito(modulo, tipoDoc, cabec.Data("DataDoc")));
            string serie = cabec.Texto("Serie");
            if (!ExisteSerie(modulo, tipoDoc, serie))
                throw new COMException("A série '" + serie + "' do documento '" + tipoDoc + "' não existe ou está inactiva.");

            if (cabec.Texto("TipoEntidade").Length == 0)
                cabec.Define("TipoEntidade", modulo.TipoEntidadeDefeito);
            if (cabec.Texto("Entidade").Length > 0)
                LinhaEntidade(cabec.Texto("TipoEntidade"), cabec.Texto("Entidade"));
            else if (modulo == Vendas || modulo == Compras)
                throw new COMException("O documento não tem entidade.");

            if (cabec.Data("DataDoc") == DateTime.MinValue)
                cabec.Define("DataDoc", DateTime.Today);
            if (cabec.Texto("Filial").Length == 0)
                cabec.Define("Filial", "000");
            if (modulo == Vendas || modulo == Compras)
                CalculaTotais(cabec, linhas);

            HashSet<string> colunasCabec = Ligacao.Colunas(modulo.TabelaCabec);
            HashSet<string> colunasLinhas = Ligacao.Colunas(modulo.TabelaLinhas);
            string id = Guid.NewGuid().ToString().ToUpperInvariant();
            int numDoc;

            using (MySqlConnection ligacao = Ligacao.Abre())
            using (MySqlTransaction transacao = ligacao.BeginTransaction())
            {
                Ligacao.Executa(ligacao, transacao, "UPDATE " + modulo.TabelaSeries + " SET Numerador = Numerador + 1 WHERE TipoDoc = @p0 AND Serie = @p1", tipoDoc, serie);
                numDoc = Convert.ToInt32(Ligacao.Linhas(ligacao, transacao, "SELECT Numerador FROM " + modulo.TabelaSeries + " WHERE TipoDoc = @p0 AND Serie = @p1", tipoDoc, serie)[0]["Numerador"]);

                Dictionary<string, object> dadosCabec = Datas(cabec.Dados);
                if (cargaDescarga != null)
                {
                    foreach (KeyValuePair<string, object> campo in cargaDescarga.Dados)
                        dadosCabec[campo.Key] = campo.Value;
                }
                dadosCabec["Id"] = id;
                dadosCabec["NumDoc"] = numDoc;
                dadosCabec[modulo.ColunaData] = cabec.Data("DataDoc");
                dadosCabec["Documento"] = tipoDoc + " " + serie + "/" + numDoc;
                Ligacao.Insere(ligacao, transacao, colunasCabec, modulo.TabelaCabec, dadosCabec);

                for (int i = 0; i < linhas.Count; i++)
                {
                    StdBEEntidade linha = linhas[i];
                    Dictionary<string, object> dadosLinha = Datas(linha.Dados);
                    string idLinha = Guid.NewGuid().ToString().ToUpperInvariant();
                    dadosLinha["Id"] = idLinha;
                    dadosLinha[modulo.ColunaCabec] = id;
                    dadosLinha["NumLinha"] = i + 1;
                    if (linha.Texto("TipoLinha").Length == 0)
                        dadosLinha["TipoLinha"] = "Artigo";
                    Ligacao.Insere(ligacao, transacao, colunasLinhas, modulo.TabelaLinhas, dadosLinha);
                    linha.Define("Id", idLinha);

                    if (linha.Texto("IdLinhaOrigem").Length > 0 && colunasLinhas.Contains("QuantSatisfeita"))
                    {
                        Ligacao.Executa(ligacao, transacao, "UPDATE " + modulo.TabelaLinhas + " SET QuantSatisfeita = QuantSatisfeita + @p0 WHERE Id = @p1",
                            linha.Numero("Quantidade"), linha.Texto("IdLinhaOrigem"));
                    }
                }
                transacao.Commit();
            }

            cabec.Define("Id", id);
            cabec.Define("NumDoc", numDoc);
        }

        /// <summary>A copy of the fields, with dates that a DATETIME cannot hold left empty.</summary>
        private static Dictionary<string, object> Datas(Dictionary<string, object> dados)
        {
            Dictionary<string, object> copia = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> campo in dados)
                copia[campo.Key] = campo.Value is DateTime && ((DateTime)campo.Value).Year < 1000 ? null : campo.Value;
            return copia;
        }

        /// <summary>A saved document's header row and its lines (in order), or null.</summary>
        internal Tuple<Dictionary<string, object>, List<Dictionary<string, object>>> Carrega(ModuloDocumentos modulo, string condicao, params object[] valores)
        {
            Dictionary<string, object> cabec = Ligacao.Linha("SELECT * FROM " + modulo.TabelaCabec + " WHERE " + condicao, valores);
            if (cabec == null)
                return null;
            List<Dictionary<string, object>> linhas = Ligacao.Linhas("SELECT * FROM " + modulo.TabelaLinhas + " WHERE " + modulo.ColunaCabec + " = @p0 ORDER BY NumLinha", cabec["Id"]);
            return Tuple.Create(cabec, linhas);
        }

        internal Tuple<Dictionary<string, object>, List<Dictionary<string, object>>> Carrega(ModuloDocumentos modulo, string tipoDoc, string serie, int numDoc, string filial)
        {
            return Carrega(modulo, "TipoDoc = @p0 AND Serie = @p1 AND NumDoc = @p2 AND Filial = @p3",
                tipoDoc, serie, numDoc, string.IsNullOrEmpty(filial) ? "000" : filial);
        }

        #endregion

        #region Tax authority and printing

        /// <summary>Records the communication of a saved document to the tax authority (its AT code and date).</summary>
        internal void ComunicaAT(ModuloDocumentos modulo, string filial, string tipoDoc, string serie, int numDoc)
        {
            // The AT code is a random 12-character value made up here, and no service is
            // contacted; the real engine sends the document to the tax authority and stores the
            // code that comes back.
            string codigo = Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
            int n = Ligacao.Executa("UPDATE " + modulo.TabelaCabec + " SET CodigoAT = @p0, DataComunicacaoAT = NOW() "
                + "WHERE TipoDoc = @p1 AND Serie = @p2 AND NumDoc = @p3 AND Filial = @p4",
                codigo, tipoDoc, serie, numDoc, string.IsNullOrEmpty(filial) ? "000" : filial);
            if (n == 0)
                throw new COMException("O documento " + tipoDoc + " " + serie + "/" + numDoc + " não existe.");
        }

        /// <summary>Prints a saved document to a one-page PDF; false when the document does not exist.</summary>
        internal bool Imprime(ModuloDocumentos modulo, string tipoDoc, string serie, int numDoc, string filial, string destinoPdf)
        {
            Tuple<Dictionary<string, object>, List<Dictionary<string, object>>> documento = Carrega(modulo, tipoDoc, serie, numDoc, filial);
            if (documento == null)
                return false;
            if (string.IsNullOrEmpty(destinoPdf))
                return true;

            Dictionary<string, object> cabec = documento.Item1;
            Func<string, string> campo = nome =>
            {
                object valor;
                return cabec.TryGetValue(nome, out valor) && valor != null ? Convert.ToString(valor, CultureInfo.InvariantCulture) : "";
            };
            string descricao = Convert.ToString(Ligacao.Valor("SELECT Descricao FROM " + modulo.TabelaTipos + " WHERE Documento = @p0", tipoDoc) ?? "");
            object data = cabec[modulo.ColunaData];

            // The PDF here is a fixed plain-text listing of the header and lines, not a print
            // through the ERP's report layouts.
            List<string> texto = new List<string>();
            texto.Add("Empresa " + Motor.Contexto.CodEmp);
            texto.Add(descricao + "  " + tipoDoc + " " + serie + "/" + numDoc + (campo("Anulado") == "True" ? "  (ANULADO)" : ""));
            texto.Add("Data: " + (data is DateTime ? ((DateTime)data).ToString("yyyy-MM-dd") : ""));
            texto.Add("Entidade: " + campo("Entidade") + " - " + campo("Nome"));
            texto.Add(campo("Morada") + " " + campo("CodigoPostal") + " " + campo("LocalidadeCodigoPostal"));
            if (campo("NumContribuinte").Length > 0)
                texto.Add("NIF: " + campo("NumContribuinte"));
            if (campo("MoradaEntrega").Length > 0)
                texto.Add("Entrega: " + campo("MoradaEntrega") + " " + campo("CodPostalEntrega") + " " + campo("CodPostalLocalidadeEntrega"));
            if (campo("CodigoAT").Length > 0)
                texto.Add("Código AT: " + campo("CodigoAT"));
            texto.Add("");
            texto.Add(string.Format(CultureInfo.InvariantCulture, "{0,-10} {1,-38} {2,9} {3,10} {4,10}", "Artigo", "Descrição", "Qtd.", "Preço", "Total"));
            foreach (Dictionary<string, object> linha in documento.Item2)
            {
                string descricaoLinha = Convert.ToString(linha["Descricao"] ?? "");
                if (descricaoLinha.Length > 38)
                    descricaoLinha = descricaoLinha.Substring(0, 38);
                if (Convert.ToString(linha["TipoLinha"]) == "Comentario")
                {
                    texto.Add(string.Format("{0,-10} {1}", "", descricaoLinha));
                    continue;
                }
                double quantidade = Convert.ToDouble(linha["Quantidade"]);
                double preco = Convert.ToDouble(linha["PrecUnit"]);
                texto.Add(string.Format(CultureInfo.InvariantCulture, "{0,-10} {1,-38} {2,9:0.###} {3,10:0.00} {4,10:0.00}",
                    Convert.ToString(linha["Artigo"] ?? ""), descricaoLinha, quantidade, preco, quantidade * preco));
            }
            texto.Add("");
            if (cabec.ContainsKey("TotalDocumento"))
            {
                texto.Add(string.Format(CultureInfo.InvariantCulture, "Total mercadoria: {0:0.00}   IVA: {1:0.00}   Total: {2:0.00} {3}",
                    cabec["TotalMerc"], cabec["TotalIva"], cabec["TotalDocumento"], campo("Moeda")));
            }
            if (campo("Observacoes").Length > 0)
                texto.Add("Observações: " + campo("Observacoes"));

            Pdf.Escreve(destinoPdf, texto);
            return true;
        }

        #endregion
    }
}
