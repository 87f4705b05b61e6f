// A small replacement of the embedded database iBoxDB, written only from its callers in src/
// (DBManager, DBStatsManager): DB.AutoBox, the handle Open returns. It runs the query forms that
// src/ writes and no other:
//   from T [where F==? [& F==? ...]] [order by F] [limit start,count]
// each ? bound to the next argument; without order by, rows come in key order. Rows are read into
// T's public fields by name (fields the row lacks keep their default).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace iBoxDB.LocalServer
{
    public partial class DB
    {
        public class AutoBox
        {
            static readonly Regex QueryForm = new Regex(
                @"^\s*from\s+(\w+)(?:\s+where\s+(.+?))?(?:\s+order\s+by\s+(\w+))?(?:\s+limit\s+(\d+)\s*,\s*(\d+))?\s*$",
                RegexOptions.IgnoreCase);
            static readonly Regex Condition = new Regex(@"^\s*(\w+)\s*==\s*\?\s*$");
            static readonly IComparer<JsonNode> Order = Comparer<JsonNode>.Create(Compare);

            readonly DB db;

            internal AutoBox(DB db)
            {
                this.db = db;
            }

            /// <summary>
            /// False (and nothing written) when a row with that key exists.
            /// </summary>
            public bool Insert<T>(string table, T obj)
            {
                string key;
                JsonArray rows = db.Rows(table, out key);
                JsonObject row = ToRow(table, obj);
                if (Find(rows, key, row[key]) >= 0)
                {
                    return false;
                }
                int at = 0;
                while (at < rows.Count && Compare(rows[at][key], row[key]) < 0)
                {
                    at++;
                }
                rows.Insert(at, row);
                db.Save();
                return true;
            }

            /// <summary>
            /// Replaces the fields of the row with obj's key; false when there is none.
            /// </summary>
            public bool Update<T>(string table, T obj)
            {
                string key;
                JsonArray rows = db.Rows(table, out key);
                JsonObject row = ToRow(table, obj);
                int i = Find(rows, key, row[key]);
                if (i < 0)
                {
                    return false;
                }
                foreach (KeyValuePair<string, JsonNode> f in row.ToList())
                {
                    row.Remove(f.Key);
                    rows[i][f.Key] = f.Value;
                }
                db.Save();
                return true;
            }

            public bool Delete(string table, object key)
            {
                string keyField;
                JsonArray rows = db.Rows(table, out keyField);
                int i = Find(rows, keyField, ToNode(key));
                if (i < 0)
                {
                    return false;
                }
                rows.RemoveAt(i);
                db.Save();
                return true;
            }

            public List<T> Select<T>(string query, params object[] args) where T : class, new()
            {
                return Query(query, args).Select(FromRow<T>).ToList();
            }

            public long SelectCount(string query, params object[] args)
            {
                return Query(query, args).Count();
            }

            /// <summary>
            /// The counter number pos moved on by step and kept in the file: 1, 2, 3... with step 1.
            /// The flag (false in src/) changes nothing here.
            /// </summary>
            public long NewId(int pos, long step, bool flag)
            {
                JsonObject ids = (JsonObject)db.Data()["ids"];
                string name = pos.ToString(CultureInfo.InvariantCulture);
                long id = (ids[name] == null ? 0 : (long)Number(ids[name])) + step;
                ids[name] = id;
                db.Save();
                return id;
            }

            IEnumerable<JsonObject> Query(string query, object[] args)
            {
                Match m = QueryForm.Match(query);
                if (!m.Success)
                {
                    throw new NotSupportedException("query form not handled: " + query);
                }
                string key;
                IEnumerable<JsonObject> rows = db.Rows(m.Groups[1].Value, out key).Select(r => r.AsObject()).ToList();
                int arg = 0;
                if (m.Groups[2].Success)
                {
                    foreach (string part in m.Groups[2].Value.Split('&'))
                    {
                        Match c = Condition.Match(part);
                        if (!c.Success || arg >= args.Length)
                        {
                            throw new NotSupportedException("condition not handled: " + part + " in " + query);
                        }
                        string field = c.Groups[1].Value;
                        JsonNode value = ToNode(args[arg++]);
                        rows = rows.Where(r => Compare(r[field], value) == 0);
                    }
                }
                if (m.Groups[3].Success)
                {
                    string field = m.Groups[3].Value;
                    rows = rows.OrderBy(r => r[field], Order);
                }
                if (m.Groups[4].Success)
                {
                    rows = rows.Skip(int.Parse(m.Groups[4].Value)).Take(int.Parse(m.Groups[5].Value));
                }
                return rows;
            }

            static int Find(JsonArray rows, string key, JsonNode value)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (Compare(rows[i][key], value) == 0)
                    {
                        return i;
                    }
                }
                return -1;
            }

            // The public fields of the table's declared type (of obj's own type when it is not one).
            JsonObject ToRow(string table, object obj)
            {
                Type type = db.RowType(table);
                if (type == null || !type.IsInstanceOfType(obj))
                {
                    type = obj.GetType();
                }
                JsonObject row = new JsonObject();
                foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    row[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType, Json);
                }
                return row;
            }

            static T FromRow<T>(JsonObject row) where T : class, new()
            {
                T obj = new T();
                foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    JsonNode value;
                    if (row.TryGetPropertyValue(f.Name, out value) && (value != null || !f.FieldType.IsValueType))
                    {
                        f.SetValue(obj, value == null ? null : value.Deserialize(f.FieldType, Json));
                    }
                }
                return obj;
            }

            static JsonNode ToNode(object value)
            {
                return value == null ? null : JsonSerializer.SerializeToNode(value, value.GetType(), Json);
            }

            // Numbers by value, strings ordinally, null first.
            static int Compare(JsonNode a, JsonNode b)
            {
                if (a == null || b == null)
                {
                    return (a == null ? 0 : 1) - (b == null ? 0 : 1);
                }
                JsonValueKind ka = a.GetValueKind(), kb = b.GetValueKind();
                if (ka == JsonValueKind.Number && kb == JsonValueKind.Number)
                {
                    return Number(a).CompareTo(Number(b));
                }
                if (ka == JsonValueKind.String && kb == JsonValueKind.String)
                {
                    return string.CompareOrdinal(a.GetValue<string>(), b.GetValue<string>());
                }
                return string.CompareOrdinal(a.ToJsonString(), b.ToJsonString());
            }

            static double Number(JsonNode n)
            {
                return double.Parse(n.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
        }
    }
}
