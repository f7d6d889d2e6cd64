using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class PullNotificationSubscription : NotificationSubscription {
	private int timeoutMinutes;
	public int GetTimeoutMinutes() {
		return this.timeoutMinutes;
	}
	public void SetTimeoutMinutes(int A_0) {
		this.timeoutMinutes = A_0;
	}
}
