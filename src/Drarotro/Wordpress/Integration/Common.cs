using System;
using System.Configuration;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using FluentFTP;

namespace Drarotro.Wordpress.Integration
{
    public static class Common
    {
        /// <summary>
        /// The settings of the last Initialize or DefineFTP call.
        /// </summary>
        public static Globals.Wordpress clsDadosWordpress;

        /// <summary>
        /// The OAuth signature base strings sent to the shop, kept for debugging.
        /// </summary>
        public static StringBuilder DebugInfo = new StringBuilder();

        /// <summary>
        /// Each fixed address of the code passes through here. The host program's .config may map
        /// a host to another (appSettings key "Host:name", value the host to use); with no such
        /// setting the address stays as it is.
        /// </summary>
        public static string Endereco(string endereco)
        {
            foreach (string chave in ConfigurationManager.AppSettings.AllKeys)
            {
                if (!chave.StartsWith("Host:"))
                    continue;
                string host = chave.Substring("Host:".Length);
                string destino = ConfigurationManager.AppSettings[chave];
                if (endereco == host)
                    return destino;
                if (endereco.Contains("//" + host + "/") || endereco.EndsWith("//" + host))
                    return endereco.Replace("//" + host, "//" + destino);
            }
            return endereco;
        }

        /// <summary>
        /// The charset that a response's content type names ("application/json; charset=UTF-8"), or UTF-8, JSON's own,
        /// when it names none.
        /// </summary>
        public static string Charset(string ContentType)
        {
            string[] partes = ContentType.Split('=');
            return partes.Length > 1 ? partes[1] : "utf-8";
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC, or milliseconds when Milisegundos is true.
        /// </summary>
        public static string GetUnixTime(bool Milisegundos)
        {
            TimeSpan desde = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Milisegundos ? ((long)desde.TotalMilliseconds).ToString() : ((long)desde.TotalSeconds).ToString();
        }

        /// <summary>
        /// The SHA-1 of the text as lower-case hex (the OAuth nonce).
        /// </summary>
        public static string GetSHA1(string Texto)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(Texto));
                StringBuilder hex = new StringBuilder();
                foreach (byte b in hash)
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }

        /// <summary>
        /// The OAuth signature: the HMAC-SHA256 of the base string with the key, in Base64.
        /// </summary>
        public static string GetSHA256(string Chave, string Texto)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Chave)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(Texto)));
            }
        }

        /// <summary>
        /// The message of the shop's error body ({"errors":[{"code":...,"message":...}]}) found in
        /// the text, or the text itself.
        /// </summary>
        public static string TrataErro(string MensagemErro)
        {
            try
            {
                string erro = MensagemErro.Substring(MensagemErro.IndexOf('[') + 1);
                erro = erro.Substring(0, erro.IndexOf(']'));
                return IntegrationService.DeserializeJSon<Wordpress.ErrorMessage>(erro).message ?? MensagemErro;
            }
            catch (Exception)
            {
                return MensagemErro;
            }
        }

        /// <summary>
        /// Uploads a file to an FTP server; answers "OK" or the error's text.
        /// </summary>
        public static string UploadFiletoICPFTP(string Servidor, string Utilizador, string Password, string Ficheiro, string Destino)
        {
            try
            {
                using (FtpClient ftp = new FtpClient(Servidor, new NetworkCredential(Utilizador, Password)))
                {
                    ftp.Connect();
                    ftp.UploadFile(Ficheiro, Destino, FtpRemoteExists.Overwrite, true);
                }
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.InnerException != null ? ex.Message + " - " + ex.InnerException.Message : ex.Message;
            }
        }

        /// <summary>
        /// Uploads a file to the FTP target that DefineFTP set; answers "OK" or the error's text.
        /// </summary>
        public static string UploadLargeFiletoFTP(string Ficheiro, string Destino)
        {
            Uri servidor = new Uri(clsDadosWordpress.FTPAddress);
            return UploadFiletoICPFTP(servidor.Host, clsDadosWordpress.FTPLogin, clsDadosWordpress.FTPPassword, Ficheiro, Destino);
        }
    }
}
