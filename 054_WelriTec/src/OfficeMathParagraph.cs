/*
 * Represents a math paragraph whose justification is stored as attribute 15010. SetAttr gets a
 * false flag when the value is CenterGroup, the default.
 */
using WelriTec;
using WelriTec.Fields.Caculation;

internal class OfficeMathParagraph : DocumentFilter
{
	internal override bool IsMatch(DocumentObject documentObject)
	{
		// Matches only OfficeMath objects whose inner math object is of type OMath. The && lets
		// the cast run only after the type check has passed.
		return documentObject.DocumentObjectType ==
		       WelriTec.Documents.DocumentObjectType.OfficeMath && ((OfficeMathObject)(object)documentObject).GetMathObject().GetObjectType() == MathObjectType.OMath;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override MathObjectType GetObjectType()
	{
		return MathObjectType.OMathPara;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal MathJustification GetJustification()
	{
		return (MathJustification)this.GetAttr(15010);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetJustification(MathJustification value)
	{
		this.SetAttr(15010, (object)value,
			!(value == MathJustification.CenterGroup));
	}

	public OfficeMathParagraph()
	{
	}
}
