/*
 * Models a math fraction node whose kind is Fraction and whose style is kept in attribute slot
 * 15460; it matches office-math objects whose inner element is a numerator or denominator.
 */
using WelriTec;
using WelriTec.Fields.Caculation;
using WelriTec.Fields.OMath;
using WelriTec.Documents;

internal class FractionObject : MathAttrBase
{
		internal override bool MatchesObject(DocumentObject obj)
		{
			if (obj.DocumentObjectType != DocumentObjectType.OfficeMath)
			{
				return false;
			}
			MathAttrBase mathObject = ((MathElement)obj).ᜄ();
			switch (mathObject.ObjectKind)
			{
			case MathObjectType.Numerator:
				break;
			case MathObjectType.Denominator:
				break;
			default:
				return false;
			}
			return true;
		}

		internal override MathObjectType ObjectKind
		{
			get
			{
				return MathObjectType.Fraction;
			}
		}

		internal MathFractionType FractionType
		{
			get
			{
				return (MathFractionType)czu(15460);
			}
			set
			{
				// The last argument is false only when the style is Bar; every other style passes
				// true.
				SetAttr(15460, value, value != MathFractionType.Bar);
			}
		}
}
