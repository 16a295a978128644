/*
 * Writes a JsonData back to JSON with the same Converter settings that FromJson reads with.
 */
using Newtonsoft.Json;

namespace Solmerex.Json
{
    public static class Serialize
    {
        public static string ToJson(this JsonData self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }
}
