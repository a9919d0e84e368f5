// Stand-in for UnityEngine.Resources: assets are JSON files under UnityStandIn.Engine.ResourcesPath.
// A ScriptableObject: { "$type": "Full.Type.Name", "field": value, ... }. A prefab: { "$type": "GameObject",
// "name", "active", "layer", "tag", "position", "rotation" (Euler angles, as the inspector shows them), "scale",
// "components": [ { "$type", fields... } ], "children" }.
// A reference is { "$ref": "Resources/Path" } or, inside the same prefab, { "$local": "Child/Sub" }.
// Prefabs are inactive templates out of any scene; loaded assets are cached; a missing asset gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityStandIn;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path) switch
        {
            T asset => asset,
            GameObject g => g.GetComponent<T>(),
            _ => null
        };

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string file = Path.Combine(Engine.ResourcesPath ?? "", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            using JsonDocument document = JsonDocument.Parse(File.ReadAllText(file));
            JsonElement json = document.RootElement;
            string type = json.GetProperty("$type").GetString();
            Prefab prefab = new Prefab();
            if (type == "GameObject")
            {
                prefab.root = prefab.Build(json, null);
                // A "name" field wins over the file name here, while in Unity a prefab's root
                // bears its asset's file name.
                prefab.root.name = json.TryGetProperty("name", out JsonElement name) ? name.GetString() : Path.GetFileName(path);
                cache[path] = prefab.root;
                prefab.Fill();
                return prefab.root;
            }
            asset = (Object)Engine.New(Serial.FindType(type));
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            Serial.Fill(asset, json, prefab);
            Engine.Wake(asset);
            return asset;
        }
    }
}

namespace UnityStandIn
{
    internal sealed class Prefab
    {
        internal GameObject root;
        private readonly List<(object target, JsonElement json)> values = new List<(object, JsonElement)>();

        internal GameObject Build(JsonElement _json, Transform _parent)
        {
            GameObject g = new GameObject(_json.TryGetProperty("name", out JsonElement name) ? name.GetString() : "GameObject") { scene = null };
            g.transform.SetParent(_parent, false);
            foreach (JsonProperty p in _json.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "active":
                        g.SetActive(p.Value.GetBoolean());
                        break;
                    case "layer":
                        g.layer = p.Value.GetInt32();
                        break;
                    case "tag":
                        g.tag = p.Value.GetString();
                        break;
                    case "position":
                        g.transform.localPosition = (Vector3)Serial.Read(p.Value, typeof(Vector3), this);
                        break;
                    case "rotation":
                        g.transform.localRotation = Quaternion.Euler((Vector3)Serial.Read(p.Value, typeof(Vector3), this));
                        break;
                    case "scale":
                        g.transform.localScale = (Vector3)Serial.Read(p.Value, typeof(Vector3), this);
                        break;
                }
            }
            if (_json.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    Type t = Serial.FindType(c.GetProperty("$type").GetString());
                    values.Add((typeof(Transform).IsAssignableFrom(t) ? g.GetComponent(t) ?? g.Add(t) : g.Add(t), c));
                }
                foreach (Component c in g.components.ToArray())
                {
                    g.Require(c.GetType());
                }
            }
            if (_json.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, g.transform);
                }
            }
            return g;
        }

        internal void Fill()
        {
            foreach (var (target, json) in values)
            {
                Serial.Fill(target, json, this);
            }
        }

        // "" is the root, "A/B" its child A's child B.
        internal GameObject Find(string _path) => _path.Split('/', StringSplitOptions.RemoveEmptyEntries).Aggregate(root.transform, (t, name) => t.children.First(c => c.gameObject.name == name)).gameObject;
    }
}
