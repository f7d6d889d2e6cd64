/*
 * Reads and writes members by name through a dynamic member accessor that each instance creates in
 * its constructor and disposes in Dispose.
 */
using System;
using Spire.Windows.Data;

internal class ReflectionPropertyAccessor : IValueComparer, IDisposable
{
    private ICollectionViewAdv meView;

    internal DynamicMemberAccessor reflector;

    public ReflectionPropertyAccessor(ICollectionViewAdv meView)
    {
        this.meView = meView;
        this.reflector = new DynamicMemberAccessor();
    }

    public virtual object GetComparableValue(object owner, string strPropName)
    {
        object value = this.reflector.GetMember(owner, strPropName);
        return value;
    }

    public virtual bool MatchValue(object owner, string strPropName, object value)
    {
        // Any exception from the setter is caught and turned into false, so callers learn only
        // whether the write succeeded.
        bool flag = true;
        try
        {
            this.reflector.SetMember(owner, strPropName, value);
        }
        catch
        {
            flag = false;
        }
        return flag;
    }

    public void Dispose()
    {
        this.reflector.Dispose();
    }
}
