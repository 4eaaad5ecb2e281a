// The engine stand-in's Instantiate (stubs/UnityEngine), standing in for Unity's object copy: a hierarchy is
// rebuilt with fresh components whose serialized fields are copied, references inside the copied hierarchy
// pointing at the copies; the copy wakes (Awake, OnEnable) when it is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? place)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                var sourceGo = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                GameObject copy;
                Engine.SuspendAwake();
                try
                {
                    copy = CloneTree(sourceGo, map);
                    foreach (var pair in map.ToArray())
                        if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                    copy.name = sourceGo.name + "(Clone)";
                    if (parent != null) copy.transform.SetParent(parent, worldSpace);
                    if (place != null) copy.transform.SetPositionAndRotation(place.Value.pos, place.Value.rot);
                }
                finally { Engine.ResumeAwake(); }
                Engine.Activate(copy);
                return original is GameObject ? copy : map[original];
            }
            var clone = original.CloneShallow();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false, source.transform.GetType());
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            var st = source.transform;
            var t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (st is RectTransform srt && t is RectTransform rt)
            {
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
                rt.pivot = srt.pivot;
                rt.sizeDelta = srt.sizeDelta;
                rt.anchoredPosition3D = srt.anchoredPosition3D;
            }
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                Engine.ComponentAdded(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in st.children.Where(x => !x.destroyed).ToArray())
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = t;
                t.children.Add(childCopy.transform);
            }
            if (!source.activeSelf) go.SetActive(false);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Views.SerializedFields(from.GetType()))
            {
                var value = Copy(f.GetValue(from), f.FieldType, map, depth);
                if (value != Skip) f.SetValue(to, value);
            }
        }

        static readonly object Skip = new object();

        static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null in this stub, while Unity's serializer turns a null field of a
            // Serializable class type into a fresh instance in the copy.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            // Nesting is cut off here at a depth of 8, shallower than Unity's serialization depth
            // limit of 10; past that point the field keeps what the fresh instance's constructor
            // gave it, and an array or list element becomes null.
            if (depth > 8 || type.IsInterface) return Skip;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), t.GetElementType(), map, depth + 1) is var v && v != Skip ? v : null, i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value)
                    list.Add(Copy(item, t.GetGenericArguments()[0], map, depth + 1) is var v && v != Skip ? v : null);
                return list;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return Skip;
            var obj = Activator.CreateInstance(t, true);
            CopyFields(value, obj, map, depth + 1);
            return obj;
        }
    }
}
