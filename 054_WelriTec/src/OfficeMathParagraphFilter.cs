/*
 * Matches office-math objects whose inner object, reached through ᜄ(), reports OMath, and reports
 * itself as OMathPara. Justification is kept under attribute key 15010, and SetJustification's
 * third argument is false only for CenterGroup.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Caculation;

internal class OfficeMathParagraphFilter : DocumentObjectFilter
{
	internal override bool Matches(DocumentObject documentObject)
	{
		if (documentObject.DocumentObjectType == DocumentObjectType.OfficeMath)
		{
			return ((OfficeMathObject)documentObject).ᜄ().GetObjectType() == MathObjectType.OMath;
		}
		return false;
	}

	internal override MathObjectType GetObjectType()
	{
		return MathObjectType.OMathPara;
	}

	internal MathJustification GetJustification()
	{
		return (MathJustification)bow(15010);
	}

	internal void SetJustification(MathJustification value)
	{
		SetAttr(15010, value, value != MathJustification.CenterGroup);
	}
}
