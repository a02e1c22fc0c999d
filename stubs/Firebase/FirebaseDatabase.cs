// Stand-in for the Firebase Realtime Database SDK (Firebase.Database): one JSON tree kept in the shared
// state file (FirebaseApp.StateFilePath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static FirebaseDatabase _defaultInstance;

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FirebaseDatabase();
                }
                return _defaultInstance;
            }
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(new string[0]); }
        }
    }

    public class DatabaseReference
    {
        readonly string[] path;

        internal DatabaseReference(string[] path)
        {
            this.path = path;
        }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(path.Concat(Split(pathString)).ToArray());
        }

        /// <summary>
        /// The JSON replaces the node ("null" removes it).
        /// </summary>
        public Task SetRawJsonValueAsync(string jsonValue)
        {
            JsonNode value;
            try
            {
                value = JsonNode.Parse(jsonValue);
            }
            catch (JsonException e)
            {
                return Task.FromException(new Exception("Invalid JSON: " + e.Message));
            }
            Put(path, value);
            // Save rewrites the whole state file, auth users included, after each write, whereas
            // the real database sends the write to the Firebase service.
            FirebaseState.Save();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each key is a path below this node ("/users/ID/Point"); only those nodes change.
        /// </summary>
        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            foreach (var pair in update)
            {
                Put(path.Concat(Split(pair.Key)).ToArray(), ToNode(pair.Value));
            }
            FirebaseState.Save();
            return Task.CompletedTask;
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            JsonNode node = DataSnapshot.Find(FirebaseState.State["database"], path);
            // Reads come from the local tree with no server or cache involved, and the task is
            // already complete when returned.
            return Task.FromResult(new DataSnapshot(node?.DeepClone()));
        }

        internal static string[] Split(string pathString)
        {
            return pathString.Split('/', StringSplitOptions.RemoveEmptyEntries);
        }

        static void Put(string[] path, JsonNode value)
        {
            JsonObject state = FirebaseState.State;
            if (path.Length == 0)
            {
                state["database"] = value;
                return;
            }

            JsonObject parent = state["database"] as JsonObject;
            if (parent == null)
            {
                parent = new JsonObject();
                state["database"] = parent;
            }
            for (int i = 0; i < path.Length - 1; i++)
            {
                JsonObject next = parent[path[i]] as JsonObject;
                if (next == null)
                {
                    next = new JsonObject();
                    parent[path[i]] = next;
                }
                parent = next;
            }

            // Removing the last child leaves its now-empty parents in the tree here, whereas the
            // real database keeps no empty nodes.
            if (value == null)
                parent.Remove(path[path.Length - 1]);
            else
                parent[path[path.Length - 1]] = value;
        }

        static JsonNode ToNode(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case string text:
                    return JsonValue.Create(text);
                case bool flag:
                    return JsonValue.Create(flag);
                case float number:
                    // Through the float's own text, so 0.1f stays 0.1.
                    return JsonValue.Create(double.Parse(number.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                case double or decimal:
                    return JsonValue.Create(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                case IDictionary<string, object> children:
                    var node = new JsonObject();
                    foreach (var pair in children)
                    {
                        node[pair.Key] = ToNode(pair.Value);
                    }
                    return node;
                default:
                    return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
        }
    }

    public class DataSnapshot
    {
        readonly JsonNode node;

        internal DataSnapshot(JsonNode node)
        {
            this.node = node;
        }

        public bool Exists
        {
            get { return node != null; }
        }

        /// <summary>
        /// Numbers as long (whole) or double, strings, booleans, objects as Dictionary&lt;string, object&gt;,
        /// arrays as List&lt;object&gt;; null for a missing node.
        /// </summary>
        public object Value
        {
            get { return ToValue(node); }
        }

        public DataSnapshot Child(string path)
        {
            return new DataSnapshot(Find(node, DatabaseReference.Split(path)));
        }

        internal static JsonNode Find(JsonNode node, string[] path)
        {
            foreach (string key in path)
            {
                node = (node as JsonObject)?[key];
            }
            return node;
        }

        static object ToValue(JsonNode node)
        {
            switch (node)
            {
                case null:
                    return null;
                case JsonObject children:
                    return children.ToDictionary(pair => pair.Key, pair => ToValue(pair.Value));
                case JsonArray items:
                    return items.Select(ToValue).ToList();
            }

            switch (node.GetValueKind())
            {
                case JsonValueKind.String:
                    return node.GetValue<string>();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    string text = node.ToJsonString();
                    long whole;
                    if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
                        return whole;
                    return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
        }
    }
}
