// Stands in for the ERP's report renderer: writes a document as a one-page PDF (text in Courier).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Interop.ErpBS900
{
    internal static class Pdf
    {
        private const int LinhasPorPagina = 60;

        internal static void Escreve(string destino, IList<string> texto)
        {
            StringBuilder conteudo = new StringBuilder();
            conteudo.Append("BT\n/F1 9 Tf\n11 TL\n40 800 Td\n");
            // Lines past the 60th are dropped, so the document is one page. The ERP's renderer
            // carries a long report on to further pages.
            for (int i = 0; i < texto.Count && i < LinhasPorPagina; i++)
                conteudo.Append('(').Append(Escapa(texto[i])).Append(") Tj T*\n");
            conteudo.Append("ET\n");
            byte[] fluxo = Latin1(conteudo.ToString());

            List<byte[]> objectos = new List<byte[]>
            {
                Latin1("<< /Type /Catalog /Pages 2 0 R >>"),
                Latin1("<< /Type /Pages /Kids [3 0 R] /Count 1 >>"),
                Latin1("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>"),
                Latin1("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>"),
                Juntar(Latin1("<< /Length " + fluxo.Length + " >>\nstream\n"), fluxo, Latin1("endstream"))
            };

            using (MemoryStream pdf = new MemoryStream())
            {
                Grava(pdf, Latin1("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n"));
                List<long> posicoes = new List<long>();
                for (int i = 0; i < objectos.Count; i++)
                {
                    posicoes.Add(pdf.Position);
                    Grava(pdf, Latin1((i + 1) + " 0 obj\n"));
                    Grava(pdf, objectos[i]);
                    Grava(pdf, Latin1("\nendobj\n"));
                }
                long xref = pdf.Position;
                StringBuilder tabela = new StringBuilder();
                tabela.Append("xref\n0 ").Append(objectos.Count + 1).Append('\n');
                tabela.Append("0000000000 65535 f \n");
                foreach (long posicao in posicoes)
                    tabela.Append(posicao.ToString("D10")).Append(" 00000 n \n");
                tabela.Append("trailer\n<< /Size ").Append(objectos.Count + 1).Append(" /Root 1 0 R >>\n");
                tabela.Append("startxref\n").Append(xref).Append("\n%%EOF\n");
                Grava(pdf, Latin1(tabela.ToString()));

                string pasta = Path.GetDirectoryName(Path.GetFullPath(destino));
                if (!string.IsNullOrEmpty(pasta))
                    Directory.CreateDirectory(pasta);
                File.WriteAllBytes(destino, pdf.ToArray());
            }
        }

        private static string Escapa(string texto)
        {
            return (texto ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", " ").Replace("\n", " ");
        }

        /// <summary>The text in Latin-1 (WinAnsi for the letters Portuguese uses); other characters become '?'.</summary>
        private static byte[] Latin1(string texto)
        {
            byte[] bytes = new byte[texto.Length];
            for (int i = 0; i < texto.Length; i++)
                bytes[i] = texto[i] < 256 ? (byte)texto[i] : (byte)'?';
            return bytes;
        }

        private static byte[] Juntar(params byte[][] partes)
        {
            using (MemoryStream junto = new MemoryStream())
            {
                foreach (byte[] parte in partes)
                    junto.Write(parte, 0, parte.Length);
                return junto.ToArray();
            }
        }

        private static void Grava(Stream destino, byte[] bytes)
        {
            destino.Write(bytes, 0, bytes.Length);
        }
    }
}
