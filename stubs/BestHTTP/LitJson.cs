// Stand-in for BestHTTP.JSON.LitJson: hands on to the LitJson package (referenced under the alias LitJsonPkg,
// since the code names its own alias `LitJson`, which would clash with the package's global namespace).
extern alias LitJsonPkg;

namespace BestHTTP.JSON.LitJson
{
    /// <summary>A parsed JSON value: the package's JsonData.</summary>
    public class JsonData : LitJsonPkg::LitJson.JsonData
    {
        public JsonData() { }
        public JsonData(bool value) : base(value) { }
        public JsonData(double value) : base(value) { }
        public JsonData(int value) : base(value) { }
        public JsonData(long value) : base(value) { }
        public JsonData(string value) : base(value) { }
        public JsonData(object value) : base(value) { }
    }

    /// <summary>The package's JsonMapper; ToObject(string) gives this namespace's JsonData.</summary>
    public class JsonMapper : LitJsonPkg::LitJson.JsonMapper
    {
        public static new JsonData ToObject(string json) => (JsonData)ToWrapper(() => new JsonData(), json);
    }
}
