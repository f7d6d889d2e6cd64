using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class UpdateFolderRequest : ResponseMessageBase {
	private FolderChange[] folderChanges;
	[XmlArrayItem("FolderChange", Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	public FolderChange[] FolderChanges {
		get {
			return this.folderChanges;
		}
		set {
			this.folderChanges = value;
		}
	}
}
