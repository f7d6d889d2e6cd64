/// <summary>
/// Presents a reflected field as a PropertyDescriptor, so a field can be read and written wherever
/// properties are expected. The name and the attributes, inherited ones included, come from the
/// FieldInfo. The component type is the field's declaring type and the property type is the field's
/// type. Equality and hash code follow the wrapped FieldInfo, so two descriptors over the same
/// field match. It always reports writable, non-resettable and serializable, and SetValue writes
/// through reflection before raising the value-changed notification for that component.
/// </summary>
internal class FieldInfoDescriptor : System.ComponentModel.PropertyDescriptor
{
    private System.Reflection.FieldInfo field;

    public FieldInfoDescriptor(System.Reflection.FieldInfo fieldInfo)
        : base(fieldInfo.Name, (System.Attribute[])fieldInfo.GetCustomAttributes(typeof(System.Attribute), true))
    {
        this.field = fieldInfo;
    }

    public System.Reflection.FieldInfo Field
    {
        get
        {
            return this.field;
        }
    }

    public override bool Equals(object obj)
    {
        FieldInfoDescriptor other = obj as FieldInfoDescriptor;
        if (other != null)
        {
            return other.field.Equals(this.field);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return this.field.GetHashCode();
    }

    public override bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public override void ResetValue(object component)
    {
    }

    public override bool CanResetValue(object component)
    {
        return false;
    }

    public override bool ShouldSerializeValue(object component)
    {
        return true;
    }

    public override System.Type ComponentType
    {
        get
        {
            return this.field.DeclaringType;
        }
    }

    public override System.Type PropertyType
    {
        get
        {
            return this.field.FieldType;
        }
    }

    public override object GetValue(object component)
    {
        return this.field.GetValue(component);
    }

    public override void SetValue(object component, object value)
    {
        this.field.SetValue(component, value);
        this.OnValueChanged(component, System.EventArgs.Empty);
    }
}
