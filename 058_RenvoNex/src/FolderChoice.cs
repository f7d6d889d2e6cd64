/*
 * Wraps one FolderBase whose XML element name picks its concrete type: SearchFolder, Folder,
 * CalendarFolder, ContactsFolder or TasksFolder. Reading an element creates the mapped type, and
 * writing chooses the element name from the object's runtime type.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class FolderChoice
{
	private FolderBase item;

	[XmlElement("SearchFolder", typeof(ExtendedPropertyHolder2)), XmlElement("Folder", typeof(UnreadFolder)), XmlElement("CalendarFolder", typeof(SharingPermissionInfo)), XmlElement("ContactsFolder", typeof(SharingPermissionSet)), XmlElement("TasksFolder", typeof(TasksFolder))]
	public FolderBase Item
	{
		get
		{
			return this.item;
		}
		set
		{
			this.item = value;
		}
	}
}
