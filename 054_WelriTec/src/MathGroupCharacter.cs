/*
 * Exposes a group-character math object's character, position and vertical justification as typed
 * properties over numbered attributes read by bos and written by SetAttr.
 */
using WelriTec.Fields.Caculation;

internal class MathGroupCharacter : ElementFilterBase
{
	internal const char DefaultCharacter = '⏟';

	internal override MathObjectType ObjectType
	{
		get
		{
			return MathObjectType.GroupCharacter;
		}
	}

	internal char Character
	{
		get
		{
			return (char)bos(15280);
		}
		set
		{
			// Each setter's third argument is false only for its default value: ⏟, Bottom or Top.
			SetAttr(15280, value, !(value == '⏟'));
		}
	}

	internal MathPosition Position
	{
		get
		{
			return (MathPosition)bos(15290);
		}
		set
		{
			SetAttr(15290, value, !(value == MathPosition.Bottom));
		}
	}

	internal MathVerticalJustification VerticalJustification
	{
		get
		{
			return (MathVerticalJustification)bos(15300);
		}
		set
		{
			SetAttr(15300, value, !(value == MathVerticalJustification.Top));
		}
	}
}
