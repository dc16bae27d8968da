/*
 * Builds game objects and components from code and sets their serialized fields by name through
 * reflection. Callers pass field values as alternating name/value pairs. Set walks the type
 * hierarchy to find each member, and Convert adapts the value, for example turning a GameObject
 * into a component or an array into a list. Every component added through Add is remembered.
 * Finish must run once building is done: it fills each serialized reference still empty with a new
 * child object, a blank asset or an existing scene component, then clears the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds scene objects in code as a scene file would hold them: fields set by name, buttons wired to public methods, and
/// blank placeholders (child objects, sprites, clips) for every serialized reference the builder leaves empty.
/// </summary>
public static class Kit
{
    /// <summary>
    /// Every component added through Add since the last Finish. Because the list is static, it
    /// collects across all builders until Finish clears it.
    /// </summary>
    static readonly List<Component> built = new List<Component>();
    /// <summary>
    /// Instance members of any visibility, so private serialized fields can be reached.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's local position, rotation and scale at their
        // defaults under the parent, rather than keeping a world position.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Lets callers pass a parent GameObject directly; here parent is dereferenced, so null is not
    /// accepted as it is in the Transform overload.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent, bool active = true) => Obj(name, parent.transform, active);

    /// <summary>Adds a component and sets its fields by name, then remembers it for the placeholders.</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component => (T)Add(go, typeof(T), fields);

    public static Component Add(GameObject go, Type type, params object[] fields)
    {
        // An existing component of the same type is reused, so a second Add on one object sets
        // more fields on that same component and records it again in built.
        Component c = go.GetComponent(type) ?? go.AddComponent(type);
        // Fields come in name/value pairs; the i + 1 bound skips a trailing name that has no
        // value. For example, ("speed", 2f) sets speed to 2.
        for (int i = 0; i + 1 < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        built.Add(c);
        return c;
    }

    /// <summary>A new object holding one component, named after its type unless named.</summary>
    public static T Make<T>(Transform parent, params object[] fields) where T : Component => Add<T>(Obj(typeof(T).Name, parent), fields);

    public static void Set(object target, string name, object value)
    {
        // DeclaredOnly is used at each level because private fields of a base class are not
        // returned when looked up from the derived type; walking BaseType reaches them. On one
        // level a field wins over a property of the same name, and read-only properties are passed
        // over.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
            PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
            if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
        }
        // Reached only when no level of the hierarchy declares a matching field or writable
        // property.
        throw new ArgumentException(target.GetType().Name + " has no field " + name);
    }

    public static object Get(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        // When no field matches, it falls back to a property found on the runtime type, and
        // returns null when there is neither.
        return target.GetType().GetProperty(name, All)?.GetValue(target);
    }

    static object Convert(object value, Type type)
    {
        // A GameObject given for a component field becomes that object's component of the field's
        // type, so passing a character object for an Animator field yields its Animator.
        if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
        // The reverse case: a component given for a GameObject field becomes the object that holds
        // it.
        if (value is Component c && type == typeof(GameObject)) return c.gameObject;
        // Arrays written as new[] { ... } are copied into a new list of the field's type,
        // converting each element, so a GameObject array can fill a list of components.
        if (value is Array a && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            System.Collections.IList l = (System.Collections.IList)Activator.CreateInstance(type);
            foreach (object x in a) l.Add(Convert(x, type.GetGenericArguments()[0]));
            return l;
        }
        // An array whose type differs from the field's array type is rebuilt element by element;
        // an array of the exact type passes through unchanged.
        if (value is Array b && type.IsArray && b.GetType() != type)
        {
            Array n = Array.CreateInstance(type.GetElementType(), b.Length);
            for (int i = 0; i < b.Length; i++) n.SetValue(Convert(b.GetValue(i), type.GetElementType()), i);
            return n;
        }
        // A number given for an enum field becomes that enum; a value that is already an enum is
        // left as it is.
        if (value != null && type.IsEnum && !(value.GetType().IsEnum)) return Enum.ToObject(type, value);
        // Any other value passes through unconverted, and the reflection setter throws if its type
        // does not fit the member.
        return value;
    }

    /// <summary>A button object wired to a public method, as a scene wires it.</summary>
    public static Button Button(string name, Transform parent, UnityAction call = null, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        // The Image is added first, so the button has a graphic on its own object.
        Add<Image>(go);
        Button b = Add<Button>(go);
        // Without a call the button is left unwired, and callers add listeners themselves.
        if (call != null) b.onClick.AddPersistentListener(call);
        return b;
    }

    /// <summary>
    /// The Text starts with the given string, which is empty by default.
    /// </summary>
    public static Text Text(string name, Transform parent, string text = "") => Add<Text>(Obj(name, parent), "text", text);

    /// <summary>
    /// A blank asset of any type that has a parameterless constructor; only its name is set.
    /// </summary>
    public static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>Fills every serialized reference still empty on the components built since the last call, then forgets them.</summary>
    public static void Finish()
    {
        // Iterates over a copy, and destroyed components test false and are skipped. Placeholders
        // are made with AddComponent rather than Add, so they are never recorded or filled
        // themselves.
        foreach (Component c in built.ToList()) if (c) Fill(c);
        built.Clear();
    }

    static void Fill(Component c)
    {
        // The walk stops at the engine's own assembly, so only fields declared by script classes
        // and their non-engine bases are filled.
        for (Type t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
            {
                // Only fields the serializer would store are filled: public or marked
                // SerializeField, and not static, readonly or hidden.
                if (f.IsStatic || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector))) continue;
                object v = f.GetValue(c);
                // A field that holds a live object is kept. A null or destroyed reference is
                // replaced, and non-object fields stay as they are because Placeholder returns
                // null for them.
                if (v is UnityEngine.Object o && o) continue;
                object p = Placeholder(f.Name, f.FieldType, c.transform);
                if (p != null) f.SetValue(c, p);
            }
    }

    static object Placeholder(string name, Type type, Transform parent)
    {
        // References to objects and transforms become a new child of the component's object, named
        // after the field.
        if (type == typeof(GameObject)) return Obj(name, parent);
        if (type == typeof(Transform)) return Obj(name, parent).transform;
        if (type == typeof(RectTransform)) return Obj(name, parent).AddComponent<RectTransform>();
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
        if (typeof(Component).IsAssignableFrom(type))
        {
            // Script component types are never created. The first instance among found objects is
            // used; failing that, one on any object from Runtime.AllObjects; failing that, null.
            if (type.Assembly != typeof(Component).Assembly)
                return UnityEngine.Object.FindObjectsOfType<Component>().FirstOrDefault(type.IsInstanceOfType) ?? AllInactive(type);
            // A Graphic field receives an Image and a Collider field a BoxCollider; any other
            // abstract type stays empty.
            Type concrete = type == typeof(Graphic) ? typeof(Image) : type == typeof(Collider) ? typeof(BoxCollider) : type;
            if (concrete.IsAbstract) return null;
            GameObject go = Obj(name, parent);
            // A Button made here also gets an Image on the same object.
            if (type == typeof(Button)) go.AddComponent<Image>();
            return go.AddComponent(concrete);
        }
        if (type == typeof(VideoClip) || type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(AnimationClip) || type == typeof(Material)
            || type == typeof(RuntimeAnimatorController) || type == typeof(Texture) || type == typeof(Texture2D))
        {
            // Textures become a 1x1 Texture2D and materials a Material without a shader; the other
            // listed asset types are created through their parameterless constructors.
            UnityEngine.Object asset = type == typeof(Texture) || type == typeof(Texture2D) ? new Texture2D(1, 1)
                : type == typeof(Material) ? new Material((Shader)null) : (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        return null;
    }

    /// <summary>
    /// Searches every component of every object Runtime.AllObjects returns, and takes the first of
    /// the requested type.
    /// </summary>
    static Component AllInactive(Type type) => Runtime.AllObjects().SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(type.IsInstanceOfType);
}
