// Stand-in for Unity (AssetBundle): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    // Reads the placeholder bundle text (src/mystassetsvalrodor, named in the README): an unindented line
    // `<Type> <name> [: components]` is an asset; under a GameObject, lines indented two spaces per level are its
    // children `<name> [(inactive)] [: components]`; a component is `Type` or `Type[field=value; field=value]`.
    // Beyond string/bool/int/float/enum and Vector3 ("x y z"), a field of a UnityEngine.Object type may name another asset of the bundle.
    public class AssetBundle : Object
    {
        private readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();
        private AssetBundle() { }

        // Unity looks bundle assets up without regard to case.
        public T LoadAsset<T>(string name) where T : Object
        {
            foreach (var a in assets)
                if (a.Value is T t && string.Equals(a.Key, name, StringComparison.OrdinalIgnoreCase)) return t;
            return null;
        }

        public static AssetBundle LoadFromStream(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            var bundle = new AssetBundle();
            var refs = new List<(object target, Action<object> set, Type type, string asset, int line)>();
            var stack = new List<GameObject>();
            int lineNo = 0;
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lineNo++;
                    string text = line.TrimEnd();
                    if (text.Trim().Length == 0 || text.TrimStart().StartsWith("#")) continue;
                    // A line that cannot be read throws InvalidDataException naming the line
                    // number; Unity's bundle loaders instead log an error and return null for data
                    // they cannot read.
                    try { ReadLine(bundle, text, stack, refs, lineNo); }
                    catch (Exception e) when (!(e is InvalidDataException)) { throw Bad(lineNo, text, e.Message); }
                }
            }
            foreach (var r in refs)
            {
                Object found = null;
                foreach (var a in bundle.assets)
                    if (r.type.IsInstanceOfType(a.Value) && string.Equals(a.Key, r.asset, StringComparison.OrdinalIgnoreCase)) { found = a.Value; break; }
                if (!found) throw new InvalidDataException($"asset bundle line {r.line}: no {r.type.Name} asset named '{r.asset}'");
                r.set(found);
            }
            foreach (var a in bundle.assets)
                if (a.Value is Sprite s) s.texture = bundle.LoadAsset<Texture2D>(a.Key) ?? new Texture2D { name = a.Key };
            return bundle;
        }

        private static void ReadLine(AssetBundle bundle, string text, List<GameObject> stack,
            List<(object, Action<object>, Type, string, int)> refs, int lineNo)
        {
            int indent = text.Length - text.TrimStart(' ').Length;
            string body = text.Substring(indent);
            string components = null;
            int colon = body.IndexOf(" : ", StringComparison.Ordinal);
            if (colon >= 0) { components = body.Substring(colon + 3).Trim(); body = body.Substring(0, colon); }
            if (indent == 0)
            {
                stack.Clear();
                int sp = body.IndexOf(' ');
                if (sp < 0) throw Bad(lineNo, text, "expected `<Type> <name>`");
                string typeName = body.Substring(0, sp), name = body.Substring(sp + 1).Trim();
                if (typeName == "GameObject")
                {
                    GameObject root = Node(name, components, refs, lineNo, text, out bool inactive);
                    if (inactive) root.SetActive(false);
                    stack.Add(root);
                    bundle.assets.Add(new KeyValuePair<string, Object>(StripInactive(name, out _), root));
                    return;
                }
                if (components != null) throw Bad(lineNo, text, "only GameObject assets carry components");
                Object made;
                if (typeName == "Material") made = new Material((Shader)null);
                else
                {
                    Type t = FindType(typeName, x => typeof(Object).IsAssignableFrom(x) && !typeof(Component).IsAssignableFrom(x) && x != typeof(GameObject))
                        ?? throw Bad(lineNo, text, $"unknown asset type '{typeName}'");
                    // Assets other than GameObjects come out as fresh instances that carry only a
                    // name, as does the shaderless Material at 299; a bundle loaded by Unity gives
                    // them the content they were built with.
                    made = (Object)Activator.CreateInstance(t, true);
                }
                made.name = name;
                bundle.assets.Add(new KeyValuePair<string, Object>(name, made));
                return;
            }
            if (stack.Count == 0) throw Bad(lineNo, text, "indented line without a GameObject asset above it");
            if (indent % 2 != 0 || indent / 2 > stack.Count) throw Bad(lineNo, text, "indent must be two spaces per level, one level deeper at most");
            int depth = indent / 2;
            stack.RemoveRange(depth, stack.Count - depth);
            GameObject child = Node(body.Trim(), components, refs, lineNo, text, out bool off);
            child.transform.SetParent(stack[depth - 1].transform);
            if (off) child.SetActive(false);
            stack.Add(child);
        }

        private static string StripInactive(string name, out bool inactive)
        {
            inactive = name.EndsWith("(inactive)", StringComparison.Ordinal);
            return inactive ? name.Substring(0, name.Length - "(inactive)".Length).Trim() : name.Trim();
        }

        private static GameObject Node(string name, string components, List<(object, Action<object>, Type, string, int)> refs,
            int lineNo, string text, out bool inactive)
        {
            GameObject go = StandIn.NewPrefab(StripInactive(name, out inactive));
            if (components == null) return go;
            foreach (string spec in SplitTop(components))
            {
                var m = Regex.Match(spec, @"^([\w.+`]+)\s*(?:\[(.*)\])?$");
                if (!m.Success) throw Bad(lineNo, text, $"bad component '{spec}'");
                string typeName = m.Groups[1].Value;
                Type t = FindType(typeName, x => typeof(Component).IsAssignableFrom(x)) ?? throw Bad(lineNo, text, $"unknown component '{typeName}'");
                Component c = t == typeof(Transform) ? go.transform : go.AddComponent(t);
                if (!c) throw Bad(lineNo, text, $"could not add component '{typeName}'");
                if (!m.Groups[2].Success) continue;
                foreach (string setting in Regex.Split(m.Groups[2].Value, @"[,;]\s*(?=[A-Za-z_]\w*\s*=)"))
                {
                    int eq = setting.IndexOf('=');
                    if (eq < 0) throw Bad(lineNo, text, $"bad setting '{setting}'");
                    Set(c, setting.Substring(0, eq).Trim(), setting.Substring(eq + 1).Trim(), refs, lineNo, text);
                }
            }
            return go;
        }

        // Commas inside [...] belong to a component's settings, not to the component list.
        private static List<string> SplitTop(string list)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= list.Length; i++)
            {
                if (i == list.Length || (list[i] == ',' && depth == 0))
                {
                    string p = list.Substring(start, i - start).Trim();
                    if (p.Length > 0) parts.Add(p);
                    start = i + 1;
                }
                else if (list[i] == '[') depth++;
                else if (list[i] == ']') depth--;
            }
            return parts;
        }

        private static void Set(Component c, string key, string value, List<(object, Action<object>, Type, string, int)> refs, int lineNo, string text)
        {
            Type memberType = null;
            Action<object> set = null;
            FieldInfo f = c.GetType().GetField(key, BindingFlags.Public | BindingFlags.Instance);
            if (f != null) { memberType = f.FieldType; set = v => f.SetValue(c, v); }
            else
                foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    if (p.Name == key && p.CanWrite && p.GetIndexParameters().Length == 0) { memberType = p.PropertyType; set = v => p.SetValue(c, v); break; }
            if (set == null) throw Bad(lineNo, text, $"{c.GetType().Name} has no public field or property '{key}'");
            if (typeof(Object).IsAssignableFrom(memberType)) { refs.Add((c, set, memberType, value, lineNo)); return; }
            object v;
            var inv = CultureInfo.InvariantCulture;
            if (memberType == typeof(string)) v = value;
            else if (memberType == typeof(bool)) v = bool.Parse(value);
            else if (memberType == typeof(int)) v = int.Parse(value, inv);
            else if (memberType == typeof(float)) v = float.Parse(value, inv);
            else if (memberType.IsEnum) v = Enum.Parse(memberType, value, true);
            else if (memberType == typeof(Vector3))
            {
                string[] xyz = value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                v = new Vector3(float.Parse(xyz[0], inv), float.Parse(xyz[1], inv), float.Parse(xyz[2], inv));
            }
            else throw Bad(lineNo, text, $"'{key}' is a {memberType.Name}; only string, bool, int, float, enum, Vector3 ('x y z') or asset names can be set");
            set(v);
        }

        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        private static bool referencesLoaded;

        // By full or simple name among the loaded assemblies (then the assemblies they reference); two different types with the name are an error.
        private static Type FindType(string name, Predicate<Type> kind)
        {
            if (typeCache.TryGetValue(name, out var cached) && kind(cached)) return cached;
            Type found = Search(name, kind);
            if (found == null && !referencesLoaded) { LoadReferences(); found = Search(name, kind); }
            if (found != null) typeCache[name] = found;
            return found;
        }

        private static Type Search(string name, Predicate<Type> kind)
        {
            Type byFull = null, bySimple = null;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || t.IsAbstract || t.ContainsGenericParameters || !kind(t)) continue;
                    if (t.FullName == name) byFull ??= t;
                    else if (t.Name == name)
                    {
                        if (bySimple != null && bySimple.FullName != t.FullName)
                            throw new InvalidOperationException($"'{name}' is ambiguous ({bySimple.FullName}, {t.FullName}); write the full name");
                        bySimple ??= t;
                    }
                }
            }
            return byFull ?? bySimple;
        }

        private static void LoadReferences()
        {
            referencesLoaded = true;
            var seen = new HashSet<string>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) seen.Add(a.GetName().Name);
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
                foreach (AssemblyName r in queue.Dequeue().GetReferencedAssemblies())
                    if (seen.Add(r.Name))
                        try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
        }

        private static InvalidDataException Bad(int lineNo, string text, string why)
            => new InvalidDataException($"asset bundle line {lineNo}: {why}: \"{text.Trim()}\"");
    }
}
