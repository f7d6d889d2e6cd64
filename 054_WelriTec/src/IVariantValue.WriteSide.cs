// Written from its callers: the write side of the variant view of a property-set entry (DocumentProperty.FillValue, the .doc property writer).
using System.Runtime.InteropServices;

internal partial interface IVariantValue
{
    void SetId(int id);

    void SetValue(object value);

    void SetVarType(VarEnum type);
}

internal partial class PropertyValue
{
    void IVariantValue.SetId(int id)
    {
        this.RawCount = id;
    }

    void IVariantValue.SetValue(object value)
    {
        this.Value = value;
    }

    void IVariantValue.SetVarType(VarEnum type)
    {
        this.VarType = type;
    }
}
