/*
 * An error token in a parsed formula, holding one error code and an optional reference area. Nine
 * shared instances, one per error code and all without an area, are built once in the static
 * constructor. AppendTo renders the token as the area, a '!' separator and then the error text
 * from ErrorConverter.vyi. IsSame treats another expression as equal only when its code matches.
 */
using System.Text;

#pragma warning disable 0282
internal partial class ErrorPtg : ExprNode
{
	public static ErrorPtg NullError;
	public static ErrorPtg ReferenceError;
	public static ErrorPtg NumberError;
	public static ErrorPtg DivisionByZeroError;
	public static ErrorPtg ValueError;
	public static ErrorPtg NameError;
	public static ErrorPtg NotAvailableError;
	public static ErrorPtg NullIntersectionError;
	public static ErrorPtg SingleValueError;

	private ErrorValue2 m_errorCode;
	/// <summary>
	/// Null for the shared instances; when set, AppendTo writes it as a prefix before the '!'.
	/// </summary>
	private Triplet m_area;

	public ErrorPtg(ErrorValue2 type)
	{
		m_errorCode = type;
	}

	public ErrorPtg(ErrorValue2 type, Triplet area)
	{
		m_errorCode = type;
		m_area = area;
	}

	public ErrorValue2 GetErrorCode()
	{
		return m_errorCode;
	}

	public override SlotKind Operand
	{
		get
		{
			return SlotKind.Error;
		}
	}

	public override object Value
	{
		get
		{
			return m_errorCode;
		}
	}

	public override byte GetPtgID
	{
		get
		{
			return 28;
		}
	}

	/// <summary>
	/// Returns false, so an error token never binds to a cell.
	/// </summary>
	public override bool AttachCell(Cell3 map)
	{
		return false;
	}

	public override bool CreateContext()
	{
		return true;
	}

	public override void AppendTo(StringBuilder sb, ParseContext format)
	{
		if (m_area != null)
		{
			// Without a parse context the area is written with the context-free overload of
			// ReferenceWriter.iho.
			if (format == null)
				ReferenceWriter.iho(m_area, sb);
			else
				ReferenceWriter.iho(format, m_area, sb);
			sb.Append('!');
		}
		sb.Append(ErrorConverter.vyi(m_errorCode));
	}

	public override bool IsSame(Expression formula)
	{
		// Only when __n6b51d431df5d7f141cbececc returns 0 is the formula cast to ErrorPtg; the
		// area takes no part in the comparison.
		if (formula.__n6b51d431df5d7f141cbececc() == 0)
			return ((ErrorPtg)formula).m_errorCode == m_errorCode;
		return false;
	}

	/// <summary>
	/// Builds each shared instance once, with no area, so the same object can be reused wherever
	/// that error appears.
	/// </summary>
	static ErrorPtg()
	{
		NullError = new ErrorPtg(ErrorValue2.ErrorNull);
		ReferenceError = new ErrorPtg(ErrorValue2.ErrorReferenceField);
		NumberError = new ErrorPtg(ErrorValue2.ErrorNumber);
		DivisionByZeroError = new ErrorPtg(ErrorValue2.ErrorDivisionByZero);
		ValueError = new ErrorPtg(ErrorValue2.ErrorValue);
		NameError = new ErrorPtg(ErrorValue2.ErrorNamedName);
		NotAvailableError = new ErrorPtg(ErrorValue2.ErrorNotAvailable);
		NullIntersectionError = new ErrorPtg(ErrorValue2.ErrorNullIntersection);
		SingleValueError = new ErrorPtg(ErrorValue2.ErrorSingleValue);
	}
}
