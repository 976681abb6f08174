// Stand-in for NGUI's PropertyBinding and PropertyReference: a component that copies the value of one
// field or property (source) to another (target) every frame, as set up in the inspector.
using System.Reflection;
using UnityEngine;

public class PropertyReference
{
    public Component target;
    public string name;

    public PropertyReference(Component target, string fieldOrPropertyName)
    {
        this.target = target;
        name = fieldOrPropertyName;
    }

    public object Get()
    {
        FieldInfo f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
        if (f != null) return f.GetValue(target);
        PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
        return p != null && p.CanRead ? p.GetValue(target, null) : null;
    }

    public void Set(object value)
    {
        FieldInfo f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
        if (f != null) f.SetValue(target, value);
        else
        {
            PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.CanWrite) p.SetValue(target, value, null);
        }
    }
}

/// <summary>
/// Copies source to target in Update when the source's value changed (the default update condition
/// OnUpdate, direction SourceUpdatesTarget).
/// </summary>
public class PropertyBinding : MonoBehaviour
{
    public PropertyReference source;
    public PropertyReference target;
    object mLast;
    bool mStarted;

    void Update()
    {
        if (source == null || target == null || source.target == null || target.target == null) return;
        object v = source.Get();
        if (mStarted && Equals(v, mLast)) return;
        mStarted = true;
        mLast = v;
        target.Set(v);
    }
}
