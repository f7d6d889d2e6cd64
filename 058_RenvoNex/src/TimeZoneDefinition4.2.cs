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
internal class TimeZoneDefinition4 {
	private int maxEntries;
	private PagingPosition firstEntry;
	private PagingPosition lastEntry;
	public int GetMaxEntries() {
		return this.maxEntries;
	}
	public void SetMaxEntries(int A_0) {
		this.maxEntries = A_0;
	}
	public PagingPosition GetFirstEntry() {
		return this.firstEntry;
	}
	public void SetFirstEntry(PagingPosition A_0) {
		this.firstEntry = A_0;
	}
	public PagingPosition GetLastEntry() {
		return this.lastEntry;
	}
	public void SetLastEntry(PagingPosition A_0) {
		this.lastEntry = A_0;
	}
}
