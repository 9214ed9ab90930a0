/*
 * Lists a WooCommerce v3 resource through the last WordPress service, so each request is signed
 * with that service's keys. Com then picks out one item by a field value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Drarotro.Wordpress.Integration.Tests
{
    /// <summary>
    /// Reads the shop's resources through the service's own signed requests.
    /// </summary>
    public static class Loja
    {
        public static List<Dictionary<string, object>> Lista(string recurso)
        {
            string json = Janelas.Servico.SendHttpClientRequest<string>("wc-api/v3/" + recurso, IntegrationService.RequestMethod.GET, string.Empty);
            var corpo = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
            // The response is one object whose single property holds the list, for example
            // products: [...]. Single throws if the object has more than one property.
            return ((IEnumerable)corpo.Values.Single()).Cast<Dictionary<string, object>>().ToList();
        }

        public static Dictionary<string, object> Com(this List<Dictionary<string, object>> lista, string campo, object valor)
        {
            // Both sides are compared as strings, so a numeric id matches the same id given as
            // text. Single throws on zero matches or on several.
            return lista.Single(item => item[campo].ToString() == valor.ToString());
        }
    }
}
