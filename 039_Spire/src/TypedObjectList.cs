/*
 * Copies every item of a source sequence into an ArrayList and exposes item property metadata for
 * data binding through ITypedList. The constructor enumerates the source once. Both ITypedList
 * methods defer to the source when it implements ITypedList itself, and otherwise answer from what
 * this list holds.
 */
using System;
using System.Collections;
using System.ComponentModel;

internal class TypedObjectList : ArrayList, ITypedList
{
    #region 字段
    private IEnumerable source;
    private PropertyDescriptorCollection properties;
    #endregion

    #region 构造
    public TypedObjectList(IEnumerable source)
    {
        this.source = source;
        IEnumerator enumerator = source.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                // Descriptors come only from the first non-null item, so later items of other
                // types are described by it; if every item is null, properties stays null and
                // GetItemProperties returns null unless the source is an ITypedList.
                if (current != null && this.properties == null)
                {
                    this.properties = TypeDescriptor.GetProperties(current);
                }
                this.Add(current);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
    #endregion

    #region 方法
    public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
    {
        ITypedList typedList = this.source as ITypedList;
        if (typedList != null)
        {
            return typedList.GetItemProperties(listAccessors);
        }
        return this.properties;
    }

    public string GetListName(PropertyDescriptor[] listAccessors)
    {
        ITypedList typedList = this.source as ITypedList;
        if (typedList != null)
        {
            return typedList.GetListName(listAccessors);
        }
        return "";
    }
    #endregion
}
