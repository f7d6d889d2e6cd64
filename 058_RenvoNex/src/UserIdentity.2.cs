using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class UserIdentity {
	private PermissionEntry[] permissions;
	private string[] unknownEntries;
	[XmlArrayItem("Permission", IsNullable = false)]
	public PermissionEntry[] Permissions {
		get {
			return this.permissions;
		}
		set {
			this.permissions = value;
		}
	}
	[XmlArrayItem("UnknownEntry", IsNullable = false)]
	public string[] UnknownEntries {
		get {
			return this.unknownEntries;
		}
		set {
			this.unknownEntries = value;
		}
	}
}
