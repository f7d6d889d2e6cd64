/*
 * A formula token holding one error value, optionally tied to a sheet reference that is written
 * before it as a prefix. The static constructor creates one shared instance for each error value.
 * AppendTo writes the optional sheet part and '!', then the error's text. Equality compares only
 * the error value.
 */
using System.Text;

internal class ErrorToken : NodeBase
{
    /// <summary>
    /// Shared instances without a sheet, so their formula text is just the error text.
    /// </summary>
    internal static readonly ErrorToken NullRefError;
    internal static readonly ErrorToken DivByZeroError;
    internal static readonly ErrorToken InvalidValueError;
    internal static readonly ErrorToken NAError;
    internal static readonly ErrorToken NameError;
    internal static readonly ErrorToken NumError;
    internal static readonly ErrorToken RefError;
    internal static readonly ErrorToken NullError;
    internal static readonly ErrorToken ValueError;

    private ErrorValue2 m_error;
    private CellAddress m_sheet;

    public ErrorToken(ErrorValue2 error)
    {
        m_error = error;
    }

    /// <summary>
    /// With a sheet, AppendTo writes the reference form, "sheet!error".
    /// </summary>
    public ErrorToken(ErrorValue2 error, CellAddress sheet)
    {
        m_error = error;
        m_sheet = sheet;
    }

    public ErrorValue2 ErrorCode
    {
        get { return m_error; }
    }

    public override SlotKind DataType()
    {
        return SlotKind.Number;
    }

	public override object Value()
	{
		return m_error;
	}

    public override byte TokenCode()
    {
        return 0x1c;
    }

    public override bool __n5feceb66ffc86f38d952786c(Cell env)
    {
        return false;
    }

    public override bool CreateLink()
    {
        return true;
    }

    public override void AppendTo(System.Text.StringBuilder sb, FormulaEvaluationCell referenceSheet)
    {
        // external reference?
        if (m_sheet != null)
        {
            // With a reference sheet, the prefix is written relative to it; without one, the
            // sheet's range is written as is.
            if (referenceSheet != null)
                ReferenceFormatter.AppendReferenceToken(referenceSheet, m_sheet, sb);
            else
                ReferenceFormatter.AppendRange(m_sheet, sb);

            sb.Append('!');
        }

        sb.Append(CodeConverter.FormatToken(m_error));
    }

	/// <summary>
	/// The data type check guards the cast. Tokens of any other type never match. The sheet is
	/// ignored, so equal errors on different sheets compare equal.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(IRangeFormatter data)
	{
		if (data.DataType() == spr863.Value)
			return ((ErrorToken)data).m_error == m_error;

		return false;
	}



	static ErrorToken()
	{
		NullRefError = new ErrorToken(ErrorValue2.NullRef);
		DivByZeroError = new ErrorToken(ErrorValue2.DivByZero);
		InvalidValueError = new ErrorToken(ErrorValue2.InvalidValue);
		NAError = new ErrorToken(ErrorValue2.NA);
		NameError = new ErrorToken(ErrorValue2.Name);
		NumError = new ErrorToken(ErrorValue2.Num);
		RefError = new ErrorToken(ErrorValue2.Ref);
		NullError = new ErrorToken(ErrorValue2.Null);
		ValueError = new ErrorToken(ErrorValue2.Value);
	}
}
