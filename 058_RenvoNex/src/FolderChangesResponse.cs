/*
 * A response type in the messages namespace that adds a list of folder changes for XML
 * serialization to what RequestBase carries.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages"), GeneratedCode("System.Xml", "2.0.50727.3053"), Serializable, DesignerCategory("code"), DebuggerStepThrough] 
internal class FolderChangesResponse : RequestBase 
{ 
	private FolderChange[] folderChanges; 
	/// <summary>
	/// Each array element is written and read as a FolderChange element in the types namespace, not
	/// the class's messages namespace.
	/// </summary>
	[XmlArrayItem("FolderChange", typeof(FolderChange), IsNullable=false, Namespace="http://schemas.microsoft.com/exchange/services/2006/types")] 
	public FolderChange[] FolderChanges 
	{ 
		get 
		{ 
			return this.folderChanges; 
		} 
		set 
		{ 
			this.folderChanges = value; 
		} 
	} 
} 
