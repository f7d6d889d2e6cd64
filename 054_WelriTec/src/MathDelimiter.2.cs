using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Caculation;

/// <summary>
/// A delimiter math object that keeps its open, close and separator characters, stretchiness and
/// shape as keyed attributes of the MathFilter base. Each getter reads its key through due and
/// casts the result. Each setter passes the value to SetAttr with a flag that is true only when the
/// value differs from that property's default constant.
/// </summary>
internal class MathDelimiter : MathFilter
{
    internal const char LeftParenChar = '(';
    internal const char RightParenChar = ')';
    internal const char SeparatorBar = '│';

    [System.Runtime.CompilerServices.SpecialName]
    internal override MathObjectType __n5feceb66ffc86f38d952786c()
    {
        return MathObjectType.Delimiter;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal char GetOpenChar()
    {
        return (char)this.due(15180);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOpenChar(char value)
    {
        // For example, setting '[' passes true and setting '(' passes false.
        this.SetAttr(15180, value, value != '(');
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal char GetCloseChar()
    {
        return (char)this.due(15190);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCloseChar(char value)
    {
        this.SetAttr(15190, value, value != ')');
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal char GetSeparatorChar()
    {
        return (char)this.due(15200);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSeparatorChar(char value)
    {
        this.SetAttr(15200, value, value != '│');
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsStretchy()
    {
        return (bool)this.due(15210);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsStretchy(bool value)
    {
        // Here the flag equals the value, so it is true only for a stretchy delimiter.
        this.SetAttr(15210, value, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal MathDelimiterShape GetShape()
    {
        return (MathDelimiterShape)this.due(15220);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShape(MathDelimiterShape value)
    {
        // The flag is false only for Centered.
        this.SetAttr(15220, value, value != MathDelimiterShape.Centered);
    }
}
