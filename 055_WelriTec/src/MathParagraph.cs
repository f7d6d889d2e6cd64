/// <summary>
/// Math attribute set that reports the OMathPara kind and keeps its justification under a numeric
/// attribute key.
/// </summary>
internal class MathParagraph
	: MathAttrBase {
	/// <summary>
	/// Matches only office-math document objects whose content kind is OMath. Any other object type
	/// gives false.
	/// </summary>
	internal override bool MatchesObject(WelriTec.DocumentObject obj) {
		if (obj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.OfficeMath) {
			return ((MathElement)obj).Content.ObjectKind == WelriTec.Fields.Caculation.MathObjectType.OMath;
		}
		return false;
	}

	internal override WelriTec.Fields.Caculation.MathObjectType ObjectKind {
		get {
			return WelriTec.Fields.Caculation.MathObjectType.OMathPara;
		}
	}

	internal WelriTec.Fields.Caculation.MathJustification Justification {
		get {
			return (WelriTec.Fields.Caculation.MathJustification)GetAttr(15010);
		}
		set {
			// The third argument is true for every value except CenterGroup.
			SetAttr(15010, value,
				value != WelriTec.Fields.Caculation.MathJustification.CenterGroup);
		}
	}
}
