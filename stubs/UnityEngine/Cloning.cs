// Stand-in for the Unity engine's Instantiate copying of components (serialized fields, references remapped into the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {

	/// <summary>
	/// Component copies for Instantiate. The engine's own components are copied field by field. A script is
	/// constructed anew (so its field initializers run) and gets the fields Unity would serialize: public,
	/// not [NonSerialized], not readonly, of a serializable type (values, strings, engine objects, events,
	/// [Serializable] classes, arrays and Lists of those). Arrays and Lists are copied; other [Serializable]
	/// class instances are shared with the original rather than deep-copied.
	/// </summary>
	internal static class Cloning {
		private static readonly Dictionary<Type, FieldInfo[]> _serialized = new Dictionary<Type, FieldInfo[]>();
		private static readonly Dictionary<Type, FieldInfo[]> _referencing = new Dictionary<Type, FieldInfo[]>();

		private static bool isEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

		internal static Component copyComponent(Component c) {
			Type type = c.GetType();
			Component copy;
			if (isEngineType(type)) {
				copy = (Component)c.shallowCopy();
				copy._awoken = false;
				copy._live = false;
				copy._started = false;
				copy._dead = false;
				copy.onCloned();
			} else {
				copy = (Component)Activator.CreateInstance(type, true);
				if (copy is Behaviour b) {
					b._enabled = ((Behaviour)c)._enabled;
				}
				foreach (FieldInfo f in serializedFields(type)) {
					f.SetValue(copy, copyContainer(f.GetValue(c)));
				}
			}
			return copy;
		}

		private static object copyContainer(object value) {
			if (value is Array array) {
				return array.Clone();
			}
			if (value != null && isList(value.GetType())) {
				return Activator.CreateInstance(value.GetType(), value);
			}
			return value;
		}

		private static bool isList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		private static FieldInfo[] serializedFields(Type type) {
			if (_serialized.TryGetValue(type, out FieldInfo[] fields)) {
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && !isEngineType(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && isSerializable(f.FieldType)) {
						list.Add(f);
					}
				}
			}
			return _serialized[type] = list.ToArray();
		}

		private static bool isSerializable(Type t) {
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) {
				return true;
			}
			if (t.IsArray) {
				return t.GetArrayRank() == 1 && isSerializable(t.GetElementType());
			}
			if (isList(t)) {
				return isSerializable(t.GetGenericArguments()[0]);
			}
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && Attribute.IsDefined(t, typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		/// <summary>Fields below the engine's base classes that can hold objects or events.</summary>
		private static FieldInfo[] referencingFields(Type type) {
			if (_referencing.TryGetValue(type, out FieldInfo[] fields)) {
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Type ft = f.FieldType;
					Type element = ft.IsArray ? ft.GetElementType() : (isList(ft) ? ft.GetGenericArguments()[0] : ft);
					if (typeof(Object).IsAssignableFrom(element) || typeof(UnityEventBase).IsAssignableFrom(ft)) {
						list.Add(f);
					}
				}
			}
			return _referencing[type] = list.ToArray();
		}

		/// <summary>Points references into the original tree at their copies; events get their own listener lists.</summary>
		internal static void remap(Component copy, Dictionary<object, object> map) {
			foreach (FieldInfo f in referencingFields(copy.GetType())) {
				object value = f.GetValue(copy);
				switch (value) {
					case null:
						break;
					case UnityEventBase e:
						f.SetValue(copy, e.copy());
						break;
					case Object o:
						if (map.TryGetValue(o, out object mapped)) {
							f.SetValue(copy, mapped);
						}
						break;
					case Array array:
						Array newArray = (Array)array.Clone();
						for (int i = 0; i < newArray.Length; i++) {
							object item = newArray.GetValue(i);
							if (item != null && map.TryGetValue(item, out object m)) {
								newArray.SetValue(m, i);
							}
						}
						f.SetValue(copy, newArray);
						break;
					case IList list:
						IList newList = (IList)Activator.CreateInstance(value.GetType());
						foreach (object item in list) {
							newList.Add(item != null && map.TryGetValue(item, out object m) ? m : item);
						}
						f.SetValue(copy, newList);
						break;
				}
			}
		}
	}
}
