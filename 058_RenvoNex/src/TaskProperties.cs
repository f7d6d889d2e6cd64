/*
 * Holds a task's assignment and ownership values. The internal constructor fills them once from a
 * message's named properties, each resolved through orc and then read. After that, plain getters
 * and setters expose the values. SetOwnership is the only setter that validates its input.
 */
using System;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

/// <summary>
/// Helper for all Task named properties.
/// </summary>
internal sealed class TaskProperties
{
	private string assigner;
	private string assignee;
	private string lastUser;
	private string lastDelegate;
	private string owner;
	private int ownership;

	/// <summary>
	/// Leaves every string null and ownership at 0, for values to be set later.
	/// </summary>
	public TaskProperties()
	{

	}

	internal TaskProperties(OutlookMessage propertyCollection)
	{
		// Each named id is first mapped through orc and then read with ReadAuto.
		this.assigner = propertyCollection.ReadAuto(propertyCollection.orc(OutlookNamedPropertyId.TaskAssigner));
		this.assignee = propertyCollection.ReadAuto(propertyCollection.orc(OutlookNamedPropertyId.TaskAssigner));
		this.lastUser = propertyCollection.ReadAuto(propertyCollection.orc(OutlookNamedPropertyId.TaskLastUser));
		this.lastDelegate = propertyCollection.ReadAuto(propertyCollection.orc(OutlookNamedPropertyId.TaskLastDelegate));
		this.owner = propertyCollection.ReadAuto(propertyCollection.orc(OutlookNamedPropertyId.TaskOwner));
		// Ownership is read through a ref into the field, so the field keeps its default of 0
		// unless TryReadInt assigns it.
		propertyCollection.TryReadInt(propertyCollection.orc(OutlookNamedPropertyId.TaskOwnership), ref this.ownership);
	}

	/// <summary>
	/// TaskAssigner address
	/// </summary>
	public string GetAssignerAddress()
	{ 
		return this.assignee; 
	}

	public void SetAssignerAddress(string value)
	{ 
		this.assignee = value; 
	}

	/// <summary>
	/// TaskAssigner
	/// </summary>
	public string GetAssignerName()
	{
		return this.assigner;
	}

	public void SetAssignerName(string value)
	{
		this.assigner = value;
	}

	/// <summary>
	/// TaskLastUser
	/// </summary>
	public string GetLastUser()
	{ 
		return this.lastUser; 
	}

	public void SetLastUser(string value)
	{ 
		this.lastUser = value; 
	}

	/// <summary>
	/// TaskLastDelegate
	/// </summary>
	public string GetLastDelegate()
	{
		return this.lastDelegate;
	}

	public void SetLastDelegate(string value)
	{
		this.lastDelegate = value;
	}

	/// <summary>
	/// TaskOwner
	/// </summary>
	public string GetOwner()
	{ 
		return this.owner; 
	}

	public void SetOwner(string value)
	{ 
		this.owner = value; 
	}

	/// <summary>
	/// TaskOwnership
	/// </summary>
	public OutlookTaskOwnership GetOwnership()
	{
		// The cast is unchecked, so a stored number not defined in OutlookTaskOwnership is
		// returned as is.
		return (OutlookTaskOwnership)this.ownership;
	}

	public void SetOwnership(OutlookTaskOwnership value)
	{
		// Enum.IsDefined rejects values made by casting arbitrary integers, such as
		// (OutlookTaskOwnership)99, which then throw instead of being stored.
		if (Enum.IsDefined(typeof(OutlookTaskOwnership), value))
		{
			this.ownership = (int)value;
		}
		else
		{
			throw new System.ComponentModel.InvalidEnumArgumentException("Unexpected enum value");
		}
	}
}
