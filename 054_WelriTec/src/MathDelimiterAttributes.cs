/*
 * Exposes a math delimiter's open, close and separator characters, hidden flag and shape, each
 * read from bow and written through SetAttr under its own integer key. Each setter also passes a
 * flag comparing the new value with a fixed value. ObjectType always reports Delimiter.
 */
using WelriTec.Fields.Caculation;
using WelriTec.Utility;
using WelriTec.Interface;
using WelriTec;

internal class MathDelimiterAttributes : DocumentObjectFilter
{
	#region Members and Constants

	// 0028: Left parenthesis '('
	internal const char OpenChar = '(';

	// 0029: Right parenthesis ')'
	internal const char CloseChar = ')';

	// 2502: Box drawings light vertical '│'
	internal const char SeparatorChar = '│';

	#endregion
	#region properties

	#region SeparatorDelimiter
	internal char SeparatorDelimiter
	{
		get
		{
			return (char)bow(15200);
		}
	
		set
		{
			// 9474 is U+2502, so the flag is false only when the value equals SeparatorChar. The
			// 40 and 41 checks match OpenChar and CloseChar the same way.
			SetAttr(15200, value, value != 9474);
		}
	}
	#endregion

	#region OpenDelimiter
	internal char OpenDelimiter
	{
		get
		{
			return (char)bow(15180);
		}
	
		set
		{
			SetAttr(15180, value, value != 40);
		}
	}
	#endregion

	#region CloseDelimiter
	internal char CloseDelimiter
	{
		get
		{
			return (char)bow(15190);
		}
	
		set
		{
			SetAttr(15190, value, value != 41);
		}
	}

	#endregion

	#region IsHidden
	internal bool IsHidden
	{
		get
		{
			return (bool)bow(15210);
		}
	
		set
		{
			SetAttr(15210, value, value);
		}
	}

	#endregion

	#region Shape
	internal MathDelimiterShape Shape
	{
		get
		{
			return (MathDelimiterShape)bow(15220);
		}
	
		set
		{
			SetAttr(15220, value, value != MathDelimiterShape.Centered);
		}
	}

	#endregion

	#region ObjectType
	internal override MathObjectType ObjectType
	{
		get
		{
			return MathObjectType.Delimiter;
		}
	}
	#endregion
	#endregion
}
