/*
 * Describes a math delimiter through attributes stored under fixed numeric keys. Values are read
 * with bou and written with SetAttr; each setter also passes whether the value differs from that
 * attribute's default.
 */
using WelriTec.Fields.Caculation;

internal class MathDelimiterObject : DocumentFilter
{
	internal const char DefaultOpenChar = '(';

	internal const char DefaultCloseChar = ')';

	internal const char DefaultSeparatorChar = '│';

	internal override MathObjectType ObjectType
	{
		get
		{
			return MathObjectType.Delimiter;
		}
	}

	internal char OpenChar
	{
		get
		{
			return (char)bou(15180);
		}
		set
		{
			// For example, setting '[' passes true and setting '(' passes false.
			SetAttr(15180, value, value != '(');
		}
	}

	internal char CloseChar
	{
		get
		{
			return (char)bou(15190);
		}
		set
		{
			SetAttr(15190, value, value != ')');
		}
	}

	internal char SeparatorChar
	{
		get
		{
			return (char)bou(15200);
		}
		set
		{
			SetAttr(15200, value, value != '│');
		}
	}

	internal bool IsVisible
	{
		get
		{
			return (bool)bou(15210);
		}
		set
		{
			// For this flag the value itself is passed, so false is the default.
			SetAttr(15210, value, value);
		}
	}

	internal MathDelimiterShape DelimiterShape
	{
		get
		{
			return (MathDelimiterShape)bou(15220);
		}
		set
		{
			// Centered is the default shape.
			SetAttr(15220, value, value != MathDelimiterShape.Centered);
		}
	}

	public MathDelimiterObject()
	{
	}
}
