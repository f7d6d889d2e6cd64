/*
 * Reads and writes item property values through the view's property descriptors, and accepts
 * dotted paths such as "A.B.C". Reading hands the whole path to a descriptor extension helper.
 * Writing walks the path to the object that owns the last property, converts the value to that
 * property's type, then sets it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Spire.Windows.Data;

internal class NestedPropertyAccessor : IValueComparer, IDisposable
{
    private ICollectionViewAdv meView;

    public NestedPropertyAccessor(ICollectionViewAdv meView)
    {
        this.meView = meView;
    }

    public virtual object GetComparableValue(object owner, string strPropName)
    {
        PropertyDescriptorCollection collection = this.meView.GetItemPropertyDescriptors();
        object value = PropertyDescriptorExtensions.GetValue(collection, owner, strPropName);
        return value;
    }

    public virtual bool MatchValue(object owner, string strPropName, object value)
    {
        bool flag = false;
        PropertyDescriptorCollection collection = this.meView.GetItemPropertyDescriptors();
        PropertyDescriptor pd = PropertyDescriptorExtensions.GetPropertyDescriptor(collection, strPropName);
        string[] strProps = strPropName.Split(new char[]
        {
            '.'
        });
        int count = strProps.Count<string>();
        bool flag2 = count > 1;

        if (flag2)
        {
            // For "A.B.C" the loop visits A and then B, moving owner to each value and switching
            // to the descriptors of that property's type.
            for (int i = 0; i < count - 1; i++)
            {
                PropertyDescriptor propertyDescriptor = collection.Find(strProps[i], true);
                if (propertyDescriptor != null)
                {
                    owner = propertyDescriptor.GetValue(owner);
                    collection = TypeDescriptor.GetProperties(propertyDescriptor.PropertyType);
                }
            }
        }
        // Nullable conversion runs before general conversion, and false is returned only when no
        // descriptor was found for the path.
        if (pd != null)
        {
            value = PropertyValueHelper.ConvertNullableValue(value, pd.PropertyType);
            value = PropertyValueHelper.ConvertValue(value, pd.PropertyType);
            pd.SetValue(owner, value);
            flag = true;
        }
        return flag;
    }

    public void Dispose()
    {
        this.DisposeCore(true);
    }

    protected virtual void DisposeCore(bool disposing)
    {
        this.meView = null;
    }
}
