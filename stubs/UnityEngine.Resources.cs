// Stand-in for Unity's engine: Resources, prefabs and their instantiation, and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Assets are read from .json and .txt files under a Resources folder in the program's
            // base directory, not from Unity's built asset data.
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(f => f.EndsWith(".json") || f.EndsWith(".txt")).OrderBy(f => f)
                .Select(f => Load<T>(Path.Combine(path, Path.GetRelativePath(folder, f)[..^Path.GetExtension(f).Length]).Replace('\\', '/')))
                .Where(a => a != null).ToArray();
        }

        static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out Object asset)) return asset;
            string file = new[] { ".json", ".txt" }.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
            string text = file == null ? null : File.ReadAllText(file);
            // A path whose last part names a concrete class of the requested type becomes a new
            // template object built around that class and filled from the file's JSON, in place of
            // a stored Unity prefab.
            Type named = Prefabs.Named(path.Split('/').Last(), type) ?? type;
            if (typeof(Component).IsAssignableFrom(named))
            {
                GameObject prefab = new GameObject(path.Split('/').Last()) { template = true, prefabRoot = named };
                asset = prefab.AddComponent(named);
                JsonObject json = text == null ? null : JsonNode.Parse(text).AsObject(); // the prefab's own field values, and its object's layer
                if (json != null) JsonUtility.ReadInto(json, asset);
                if (json?["layer"] is JsonNode layer) prefab.layer = LayerMask.NameToLayer(layer.GetValue<string>());
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(named) && named != typeof(ScriptableObject) && text != null)
            {
                asset = ScriptableObject.CreateInstance(named);
                Prefabs.Fill(asset, null, named, 0);
                JsonUtility.FromJsonOverwrite(text, asset);
            }
            else if (text != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(text);
            }
            else if (Prefabs.IsAsset(type))
            {
                // For engine asset types such as Sprite or AudioClip, a missing file still gives
                // an empty asset named after the path, where Unity's Load returns null.
                asset = Prefabs.Blank(type);
            }
            if (asset != null) asset.name = path.Split('/').Last();
            return loaded[(path, type)] = asset;
        }
    }

    static class Prefabs
    {
        static Type[] types;
        static int assemblies;

        static Type[] Types()
        {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            if (types == null || all.Length != assemblies)
            {
                assemblies = all.Length;
                types = all.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } }).ToArray();
            }
            return types;
        }

        internal static Type Named(string name, Type baseType) => Types().FirstOrDefault(t => t.Name == name && baseType.IsAssignableFrom(t) && !t.IsAbstract);

        internal static bool IsAsset(Type t) => typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract && t != typeof(Object)
            && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(GameObject) && t != typeof(TextAsset);

        internal static Object Blank(Type t) => (Object)Activator.CreateInstance(t, true);

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.Clone();
            // Unlike Unity, which copies the whole object with its children and serialized fields,
            // this builds a new object around the root's component type, gives its reference
            // fields fresh children, and copies only primitive field values, and those only when a
            // component was passed.
            Type root = source.prefabRoot ?? (original is Component ? original.GetType() : source.components.OfType<MonoBehaviour>().FirstOrDefault()?.GetType());
            GameObject go = new GameObject(source.name + "(Clone)") { template = true, layer = source.layer, tag = source.tag };
            Component c = root == null ? null : go.AddComponent(root);
            if (c != null) Fill(c, go.transform, root, 0);
            if (original is Component && c != null) foreach (FieldInfo f in Fields(root).Where(f => f.FieldType.IsPrimitive)) f.SetValue(c, f.GetValue(original));
            go.template = false;
            if (!source.activeSelf) go.SetActive(false);
            Engine.Refresh(go);
            return original is GameObject ? go : c;
        }

        internal static void Fill(object target, Transform at, Type owner, int depth)
        {
            if (depth > 16) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (value is Object o ? o != null : value != null && !(value is IList l && l.Count == 0))
                {
                    if (Serializable(ft))
                    {
                        Fill(value, at, owner, depth + 1);
                        if (ft.IsValueType) f.SetValue(target, value);
                    }
                    continue;
                }
                Type element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                if (element != null)
                {
                    bool many = at != null && typeof(Component).IsAssignableFrom(element) && element != owner;
                    IList items = ft.IsArray ? Array.CreateInstance(element, many ? 8 : 0) : (IList)Activator.CreateInstance(ft);
                    for (int i = 0; many && i < 8; i++)
                    {
                        object item = Child(at, element, f.Name + i, owner, depth);
                        if (ft.IsArray) items[i] = item; else items.Add(item);
                    }
                    f.SetValue(target, items);
                }
                else if (ft == typeof(string)) f.SetValue(target, "");
                else if (at != null && ft == typeof(GameObject)) f.SetValue(target, Child(at, typeof(Transform), f.Name, null, depth).gameObject);
                else if (at != null && typeof(Transform).IsAssignableFrom(ft)) f.SetValue(target, Child(at, typeof(Transform), f.Name, null, depth));
                else if (at != null && typeof(Component).IsAssignableFrom(ft)) f.SetValue(target, (ft.IsAssignableFrom(owner) ? null : FindUp(at, ft)) ?? Child(at, ft, f.Name, owner, depth));
                else if (IsAsset(ft)) f.SetValue(target, Blank(ft));
                else if (Serializable(ft) && (ft.IsValueType || ft.GetConstructor(Type.EmptyTypes) != null))
                {
                    object blank = Activator.CreateInstance(ft);
                    Fill(blank, at, owner, depth + 1);
                    f.SetValue(target, blank);
                }
            }
        }

        static Component FindUp(Transform at, Type t)
        {
            for (; at != null; at = at.parent) if (at.gameObject.Find(t) is Component c) return c;
            return null;
        }

        static Component Child(Transform at, Type t, string name, Type owner, int depth)
        {
            Type concrete = t.IsAbstract ? Concrete(t, owner) : t;
            if (concrete == null) return null;
            GameObject child = new GameObject(name);
            child.transform.SetParent(at, false);
            if (concrete == typeof(Transform) || concrete == typeof(RectTransform)) return child.transform;
            Component c = child.AddComponent(concrete);
            Fill(c, child.transform, concrete, depth + 1);
            return c;
        }

        static Type Concrete(Type t, Type owner)
        {
            for (Type o = owner; o != null; o = o.BaseType)
            {
                if (Named(o.Name + t.Name, t) is Type named) return named;
            }
            Type[] subclasses = Types().Where(s => t.IsAssignableFrom(s) && !s.IsAbstract).Take(2).ToArray();
            return subclasses.Length == 1 ? subclasses[0] : null;
        }

        internal static bool Serializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum
            && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T), null);

        public static void FromJsonOverwrite(string json, object target) => ReadInto(JsonNode.Parse(json).AsObject(), target);

        internal static void ReadInto(JsonObject json, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (json.TryGetPropertyValue(f.Name, out JsonNode node)) f.SetValue(target, Read(node, f.FieldType, f.GetValue(target)));
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type) => type.Assembly == typeof(Object).Assembly
            ? type.GetFields(BindingFlags.Instance | BindingFlags.Public)
            : Prefabs.Fields(type).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType) || Prefabs.IsAsset(f.FieldType));

        static object Read(JsonNode node, Type t, object existing)
        {
            if (node == null) return existing;
            if (t == typeof(string)) return node.GetValue<string>();
            if (t.IsEnum) return Enum.ToObject(t, node.GetValue<long>());
            if (t.IsPrimitive) return node.GetValue<JsonElement>().Deserialize(t);
            // FromJson of an Object-derived type, such as a ScriptableObject, gives null here,
            // where Unity's FromJson throws for such a type.
            if (typeof(Object).IsAssignableFrom(t))
            {
                // An asset reference is written as the asset's name: a blank asset of that name.
                if (node is JsonValue && Prefabs.IsAsset(t)) ((Object)(existing ??= Prefabs.Blank(t))).name = node.GetValue<string>();
                return existing;
            }
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                object[] items = node.AsArray().Select(n => Read(n, element, null)).ToArray();
                IList list = t.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            object target = existing ?? (typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : Activator.CreateInstance(t));
            ReadInto(node.AsObject(), target);
            return target;
        }
    }
}
