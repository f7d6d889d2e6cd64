/*
 * Wraps one boolean as a scalar formula operand and converts it on request to a number, to text or
 * to itself. The static True and False instances are built once in the static constructor for
 * reuse, while the public constructor still allows fresh instances.
 */
using System;
using System.Text;

/// <summary>
/// Склад для хранения значения boolean
/// </summary>
internal class BoolValue : ArrayBase
{
    #region Members
    bool _value;

    internal static readonly BoolValue True;
    internal static readonly BoolValue False;
    #endregion

    #region Ctor
    static BoolValue()
    {
        True = new BoolValue(true);
        False = new BoolValue(false);
    }

    /// <summary>
    /// Создать BoolValue
    /// </summary>
    public BoolValue(bool value)
    {
        _value = value;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Значение операнда
    /// </summary>
    public bool GetFlag()
    {
        return _value;
    }

    public override NodeKind5 GetNodeKind()
    {
        return NodeKind5.Boolean;
    }

    public override object GetValue()
    {
        return _value;
    }

    public override byte GetTokenCode()
    {
        return 29;
    }

    public override bool IsScalar()
    {
        return true;
    }
    #endregion

    #region Methods
    public override bool SetStack(EvaluationContext2 context)
    {
        return false;
    }

    public override BoolValue ToBoolean(ParseContext context)
    {
        return this;
    }

    /// <summary>
    /// Converts only when CellValueEvaluator.ConvertsBoolean accepts the flags, giving 1 for true
    /// and 0 for false; a null result tells the caller the conversion is not allowed.
    /// </summary>
    public override NumberConstant ToNumber(ParseContext context, ArrayFlags flags)
    {
        if (!CellValueEvaluator.ConvertsBoolean(flags))
            return null;

        return new NumberConstant(_value ? 1d : 0d);
    }

    public override TextValue ToText(ParseContext context)
    {
        string text;
        if (_value)
            text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14);
        else
            text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14);
        return new TextValue(text);
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        if (_value)
            builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
        else
            builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
    }

    /// <summary>
    /// Two booleans are the same only when the other operand reports the Boolean node kind and
    /// holds the same value. The cast assumes an operand of that kind is a BoolValue, and a null
    /// other throws because its kind is read first.
    /// </summary>
    public override bool IsSameAs(Operand other)
    {
        if (other.GetNodeKind() == NodeKind5.Boolean)
            return ((BoolValue)other)._value == _value;

        return false;
    }
    #endregion Methods
}
