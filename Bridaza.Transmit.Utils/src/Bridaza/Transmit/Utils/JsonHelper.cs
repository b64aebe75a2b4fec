/*
 * Turns objects into JSON text and JSON text back into a typed object, each through one call to
 * Newtonsoft's JsonConvert with its default settings.
 */
using Newtonsoft.Json;

namespace Bridaza.Transmit.Utils
{
    /// <summary>
    /// JSON text to and from objects.
    /// </summary>
    public class JsonHelper
    {
        public static string SerializeObject(object o)
        {
            return JsonConvert.SerializeObject(o);
        }

        public static T DeserializeJsonToObject<T>(string json) where T : class
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
