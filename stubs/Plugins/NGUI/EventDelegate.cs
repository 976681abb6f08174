// Stand-in for NGUI's EventDelegate: a callback stored as a delegate or as a target and method name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Calls either a C# delegate or the method named methodName on target, found by reflection
/// (public or not, on the target's class or a base class). The method receives the values of
/// parameters in order; missing values are passed as null or the type's default.
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>
    /// One argument of a method called by name: a Unity object (obj), optionally one of its fields or
    /// properties (field), or a plain value.
    /// </summary>
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;

        object mValue;
        bool mHasValue;

        public Parameter() { }

        public object value
        {
            get
            {
                if (mHasValue)
                {
                    return mValue;
                }
                if ((object)obj == null || obj == null)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(this.field))
                {
                    return obj;
                }

                Type t = obj.GetType();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo p = t.GetProperty(this.field, flags);
                if (p != null)
                {
                    return p.GetValue(obj, null);
                }
                FieldInfo f = t.GetField(this.field, flags);
                if (f != null)
                {
                    return f.GetValue(obj);
                }
                return null;
            }
            set
            {
                mValue = value;
                mHasValue = true;
            }
        }
    }

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;
    Callback mCachedCallback;

    /// <summary>
    /// Removed from its list after its first call through EventDelegate.Execute(list).
    /// </summary>
    public bool oneShot = false;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    public MonoBehaviour target
    {
        get { return mCachedCallback != null ? mCachedCallback.Target as MonoBehaviour : mTarget; }
        set
        {
            mTarget = value;
            mCachedCallback = null;
        }
    }

    public string methodName
    {
        get { return mCachedCallback != null ? mCachedCallback.Method.Name : mMethodName; }
        set
        {
            mMethodName = value;
            mCachedCallback = null;
        }
    }

    /// <summary>
    /// Arguments for a method called by name. Settable, as the program replaces the whole array.
    /// </summary>
    public Parameter[] parameters
    {
        get { return mParameters; }
        set { mParameters = value; }
    }

    /// <summary>
    /// True when there is something to call: a delegate, or a live target and a method name.
    /// </summary>
    public bool isValid
    {
        get
        {
            if (mCachedCallback != null)
            {
                UnityEngine.Object uo = mCachedCallback.Target as UnityEngine.Object;
                return mCachedCallback.Target == null || (object)uo == null || uo != null;
            }
            return mTarget != null && !string.IsNullOrEmpty(mMethodName);
        }
    }

    /// <summary>
    /// True when valid and the target behaviour (if any) is enabled.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!isValid)
            {
                return false;
            }
            MonoBehaviour mb = target;
            return mb == null || mb.enabled;
        }
    }

    public void Set(Callback call)
    {
        Clear();
        if (call != null)
        {
            mCachedCallback = call;
            mTarget = call.Target as MonoBehaviour;
            mMethodName = call.Method.Name;
        }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mCachedCallback = null;
        mParameters = null;
    }

    /// <summary>
    /// Calls the delegate or the named method. Returns false when there was nothing to call. An
    /// exception thrown by the method is passed on unchanged.
    /// </summary>
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }

        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return false;
        }

        MethodInfo method = FindMethod(mTarget.GetType(), mMethodName, mParameters == null ? 0 : mParameters.Length);
        if (method == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return false;
        }

        ParameterInfo[] infos = method.GetParameters();
        object[] args = new object[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            object v = (mParameters != null && i < mParameters.Length && mParameters[i] != null) ? mParameters[i].value : null;
            Type pt = infos[i].ParameterType;
            if (v == null && pt.IsValueType)
            {
                v = Activator.CreateInstance(pt);
            }
            args[i] = v;
        }

        try
        {
            method.Invoke(mTarget, args);
        }
        catch (TargetInvocationException ex)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
        }
        return true;
    }

    static MethodInfo FindMethod(Type type, string name, int argCount)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
            | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        MethodInfo fallback = null;
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name != name)
                {
                    continue;
                }
                if (m.GetParameters().Length == argCount)
                {
                    return m;
                }
                if (fallback == null)
                {
                    fallback = m;
                }
            }
        }
        return fallback;
    }

    public override string ToString()
    {
        if (mCachedCallback != null || mTarget != null)
        {
            string typeName = target != null ? target.GetType().ToString() : "static";
            return typeName + "/" + methodName;
        }
        return null;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return !isValid;
        }
        Callback call = obj as Callback;
        if (call != null)
        {
            return call.Equals(mCachedCallback) || (call.Target == (object)mTarget && call.Method.Name == mMethodName);
        }
        EventDelegate del = obj as EventDelegate;
        if (del != null)
        {
            return (object)del.mTarget == (object)mTarget && del.mMethodName == mMethodName
                && Equals(del.mCachedCallback, mCachedCallback);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return mMethodName == null ? 0 : mMethodName.GetHashCode();
    }

    /// <summary>
    /// Runs every enabled delegate of the list in order; one-shot delegates are removed after their call.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }

        // Handlers may change the list; run over a snapshot.
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            EventDelegate del = copy[i];
            if (del == null)
            {
                continue;
            }
            if (del.oneShot)
            {
                list.Remove(del);
            }
            if (del.isEnabled)
            {
                del.Execute();
            }
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list != null)
        {
            list.Clear();
            list.Add(del);
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
        {
            return null;
        }
        foreach (EventDelegate existing in list)
        {
            if (existing != null && existing.Equals(callback))
            {
                return existing;
            }
        }
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        Add(list, ev, ev.oneShot);
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate existing in list)
        {
            if (existing != null && existing.Equals(ev))
            {
                return;
            }
        }
        EventDelegate copy = new EventDelegate();
        copy.mTarget = ev.mTarget;
        copy.mMethodName = ev.mMethodName;
        copy.mCachedCallback = ev.mCachedCallback;
        copy.mParameters = ev.mParameters;
        copy.oneShot = oneShot;
        list.Add(copy);
    }
}
