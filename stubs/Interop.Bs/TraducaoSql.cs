// Stands in for the ERP's SQL Server: translates the T-SQL that the plug-in sends into MariaDB SQL (sql_mode=MSSQL).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Interop.ErpBS900
{
    /// <summary>
    /// A small translation of what the plug-in's statements use: WITH (NOLOCK), TOP n, isnull(), getdate(), dbo.
    /// prefixes, + between strings, CONVERT(nvarchar(10), d, 121), CONVERT(NVARCHAR(MAX), CONVERT(BINARY(8), v), 1),
    /// NVARCHAR(MAX), BIT, uniqueidentifier/NEWID(), ON [PRIMARY], UPDATE ... FROM ... JOIN, statements with no
    /// separator between them, and IF (...) BEGIN ... END batches (run as BEGIN NOT ATOMIC IF ... THEN ...; END IF; END).
    /// </summary>
    internal static class TraducaoSql
    {
        private enum Tipo { Espaco, Texto, Numero, Nome, Operador, Virgula, PontoVirgula, Grupo }

        private sealed class No
        {
            public Tipo Tipo;
            public string Valor;
            public List<No> Filhos;

            public No(Tipo tipo, string valor) { Tipo = tipo; Valor = valor; }

            public static No Grupo(List<No> filhos) { return new No(Tipo.Grupo, null) { Filhos = filhos }; }

            public bool Eh(string palavra)
            {
                return Tipo == Tipo.Nome && string.Equals(Valor, palavra, StringComparison.OrdinalIgnoreCase);
            }

            public bool EhOperador(string op) { return Tipo == Tipo.Operador && Valor == op; }
        }

        private static readonly HashSet<string> PalavrasReservadas = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "AS", "ON", "IN", "IS", "LIKE", "BY", "ORDER", "GROUP",
            "HAVING", "CASE", "WHEN", "THEN", "ELSE", "END", "SET", "VALUES", "INTO", "JOIN", "LEFT", "RIGHT", "INNER",
            "OUTER", "DISTINCT", "BEGIN", "IF", "EXISTS", "UPDATE", "INSERT", "DELETE", "UNION", "ALL", "TOP", "DESC",
            "ASC", "BETWEEN", "NULL"
        };

        private static readonly HashSet<string> InicioInstrucao = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "ALTER", "CREATE", "DROP", "TRUNCATE", "IF"
        };

        public static string Traduz(string sql)
        {
            List<No> nos = Arvore(Tokens(sql));
            TraduzNivel(nos);
            return Instrucoes(nos);
        }

        #region Tokens

        private static List<No> Tokens(string sql)
        {
            List<No> tokens = new List<No>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int inicio = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new No(Tipo.Espaco, " "));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''))
                {
                    if (c != '\'') { i++; inicio = i; }
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == '\'')
                        {
                            if (i + 1 < sql.Length && sql[i + 1] == '\'') { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                    tokens.Add(new No(Tipo.Texto, sql.Substring(inicio, i - inicio)));
                }
                else if (char.IsDigit(c))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    tokens.Add(new No(Tipo.Numero, sql.Substring(inicio, i - inicio)));
                }
                else if (c == '[' || EhLetraNome(c))
                {
                    // A name with its parts: dbo.Tabela, [dbo].[Tabela], T.Coluna, T.*
                    while (true)
                    {
                        if (i < sql.Length && sql[i] == '[')
                        {
                            int fim = sql.IndexOf(']', i);
                            i = fim < 0 ? sql.Length : fim + 1;
                        }
                        else if (i < sql.Length && sql[i] == '*')
                        {
                            i++;
                        }
                        else
                        {
                            while (i < sql.Length && (EhLetraNome(sql[i]) || char.IsDigit(sql[i]))) i++;
                        }
                        if (i + 1 < sql.Length && sql[i] == '.' && (sql[i + 1] == '[' || sql[i + 1] == '*' || EhLetraNome(sql[i + 1])))
                            i++;
                        else
                            break;
                    }
                    tokens.Add(new No(Tipo.Nome, SemDbo(sql.Substring(inicio, i - inicio))));
                }
                else if (c == '(' || c == ')')
                {
                    i++;
                    tokens.Add(new No(Tipo.Operador, c.ToString()));
                }
                else if (c == ',')
                {
                    i++;
                    tokens.Add(new No(Tipo.Virgula, ","));
                }
                else if (c == ';')
                {
                    i++;
                    tokens.Add(new No(Tipo.PontoVirgula, ";"));
                }
                else
                {
                    string dois = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
                    if (dois == "<>" || dois == "<=" || dois == ">=" || dois == "!=")
                        i += 2;
                    else
                        i++;
                    tokens.Add(new No(Tipo.Operador, sql.Substring(inicio, i - inicio)));
                }
            }
            return tokens;
        }

        private static bool EhLetraNome(char c)
        {
            return char.IsLetter(c) || c == '_' || c == '@' || c == '#' || c == '$';
        }

        private static string SemDbo(string nome)
        {
            if (nome.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase))
                return nome.Substring(4);
            if (nome.StartsWith("[dbo].", StringComparison.OrdinalIgnoreCase))
                return nome.Substring(6);
            return nome;
        }

        /// <summary>Parentheses become groups, so each level is a list of nodes.</summary>
        private static List<No> Arvore(List<No> tokens)
        {
            int i = 0;
            return Nivel(tokens, ref i, false);
        }

        private static List<No> Nivel(List<No> tokens, ref int i, bool dentro)
        {
            List<No> nos = new List<No>();
            while (i < tokens.Count)
            {
                No t = tokens[i++];
                if (t.EhOperador("("))
                    nos.Add(No.Grupo(Nivel(tokens, ref i, true)));
                else if (t.EhOperador(")"))
                {
                    if (dentro)
                        return nos;
                    // Unbalanced parentheses throw ArgumentException here, before anything reaches
                    // the database, whereas SQL Server answers such a batch with a syntax error.
                    throw new ArgumentException("Parêntesis a mais na instrução SQL.");
                }
                else
                    nos.Add(t);
            }
            if (dentro)
                throw new ArgumentException("Parêntesis por fechar na instrução SQL.");
            return nos;
        }

        private static string Texto(IEnumerable<No> nos)
        {
            StringBuilder sb = new StringBuilder();
            foreach (No no in nos)
            {
                if (no.Tipo == Tipo.Grupo)
                    sb.Append('(').Append(Texto(no.Filhos)).Append(')');
                else
                    sb.Append(no.Valor);
            }
            return sb.ToString();
        }

        /// <summary>Index of the next node that is not a space, or nos.Count.</summary>
        private static int Proximo(List<No> nos, int i)
        {
            while (i < nos.Count && nos[i].Tipo == Tipo.Espaco) i++;
            return i;
        }

        private static int Anterior(List<No> nos, int i)
        {
            while (i >= 0 && nos[i].Tipo == Tipo.Espaco) i--;
            return i;
        }

        private static List<List<No>> Argumentos(List<No> filhos)
        {
            List<List<No>> argumentos = new List<List<No>> { new List<No>() };
            foreach (No no in filhos)
            {
                if (no.Tipo == Tipo.Virgula)
                    argumentos.Add(new List<No>());
                else
                    argumentos[argumentos.Count - 1].Add(no);
            }
            return argumentos;
        }

        private static string Compacto(List<No> nos)
        {
            return Texto(nos).Replace(" ", "").ToUpperInvariant();
        }

        #endregion

        #region Expressions

        /// <summary>Translates one level (and, first, the groups inside it).</summary>
        private static void TraduzNivel(List<No> nos)
        {
            // Words and types
            for (int i = 0; i < nos.Count; i++)
            {
                No no = nos[i];
                if (no.Tipo != Tipo.Nome)
                    continue;

                int j = Proximo(nos, i + 1);
                bool seguidoDeGrupo = j < nos.Count && nos[j].Tipo == Tipo.Grupo;

                // WITH (NOLOCK) is dropped, so reads run at MariaDB's usual isolation rather than
                // SQL Server's uncommitted reads without shared locks. isnull becomes IFNULL,
                // whose result is not forced to the first argument's type and length as SQL
                // Server's ISNULL does. BIT becomes TINYINT(1), which holds -128 to 127, whereas
                // bit holds only 0, 1 and NULL.
                if (no.Eh("WITH") && seguidoDeGrupo && Compacto(nos[j].Filhos) == "NOLOCK")
                {
                    nos.RemoveRange(i, j - i + 1);
                    nos.Insert(i, new No(Tipo.Espaco, " "));
                }
                else if (no.Eh("ON") && j < nos.Count && nos[j].Eh("[PRIMARY]"))
                {
                    nos.RemoveRange(i, j - i + 1);
                    nos.Insert(i, new No(Tipo.Espaco, " "));
                }
                else if (no.Eh("ISNULL") && seguidoDeGrupo)
                    no.Valor = "IFNULL";
                else if (no.Eh("GETDATE") && seguidoDeGrupo)
                {
                    // getdate() becomes NOW(), which has whole-second precision here, whereas
                    // getdate() in SQL Server keeps fractions of a second.
                    nos.RemoveRange(i, j - i + 1);
                    nos.Insert(i, new No(Tipo.Nome, "NOW()"));
                }
                else if (no.Eh("NEWID") && seguidoDeGrupo)
                {
                    // NEWID() becomes UUID(), a 36-character string that uniqueidentifier columns
                    // hold as CHAR(36). In SQL Server a uniqueidentifier is a 16-byte type that
                    // sorts by its own byte order, not as text.
                    nos.RemoveRange(i, j - i + 1);
                    nos.Insert(i, new No(Tipo.Nome, "(UUID())"));
                }
                else if (no.Eh("uniqueidentifier") || no.Eh("[uniqueidentifier]"))
                    no.Valor = "CHAR(36)";
                else if ((no.Eh("NVARCHAR") || no.Eh("VARCHAR")) && seguidoDeGrupo && Compacto(nos[j].Filhos) == "MAX")
                {
                    nos.RemoveRange(i, j - i + 1);
                    nos.Insert(i, new No(Tipo.Nome, "LONGTEXT"));
                }
                else if ((no.Eh("BIT") || no.Eh("[bit]")) && !seguidoDeGrupo)
                    no.Valor = "TINYINT(1)";
            }

            // CONVERT and CAST
            for (int i = 0; i < nos.Count; i++)
            {
                int j = Proximo(nos, i + 1);
                if (j >= nos.Count || nos[j].Tipo != Tipo.Grupo)
                    continue;
                if (nos[i].Eh("CONVERT"))
                {
                    string convertido = Convert(nos[j].Filhos);
                    if (convertido != null)
                    {
                        nos.RemoveRange(i, j - i + 1);
                        nos.Insert(i, new No(Tipo.Nome, convertido));
                    }
                }
                else if (nos[i].Eh("CAST"))
                {
                    foreach (No filho in nos[j].Filhos)
                    {
                        if (filho.Eh("NVARCHAR") || filho.Eh("VARCHAR") || filho.Eh("NCHAR"))
                            filho.Valor = "CHAR";
                    }
                }
            }

            foreach (No no in nos)
            {
                if (no.Tipo == Tipo.Grupo)
                {
                    TraduzNivel(no.Filhos);
                    TopParaLimit(no.Filhos);
                }
            }

            Concatenacoes(nos);
        }

        /// <summary>CONVERT(type, expression[, style]) in MariaDB terms; null when it is left as it is.</summary>
        private static string Convert(List<No> filhos)
        {
            List<List<No>> argumentos = Argumentos(filhos);
            if (argumentos.Count < 2)
                return null;

            string tipo = Compacto(argumentos[0]);
            List<No> expressao = argumentos[1];
            string estilo = argumentos.Count > 2 ? Compacto(argumentos[2]) : "";

            // CONVERT(NVARCHAR(MAX), CONVERT(BINARY(8), rowversion), 1): '0x' and 16 hexadecimal digits
            int k = Proximo(expressao, 0);
            if (tipo.Contains("CHAR") && estilo == "1" && k < expressao.Count && expressao[k].Eh("CONVERT"))
            {
                int g = Proximo(expressao, k + 1);
                if (g < expressao.Count && expressao[g].Tipo == Tipo.Grupo)
                {
                    List<List<No>> interiores = Argumentos(expressao[g].Filhos);
                    if (interiores.Count == 2 && Compacto(interiores[0]).StartsWith("BINARY"))
                    {
                        TraduzNivel(interiores[1]);
                        return "CONCAT('0x', LPAD(HEX(" + Texto(interiores[1]).Trim() + "), 16, '0'))";
                    }
                }
            }

            TraduzNivel(expressao);
            string valor = Texto(expressao).Trim();

            if (tipo.Contains("CHAR"))
            {
                if (estilo == "120" || estilo == "121" || estilo == "23" || estilo == "20" || estilo == "21" || estilo == "126")
                {
                    // Every listed style gives either yyyy-mm-dd or yyyy-mm-dd hh:mm:ss. In SQL
                    // Server, styles 21 and 121 add milliseconds and 126 puts a T between date and
                    // time. With a (10) length the date-only format is what SQL Server's cut to
                    // ten characters also leaves.
                    string formato = tipo.Contains("(10)") || estilo == "23" ? "%Y-%m-%d" : "%Y-%m-%d %H:%i:%s";
                    return "DATE_FORMAT(" + valor + ", '" + formato + "')";
                }
                // The target length is dropped. CONVERT(NVARCHAR(5), 'abcdefg') gives 'abcde' in
                // SQL Server, but here the whole 'abcdefg' comes back.
                return "CAST(" + valor + " AS CHAR)";
            }
            if (tipo == "INT" || tipo == "BIGINT" || tipo == "SMALLINT")
                return "CAST(" + valor + " AS SIGNED)";
            if (tipo.StartsWith("DATETIME"))
                return "CAST(" + valor + " AS DATETIME)";
            if (tipo == "DATE")
                return "CAST(" + valor + " AS DATE)";
            if (tipo == "FLOAT" || tipo == "REAL")
                return "CAST(" + valor + " AS DOUBLE)";
            if (tipo.StartsWith("DECIMAL") || tipo.StartsWith("NUMERIC") || tipo == "MONEY")
                return "CAST(" + valor + " AS DECIMAL(19,4))";
            return "CAST(" + valor + " AS " + Texto(argumentos[0]).Trim() + ")";
        }

        /// <summary>
        /// An operand: a literal, a number, a name, a name followed by its arguments, or a group. Returns the index
        /// after it, or -1.
        /// </summary>
        private static int Operando(List<No> nos, int i)
        {
            if (i >= nos.Count)
                return -1;
            No no = nos[i];
            if (no.Tipo == Tipo.Texto || no.Tipo == Tipo.Numero || no.Tipo == Tipo.Grupo)
                return i + 1;
            if (no.Tipo == Tipo.Nome && !PalavrasReservadas.Contains(no.Valor))
            {
                int j = Proximo(nos, i + 1);
                if (j < nos.Count && nos[j].Tipo == Tipo.Grupo)
                    return j + 1;
                return i + 1;
            }
            return -1;
        }

        private static bool TemTexto(List<No> operando)
        {
            foreach (No no in operando)
            {
                if (no.Tipo == Tipo.Texto)
                    return true;
                if (no.Tipo == Tipo.Nome && no.Valor.StartsWith("CONCAT(", StringComparison.OrdinalIgnoreCase))
                    return true;
                if (no.Tipo == Tipo.Grupo)
                {
                    // a function's argument that is a literal, as isnull(x, '')
                    foreach (List<No> argumento in Argumentos(no.Filhos))
                    {
                        int k = Proximo(argumento, 0);
                        if (k < argumento.Count && argumento[k].Tipo == Tipo.Texto && Proximo(argumento, k + 1) >= argumento.Count)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>a + 'b' + c, where one operand is a string, becomes CONCAT(a, 'b', c).</summary>
        private static void Concatenacoes(List<No> nos)
        {
            for (int i = 0; i < nos.Count; i++)
            {
                int fim = Operando(nos, i);
                if (fim < 0)
                    continue;

                List<List<No>> operandos = new List<List<No>> { nos.GetRange(i, fim - i) };
                int ultimo = fim;
                while (true)
                {
                    int mais = Proximo(nos, ultimo);
                    if (mais >= nos.Count || !nos[mais].EhOperador("+"))
                        break;
                    int inicio = Proximo(nos, mais + 1);
                    int seguinte = Operando(nos, inicio);
                    if (seguinte < 0)
                        break;
                    operandos.Add(nos.GetRange(inicio, seguinte - inicio));
                    ultimo = seguinte;
                }

                // Only a + chain with a string literal, an earlier CONCAT, or a call with a lone
                // literal argument becomes CONCAT. col1 + col2 over two string columns stays +,
                // which MariaDB adds as numbers, whereas SQL Server concatenates them.
                if (operandos.Count > 1 && operandos.Any(TemTexto))
                {
                    string concat = "CONCAT(" + string.Join(", ", operandos.Select(o => Texto(o).Trim())) + ")";
                    nos.RemoveRange(i, ultimo - i);
                    nos.Insert(i, new No(Tipo.Nome, concat));
                }
                else
                {
                    i = fim - 1;
                }
            }
        }

        /// <summary>SELECT [DISTINCT] TOP n ... becomes SELECT [DISTINCT] ... LIMIT n.</summary>
        private static void TopParaLimit(List<No> nos)
        {
            int s = Proximo(nos, 0);
            if (s >= nos.Count || !nos[s].Eh("SELECT"))
                return;
            int t = Proximo(nos, s + 1);
            if (t < nos.Count && nos[t].Eh("DISTINCT"))
                t = Proximo(nos, t + 1);
            if (t >= nos.Count || !nos[t].Eh("TOP"))
                return;
            int n = Proximo(nos, t + 1);
            if (n >= nos.Count)
                return;
            string limite = nos[n].Tipo == Tipo.Grupo ? Texto(nos[n].Filhos).Trim() : nos[n].Valor;
            // Only the token after TOP becomes the LIMIT, so TOP n PERCENT or WITH TIES lose their
            // SQL Server meaning, and TOP after UPDATE or DELETE is not moved.
            nos.RemoveRange(t, n - t + 1);
            while (nos.Count > 0 && nos[nos.Count - 1].Tipo == Tipo.Espaco)
                nos.RemoveAt(nos.Count - 1);
            nos.Add(new No(Tipo.Espaco, " "));
            nos.Add(new No(Tipo.Nome, "LIMIT " + limite));
        }

        #endregion

        #region Statements

        /// <summary>The statements of the batch, separated by ';', as one compound statement when there is an IF.</summary>
        private static string Instrucoes(List<No> nos)
        {
            int i = 0;
            bool temSe;
            List<string> instrucoes = Bloco(nos, ref i, false, out temSe);
            if (instrucoes.Count == 0)
                return "";
            if (temSe)
                return "BEGIN NOT ATOMIC " + string.Join(" ", instrucoes.Select(x => x + ";")) + " END";
            return string.Join("; ", instrucoes);
        }

        private static List<string> Bloco(List<No> nos, ref int i, bool dentroDeBloco, out bool temSe)
        {
            List<string> instrucoes = new List<string>();
            temSe = false;
            while (true)
            {
                i = Proximo(nos, i);
                if (i >= nos.Count)
                    break;
                No no = nos[i];
                if (no.Tipo == Tipo.PontoVirgula)
                {
                    i++;
                    continue;
                }
                if (dentroDeBloco && no.Eh("END"))
                    break;
                if (no.Eh("IF"))
                {
                    temSe = true;
                    instrucoes.Add(Se(nos, ref i));
                    continue;
                }
                string instrucao = Instrucao(nos, ref i, dentroDeBloco);
                if (instrucao.Length > 0)
                    instrucoes.Add(instrucao);
            }
            return instrucoes;
        }

        /// <summary>IF condition BEGIN ... END [ELSE BEGIN ... END] (or a single statement for either branch).</summary>
        private static string Se(List<No> nos, ref int i)
        {
            i++;
            int inicio = i;
            while (i < nos.Count && !nos[i].Eh("BEGIN") && !(nos[i].Tipo == Tipo.Nome && InicioInstrucao.Contains(nos[i].Valor) && !nos[i].Eh("SELECT")))
                i++;
            List<No> condicao = nos.GetRange(inicio, i - inicio);
            StringBuilder sb = new StringBuilder();
            sb.Append("IF ").Append(Texto(condicao).Trim()).Append(" THEN ");
            sb.Append(Ramo(nos, ref i));

            int senao = Proximo(nos, i);
            if (senao < nos.Count && nos[senao].Eh("ELSE"))
            {
                i = senao + 1;
                sb.Append(" ELSE ").Append(Ramo(nos, ref i));
            }
            sb.Append(" END IF");
            return sb.ToString();
        }

        private static string Ramo(List<No> nos, ref int i)
        {
            bool temSe;
            List<string> instrucoes;
            i = Proximo(nos, i);
            if (i < nos.Count && nos[i].Eh("BEGIN"))
            {
                i++;
                instrucoes = Bloco(nos, ref i, true, out temSe);
                if (i < nos.Count && nos[i].Eh("END"))
                    i++;
            }
            else
            {
                instrucoes = new List<string>();
                i = Proximo(nos, i);
                if (i < nos.Count && nos[i].Eh("IF"))
                    instrucoes.Add(Se(nos, ref i));
                else if (i < nos.Count)
                    instrucoes.Add(Instrucao(nos, ref i, true));
            }
            if (instrucoes.Count == 0)
                return "DO 0;";
            return string.Join(" ", instrucoes.Select(x => x + ";"));
        }

        /// <summary>
        /// One statement, up to ';', the start of the next statement (T-SQL needs no separator) or the END of its block.
        /// </summary>
        private static string Instrucao(List<No> nos, ref int i, bool dentroDeBloco)
        {
            int inicio = i;
            string primeira = nos[i].Tipo == Tipo.Nome ? nos[i].Valor.ToUpperInvariant() : "";
            int casos = 0;
            i++;
            for (; i < nos.Count; i++)
            {
                No no = nos[i];
                if (no.Tipo == Tipo.PontoVirgula)
                    break;
                if (no.Tipo != Tipo.Nome)
                    continue;
                if (no.Eh("CASE"))
                    casos++;
                else if (no.Eh("END"))
                {
                    if (casos > 0)
                        casos--;
                    else if (dentroDeBloco)
                        break;
                }
                else if (InicioInstrucao.Contains(no.Valor))
                {
                    if (no.Eh("SELECT"))
                    {
                        int antes = Anterior(nos, i - 1);
                        bool uniao = antes >= 0 && (nos[antes].Eh("UNION") || nos[antes].Eh("ALL"));
                        if (primeira == "INSERT" || uniao)
                            continue;
                    }
                    break;
                }
            }

            List<No> instrucao = nos.GetRange(inicio, i - inicio);
            TopParaLimit(instrucao);
            return UpdateFrom(instrucao);
        }

        /// <summary>UPDATE t SET ... FROM t JOIN ... [WHERE ...] becomes UPDATE t JOIN ... SET ... [WHERE ...].</summary>
        private static string UpdateFrom(List<No> instrucao)
        {
            int u = Proximo(instrucao, 0);
            if (u >= instrucao.Count || !instrucao[u].Eh("UPDATE"))
                return Texto(instrucao).Trim();

            int set = -1, from = -1, where = -1;
            for (int k = u + 1; k < instrucao.Count; k++)
            {
                if (set < 0 && instrucao[k].Eh("SET")) set = k;
                else if (set >= 0 && from < 0 && instrucao[k].Eh("FROM")) from = k;
                else if (from >= 0 && where < 0 && instrucao[k].Eh("WHERE")) where = k;
            }
            if (set < 0 || from < 0)
                return Texto(instrucao).Trim();

            List<No> alvo = instrucao.GetRange(u + 1, set - u - 1);
            List<No> atribuicoes = instrucao.GetRange(set + 1, from - set - 1);
            int fimFrom = where < 0 ? instrucao.Count : where;
            List<No> tabelas = instrucao.GetRange(from + 1, fimFrom - from - 1);
            string resto = where < 0 ? "" : " " + Texto(instrucao.GetRange(where, instrucao.Count - where)).Trim();

            string nomeAlvo = Texto(alvo).Trim();
            bool alvoNasTabelas = tabelas.Any(n => n.Tipo == Tipo.Nome && string.Equals(n.Valor.Trim('[', ']'), nomeAlvo.Trim('[', ']'), StringComparison.OrdinalIgnoreCase));
            string juncao = alvoNasTabelas ? Texto(tabelas).Trim() : nomeAlvo + ", " + Texto(tabelas).Trim();

            return "UPDATE " + juncao + " SET " + Texto(atribuicoes).Trim() + resto;
        }

        #endregion
    }
}
