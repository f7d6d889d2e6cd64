/*
 * Exposes one StyleInfoProperty as a ComponentModel property whose name, display name and type all
 * come from that property. Every value operation casts the component to BordersCopier and forwards
 * the property to it, and any other component yields false, null or no action.
 */
using System;
using System.ComponentModel;
using Spire.Windows.Styles;

internal class StylePropertyDescriptor : PropertyDescriptor
{
	public StylePropertyDescriptor(StyleInfoProperty property, Type componentType, Attribute[] attributes) : base(property.PropertyName, attributes)
	{
		this.componentType = componentType;
		this.property = property;
	}

	public override bool CanResetValue(object comp)
	{
		BordersCopier copier = comp as BordersCopier;
		bool result;
		if (copier == null)
		{
			result = false;
		}
		else
		{
			// CanResetValue and ShouldSerializeValue call the same member, so they always return
			// the same result for a given component.
			result = copier.q8(this.property);
		}
		return result;
	}

	public override object GetValue(object comp)
	{
		BordersCopier copier = comp as BordersCopier;
		object result;
		if (copier == null)
		{
			result = null;
		}
		else
		{
			result = copier.q9(this.property);
		}
		return result;
	}

	public override void ResetValue(object comp)
	{
		BordersCopier copier = comp as BordersCopier;
		if (copier == null)
		{
			return;
		}
		copier.b(this.property);
	}

	public override void SetValue(object comp, object value)
	{
		BordersCopier copier = comp as BordersCopier;
		if (copier == null)
		{
			return;
		}
		copier.a(this.property, value);
	}

	public override bool ShouldSerializeValue(object comp)
	{
		BordersCopier copier = comp as BordersCopier;
		bool result;
		if (copier == null)
		{
			result = false;
		}
		else
		{
			result = copier.q8(this.property);
		}
		return result;
	}

	public override Type ComponentType
	{
		get
		{
			return this.componentType;
		}
	}

	public override string DisplayName
	{
		get
		{
			return this.property.PropertyName;
		}
	}

	public override bool IsReadOnly
	{
		get
		{
			// The AttributeCollection indexer returns ReadOnlyAttribute.Default, which is not
			// read-only, when none was supplied, so this is true only for an explicit
			// ReadOnly(true).
			return base.Attributes[typeof(ReadOnlyAttribute)].Equals(ReadOnlyAttribute.Yes);
		}
	}

	public override Type PropertyType
	{
		get
		{
			return this.property.ValueType;
		}
	}

	private StyleInfoProperty property;

	private Type componentType;
}
