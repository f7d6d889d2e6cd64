/*
 * Adds nothing to FolderSource; its only role is a separate XML type name in the Exchange messages
 * namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class FolderResponseMessage2 : FolderSource
{
	public FolderResponseMessage2()
	{
	}
}
