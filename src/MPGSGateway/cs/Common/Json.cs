/*
 * Converts between a flat NameValueCollection of dotted field names and nested JSON.
 * BuildJsonFromNVC splits each key on dots, walks or creates nested objects, and puts the string
 * value at the last name; BuildNVCFromJson loads the text and adds each leaf value under its JSON
 * path.
 */
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SolsaRa
{
    /// <summary>
    /// Turns the gateway's dotted field names into JSON and back.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Builds nested JSON objects from dotted keys ("order.amount").
        /// </summary>
        public static string BuildJsonFromNVC(NameValueCollection nvc)
        {
            JObject json = new JObject();
            foreach (string key in nvc)
            {
                string[] names = key.Split('.');
                JObject parent = json;
                for (int i = 0; i < names.Length - 1; i++)
                {
                    // If an earlier key left a plain value at this name, it is replaced by an
                    // object, so "a"="1" then "a.b"="2" gives {"a":{"b":"2"}}.
                    if (!(parent[names[i]] is JObject child))
                    {
                        child = new JObject();
                        parent[names[i]] = child;
                    }
                    parent = child;
                }
                // Values stay JSON strings, and a key repeated in the collection gives its values
                // joined by commas.
                parent[names[names.Length - 1]] = nvc[key];
            }
            return json.ToString(Formatting.None);
        }

        /// <summary>
        /// Flattens a JSON answer into dotted keys ("response.gatewayCode").
        /// </summary>
        public static NameValueCollection BuildNVCFromJson(string json)
        {
            NameValueCollection nvc = new NameValueCollection();
            // DateParseHandling.None keeps date-like strings as text in their original form.
            JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            foreach (JValue value in JObject.Load(reader).Descendants().OfType<JValue>())
            {
                // Items in arrays get paths such as "a[0].b", and numbers are written with the
                // invariant culture, so 12.5 stays "12.5".
                nvc.Add(value.Path, System.Convert.ToString(value.Value, CultureInfo.InvariantCulture));
            }
            return nvc;
        }
    }
}
