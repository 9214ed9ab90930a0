// Stand-in for the JoeBlogs library (WordPress XML-RPC client), which NuGet does not serve: only what the plug-in calls.
using System;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace JoeBlogs
{
    public class MediaObject
    {
        public byte[] Bits { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }

    public class MediaObjectInfo
    {
        public string URL { get; set; }
    }

    public class WordPressWrapper
    {
        private readonly string url;
        private readonly string username;
        private readonly string password;

        public WordPressWrapper(string url, string username, string password)
        {
            this.url = url;
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Uploads the file with metaWeblog.newMediaObject and returns the URL that WordPress answers.
        /// </summary>
        public MediaObjectInfo NewMediaObject(MediaObject mediaObject)
        {
            string pedido = "<?xml version=\"1.0\"?><methodCall><methodName>metaWeblog.newMediaObject</methodName><params>"
                + "<param><value><string>0</string></value></param>"
                + "<param><value><string>" + SecurityElement.Escape(username) + "</string></value></param>"
                + "<param><value><string>" + SecurityElement.Escape(password) + "</string></value></param>"
                + "<param><value><struct>"
                + "<member><name>name</name><value><string>" + SecurityElement.Escape(mediaObject.Name) + "</string></value></member>"
                + "<member><name>type</name><value><string>" + SecurityElement.Escape(mediaObject.Type ?? "") + "</string></value></member>"
                + "<member><name>bits</name><value><base64>" + Convert.ToBase64String(mediaObject.Bits) + "</base64></value></member>"
                + "</struct></value></param></params></methodCall>";

            string resposta;
            using (WebClient cliente = new WebClient())
            {
                cliente.Headers[HttpRequestHeader.ContentType] = "text/xml";
                resposta = Encoding.UTF8.GetString(cliente.UploadData(url, Encoding.UTF8.GetBytes(pedido)));
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(resposta);
            XmlNode falha = xml.SelectSingleNode("//fault//member[name='faultString']/value");
            // A fault answer throws a plain Exception holding only faultString, whereas the
            // XML-RPC.NET client that JoeBlogs is built on raises XmlRpcFaultException, which also
            // carries the fault code.
            if (falha != null)
                throw new Exception(falha.InnerText);
            XmlNode endereco = xml.SelectSingleNode("//member[name='url']/value");
            if (endereco == null)
                throw new Exception("XML-RPC: resposta sem url");
            return new MediaObjectInfo { URL = endereco.InnerText };
        }
    }
}
