/*
 * Groups an array of free/busy responses with one ResponseStatus2 under the Exchange messages
 * namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class FreeBusyResponseCollection
{
	private FreeBusyResponseItem[] freeBusyResponseArray;

	private ResponseStatus2 responseStatus;

	/// <summary>
	/// Each entry is written as a FreeBusyResponse element; with IsNullable false, null entries are
	/// left out rather than written as nil.
	/// </summary>
	[XmlArrayItem("FreeBusyResponse", IsNullable = false)]
	public FreeBusyResponseItem[] FreeBusyResponseArray
	{
		get
		{
			return this.freeBusyResponseArray;
		}
		set
		{
			this.freeBusyResponseArray = value;
		}
	}

	public ResponseStatus2 GetResponseStatus()
	{
		return this.responseStatus;
	}

	public void SetResponseStatus(ResponseStatus2 value)
	{
		this.responseStatus = value;
	}
}
