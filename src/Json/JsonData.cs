/*
 * Serves as the root of the parsed response; FromJson applies the shared Converter settings, and
 * an absent data key leaves Data null.
 */
using Newtonsoft.Json;

namespace Solmerex.Json
{
    public class JsonData
    {
        [JsonProperty("data")]
        public Data Data { get; set; }
        public static JsonData FromJson(string json) => JsonConvert.DeserializeObject<JsonData>(json, Converter.Settings);
    }
}
