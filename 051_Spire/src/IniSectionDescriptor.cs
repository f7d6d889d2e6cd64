/*
 * Presents one IniSection as a read-only PropertyDescriptor. The section name becomes the property
 * name, and the section's Settings becomes the property value. Set, reset and serialize requests
 * are either refused or ignored, so the descriptor never changes the section.
 */
using System;
using System.ComponentModel;
using Spire.DataExport.Utils;

internal class IniSectionDescriptor: PropertyDescriptor
{
	
	private IniSection section;
	
	/// <summary>
	/// A null section throws before the field is set, because section.Name is read while the base
	/// call is being evaluated.
	/// </summary>
	public IniSectionDescriptor(IniSection section, Attribute[] attributes)
	: base(section.Name, attributes)
	{
		this.section = section;
	}
	
	public override AttributeCollection Attributes
	{
		get
		{
			// Creates a new empty collection on each call.
			return new AttributeCollection(null);
		}
	}
	
	public override object GetValue(object component)
	{
		// Ignores the component and returns the same Settings object for any caller.
		return section.Settings;
	}
	
	public override Type PropertyType
	{
		get
		{
			return section.GetType();
		}
	}
	
	public override Type ComponentType
	{
		get
		{
			return section.Settings.GetType();
		}
	}
	
	public override string Description
	{
		get
		{
			// The text is built on each read from the current Settings.Count, so it follows later
			// additions and removals.
			return "" + section.Settings.Count + "";
		}
	}
	
	public override string Category
	{
		get
		{
			return "";
		}
	}
	
	public override string Name
	{
		get
		{
			return section.Name;
		}
	}
	
	public override string DisplayName
	{
		get
		{
			return section.Name;
		}
	}
	
	public override bool IsReadOnly
	{
		get
		{
			return true;
		}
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
