/*
 * Exposes the character, position and vertical justification of a math group-character object as
 * attributes 15280, 15290 and 15300. Each getter casts whatever GetAttr returns to the expected
 * type.
 */
using WelriTec.Fields.Caculation;

internal class OfficeMathGroupCharacter : DocumentFilter
{
	internal const char DefaultCharacter = '⏟';

	[System.Runtime.CompilerServices.SpecialName]
	internal override MathObjectType GetObjectType()
	{
		return MathObjectType.GroupCharacter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal char GetCharacter()
	{
		return (char)this.GetAttr(15280);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCharacter(char value)
	{
		// The flag passed to SetAttr is false exactly when the value equals its default: the '⏟'
		// character here, Bottom for position and Top for vertical justification.
		this.SetAttr(15280, (object)value, !(value == DefaultCharacter));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal MathPosition GetPosition()
	{
		return (MathPosition)this.GetAttr(15290);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPosition(MathPosition value)
	{
		this.SetAttr(15290, (object)value,
			!(value == MathPosition.Bottom));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal MathVerticalJustification GetVerticalJustification()
	{
		return (MathVerticalJustification)this.GetAttr(15300);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetVerticalJustification(MathVerticalJustification value)
	{
		this.SetAttr(15300, (object)value,
			!(value == MathVerticalJustification.Top));
	}

	public OfficeMathGroupCharacter()
	{
	}
}
