/*
 * Boolean literal node in a formula tree. It holds a fixed true or false value. It resolves to
 * itself, and it reports its data type as Boolean. It renders itself as text through
 * FormulaParserConst.BoolToString, and it becomes 1 or 0 when a number is needed.
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal class BoolToken : NodeBase
{
    private readonly bool m_value;
    private static BoolToken s_trueValue = new BoolToken(true);
    private static BoolToken s_falseValue = new BoolToken(false);

    public BoolToken(bool value)
    {
        m_value = value;
    }

    #region Properties

    public bool Value
    {
        get
        {
            return m_value;
        }
    }

    #endregion

    public override SlotKind DataType()
    {
        return SlotKind.Boolean;
    }

    public override object Items
    {
        get { return m_value; }
    }

    public override byte TokenCode()
    {
        return 29;
    }

    public override bool ConvertPtg(Cell cell)
    {
        return false;
    }

    public override bool CreateLink
    {
        get { return true; }
    }

    /// <summary>
    /// A literal has nothing to look up, so the same instance is returned instead of a copy.
    /// </summary>
    public override BoolToken ResolveReference(FormulaEvaluationCell cell)
    {
        return this;
    }

    /// <summary>
    /// The conversion happens only when FormulaHelpers.HasSecondFlag accepts the kind; otherwise
    /// null is returned. For example, true gives 1 and false gives 0.
    /// </summary>
    public override NumberValue2 ToNumber(FormulaEvaluationCell cell, MarkerKind kind)
    {
        if (!FormulaHelpers.HasSecondFlag(kind))
            return null;

        double number;
        if (m_value)
            number = 1d;
        else
            number = 0d;

        return new NumberValue2(number);
    }

    /// <summary>
    /// Lookups use the same text that AppendTo writes, so matching a Boolean against text goes
    /// through its display form.
    /// </summary>
    public override TextCriteria Lookup(FormulaEvaluationCell cell)
    {
        return new TextCriteria(FormulaParserConst.BoolToString(m_value));
    }

    public override void AppendTo(StringBuilder resultString, FormulaEvaluationCell cell)
    {
        resultString.Append(FormulaParserConst.BoolToString(m_value));
    }

    /// <summary>
    /// Two tokens are equal only when the other reports a Boolean data type and holds the same
    /// value; any other data type gives false.
    /// </summary>
    public override bool Equals(IRangeFormatter other)
    {
        if (other.DataType() == SlotKind.Boolean)
            return ((BoolToken)other).m_value == this.m_value;
        return false;
    }
}
