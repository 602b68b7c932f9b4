// Stand-in for the Unity engine's JsonUtility: hands on to Newtonsoft.Json (the public fields of [Serializable] classes).
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
