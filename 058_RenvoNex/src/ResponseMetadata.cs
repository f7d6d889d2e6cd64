using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ResponseMetadata {
	
	private EmailAddressType senderField;
	
	private PhaseCode responseKindField;
	
	private bool responseTypeFieldSpecified;
	
	private System.DateTime lastResponseTimeField;
	
	private bool lastResponseTimeFieldSpecified;
	
	public EmailAddressType Sender {
		get {
			return this.senderField;
		}
		set {
			this.senderField = value;
		}
	}
	
	public PhaseCode ResponseKind {
		get {
			return this.responseKindField;
		}
		set {
			this.responseKindField = value;
		}
	}
	
	public System.DateTime LastResponseTime {
		get {
			return this.lastResponseTimeField;
		}
		set {
			this.lastResponseTimeField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool LastResponseTimeSpecified {
		get {
			return this.lastResponseTimeFieldSpecified;
		}
		set {
			this.lastResponseTimeFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool ResponseTypeSpecified {
		get {
			return this.responseTypeFieldSpecified;
		}
		set {
			this.responseTypeFieldSpecified = value;
		}
	}
}
