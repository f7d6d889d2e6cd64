using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[DesignerCategory("code")]
[DebuggerStepThrough]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class MeetingSuggestion {
	private DateTime suggestionDate;
	private bool isSuggested;
	private RenvoNex.Implementation.Webservice.Reference.SuggestionQuality quality;
	private ServiceObjectBase[] attendeeConflictDataArray;
	public DateTime GetSuggestionDate() {
		return this.suggestionDate;
	}
	public void SetSuggestionDate(DateTime A_0) {
		this.suggestionDate = A_0;
	}
	public bool GetIsSuggested() {
		return this.isSuggested;
	}
	public void SetIsSuggested(bool A_0) {
		this.isSuggested = A_0;
	}
	public RenvoNex.Implementation.Webservice.Reference.SuggestionQuality GetQuality() {
		return this.quality;
	}
	public void SetQuality(RenvoNex.Implementation.Webservice.Reference.SuggestionQuality A_0) {
		this.quality = A_0;
	}
	[XmlArrayItem(typeof(ServiceObject))]
	[XmlArrayItem(typeof(ItemRequestBase))]
	[XmlArrayItem(typeof(LegacyFreeBusyEntry))]
	[XmlArrayItem(typeof(IndividualConflictData))]
	public ServiceObjectBase[] AttendeeConflictDataArray {
		get {
			return this.attendeeConflictDataArray;
		}
		set {
			this.attendeeConflictDataArray = value;
		}
	}
}
