/*
 * Exposes one IniSetting as a property that a PropertyGrid-style component model can show and
 * edit. The descriptor takes its name, type and value from the wrapped setting and ignores the
 * component argument that the grid passes in. Reads and writes go straight to the setting's Value.
 * The description joins the setting's type name, its value and its own description.
 */
using Spire.DataExport.Utils;
using System;
using System.Collections;
using System.ComponentModel;

internal class IniSettingDescriptor : PropertyDescriptor
{
    /// <summary>
    /// The only state: every member reads or updates this setting.
    /// </summary>
    private IniSetting setting;

    #region ctor

    public IniSettingDescriptor(IniSetting entity, Attribute[] attributes) : base(entity.Name, attributes)
    {
        setting = entity;
    }

    #endregion ctor

    #region PropertyDescriptor

    public override AttributeCollection Attributes
    {
        // Gives an empty collection, not the attributes handed to the constructor.
        get { return new AttributeCollection(null); }
    }

    public override object GetValue(object component)
    {
        return setting.Value;
    }

    public override Type PropertyType
    {
        get { return setting.OriginalType; }
    }

    public override Type ComponentType
    {
        get { return setting.GetType(); }
    }

    public override string Description
    {
        get
        {
            string enter = "/r/n";
            // An empty description drops the third part, leaving only type name and value.
            if (setting.Description.Length == 0)
            {
                return setting.TypeName + enter + setting.Value;
            }
            else
            {
                return setting.TypeName + enter + setting.Value + enter + setting.Description;
            }
        }
    }

    public override string Name
    {
        get { return setting.Name; }
    }

    public override string DisplayName
    {
        get { return setting.Name; }
    }

    public override bool CanResetValue(object component)
    {
        return true;
    }

    public override bool IsReadOnly
    {
        get
        {
            // A setting whose type is ArrayList is switched to read-only here, and the flag stays
            // set on the setting after this getter returns.
            if (setting.OriginalType == typeof(ArrayList))
            {
                setting.ReadonlyInPG = true;
            }
            return setting.ReadonlyInPG;
        }
    }

    public override void ResetValue(object component)
    {
    }

    public override void SetValue(object component, object value)
    {
        setting.Value = value;
    }

    public override bool ShouldSerializeValue(object component)
    {
        // Returning false marks the value as never changed from its default.
        return false;
    }

    #endregion PropertyDescriptor
}
