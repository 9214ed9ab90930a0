// Stands in for the ERP's data access layer: the company database (MariaDB, through MySqlConnector).
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using Interop.StdBE900;
using MySqlConnector;

namespace Interop.ErpBS900
{
    /// <summary>
    /// Opens connections to the company database and runs SQL on it. New SQL of the stand-in passes its values as
    /// parameters @p0, @p1, ... in the order given.
    /// </summary>
    internal sealed class Ligacao
    {
        internal readonly string TextoLigacao;
        internal readonly string BaseDados;

        internal Ligacao(string textoLigacao)
        {
            MySqlConnectionStringBuilder construtor = new MySqlConnectionStringBuilder(textoLigacao);
            // The ERP's own connections (its COM engine's) take no part in the plug-in's TransactionScopes.
            construtor.AutoEnlist = false;
            construtor.AllowUserVariables = true;
            construtor.ConvertZeroDateTime = true;
            construtor.CharacterSet = "utf8mb4";
            TextoLigacao = construtor.ConnectionString;
            BaseDados = construtor.Database;
        }

        internal MySqlConnection Abre()
        {
            MySqlConnection ligacao = new MySqlConnection(TextoLigacao);
            ligacao.Open();
            return ligacao;
        }

        internal static MySqlCommand Comando(MySqlConnection ligacao, MySqlTransaction transacao, string sql, object[] valores)
        {
            MySqlCommand comando = new MySqlCommand(sql, ligacao, transacao);
            for (int i = 0; i < valores.Length; i++)
                comando.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);
            return comando;
        }

        /// <summary>The rows of a query as a StdBELista.</summary>
        internal StdBELista Lista(string sql, params object[] valores)
        {
            List<string> colunas = new List<string>();
            List<object[]> linhas = new List<object[]>();
            using (MySqlConnection ligacao = Abre())
            using (MySqlCommand comando = Comando(ligacao, null, sql, valores))
            using (MySqlDataReader leitor = comando.ExecuteReader())
            {
                // A batch may begin with statements that return no rows; the first result with columns is the list.
                while (leitor.FieldCount == 0 && leitor.NextResult()) { }
                for (int c = 0; c < leitor.FieldCount; c++)
                    colunas.Add(leitor.GetName(c));
                while (leitor.FieldCount > 0 && leitor.Read())
                {
                    object[] linha = new object[leitor.FieldCount];
                    leitor.GetValues(linha);
                    linhas.Add(linha);
                }
                while (leitor.NextResult()) { }
            }
            return new StdBELista(colunas, linhas);
        }

        internal int Executa(string sql, params object[] valores)
        {
            using (MySqlConnection ligacao = Abre())
            using (MySqlCommand comando = Comando(ligacao, null, sql, valores))
                return comando.ExecuteNonQuery();
        }

        internal static int Executa(MySqlConnection ligacao, MySqlTransaction transacao, string sql, params object[] valores)
        {
            using (MySqlCommand comando = Comando(ligacao, transacao, sql, valores))
                return comando.ExecuteNonQuery();
        }

        /// <summary>The rows of a query, each as its columns by name.</summary>
        internal List<Dictionary<string, object>> Linhas(string sql, params object[] valores)
        {
            using (MySqlConnection ligacao = Abre())
                return Linhas(ligacao, null, sql, valores);
        }

        internal static List<Dictionary<string, object>> Linhas(MySqlConnection ligacao, MySqlTransaction transacao, string sql, params object[] valores)
        {
            List<Dictionary<string, object>> linhas = new List<Dictionary<string, object>>();
            using (MySqlCommand comando = Comando(ligacao, transacao, sql, valores))
            using (MySqlDataReader leitor = comando.ExecuteReader())
            {
                while (leitor.Read())
                {
                    Dictionary<string, object> linha = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int c = 0; c < leitor.FieldCount; c++)
                        linha[leitor.GetName(c)] = leitor.IsDBNull(c) ? null : leitor.GetValue(c);
                    linhas.Add(linha);
                }
            }
            return linhas;
        }

        /// <summary>The first row of a query, or null.</summary>
        internal Dictionary<string, object> Linha(string sql, params object[] valores)
        {
            List<Dictionary<string, object>> linhas = Linhas(sql, valores);
            return linhas.Count > 0 ? linhas[0] : null;
        }

        /// <summary>The first column of the first row, or null when there is none or it is NULL.</summary>
        internal object Valor(string sql, params object[] valores)
        {
            using (MySqlConnection ligacao = Abre())
            using (MySqlCommand comando = Comando(ligacao, null, sql, valores))
            {
                object valor = comando.ExecuteScalar();
                return valor is DBNull ? null : valor;
            }
        }

        /// <summary>
        /// One column of one row of a table, as a VARIANT would carry it: a NULL value comes back as the column type's
        /// empty value ("" for text, 0 for numbers, false for flags). Null when the row does not exist.
        /// </summary>
        internal object Atributo(string tabela, string campo, string condicao, params object[] valores)
        {
            if (!Colunas(tabela).Contains(campo))
                throw new COMException("O campo '" + campo + "' não existe na tabela '" + tabela + "'.");

            using (MySqlConnection ligacao = Abre())
            using (MySqlCommand comando = Comando(ligacao, null, "SELECT `" + campo + "` FROM `" + tabela + "` WHERE " + condicao, valores))
            using (MySqlDataReader leitor = comando.ExecuteReader())
            {
                if (!leitor.Read())
                    return null;
                if (!leitor.IsDBNull(0))
                    return leitor.GetValue(0);
                Type tipo = leitor.GetFieldType(0);
                if (tipo == typeof(string))
                    return "";
                if (tipo == typeof(DateTime))
                    return DateTime.MinValue;
                return tipo.IsValueType ? Activator.CreateInstance(tipo) : null;
            }
        }

        /// <summary>The columns of a table, by name.</summary>
        internal HashSet<string> Colunas(string tabela)
        {
            HashSet<string> colunas = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (MySqlConnection ligacao = Abre())
            using (MySqlCommand comando = Comando(ligacao, null,
                "SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = LOWER(@p0)", new object[] { tabela }))
            using (MySqlDataReader leitor = comando.ExecuteReader())
            {
                while (leitor.Read())
                    colunas.Add(leitor.GetString(0));
            }
            return colunas;
        }

        /// <summary>Inserts a row with the fields of the entity that are columns of the table.</summary>
        internal static void Insere(MySqlConnection ligacao, MySqlTransaction transacao, HashSet<string> colunas, string tabela, Dictionary<string, object> dados)
        {
            List<string> nomes = new List<string>();
            List<object> valores = new List<object>();
            foreach (KeyValuePair<string, object> campo in dados)
            {
                if (!colunas.Contains(campo.Key))
                    continue;
                nomes.Add("`" + campo.Key + "`");
                valores.Add(campo.Value);
            }
            List<string> parametros = new List<string>();
            for (int i = 0; i < valores.Count; i++)
                parametros.Add("@p" + i);
            string sql = "INSERT INTO `" + tabela + "` (" + string.Join(", ", nomes) + ") VALUES (" + string.Join(", ", parametros) + ")";
            Executa(ligacao, transacao, sql, valores.ToArray());
        }

        /// <summary>Fills an entity with the columns of a row.</summary>
        internal static T Entidade<T>(Dictionary<string, object> linha) where T : StdBEEntidade, new()
        {
            T entidade = new T();
            foreach (KeyValuePair<string, object> campo in linha)
                entidade.Dados[campo.Key] = campo.Value;
            return entidade;
        }
    }
}
