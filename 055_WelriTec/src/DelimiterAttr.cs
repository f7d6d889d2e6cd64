/*
 * Exposes a delimiter element's settings as typed properties, each reading or writing one numeric
 * attribute key through the inherited GetValue and SetAttr.
 */
using WelriTec.Fields.Caculation;

internal class DelimiterAttr : MathAttrBase
{
    internal const char OpenParen = '(';

    internal const char CloseParen = ')';

    internal const char VerticalBar = '│';

    internal override MathObjectType ObjectKind
    {
        get { return MathObjectType.Delimiter; }
    }

    internal char OpeningChar
    {
        get { return (char)GetValue(15180); }
        // The last argument is true only when the value differs from GetDefValue's default for
        // this key, so setting '(' passes false.
        set { SetAttr(15180, value, value != OpenParen); }
    }

    internal char ClosingChar
    {
        get { return (char)GetValue(15190); }
        set { SetAttr(15190, value, value != CloseParen); }
    }

    internal char VerticalChar
    {
        get { return (char)GetValue(15200); }
        set { SetAttr(15200, value, value != VerticalBar); }
    }

    internal bool IsGrowable
    {
        get { return (bool)GetValue(15210); }
        // The value itself serves as that flag here, since the default for this key is false.
        set { SetAttr(15210, value, value); }
    }

    internal MathDelimiterShape Shape
    {
        get { return (MathDelimiterShape)GetValue(15220); }
        set { SetAttr(15220, value, value != MathDelimiterShape.Centered); }
    }
}
