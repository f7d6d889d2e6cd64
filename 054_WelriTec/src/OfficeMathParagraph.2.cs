/*
 * Describes an OMathPara math object with a justification attribute that defaults to CenterGroup.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class OfficeMathParagraph : ElementFilterBase
{
	/// <summary>
	/// Accepts only OfficeMath objects whose chained lookup yields OMath; other object types return
	/// false without a cast.
	/// </summary>
	internal override bool IsMathObject(DocumentObject obj)
	{
		if (obj.DocumentObjectType == DocumentObjectType.OfficeMath)
		{
			return ((DocumentObjectWrapper)(object)obj).ᜄ().ᜀ() == MathObjectType.OMath;
		}
		return false;
	}

	internal override MathObjectType ObjectType
	{
		get
		{
			return MathObjectType.OMathPara;
		}
	}

	internal MathJustification Justification
	{
		get
		{
			return (MathJustification)bos(15010);
		}
		set
		{
			SetAttr(15010, value, !(value == MathJustification.CenterGroup));
		}
	}
}
