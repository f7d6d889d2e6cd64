/*
 * Reads and writes named members of dynamic objects, such as expandos or other
 * IDynamicMetaObjectProvider implementations, through C# runtime binder call sites. Every instance
 * read or write first asks the object's meta-object whether the member name is among its dynamic
 * member names, and does nothing (or returns null) if it is not. Call sites are cached per object
 * type and member name in a two-level dictionary, and one entry holds both the getter and the
 * setter site. The static helpers use a fresh, uncached call site instead.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

internal class DynamicMemberAccessor : IDisposable
{
    public DynamicMemberAccessor()
    {
        // Outer key is the object's runtime type, inner key is the member name.
        this.binders = new System.Collections.Generic.Dictionary<Type, System.Collections.Generic.Dictionary<string, CallSiteEntry>>();
    }

    public void Dispose()
    {
        // Only a non-empty cache is cleared and released; an empty one is left in place.
        if (this.binders.Count <= 0)
        {
            return;
        }
        this.binders.Clear();
        this.binders = null;
    }

    public static bool IsDynamicObjectType(Type type)
    {
        return typeof(IDynamicMetaObjectProvider).IsAssignableFrom(type);
    }

    public static bool HasDynamicMember(IDynamicMetaObjectProvider dynamicMetaObjectProvider, string propertyName)
    {
        if (dynamicMetaObjectProvider == null)
        {
            return false;
        }
        var type = dynamicMetaObjectProvider.GetType();
        // A meta-object needs an expression for the instance, so a parameter typed as the object's
        // own type stands in for it here.
        var metaObject = dynamicMetaObjectProvider.GetMetaObject(System.Linq.Expressions.Expression.Parameter(type, type.Name));
        // The match is exact and case-sensitive; an object that reports no member names yields
        // false.
        return metaObject.GetDynamicMemberNames().FirstOrDefault(name => name == propertyName) != null;
    }

    public static bool IsMemberValueOfKind(IDynamicMetaObjectProvider dynamicMetaObjectProvider, string propertyName)
    {
        // Names matching the helper's prefix and suffix test are rejected before any binding
        // happens.
        if (IsCompilerGeneratedName(propertyName))
        {
            return false;
        }
        // Builds a new, uncached call site on every call; invoking it throws a
        // RuntimeBinderException if the member cannot be bound.
        var getValue = CreateDynamicGetBinder(dynamicMetaObjectProvider, propertyName);
        var propertyValue = getValue.Target(getValue, dynamicMetaObjectProvider);
        // A missing value cannot be classified by its type, so null counts as not matching.
        if (propertyValue == null)
        {
            return false;
        }
        return PropertyValueHelper.IsSimpleType(propertyValue.GetType());
    }

    public static bool IsCompilerGeneratedName(string propertyName)
    {
        // True only when the name both starts and ends with the strings returned by the helper;
        // the two tests are independent.
        if (propertyName.StartsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 16)) && propertyName.EndsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 16)))
        {
            return true;
        }
        return false;
    }

    private static CallSite<Func<CallSite, object, object>> CreateDynamicGetBinder(object target, string propertyName)
    {
        // One argument info describes the receiver; the delegate takes the call site and the
        // object and returns the member's value.
        var binder = Binder.GetMember(CSharpBinderFlags.None, propertyName, target.GetType(), new[]
        {
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
        });
        return CallSite<Func<CallSite, object, object>>.Create(binder);
    }

    private static CallSite<Func<CallSite, object, object, object>> CreateDynamicSetBinder(object target, string propertyName)
    {
        // Two argument infos describe the receiver and the value being assigned, matching the two
        // object parameters of the delegate.
        var binder = Binder.SetMember(CSharpBinderFlags.None, propertyName, target.GetType(), new[]
        {
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
        });
        return CallSite<Func<CallSite, object, object, object>>.Create(binder);
    }

    private CallSite<Func<CallSite, object, object>> GetCachedGetBinder(Type objectType, string propertyName)
    {
        // Three cases: the type is new, the name is new for a known type, or an entry exists but
        // holds only a setter. The last case arises when GetCachedSetBinder created the entry
        // first.
        if (!this.binders.ContainsKey(objectType))
        {
            var getValue = CreateDynamicGetBinder(objectType, propertyName);
            var entries = new System.Collections.Generic.Dictionary<string, CallSiteEntry>();
            var entry = new CallSiteEntry();
            entry.SetGetterSite(getValue);
            entries.Add(propertyName, entry);
            this.binders.Add(objectType, entries);
        }
        else
        {
            var entries = this.binders[objectType];
            if (!entries.ContainsKey(propertyName))
            {
                var getValue = CreateDynamicGetBinder(objectType, propertyName);
                var entry = new CallSiteEntry();
                entry.SetGetterSite(getValue);
                entries.Add(propertyName, entry);
            }
            else if (entries[propertyName].GetGetterSite() == null)
            {
                var getValue = CreateDynamicGetBinder(objectType, propertyName);
                entries[propertyName].SetGetterSite(getValue);
            }
        }
        // At this point every path has stored a getter, so the lookup cannot miss.
        return this.binders[objectType][propertyName].GetGetterSite();
    }

    private CallSite<Func<CallSite, object, object, object>> GetCachedSetBinder(Type objectType, string propertyName)
    {
        // Mirrors GetCachedGetBinder. An entry that so far holds only a getter gets its setter
        // added here rather than being replaced.
        if (!this.binders.ContainsKey(objectType))
        {
            var setValue = CreateDynamicSetBinder(objectType, propertyName);
            var entries = new System.Collections.Generic.Dictionary<string, CallSiteEntry>();
            var entry = new CallSiteEntry();
            entry.SetSetterSite(setValue);
            entries.Add(propertyName, entry);
            this.binders.Add(objectType, entries);
        }
        else
        {
            var entries = this.binders[objectType];
            if (!entries.ContainsKey(propertyName))
            {
                var setValue = CreateDynamicSetBinder(objectType, propertyName);
                var entry = new CallSiteEntry();
                entry.SetSetterSite(setValue);
                entries.Add(propertyName, entry);
            }
            else if (entries[propertyName].GetSetterSite() == null)
            {
                var setValue = CreateDynamicSetBinder(objectType, propertyName);
                entries[propertyName].SetSetterSite(setValue);
            }
        }
        return this.binders[objectType][propertyName].GetSetterSite();
    }

    public void SetMember(object target, string propertyName, object value)
    {
        // The cast throws InvalidCastException for a non-dynamic target. A null target passes the
        // cast and fails the member check, so nothing is written.
        if (!HasDynamicMember((IDynamicMetaObjectProvider) target, propertyName))
            return;
        var setValue = GetCachedSetBinder(target.GetType(), propertyName);
        // The call site's result is discarded.
        setValue.Target(setValue, target, value);
    }

    /// <summary>
    /// Holds up to one getter and one setter site for a single member; each stays null until first
    /// requested.
    /// </summary>
    private class CallSiteEntry
    {
        public CallSite<Func<CallSite, object, object>> GetGetterSite()
        {
            return this.getterSite;
        }

        public void SetGetterSite(CallSite<Func<CallSite, object, object>> value)
        {
            this.getterSite = value;
        }

        public CallSite<Func<CallSite, object, object, object>> GetSetterSite()
        {
            return this.setterSite;
        }

        public void SetSetterSite(CallSite<Func<CallSite, object, object, object>> value)
        {
            this.setterSite = value;
        }

        private CallSite<Func<CallSite, object, object>> getterSite;
        private CallSite<Func<CallSite, object, object, object>> setterSite;
    }

    public object GetMember(object target, string propertyName)
    {
        // Returns null both when the member is absent and when its value is null, so callers
        // cannot tell the two apart.
        if (HasDynamicMember((IDynamicMetaObjectProvider) target, propertyName))
        {
            var getValue = GetCachedGetBinder(target.GetType(), propertyName);
            var value = getValue.Target(getValue, target);
            return value;
        }
        return null;
    }

    private System.Collections.Generic.Dictionary<Type, System.Collections.Generic.Dictionary<string, CallSiteEntry>> binders;
}
