/*
 * Exposes one conditional format through IConditionalFormat by reading from an entry held
 * elsewhere. Every getter except Priority reads the matching value from
 * m_parentCollection[0][m_iIndex], which is the entry at this object's index inside the first item
 * of the parent collection. Priority is kept only in this object. The FirstFormulaR1C1 and
 * SecondFormulaR1C1 setters write through to that entry. Because each read goes to the entry at
 * the time of the call, the values are never a stored snapshot.
 */
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class ConditionalFormat3 : XlsObject, IConditionalFormat
{
	#region Fields
	/// <summary>
	/// Position of the wrapped entry inside m_parentCollection[0]. It is set once in the
	/// constructor and used as the second index in every forwarding getter, so it must stay within
	/// that inner collection's range.
	/// </summary>
	private int m_iIndex;
	/// <summary>
	/// Source of every forwarded value. Each getter indexes it with 0 first, so it must hold at
	/// least one item whenever a property is read.
	/// </summary>
	private ConditionalFormatCollection m_parentCollection;
	/// <summary>
	/// Priority is held locally and starts at -1 until a caller assigns one. It is never passed on
	/// to the wrapped entry.
	/// </summary>
	private int m_iPriority = -1;
	#endregion

	#region Constructors
	/// <summary>
	/// The index is stored exactly as given, with no range check. An out-of-range value only fails
	/// later, when a property is read.
	/// </summary>
	internal ConditionalFormat3(AppHost application, object parent, int index) : base(application, parent)
	{
		SetParents();
		m_iIndex = index;
	}
	#endregion

	#region Private methods
	private void SetParents()
	{
	}
	#endregion

	#region Properties
	/// <summary>
	/// The rule type is read from the wrapped entry on each access, so it follows any change made
	/// to that entry.
	/// </summary>
	ConditionalFormatType IConditionalFormat.FormatType
	{
		get
		{
			return m_parentCollection[0][m_iIndex].FormatType;
		}
		set
		{
		}
	}

	/// <summary>
	/// Unlike the other members, both accessors touch only the local field. A read returns whatever
	/// was last assigned here, or -1 if nothing was.
	/// </summary>
	int IConditionalFormat.Priority
	{
		get
		{
			return m_iPriority;
		}
		set
		{
			m_iPriority = value;
		}
	}

	ComparisonOperatorType IConditionalFormat.Operator
	{
		get
		{
			return m_parentCollection[0][m_iIndex].Operator;
		}
		set
		{
		}
	}

	/// <summary>
	/// The font flags from here down follow one pattern: each getter forwards to the same entry,
	/// and nothing is cached in this object.
	/// </summary>
	bool IConditionalFormat.IsBold
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsBold;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsItalic
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsItalic;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.FontKnownColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].FontKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.FontColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].FontColor;
		}
		set
		{
		}
	}

	FontUnderlineType IConditionalFormat.Underline
	{
		get
		{
			return m_parentCollection[0][m_iIndex].Underline;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsStrikeThrough
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsStrikeThrough;
		}
		set
		{
		}
	}

	/// <summary>
	/// Each border side is exposed as three values, a known palette color, an exact Color and a
	/// line style. All three come from the same entry.
	/// </summary>
	ExcelColors IConditionalFormat.LeftBorderKnownColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].LeftBorderKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.LeftBorderColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].LeftBorderColor;
		}
		set
		{
		}
	}

	LineStyleType IConditionalFormat.LeftBorderStyle
	{
		get
		{
			return m_parentCollection[0][m_iIndex].LeftBorderStyle;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.RightBorderKnownColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].RightBorderKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.RightBorderColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].RightBorderColor;
		}
		set
		{
		}
	}

	LineStyleType IConditionalFormat.RightBorderStyle
	{
		get
		{
			return m_parentCollection[0][m_iIndex].RightBorderStyle;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.TopBorderKnownColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].TopBorderKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.TopBorderColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].TopBorderColor;
		}
		set
		{
		}
	}

	LineStyleType IConditionalFormat.TopBorderStyle
	{
		get
		{
			return m_parentCollection[0][m_iIndex].TopBorderStyle;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.BottomBorderKnownColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].BottomBorderKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.BottomBorderColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].BottomBorderColor;
		}
		set
		{
		}
	}

	LineStyleType IConditionalFormat.BottomBorderStyle
	{
		get
		{
			return m_parentCollection[0][m_iIndex].BottomBorderStyle;
		}
		set
		{
		}
	}

	/// <summary>
	/// The first and second formulas each come in two forms, and both forms are read from the same
	/// wrapped entry.
	/// </summary>
	string IConditionalFormat.FirstFormula
	{
		get
		{
			return m_parentCollection[0][m_iIndex].FirstFormula;
		}
		set
		{
		}
	}

	string IConditionalFormat.FirstFormulaR1C1
	{
		get
		{
			return m_parentCollection[0][m_iIndex].FirstFormulaR1C1;
		}
		// The value is written into the shared entry rather than stored here. Any other object
		// reading that entry sees the new formula.
		set
		{
			m_parentCollection[0][m_iIndex].FirstFormulaR1C1 = value;
		}
	}

	string IConditionalFormat.SecondFormula
	{
		get
		{
			return m_parentCollection[0][m_iIndex].SecondFormula;
		}
		set
		{
		}
	}

	string IConditionalFormat.SecondFormulaR1C1
	{
		get
		{
			return m_parentCollection[0][m_iIndex].SecondFormulaR1C1;
		}
		set
		{
			// Like FirstFormulaR1C1, the value is written into the shared entry, so the change is
			// visible to anything that reads that entry.
			m_parentCollection[0][m_iIndex].SecondFormulaR1C1 = value;
		}
	}

	ExcelColors IConditionalFormat.KnownColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].KnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.Color
	{
		get
		{
			return m_parentCollection[0][m_iIndex].Color;
		}
		set
		{
		}
	}

	ExcelColors IConditionalFormat.BackKnownColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].BackKnownColor;
		}
		set
		{
		}
	}

	Color IConditionalFormat.BackColor
	{
		get
		{
			return m_parentCollection[0][m_iIndex].BackColor;
		}
		set
		{
		}
	}

	ExcelPatternType IConditionalFormat.FillPattern
	{
		get
		{
			return m_parentCollection[0][m_iIndex].FillPattern;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsSuperScript
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsSuperScript;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsSubScript
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsSubScript;
		}
		set
		{
		}
	}

	/// <summary>
	/// The presence flags below are each fetched from the entry on every call. Reading one flag
	/// never affects another.
	/// </summary>
	bool IConditionalFormat.IsFontFormatPresent
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsFontFormatPresent;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsBorderFormatPresent
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsBorderFormatPresent;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsPatternFormatPresent
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsPatternFormatPresent;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsFontColorPresent
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsFontColorPresent;
		}
		set
		{
		}
	}

	/// <summary>
	/// Method form of IsBackgroundColorPresent. It reads the same entry value as the interface
	/// property below.
	/// </summary>
	public bool GetBackgroundColorPresent()
	{
		return m_parentCollection[0][m_iIndex].IsBackgroundColorPresent;
	}

	public void SetBackgroundColorPresent(bool value)
	{
	}

	bool IConditionalFormat.IsBackgroundColorPresent
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsBackgroundColorPresent;
		}
		set
		{
		}
	}

	/// <summary>
	/// The four modified flags are read per border side, separately from that side's style and
	/// color properties.
	/// </summary>
	bool IConditionalFormat.IsLeftBorderModified
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsLeftBorderModified;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsRightBorderModified
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsRightBorderModified;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsTopBorderModified
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsTopBorderModified;
		}
		set
		{
		}
	}

	bool IConditionalFormat.IsBottomBorderModified
	{
		get
		{
			return m_parentCollection[0][m_iIndex].IsBottomBorderModified;
		}
		set
		{
		}
	}
	#endregion
}
