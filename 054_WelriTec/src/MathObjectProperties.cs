/// <summary>
/// A DocumentObjectFilter that reports MathObjectType.Array and exposes justification, enabled,
/// hidden, spacing rule and count as typed accessors over numeric attribute keys through GetAttr
/// and SetAttr. Each setter passes a third argument that is false when the value is Center, Single,
/// zero or false, and true otherwise. Getters cast the stored object back to its type.
/// </summary>
internal class MathObjectProperties : DocumentObjectFilter {
	internal override WelriTec.Fields.Caculation.MathObjectType GetObjectType() {
		return WelriTec.Fields.Caculation.MathObjectType.Array;
	}
	internal WelriTec.Fields.Caculation.MathBaseJustification GetJustification() {
		return (WelriTec.Fields.Caculation.MathBaseJustification)GetAttr(15230);
	}
	internal void SetJustification(WelriTec.Fields.Caculation.MathBaseJustification A_0) {
		SetAttr(15230, A_0, !(A_0 == WelriTec.Fields.Caculation.MathBaseJustification.Center));
	}
	internal bool GetEnabled() {
		return (bool)GetAttr(15240);
	}
	internal void SetEnabled(bool A_0) {
		SetAttr(15240, A_0, A_0);
	}
	internal bool GetHidden() {
		return (bool)GetAttr(15250);
	}
	internal void SetHidden(bool A_0) {
		SetAttr(15250, A_0, A_0);
	}
	internal WelriTec.Fields.Caculation.MathSpacingRule GetSpacingRule() {
		return (WelriTec.Fields.Caculation.MathSpacingRule)GetAttr(15270);
	}
	internal void SetSpacingRule(WelriTec.Fields.Caculation.MathSpacingRule A_0) {
		SetAttr(15270, A_0, !(A_0 == WelriTec.Fields.Caculation.MathSpacingRule.Single));
	}
	internal int GetCount() {
		return (int)GetAttr(15260);
	}
	internal void SetCount(int A_0) {
		SetAttr(15260, A_0, !(A_0 == 0));
	}
}
