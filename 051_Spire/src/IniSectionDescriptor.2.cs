/*
 * Exposes one ini section as a read-only property to TypeDescriptor consumers such as a property
 * grid. The property is named after the section, and its value is the section's Settings whatever
 * component is passed. Its description puts the settings count between two encoded strings.
 * SetValue and ResetValue do nothing, and CanResetValue and ShouldSerializeValue both return
 * false, so the value is never written back, reset or persisted.
 */
using System;
using System.ComponentModel;
using Spire.DataExport.Common;
using Spire.DataExport.Utils;

/// <summary>
/// Read-only property descriptor for an ini section.
/// </summary>
internal class IniSectionDescriptor : PropertyDescriptor
{
    private IniSection m_section;

    public IniSectionDescriptor(IniSection section, Attribute[] attributes): base(section.Name, attributes)
    {
        m_section = section;
    }

    public override AttributeCollection Attributes
    {
        // An empty collection is returned here, so the attributes given to the constructor are not
        // reported through this property.
        get { return new AttributeCollection((Attribute[])null); }
    }

    public override object GetValue(object component)
    {
        return m_section.Settings;
    }

    public override Type PropertyType
    {
        get { return m_section.GetType(); }
    }

    public override Type ComponentType
    {
        get { return m_section.Settings.GetType(); }
    }

    public override string Description
    {
        get
        {
            return string.Concat(FormatsExport.b("", 19), m_section.Settings.Count, FormatsExport.b("", 19));
        }
    }

    public override string Category
    {
        get { return FormatsExport.b("", 12); }
    }

    public override string Name
    {
        get { return m_section.Name; }
    }

    public override string DisplayName
    {
        get { return m_section.Name; }
    }

    public override bool IsReadOnly
    {
        get { return true; }
    }

    public override bool CanResetValue(object component)
    {
        return false;
    }

    public override void ResetValue(object component)
    {
    }

    public override void SetValue(object component, object value)
    {
    }

    public override bool ShouldSerializeValue(object component)
    {
        return false;
    }
}
