/*
 * Holds one attendee's availability entry for XML serialization in the types namespace: a start
 * time, a conflict flag, a status and an array of conflict data, each a plain get/set over its
 * field.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;

[DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053"), Serializable] 
internal class AttendeeAvailability 
{ 
	private DateTime startTime; 
	private bool isConflicting; 
	private AvailabilityStatus status; 
	private BaseItemType[] attendeeConflictDataArray; 
	public DateTime StartTime 
	{ 
		get 
		{ 
			return this.startTime; 
		} 
		set 
		{ 
			this.startTime = value; 
		} 
	} 
	public bool IsConflicting 
	{ 
		get 
		{ 
			return this.isConflicting; 
		} 
		set 
		{ 
			this.isConflicting = value; 
		} 
	} 
	public AvailabilityStatus Status 
	{ 
		get 
		{ 
			return this.status; 
		} 
		set 
		{ 
			this.status = value; 
		} 
	} 
	/// <summary>
	/// Each listed type lets the serializer write and read an array element as that type, with the
	/// element named after the type.
	/// </summary>
	[XmlArrayItem(typeof(QueryItemsRequest)), XmlArrayItem(typeof(RecurrenceRule)), XmlArrayItem(typeof(OutOfOfficeConflictData)), XmlArrayItem(typeof(RecurrenceSettings))] 
	public BaseItemType[] AttendeeConflictDataArray 
	{ 
		get 
		{ 
			return this.attendeeConflictDataArray; 
		} 
		set 
		{ 
			this.attendeeConflictDataArray = value; 
		} 
	} 
} 
