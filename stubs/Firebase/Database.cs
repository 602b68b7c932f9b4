// Stand-in for Firebase Realtime Database (Firebase.Database): one JSON tree kept in <data folder>/firebase/database.json,
// read and written on every call, so that what one call stores another (or a later run) reads back. Every Task it returns
// is already complete; values are what Firebase hands out (Dictionary<string, object>, List<object>, long, double, bool, string).
// A transaction's handler runs first on the client's copy (none: null), then, as Firebase retries it, on the stored data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();

        public static FirebaseDatabase DefaultInstance => defaultInstance;

        public DatabaseReference RootReference => new DatabaseReference(new string[0]);
    }

    /// <summary>
    /// Only ordering by child, key or value, EqualTo and LimitToLast are offered. Firebase's Query
    /// also has StartAt, EndAt, LimitToFirst and the ValueChanged and Child* listener events, so
    /// nothing here is ever pushed to callers. Data is seen only through GetValueAsync.
    /// </summary>
    public class Query
    {
        internal readonly string[] path;
        internal enum Order { None, Key, Child }
        internal Order order;
        internal string[] orderPath;
        internal JToken equalTo;
        internal int limitToLast = -1;

        internal Query(string[] path) { this.path = path; }

        Query With(Action<Query> change)
        {
            Query q = new Query(path) { order = order, orderPath = orderPath, equalTo = equalTo, limitToLast = limitToLast };
            change(q);
            return q;
        }

        public Query OrderByChild(string path) => With(q => { q.order = Order.Child; q.orderPath = Store.Split(path); });

        public Query OrderByKey() => With(q => { q.order = Order.Key; q.orderPath = null; });

        public Query OrderByValue() => With(q => { q.order = Order.Child; q.orderPath = new string[0]; });

        public Query LimitToLast(int limit) => With(q => q.limitToLast = limit);

        public Query EqualTo(string value) => With(q => q.equalTo = new JValue(value));

        public Query EqualTo(double value) => With(q => q.equalTo = Store.Number(value));

        public Task<DataSnapshot> GetValueAsync()
        {
            lock (Store.Lock)
            {
                JToken node = Store.Get(Store.Load(), path);
                string key = path.Length == 0 ? null : path[path.Length - 1];
                if (order == Order.None && equalTo == null && limitToLast < 0)
                    return Task.FromResult(new DataSnapshot(key, node == null ? null : node.DeepClone(), null));
                List<KeyValuePair<string, JToken>> children = new List<KeyValuePair<string, JToken>>();
                if (node is JObject obj)
                    foreach (JProperty p in obj.Properties())
                        children.Add(new KeyValuePair<string, JToken>(p.Name, p.Value.DeepClone()));
                Func<KeyValuePair<string, JToken>, JToken> sortValue = c =>
                    order == Order.Key ? new JValue(c.Key) : order == Order.Child ? Store.Get(c.Value, orderPath) : null;
                children.Sort((a, b) =>
                {
                    int r = Store.CompareValues(sortValue(a), sortValue(b));
                    return r != 0 ? r : Store.CompareKeys(a.Key, b.Key);
                });
                if (equalTo != null)
                    children = children.Where(c => Store.CompareValues(sortValue(c), equalTo) == 0).ToList();
                if (limitToLast >= 0 && children.Count > limitToLast)
                    children = children.Skip(children.Count - limitToLast).ToList();
                JObject result = new JObject();
                foreach (KeyValuePair<string, JToken> c in children) result[c.Key] = c.Value;
                return Task.FromResult(new DataSnapshot(key, children.Count == 0 ? null : result, children.Select(c => c.Key).ToList()));
            }
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path) { }

        public string Key => path.Length == 0 ? null : path[path.Length - 1];

        public DatabaseReference Child(string pathString) => new DatabaseReference(path.Concat(Store.Split(pathString)).ToArray());

        public DatabaseReference Push() => Child(PushKey.Next());

        public Task SetValueAsync(object value)
        {
            lock (Store.Lock)
            {
                JToken root = Store.Load();
                root = Store.Set(root, path, Store.FromValue(value));
                Store.Save(root);
            }
            return Task.CompletedTask;
        }

        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            lock (Store.Lock)
            {
                JToken root = Store.Load();
                JToken current = Store.Get(root, path);
                MutableData data = new MutableData(null);        // first run on what the client holds (no node is kept here)
                TransactionResult result = transaction(data);
                if (result.success && current != null)           // the server holds other data: run again on it, as Firebase does
                {
                    data = new MutableData(current.DeepClone());
                    result = transaction(data);
                }
                if (result.success)
                {
                    root = Store.Set(root, path, Store.FromValue(data.Value));
                    Store.Save(root);
                }
                JToken after = Store.Get(root, path);
                return Task.FromResult(new DataSnapshot(Key, after == null ? null : after.DeepClone(), null));
            }
        }
    }

    /// <summary>
    /// Only Key, Exists, Value, Children and Child(path) are offered. Firebase's DataSnapshot also
    /// has ChildrenCount, HasChildren, HasChild and GetRawJsonValue.
    /// </summary>
    public class DataSnapshot
    {
        readonly string key;
        readonly JToken node;
        readonly List<string> order;   // the children's order of a query result; null: by key

        internal DataSnapshot(string key, JToken node, List<string> order)
        {
            this.key = key;
            this.node = node;
            this.order = order;
        }

        public string Key => key;

        public bool Exists => node != null;

        public object Value => Store.ToValue(node);

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                if (!(node is JObject obj)) yield break;
                IEnumerable<string> keys = (IEnumerable<string>)order ?? obj.Properties().Select(p => p.Name).OrderBy(k => k, Store.KeyComparer);
                foreach (string k in keys) yield return new DataSnapshot(k, obj[k], null);
            }
        }

        public DataSnapshot Child(string path)
        {
            string[] parts = Store.Split(path);
            return new DataSnapshot(parts.Length == 0 ? key : parts[parts.Length - 1], Store.Get(node, parts), null);
        }
    }

    /// <summary>
    /// Only Value is offered. Firebase's MutableData also has Key, Children, ChildrenCount,
    /// HasChildren and Child(path), so handlers that use these would not build against this stub.
    /// </summary>
    public class MutableData
    {
        internal MutableData(JToken node)
        {
            Value = Store.ToValue(node);
        }

        public object Value { get; set; }
    }

    public class TransactionResult
    {
        internal bool success;

        /// <summary>
        /// The resultData argument is ignored. RunTransaction stores whatever the handler left in
        /// the MutableData it was given. In Firebase, the data passed to Success is what is
        /// committed. So a handler that returns a different MutableData has its changes dropped in
        /// this stub.
        /// </summary>
        public static TransactionResult Success(MutableData resultData) => new TransactionResult { success = true };

        public static TransactionResult Abort() => new TransactionResult { success = false };
    }

    /// <summary>Push ids as Firebase makes them: 8 characters of time, 12 more that grow within the same millisecond, so they sort in creation order.</summary>
    static class PushKey
    {
        const string Chars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        static long lastTime = -1;
        static readonly int[] lastRandom = new int[12];
        /// <summary>
        /// The generator is seeded with 0, so each run makes the same sequence of random digits.
        /// Firebase's own push ids use random digits that differ between runs. Only the time part
        /// here differs between runs.
        /// </summary>
        static readonly Random random = new Random(0);

        internal static string Next()
        {
            lock (Store.Lock)
            {
                long now = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastTime);
                if (now != lastTime)
                {
                    for (int i = 0; i < 12; i++) lastRandom[i] = random.Next(64);
                }
                else
                {
                    int i = 11;
                    while (i >= 0 && lastRandom[i] == 63) lastRandom[i--] = 0;
                    if (i < 0) { now++; for (int j = 0; j < 12; j++) lastRandom[j] = random.Next(64); }
                    else lastRandom[i]++;
                }
                lastTime = now;
                char[] id = new char[20];
                long t = now;
                for (int i = 7; i >= 0; i--) { id[i] = Chars[(int)(t % 64)]; t /= 64; }
                for (int i = 0; i < 12; i++) id[8 + i] = Chars[lastRandom[i]];
                return new string(id);
            }
        }
    }

    /// <summary>The tree on disk and Firebase's rules for it: no nulls or empty nodes are kept, arrays are kept as objects keyed 0,1,2…</summary>
    static class Store
    {
        internal static readonly object Lock = new object();

        static string FilePath => Path.Combine(UnityEngine.Engine.DataPath, "firebase", "database.json");

        internal static JToken Load()
        {
            string file = FilePath;
            if (!File.Exists(file)) return null;
            string text = File.ReadAllText(file);
            if (string.IsNullOrWhiteSpace(text)) return null;
            using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                return Normalize(JToken.ReadFrom(reader));
        }

        internal static void Save(JToken root)
        {
            string file = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, root == null ? "null" : root.ToString(Formatting.Indented));
        }

        internal static string[] Split(string path) =>
            (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        internal static JToken Get(JToken node, string[] path)
        {
            foreach (string part in path)
            {
                if (!(node is JObject obj)) return null;
                node = obj[part];
            }
            return node;
        }

        /// <summary>Sets (or, for null, removes) the node at path and returns the new root; emptied parents disappear.</summary>
        internal static JToken Set(JToken node, string[] path, JToken value, int depth = 0)
        {
            if (depth == path.Length) return value;
            JObject obj = node as JObject ?? new JObject();
            JToken child = Set(obj[path[depth]], path, value, depth + 1);
            if (child == null) obj.Remove(path[depth]);
            else obj[path[depth]] = child;
            return obj.HasValues ? obj : null;
        }

        internal static JToken FromValue(object value)
        {
            if (value == null) return null;
            if (value is JToken token) return Normalize(token.DeepClone());
            return Normalize(JToken.FromObject(value));
        }

        internal static JValue Number(double d)
        {
            if (d == Math.Floor(d) && Math.Abs(d) < 9.2e18) return new JValue((long)d);
            return new JValue(d);
        }

        static JToken Normalize(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JObject obj = new JObject();
                    foreach (JProperty p in ((JObject)token).Properties())
                    {
                        JToken v = Normalize(p.Value);
                        if (v != null) obj[p.Name] = v;
                    }
                    return obj.HasValues ? obj : null;
                case JTokenType.Array:
                    JObject list = new JObject();
                    int i = 0;
                    foreach (JToken item in (JArray)token)
                    {
                        JToken v = Normalize(item);
                        if (v != null) list[i.ToString(CultureInfo.InvariantCulture)] = v;
                        i++;
                    }
                    return list.HasValues ? list : null;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.Integer:
                    return new JValue(token.Value<long>());
                case JTokenType.Float:
                    return Number(token.Value<double>());
                case JTokenType.Boolean:
                    return new JValue(token.Value<bool>());
                default:
                    return new JValue(token.ToString());
            }
        }

        /// <summary>Dictionary&lt;string, object&gt;, or List&lt;object&gt; when the keys are mostly 0..n-1; long, double, bool, string.</summary>
        internal static object ToValue(JToken token)
        {
            if (token == null) return null;
            if (token is JObject obj)
            {
                List<JProperty> props = obj.Properties().ToList();
                List<int> indexes = props.Select(p => IntKey(p.Name)).ToList();
                if (indexes.All(n => n >= 0) && indexes.Count * 2 > indexes.Max())
                {
                    List<object> list = new List<object>(new object[indexes.Max() + 1]);
                    for (int i = 0; i < props.Count; i++) list[indexes[i]] = ToValue(props[i].Value);
                    return list;
                }
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JProperty p in props.OrderBy(p => p.Name, KeyComparer)) dict[p.Name] = ToValue(p.Value);
                return dict;
            }
            switch (token.Type)
            {
                case JTokenType.Integer: return token.Value<long>();
                case JTokenType.Float: return token.Value<double>();
                case JTokenType.Boolean: return token.Value<bool>();
                default: return token.ToString();
            }
        }

        static int IntKey(string key)
        {
            if (key.Length == 0 || key.Length > 9 || (key.Length > 1 && key[0] == '0')) return -1;
            return key.All(char.IsDigit) ? int.Parse(key, CultureInfo.InvariantCulture) : -1;
        }

        internal static readonly IComparer<string> KeyComparer = Comparer<string>.Create(CompareKeys);

        /// <summary>Firebase's key order: keys that are 32-bit integers first (numerically), then the rest as strings.</summary>
        internal static int CompareKeys(string a, string b)
        {
            bool ai = int.TryParse(a, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int an) && an.ToString(CultureInfo.InvariantCulture) == a;
            bool bi = int.TryParse(b, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int bn) && bn.ToString(CultureInfo.InvariantCulture) == b;
            if (ai && bi) return an.CompareTo(bn);
            if (ai) return -1;
            if (bi) return 1;
            return string.CompareOrdinal(a, b);
        }

        /// <summary>Firebase's value order: missing, false, true, numbers, strings, objects.</summary>
        internal static int CompareValues(JToken a, JToken b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            switch (ra)
            {
                case 3: return a.Value<double>().CompareTo(b.Value<double>());
                case 4: return string.CompareOrdinal(a.ToString(), b.ToString());
                default: return 0;
            }
        }

        static int Rank(JToken t)
        {
            if (t == null) return 0;
            switch (t.Type)
            {
                case JTokenType.Boolean: return t.Value<bool>() ? 2 : 1;
                case JTokenType.Integer:
                case JTokenType.Float: return 3;
                case JTokenType.String: return 4;
                default: return 5;
            }
        }
    }
}
