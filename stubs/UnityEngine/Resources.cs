// Stand-in for the Unity engine (UnityEngine): plain, no rendering, no sound. Text assets are read
// from the Resources folder; every other asset is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Resources
    {
        private const int MaxDepth = 4;
        private static readonly Dictionary<string, Object> g_Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> g_BehaviourTypes = new Dictionary<string, Type>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        private static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                return LoadText(path);
            }
            if (type == typeof(Object))
            {
                Object text = LoadText(path);
                if (text != null)
                {
                    return text;
                }
                // An untyped load that finds no text gives an AudioClip when the path contains
                // SOUND in any letter case, and a GameObject otherwise, whereas Unity returns
                // whatever asset is stored at the path.
                type = path.ToUpperInvariant().Contains("SOUND") ? typeof(AudioClip) : typeof(GameObject);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return LoadPrefab(path, type);
            }
            string key = type.FullName + ":" + path;
            Object asset;
            if (!g_Cache.TryGetValue(key, out asset) || Object.IsNull(asset))
            {
                // A path with no asset still yields a blank for any concrete type with a
                // parameterless constructor, where Unity's Resources.Load returns null.
                asset = MakeBlank(type, path);
                g_Cache[key] = asset;
            }
            return asset;
        }

        private static Object MakeBlank(Type type, string path)
        {
            Object asset;
            if (type == typeof(Material))
            {
                asset = new Material((Shader)null);
            }
            else if (type == typeof(Shader))
            {
                asset = new Shader();
            }
            else if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            asset.name = path;
            return asset;
        }

        private static TextAsset LoadText(string path)
        {
            string full = Path.Combine(Engine.ResourcesFolder, path);
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string found = Directory.GetFiles(dir, file + ".*")
                .Where(f => Path.GetFileNameWithoutExtension(f) == file)
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
            if (found == null)
            {
                return null;
            }
            // Each call reads the file into a new TextAsset, while Unity hands back the same
            // loaded object on repeated loads.
            TextAsset asset = new TextAsset(File.ReadAllText(found));
            asset.name = file;
            return asset;
        }

        private static Object LoadPrefab(string path, Type type)
        {
            string key = "prefab:" + path;
            Object cached;
            GameObject prefab;
            if (g_Cache.TryGetValue(key, out cached) && !Object.IsNull(cached))
            {
                prefab = (GameObject)cached;
            }
            else
            {
                string file = Path.GetFileName(path);
                prefab = new GameObject(file, false);
                Type behaviour = FindBehaviourType(file);
                if (behaviour != null)
                {
                    AddBlank(prefab, behaviour, 0);
                }
                g_Cache[key] = prefab;
            }
            if (type == typeof(GameObject))
            {
                return prefab;
            }
            Component c = prefab.GetComponent(type);
            // A component the prefab lacks is added as a blank, whereas Unity returns null for it.
            if (c == null && !type.IsAbstract)
            {
                c = AddBlank(prefab, type, 0);
            }
            return c;
        }

        // Adds the component and fills its null serialized component fields with blank children.
        private static Component AddBlank(GameObject go, Type type, int depth)
        {
            // Unity leaves an unassigned serialized reference null; here FillFields gives it a
            // blank object, down to MaxDepth levels of nesting.
            Component c = go.AddComponent(type);
            if (c is MonoBehaviour && depth < MaxDepth)
            {
                FillFields(c, depth);
            }
            return c;
        }

        private static void FillFields(Component owner, int depth)
        {
            foreach (FieldInfo f in Engine.SerializedFields(owner.GetType()))
            {
                Type ft = f.FieldType;
                if (!typeof(Component).IsAssignableFrom(ft) || !Object.IsNull(f.GetValue(owner) as Object))
                {
                    continue;
                }
                if (ft.IsAbstract && !typeof(Transform).IsAssignableFrom(ft))
                {
                    continue;
                }
                // Each blank part stands in a blank holder of its own, as a prefab's parts do, so
                // a script that copies a part's parent copies just that part.
                GameObject holder = new GameObject(f.Name, owner.gameObject.m_IsScene);
                holder.transform.SetParentRaw(owner.transform, false);
                GameObject child = new GameObject(f.Name, owner.gameObject.m_IsScene);
                child.transform.SetParentRaw(holder.transform, false);
                Component value;
                if (typeof(Transform).IsAssignableFrom(ft))
                {
                    value = child.transform;
                }
                else if (typeof(Button).IsAssignableFrom(ft))
                {
                    Button button = (Button)child.AddComponent(ft);
                    button.targetGraphic = child.AddComponent<Image>();
                    GameObject label = new GameObject("Text", owner.gameObject.m_IsScene);
                    label.transform.SetParentRaw(child.transform, false);
                    label.AddComponent<Text>();
                    value = button;
                }
                else
                {
                    value = AddBlank(child, ft, depth + 1);
                }
                f.SetValue(owner, value);
            }
        }

        private static Type FindBehaviourType(string name)
        {
            Type found;
            if (g_BehaviourTypes.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                found = types.FirstOrDefault(t => t.Name == name && !t.IsAbstract && !t.ContainsGenericParameters
                    && typeof(MonoBehaviour).IsAssignableFrom(t));
                if (found != null)
                {
                    break;
                }
            }
            if (found != null)
            {
                // Misses are not kept: the assembly holding the class may load later.
                g_BehaviourTypes[name] = found;
            }
            return found;
        }
    }
}
