// Part of the UnityEngine stand-in, for Unity's serializer: serialized fields, Instantiate's copy, JSON assets/prefabs/scenes, placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class Serializer
	{
		/// <summary>
		/// Unity's limit on serialized class nesting is 10 levels; here deeper values are copied as
		/// null or left unfilled from 7.
		/// </summary>
		const int MaxNest = 7;
		internal static int placeholderDepth;
		/// <summary>Fields that the data sets to null: they get no placeholder.</summary>
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<string>> keptNull = new System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<string>>();
		static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static bool referencesLoaded;

		/// <summary>Stand-in types are native in Unity: all their fields are their serialized state.</summary>
		internal static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			}
			if (IsList(t))
			{
				return IsSerializable(t.GetGenericArguments()[0]);
			}
			if (t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || (t.Namespace != null && t.Namespace.StartsWith("System")))
			{
				return false;
			}
			return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) || IsEngine(t);
		}

		/// <summary>The serialized fields of the type and its bases: public or [SerializeField], not [NonSerialized], static or readonly.</summary>
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (fields.TryGetValue(type, out found))
			{
				return found;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && Array.IndexOf(core, t) < 0; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || IsEngine(t) || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
					{
						list.Add(f);
					}
				}
			}
			return fields[type] = list.ToArray();
		}

		internal static object New(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return FormatterServices.GetUninitializedObject(t);
			}
		}

		/// <summary>Textures, sprites, materials, clips...: assets that are blank when their file is missing.</summary>
		internal static bool IsArt(Type t)
		{
			return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract && t != typeof(GameObject)
				&& !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component comp = original as Component;
			GameObject source = original as GameObject ?? (comp != null ? comp.gameObject : null);
			if (source == null)
			{
				Object o = (Object)New(original.GetType());
				CopyFields(original, o, null, 0);
				o.name = original.name + "(Clone)";
				ScriptableObject so = o as ScriptableObject;
				if (so != null)
				{
					so.Wake();
				}
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy;
			EngineHost.defer++;
			try
			{
				copy = CloneTree(source, null, map);
				foreach (KeyValuePair<Object, Object> kv in map)
				{
					if (kv.Key is Component && !(kv.Key is Transform))
					{
						CopyFields(kv.Key, kv.Value, map, 0);
					}
				}
			}
			finally
			{
				EngineHost.defer--;
			}
			copy.name = source.name + "(Clone)";
			if (position != null)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			EngineHost.ActiveChanged(copy);
			return comp != null ? map[comp] : copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			go.active = source.active;
			map[source] = go;
			foreach (Component c in source.components)
			{
				Component n = c is Transform && c.GetType() == go.transform.GetType() ? go.transform : go.CreateComponent(c.GetType());
				if (c is Transform)
				{
					((Transform)n).CopyValues((Transform)c);
				}
				if (c is Behaviour)
				{
					((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
				}
				map[c] = n;
			}
			Link(go, parent);
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		static void Link(GameObject go, Transform parent)
		{
			if (parent != null)
			{
				go.transform.p = parent;
				parent.children.Add(go.transform);
			}
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int nest)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map, nest));
			}
		}

		/// <summary>Values copied, lists and serializable classes deep copied, references into the copied tree remapped.</summary>
		static object CopyValue(object v, Dictionary<Object, Object> map, int nest)
		{
			Object o = v as Object;
			if (v == null || o != null)
			{
				Object mapped;
				return o != null && map != null && map.TryGetValue(o, out mapped) ? mapped : v;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string)
			{
				return v;
			}
			if (nest >= MaxNest)
			{
				return null;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					n.SetValue(CopyValue(a.GetValue(i), map, nest + 1), i);
				}
				return n;
			}
			object copy = New(t);
			IList list = v as IList;
			if (list != null)
			{
				foreach (object e in list)
				{
					((IList)copy).Add(CopyValue(e, map, nest + 1));
				}
				return copy;
			}
			CopyFields(v, copy, map, nest + 1);
			return copy;
		}

		// ---- placeholders ----

		/// <summary>Fills the null serialized fields of a component or asset coming into being (game types only).</summary>
		internal static void FillPlaceholders(Object target)
		{
			if (!IsEngine(target.GetType()))
			{
				Fill(target, target as Component, 0);
			}
		}

		static void Fill(object obj, Component owner, int nest)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				Type ft = f.FieldType;
				object v = f.GetValue(obj);
				HashSet<string> nulls;
				if (IsEngine(f.DeclaringType) || keptNull.TryGetValue(obj, out nulls) && nulls.Contains(f.Name))
				{
					continue;
				}
				if (v != null)
				{
					if (nest < MaxNest && !(v is Object) && !(v is string) && !ft.IsValueType)
					{
						foreach (object e in v as IList ?? new[] { v })
						{
							if (e != null && !(e is Object) && !(e is string) && !e.GetType().IsValueType && !IsEngine(e.GetType()))
							{
								Fill(e, owner, nest + 1);
							}
						}
					}
					continue;
				}
				if (ft == typeof(string))
				{
					v = "";
				}
				else if (ft.IsArray)
				{
					v = Array.CreateInstance(ft.GetElementType(), 0);
				}
				else if (IsList(ft))
				{
					v = New(ft);
				}
				else if (ft.IsAbstract || ft.IsInterface || ft == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(ft))
				{
					continue;
				}
				else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
				{
					// Unity leaves a null GameObject or component reference null; this stub gives
					// it a new child object named after the field, at most two placeholders deep.
					if (owner == null || placeholderDepth >= 2)
					{
						continue;
					}
					v = Placeholder(owner, f.Name, ft);
				}
				else if (typeof(Object).IsAssignableFrom(ft))
				{
					// Unity leaves a missing asset reference null; here it gets a blank asset
					// named after the field.
					v = New(ft);
					((Object)v).name = f.Name;
				}
				else if (!ft.IsValueType && nest < MaxNest)
				{
					v = New(ft);
					Fill(v, owner, nest + 1);
				}
				else
				{
					continue;
				}
				f.SetValue(obj, v);
			}
		}

		/// <summary>A blank child object named after the field, carrying a component of the field's type.</summary>
		static Object Placeholder(Component owner, string name, Type type)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject) || type == typeof(Transform))
			{
				return type == typeof(Transform) ? (Object)go.transform : go;
			}
			placeholderDepth++;
			try
			{
				return go.AddComponent(type);
			}
			finally
			{
				placeholderDepth--;
			}
		}

		// ---- data ----

		/// <summary>Resolves "#A/B" references: from the prefab's root, or (scene) from a root object's name.</summary>
		sealed class Tree
		{
			internal GameObject root;
			internal List<GameObject> roots;

			internal GameObject Find(string path)
			{
				if (root != null)
				{
					return path.Length == 0 ? root : Obj(root.transform.Find(path));
				}
				string[] parts = path.Split(new[] { '/' }, 2);
				foreach (GameObject r in roots)
				{
					if (r.name == parts[0])
					{
						GameObject found = parts.Length == 1 ? r : Obj(r.transform.Find(parts[1]));
						if (found != null)
						{
							return found;
						}
					}
				}
				return null;
			}

			static GameObject Obj(Transform t) { return ReferenceEquals(t, null) ? null : t.gameObject; }
		}

		/// <summary>Reads Resources/PATH.json: a prefab tree (a template outside the world) or an asset; null if there is no file.</summary>
		internal static Object LoadAsset(string path, Type type)
		{
			// Unity loads imported assets; this stub reads JSON text files under
			// EngineHost.ResourcesPath instead.
			string file = Path.Combine(EngineHost.ResourcesPath, path + ".json");
			if (!File.Exists(file))
			{
				return null;
			}
			JObject j = JObject.Parse(File.ReadAllText(file));
			string name = Path.GetFileName(path);
			if (j["components"] != null || j["children"] != null)
			{
				EngineHost.building++;
				try
				{
					List<KeyValuePair<Component, JObject>> pending = new List<KeyValuePair<Component, JObject>>();
					GameObject root = Build(j, null, pending);
					root.name = (string)j["name"] ?? name;
					Resources.cache[path] = root;
					Finish(pending, new Tree { root = root });
					return root;
				}
				finally
				{
					EngineHost.building--;
				}
			}
			Type t = j["$type"] != null ? FindType((string)j["$type"]) : type;
			if (t == null || t.IsAbstract || t == typeof(Object) || !typeof(Object).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
			{
				return null;
			}
			return NewAsset(t, name, j, null, path);
		}

		/// <summary>An asset of that type filled from the JSON object; cached under its path first, if it has one.</summary>
		static Object NewAsset(Type t, string name, JObject j, Tree tree, string path)
		{
			Object asset = (Object)New(t);
			asset.name = name;
			if (path != null)
			{
				Resources.cache[path] = asset;
			}
			Populate(asset, j, tree);
			FillPlaceholders(asset);
			ScriptableObject so = asset as ScriptableObject;
			if (so != null)
			{
				so.Wake();
			}
			return asset;
		}

		/// <summary>Builds the scene's root objects in the world; Awake/OnEnable run once all of them are built.</summary>
		internal static void BuildScene(JObject scene)
		{
			List<GameObject> roots = new List<GameObject>();
			EngineHost.defer++;
			try
			{
				List<KeyValuePair<Component, JObject>> pending = new List<KeyValuePair<Component, JObject>>();
				foreach (JToken child in (JArray)scene["children"] ?? new JArray())
				{
					roots.Add(Build((JObject)child, null, pending));
				}
				Finish(pending, new Tree { roots = roots });
			}
			finally
			{
				EngineHost.defer--;
			}
			foreach (GameObject r in roots)
			{
				EngineHost.ActiveChanged(r);
			}
		}

		static GameObject Build(JObject j, Transform parent, List<KeyValuePair<Component, JObject>> pending)
		{
			GameObject go = new GameObject((string)j["name"] ?? "GameObject");
			go.tag = (string)j["tag"] ?? go.tag;
			go.layer = (int?)j["layer"] ?? 0;
			go.active = (bool?)j["active"] ?? true;
			Link(go, parent);
			foreach (JToken cj in (JArray)j["components"] ?? new JArray())
			{
				Type t = FindType((string)cj["type"]);
				if (t == null || !typeof(Component).IsAssignableFrom(t))
				{
					Debug.LogError("The component type '" + cj["type"] + "' of '" + go.name + "' is missing.");
					continue;
				}
				Component c = t.IsInstanceOfType(go.transform) ? go.transform : go.CreateComponent(t);
				pending.Add(new KeyValuePair<Component, JObject>(c, cj["fields"] as JObject));
			}
			foreach (Component c in go.components.ToArray())
			{
				foreach (RequireComponent r in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
				{
					foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					{
						if (t != null && go.GetComponent(t) == null)
						{
							pending.Add(new KeyValuePair<Component, JObject>(go.CreateComponent(t), null));
						}
					}
				}
			}
			foreach (JToken child in (JArray)j["children"] ?? new JArray())
			{
				Build((JObject)child, go.transform, pending);
			}
			return go;
		}

		static void Finish(List<KeyValuePair<Component, JObject>> pending, Tree tree)
		{
			foreach (KeyValuePair<Component, JObject> p in pending)
			{
				if (p.Value != null)
				{
					Populate(p.Key, p.Value, tree);
				}
			}
			foreach (KeyValuePair<Component, JObject> p in pending)
			{
				FillPlaceholders(p.Key);
			}
		}

		/// <summary>Sets the serialized fields (or else the public settable properties) named in the JSON object.</summary>
		static void Populate(object target, JObject j, Tree tree)
		{
			Type type = target.GetType();
			foreach (JProperty p in j.Properties())
			{
				if (p.Name == "$type")
				{
					continue;
				}
				try
				{
					FieldInfo f = Array.Find(Fields(type), x => x.Name == p.Name);
					if (f != null && p.Value.Type == JTokenType.Null)
					{
						keptNull.GetOrCreateValue(target).Add(f.Name);
					}
					if (f != null)
					{
						f.SetValue(target, Read(p.Value, f.FieldType, tree, f.FieldType.IsValueType ? f.GetValue(target) : null));
						continue;
					}
					PropertyInfo pi = Property(type, p.Name);
					if (pi != null)
					{
						pi.SetValue(target, Read(p.Value, pi.PropertyType, tree, pi.PropertyType.IsValueType && pi.CanRead ? pi.GetValue(target) : null));
					}
				}
				catch (Exception e)
				{
					Debug.LogError("Can't read '" + p.Name + "' of " + type.Name + ": " + (e.InnerException ?? e).Message);
				}
			}
		}

		static PropertyInfo Property(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo pi = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (pi != null && pi.CanWrite && pi.GetIndexParameters().Length == 0)
				{
					return pi;
				}
			}
			return null;
		}

		static object Read(JToken tok, Type type, Tree tree, object existing)
		{
			if (tok.Type == JTokenType.Null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return ReadReference(tok, type, tree);
			}
			if (type.IsEnum)
			{
				return tok.Type == JTokenType.String ? Enum.Parse(type, (string)tok, true) : Enum.ToObject(type, tok.ToObject<long>());
			}
			if (type.IsArray || IsList(type))
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				JArray arr = tok as JArray ?? new JArray(tok);
				IList list = type.IsArray ? Array.CreateInstance(et, arr.Count) : (IList)New(type);
				for (int i = 0; i < arr.Count; i++)
				{
					object e = Read(arr[i], et, tree, null);
					if (type.IsArray)
					{
						list[i] = e;
					}
					else
					{
						list.Add(e);
					}
				}
				return list;
			}
			JObject jo = tok as JObject;
			if (jo != null && !type.IsPrimitive && IsSerializable(type))
			{
				Type t = jo["$type"] != null ? FindType((string)jo["$type"]) ?? type : type;
				object target = existing ?? New(t);
				Populate(target, jo, tree);
				return target;
			}
			return tok.ToObject(type);
		}

		/// <summary>"@Path/Name": an asset or prefab by Resources path; "#A/B": an object of the tree; {...}: an asset written inline.</summary>
		static object ReadReference(JToken tok, Type type, Tree tree)
		{
			if (tok.Type == JTokenType.String)
			{
				string s = (string)tok;
				if (s.StartsWith("@"))
				{
					return Resources.Load(s.Substring(1), type);
				}
				GameObject go = s.StartsWith("#") && tree != null ? tree.Find(s.Substring(1)) : null;
				if (go == null)
				{
					return null;
				}
				return type.IsInstanceOfType(go) ? go : (object)go.GetComponent(type);
			}
			JObject jo = tok as JObject;
			Type t = jo != null && jo["$type"] != null ? FindType((string)jo["$type"]) : type;
			if (jo == null || t == null || !IsArt(t) && !typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract)
			{
				return null;
			}
			return NewAsset(t, "", jo, tree, null);
		}

		/// <summary>A type by full name or name, across the loaded assemblies (and those they reference).</summary>
		internal static Type FindType(string name)
		{
			Type t = null;
			if (name == null || types.TryGetValue(name, out t))
			{
				return t;
			}
			t = Search(name);
			if (t == null && !referencesLoaded)
			{
				referencesLoaded = true;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (UsesEngine(a))
					{
						foreach (AssemblyName r in a.GetReferencedAssemblies())
						{
							try
							{
								Assembly.Load(r);
							}
							catch (Exception)
							{
							}
						}
					}
				}
				t = Search(name);
			}
			if (t != null)
			{
				types[name] = t;
			}
			return t;
		}

		static bool UsesEngine(Assembly a)
		{
			string engine = typeof(Object).Assembly.GetName().Name;
			return a == typeof(Object).Assembly || Array.Exists(a.GetReferencedAssemblies(), r => r.Name == engine);
		}

		static Type Search(string name)
		{
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly a in all)
			{
				Type t = a.GetType(name);
				if (t != null)
				{
					return t;
				}
			}
			foreach (Assembly a in all)
			{
				if (!UsesEngine(a))
				{
					continue;
				}
				Type[] ts;
				try
				{
					ts = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					ts = e.Types;
				}
				foreach (Type t in ts)
				{
					if (t != null && t.Name == name)
					{
						return t;
					}
				}
			}
			return null;
		}
	}
}
