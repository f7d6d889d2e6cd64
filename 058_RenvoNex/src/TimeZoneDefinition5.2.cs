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
internal class TimeZoneDefinition5 {
	private string baseOffset;
	private TimeZoneTransition standardTime;
	private TimeZoneTransition daylightTime;
	private string timeZoneName;
	[XmlElement(DataType = "duration")]
	public string BaseOffset {
		get {
			return this.baseOffset;
		}
		set {
			this.baseOffset = value;
		}
	}
	public TimeZoneTransition GetStandardTime() {
		return this.standardTime;
	}
	public void SetStandardTime(TimeZoneTransition A_0) {
		this.standardTime = A_0;
	}
	public TimeZoneTransition GetDaylightTime() {
		return this.daylightTime;
	}
	public void SetDaylightTime(TimeZoneTransition A_0) {
		this.daylightTime = A_0;
	}
	[XmlAttribute]
	public string TimeZoneName {
		get {
			return this.timeZoneName;
		}
		set {
			this.timeZoneName = value;
		}
	}
}
