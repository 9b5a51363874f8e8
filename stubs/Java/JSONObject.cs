// Stand-in for org.json.JSONObject, the Java JSON object the game hands to the native SDK
// (updateArchiveInfo) and gets back as a result's data. It holds the JSON text it was given.
using Newtonsoft.Json.Linq;

namespace org.json
{
    public class JSONObject
    {
        private readonly string _json;

        /// <summary>Like org.json, text that is not a JSON object throws here.</summary>
        public JSONObject(string json)
        {
            JObject.Parse(json);
            _json = json;
        }

        public override string ToString() => _json;

        public string toString() => _json;
    }
}
