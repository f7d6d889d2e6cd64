/*
 * Matches whatever the base filter matches, plus OfficeMath objects whose format kind is a
 * subscript or superscript part. The cast to MathElement runs only after that type check passes.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class MathScriptFilter : MathAttrBase
{
	internal override bool MatchesObject(DocumentObject obj)
	{
		if (base.MatchesObject(obj))
		{
			return true;
		}
		if (obj.DocumentObjectType != DocumentObjectType.OfficeMath)
		{
			return false;
		}
		MathObjectType kind = ((MathElement)obj).GetFormat().ObjectKind;
		if (kind == MathObjectType.SubscriptPart)
		{
			return true;
		}
		return kind == MathObjectType.SuperscriptPart;
	}

	internal override MathObjectType ObjectKind
	{
		get
		{
			return MathObjectType.PreSubSuperscript;
		}
	}

	public MathScriptFilter()
	{
	}
}
