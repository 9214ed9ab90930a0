// Stands in for the ERP's Interop.StdBE900: query results (StdBELista), user fields (StdBECampos) and the engine parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Interop.Bs")]

namespace Interop.StdBE900
{
    /// <summary>
    /// What every business entity of the stand-in keeps: its fields by name, as read from its row or set by the caller.
    /// </summary>
    public abstract class StdBEEntidade
    {
        internal readonly Dictionary<string, object> Dados = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal object Le(string campo)
        {
            object valor;
            if (Dados.TryGetValue(campo, out valor) && valor != null && !(valor is DBNull))
                return valor;
            return null;
        }

        internal string Texto(string campo)
        {
            object valor = Le(campo);
            return valor == null ? "" : Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        internal double Numero(string campo)
        {
            object valor = Le(campo);
            return valor == null ? 0 : Convert.ToDouble(valor, CultureInfo.InvariantCulture);
        }

        internal int Inteiro(string campo)
        {
            object valor = Le(campo);
            return valor == null ? 0 : Convert.ToInt32(valor, CultureInfo.InvariantCulture);
        }

        internal bool Logico(string campo)
        {
            object valor = Le(campo);
            return valor != null && Convert.ToBoolean(valor, CultureInfo.InvariantCulture);
        }

        internal DateTime Data(string campo)
        {
            object valor = Le(campo);
            return valor == null ? DateTime.MinValue : Convert.ToDateTime(valor, CultureInfo.InvariantCulture);
        }

        internal void Define(string campo, object valor)
        {
            Dados[campo] = valor;
        }

        /// <summary>The row's user fields (CDU_), a NULL one with DBNull as its value.</summary>
        internal StdBECampos CamposUtil()
        {
            StdBECampos campos = new StdBECampos();
            foreach (KeyValuePair<string, object> campo in Dados)
            {
                if (campo.Key.StartsWith("CDU_", StringComparison.OrdinalIgnoreCase))
                    campos.Itens.Add(new StdBECampo { Nome = campo.Key, Valor = campo.Value ?? DBNull.Value });
            }
            return campos;
        }
    }

    /// <summary>
    /// The rows of a query, read one at a time: NoInicio, NoFim, Seguinte and Valor (by column position or name).
    /// A NULL value comes back as DBNull.
    /// </summary>
    public class StdBELista
    {
        private readonly List<string> colunas;
        private readonly List<object[]> linhas;
        private int posicao;

        internal StdBELista(List<string> colunas, List<object[]> linhas)
        {
            this.colunas = colunas;
            this.linhas = linhas;
        }

        public void NoInicio()
        {
            posicao = 0;
        }

        public bool NoFim()
        {
            return posicao >= linhas.Count;
        }

        public void Seguinte()
        {
            if (posicao < linhas.Count)
                posicao++;
        }

        public object Valor(object Indice)
        {
            if (NoFim())
                throw new InvalidOperationException("A lista não tem um registo actual.");

            int coluna;
            string nome = Indice as string;
            if (nome != null)
            {
                coluna = colunas.FindIndex(c => string.Equals(c, nome, StringComparison.OrdinalIgnoreCase));
                if (coluna < 0)
                    throw new ArgumentException("A coluna '" + nome + "' não existe na lista.");
            }
            else
            {
                coluna = Convert.ToInt32(Indice, CultureInfo.InvariantCulture);
                if (coluna < 0 || coluna >= colunas.Count)
                    throw new ArgumentOutOfRangeException("Indice", "A lista tem " + colunas.Count + " colunas.");
            }

            return linhas[posicao][coluna] ?? DBNull.Value;
        }
    }

    /// <summary>The user fields (CDU_) of an entity.</summary>
    public class StdBECampos : IEnumerable
    {
        internal readonly List<StdBECampo> Itens = new List<StdBECampo>();

        public IEnumerator GetEnumerator()
        {
            return Itens.GetEnumerator();
        }
    }

    public class StdBECampo
    {
        public string Nome { get; set; }
        public object Valor { get; set; }
    }

    /// <summary>What the ERP hands a plug-in that it starts: ErpBSO is its engine (an Interop.ErpBS900.ErpBS).</summary>
    public class StdBEParamsMotorBS
    {
        public object ErpBSO { get; set; }
    }
}
