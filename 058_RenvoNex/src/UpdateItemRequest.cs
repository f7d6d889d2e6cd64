using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class UpdateItemRequest : ResponseMessageBase {
	private FolderIdChoice targetFolder;
	private ItemChange3[] itemChanges;
	private RenvoNex.Implementation.Webservice.Reference.ConflictResolutionType conflictResolution;
	private RenvoNex.Implementation.Webservice.Reference.MessageDispositionType messageDisposition;
	private bool messageDispositionSpecified;
	private RenvoNex.Implementation.Webservice.Reference.CalendarItemUpdateOperationType sendMeetingInvitationsOrCancellations;
	private bool sendMeetingInvitationsOrCancellationsSpecified;
	public FolderIdChoice GetTargetFolder() {
		return this.targetFolder;
	}
	public void SetTargetFolder(FolderIdChoice A_0) {
		this.targetFolder = A_0;
	}
	[XmlArrayItem("ItemChange", Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	public ItemChange3[] ItemChanges {
		get {
			return this.itemChanges;
		}
		set {
			this.itemChanges = value;
		}
	}
	[XmlAttribute]
	public RenvoNex.Implementation.Webservice.Reference.ConflictResolutionType ConflictResolution {
		get {
			return this.conflictResolution;
		}
		set {
			this.conflictResolution = value;
		}
	}
	[XmlAttribute]
	public RenvoNex.Implementation.Webservice.Reference.MessageDispositionType MessageDisposition {
		get {
			return this.messageDisposition;
		}
		set {
			this.messageDisposition = value;
		}
	}
	[XmlIgnore]
	public bool MessageDispositionSpecified {
		get {
			return this.messageDispositionSpecified;
		}
		set {
			this.messageDispositionSpecified = value;
		}
	}
	[XmlAttribute]
	public RenvoNex.Implementation.Webservice.Reference.CalendarItemUpdateOperationType SendMeetingInvitationsOrCancellations {
		get {
			return this.sendMeetingInvitationsOrCancellations;
		}
		set {
			this.sendMeetingInvitationsOrCancellations = value;
		}
	}
	[XmlIgnore]
	public bool SendMeetingInvitationsOrCancellationsSpecified {
		get {
			return this.sendMeetingInvitationsOrCancellationsSpecified;
		}
		set {
			this.sendMeetingInvitationsOrCancellationsSpecified = value;
		}
	}
}
