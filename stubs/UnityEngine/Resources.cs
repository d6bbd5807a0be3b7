// Stand-in for Unity's Resources: reads the Resources/ folder beside the binaries. Text assets by
// name with any extension, audio clips from (empty) placeholder files, game objects from prefab
// text files, one line per object, two spaces of indent per child level:
//   Name [Tag] : Component, Component(field=value, field=value)
// A field holds a number, string, bool or enum name, a Vector2 its x and y parted by a space, a
// rotation its angle about z; a field of an object type names an object of the same prefab. The
// component Transform sets the object's own transform.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

		private static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		private static string FindFile(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir))
				return null;
			string name = Path.GetFileName(path);
			foreach (string file in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(file) == name || Path.GetFileName(file) == name)
					return file;
			return null;
		}

		/// <summary>Missing resources give null, as in Unity.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(GameObject))
				return (T)(Object)LoadPrefab(path);
			string file = FindFile(path);
			if (file == null)
				return null;
			if (typeof(T) == typeof(TextAsset))
				return (T)(Object)new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
			if (typeof(T) == typeof(AudioClip))
				return (T)(Object)new AudioClip { name = Path.GetFileName(path) };
			// Any other asset type gives null in this stub even when the file exists, unlike
			// Unity, which loads assets of any type.
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded in this stub and the operation is returned at once, whereas
			// Unity frees assets that nothing references any more.
			return new AsyncOperation();
		}

		private static GameObject LoadPrefab(string path)
		{
			GameObject prefab;
			if (s_prefabs.TryGetValue(path, out prefab))
				return prefab;
			string file = Path.Combine(Root, path + ".prefab");
			if (!File.Exists(file))
				return null;
			List<GameObject> levels = new List<GameObject>();
			List<KeyValuePair<Action<Object>, string>> references = new List<KeyValuePair<Action<Object>, string>>();
			foreach (string raw in File.ReadAllLines(file))
			{
				if (raw.Trim().Length == 0)
					continue;
				int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
				GameObject go = ParseLine(raw.Trim(), references);
				if (depth > 0)
					go.transform.SetParentRaw(levels[depth - 1].transform);
				if (levels.Count > depth)
					levels.RemoveRange(depth, levels.Count - depth);
				levels.Add(go);
				if (prefab == null)
					prefab = go;
			}
			foreach (KeyValuePair<Action<Object>, string> reference in references)
			{
				Transform target = reference.Value == prefab.name ? prefab.transform : prefab.transform.FindChild(reference.Value);
				if (target == null)
					throw new InvalidDataException("Prefab " + path + " names no object " + reference.Value);
				reference.Key(target.gameObject);
			}
			s_prefabs[path] = prefab;
			return prefab;
		}

		private static GameObject ParseLine(string line, List<KeyValuePair<Action<Object>, string>> references)
		{
			string head = line;
			string comps = string.Empty;
			int colon = line.IndexOf(" : ", StringComparison.Ordinal);
			if (colon >= 0)
			{
				head = line.Substring(0, colon).Trim();
				comps = line.Substring(colon + 3).Trim();
			}
			string tag = null;
			int bracket = head.IndexOf('[');
			if (bracket >= 0)
			{
				tag = head.Substring(bracket + 1, head.IndexOf(']') - bracket - 1);
				head = head.Substring(0, bracket).Trim();
			}
			GameObject go = new GameObject(head, true);
			if (tag != null)
				go.tag = tag;
			foreach (string comp in SplitComponents(comps))
				AddParsedComponent(go, comp, references);
			return go;
		}

		private static List<string> SplitComponents(string text)
		{
			List<string> parts = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i <= text.Length; i++)
			{
				if (i == text.Length || (text[i] == ',' && depth == 0))
				{
					string part = text.Substring(start, i - start).Trim();
					if (part.Length > 0)
						parts.Add(part);
					start = i + 1;
				}
				else if (text[i] == '(')
					depth++;
				else if (text[i] == ')')
					depth--;
			}
			return parts;
		}

		private static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in a.GetTypes())
					if (t.Name == name && typeof(Component).IsAssignableFrom(t))
						return t;
			throw new InvalidDataException("Prefab names an unknown component: " + name);
		}

		private static void AddParsedComponent(GameObject go, string text, List<KeyValuePair<Action<Object>, string>> references)
		{
			int paren = text.IndexOf('(');
			string typeName = paren < 0 ? text : text.Substring(0, paren).Trim();
			Component c = typeName == "Transform" ? go.transform : go.AddComponent(FindType(typeName));
			if (paren < 0)
				return;
			string args = text.Substring(paren + 1, text.LastIndexOf(')') - paren - 1);
			foreach (string pair in args.Split(','))
			{
				string[] kv = pair.Split('=');
				FieldInfo f = c.GetType().GetField(kv[0].Trim(), BindingFlags.Instance | BindingFlags.Public);
				if (f == null)
					throw new InvalidDataException("Prefab sets an unknown field: " + typeName + "." + kv[0]);
				string value = kv[1].Trim();
				if (f.FieldType == typeof(GameObject))
					references.Add(new KeyValuePair<Action<Object>, string>(o => f.SetValue(c, o), value));
				else if (typeof(Component).IsAssignableFrom(f.FieldType))
					references.Add(new KeyValuePair<Action<Object>, string>(o => f.SetValue(c, ((GameObject)o).GetComponent(f.FieldType)), value));
				else if (f.FieldType == typeof(Vector2))
					f.SetValue(c, new Vector2(float.Parse(value.Split(' ')[0], CultureInfo.InvariantCulture), float.Parse(value.Split(' ')[1], CultureInfo.InvariantCulture)));
				else if (f.FieldType == typeof(Quaternion))
					f.SetValue(c, Quaternion.Euler(new Vector3(0f, 0f, float.Parse(value, CultureInfo.InvariantCulture))));
				else if (f.FieldType.IsEnum)
					f.SetValue(c, Enum.Parse(f.FieldType, value));
				else
					f.SetValue(c, f.FieldType == typeof(string) ? value : Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
			}
		}
	}
}
