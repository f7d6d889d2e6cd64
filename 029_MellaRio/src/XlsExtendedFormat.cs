/*
 * Wraps one ExtendedFormatRecord that belongs to an XlsWorkbook, which every constructor finds
 * through the parent chain before parsing. A format may inherit from a parent format stored at
 * ParentIndex in the workbook. For each attribute group (alignment, border, font, number format,
 * patterns, protection), a flag method selects whether getters read this record or the parent's.
 * Setters usually return when the value is unchanged, set that group's flag to true, write the
 * record and call SetChanged to mark the workbook unsaved. CreateColors builds seven color objects
 * whose change handlers write back into the record. Serialize writes a completed copy of the
 * record.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XlsExtendedFormat : global::MellaRio.Core.Spreadsheet.XlsObject, global::MellaRio.Core.Interfaces.IInternalAddtionalFormat, global::System.IComparable, global::MellaRio.Core.ICloneParent, global::MellaRio.Core.Interfaces.IExtendIndex, global::System.IDisposable
{
	#region Constructors

	internal XlsExtendedFormat(AppHost root, object parent)
		: base(root, parent)
	{
		// The capacities are set before FindWorkbook and Parse, the same way as in the other base
		// constructor.
		DefaultFontCapacity = 700;
		DefaultFormatCapacity = 400;
		// Must run before Parse, which reads workbook for the font count, the format count and the
		// loading state.
		FindWorkbook();
		formatRecord =
			(ExtendedFormatRecord) el.ᜀ(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ExtendedFormat);
		// Goes through the overload that always creates colors.
		Parse(formatRecord);
	}

	XlsExtendedFormat(AppHost root, object parent, IFormatSource formatSource)
		: this(root, parent)
	{
		SetSource(formatSource);
	}

	internal XlsExtendedFormat(AppHost root, object parent, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records, int position)
		: this(root, parent)
	{
		// The record at position replaces the one created by the chained constructor.
		Parse(records, position);
	}

	internal XlsExtendedFormat(AppHost root, object parent,
			   System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> records, int position)
		: this(root, parent)
	{
		Parse(records, position);
	}

	internal XlsExtendedFormat(AppHost root, object parent, ExtendedFormatRecord xf)
		: this(root, parent, xf, true)
	{
	}

	internal XlsExtendedFormat(AppHost root, object parent, ExtendedFormatRecord xf, bool enhanceFields)
		: base(root, parent)
	{
		DefaultFontCapacity = 700;
		DefaultFormatCapacity = 400;
		FindWorkbook();
		Parse(xf, enhanceFields);
	}

	/// <summary>
	/// Throws ArgumentNullException when no XlsWorkbook is found among the parents, so a
	/// constructed format always has a workbook.
	/// </summary>
	private void FindWorkbook()
	{
		workbook = FindParent(typeof(global::MellaRio.Core.Spreadsheet.XlsWorkbook)) as global::MellaRio.Core.Spreadsheet.XlsWorkbook;

		if (workbook == null)
		{
			throw new global::System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("쎉贔幍䚏붑舓", 18));
		}
	}

	internal void SetSource(IFormatSource formatSource)
	{
	}

	/// <summary>
	/// Accepts positions from 0 to Count - 1 only; an empty list always throws. The cast throws
	/// InvalidCastException if the record at pos is not an ExtendedFormatRecord.
	/// </summary>
	internal void Parse(global::System.Collections.Generic.IList<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> records, int pos)
	{
		if (records == null)
		{
			throw new global::System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("쎉贔幍䚏붑舓", 18));
		}

		if (pos < 0)
		{
			throw new global::System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("쎉贔幍䚏붑舓", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("쎉贔幍䚏붑舓", 18));
		}

		if (pos > records.Count - 1)
		{
			throw new global::System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("쎉贔幍䚏붑舓", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("쎉贔幍䚏붑舓", 18));
		}
		Parse((ExtendedFormatRecord) records[pos]);
	}

	internal void Parse(ExtendedFormatRecord value)
	{
		Parse(value, true);
	}

	[CLSCompliant(false)]
	protected void Parse(ExtendedFormatRecord value, bool createColors)
	{
		formatRecord = value;
		// A value from esl() equal to InnerFonts.Count still passes; only larger values throw.
		if (formatRecord.esl() > workbook.InnerFonts.Count)
		{
			throw new global::System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("쎉贔幍䚏붑舓", 5));
		}

		// The index is the current count of extended formats, which is the slot this format would
		// take if appended next.
		Index = (ushort) workbook.InnerExtFormats.Count;

		// Color objects are skipped only when all five conditions hold. These are the same cases
		// that SynchronizePatterns later handles by calling CreateColors, so the color fields stay
		// null until then.
		if (!createColors && workbook.Loading &&
			workbook.Version == global::MellaRio.ExcelVersion.Version97to2003 &&
			!__ndcfadfc9f81c1e15de8b3b68() && HasParent)
		{
			return;
		}

		CreateColors();
	}

	internal bool HasOwnFormat
	{
		set { hasOwnFormat = value; }
	}

	public int FontIndex
	{
		get
		{
			// Reads the parent's value when this format does not own its font.
			if (!ᝀ())
			{
				return ParentRecord.esl();
			}

			return formatRecord.esl();
		}
		set
		{
			// The comparison uses the possibly inherited index, so assigning the index the parent
			// already supplies leaves the font inherited and does not flag it.
			if (FontIndex == value)
			{
				return;
			}

			ᜉ(true);
			formatRecord.ᜉ((ushort) value);
			SetChanged();
		}
	}

	int MellaRio.Core.Interfaces.IExtendIndex.ExtendedFormatIndex
	{
		get { return Index; }
	}

	int MellaRio.Core.IExtendedFormat.NumberFormatIndex
	{
		get
		{
			if (!__nc88af6188d74664f0fe4e959())
			{
				return ParentRecord.ᜂ();
			}

			return formatRecord.ᜂ();
		}
		set
		{
			// An index that InnerFormats.ᜀ rejects throws before anything changes. SetChanged runs
			// even when the index is unchanged.
			if (!workbook.InnerFormats.ᜀ(value))
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
			}

			if (ᝊ() != value)
			{
				ᜃ(true);
				formatRecord.ᜈ((ushort) value);
			}

			SetChanged();
		}
	}

	MellaRio.ExcelPatternType MellaRio.Core.IExtendedFormat.FillPattern
	{
		get
		{
			if (!__ndcfadfc9f81c1e15de8b3b68())
			{
				return (MellaRio.ExcelPatternType) ParentRecord.ᜧ();
			}

			return (MellaRio.ExcelPatternType) formatRecord.ᜧ();
		}
		set
		{
			if (ᜤ() == value)
			{
				return;
			}

			ᜍ(true);

			// Clearing the pattern also resets the foreground and background color indexes to the
			// values that IsDefaultColor and IsDefaultPatternColor test for.
			if (value == MellaRio.ExcelPatternType.None)
			{
				ᜂ((MellaRio.ExcelColors) 65);
				ᜁ(MellaRio.ExcelColors.BlackCustom);
			}

			formatRecord.ᜌ((ushort) value);
			SetChanged();
		}
	}

	public MellaRio.ExcelColors ForegroundColorIndex
	{
		get { return ᜩ(); }
		set { ᜂ(value); }
	}

	public System.Drawing.Color ForegroundColor
	{
		get { return ᜰ(); }
		set { ᜃ(value); }
	}

	public MellaRio.ExcelColors BackgroundColorIndex
	{
		get { return ᝆ(); }
		set { ᜁ(value); }
	}

	public System.Drawing.Color BackgroundColor
	{
		get { return __n9d088a6996e792cf3545a42f(); }
		set { ᜂ(value); }
	}

	MellaRio.HorizontalAlignType MellaRio.Core.IExtendedFormat.HorizontalAlignment
	{
		get
		{
			ExtendedFormatRecord record = ᜦ() ? formatRecord : ParentRecord;
			return record.ᜊ();
		}
		set
		{
			if (ᜋ() == value)
			{
				return;
			}

			ᜈ(true);
			formatRecord.ᜀ(value);
			SetChanged();
		}
	}

	int MellaRio.Core.IExtendedFormat.IndentLevel
	{
		// The getter always reads this record, even when alignment is inherited.
		get { return formatRecord.ᜏ(); }
		set
		{
			if (__nf49f21b85715087a7275ff65() == value)
			{
				return;
			}

			// Only the upper bound against workbook.MaxIndent is checked.
			if (value > workbook.MaxIndent)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
			}

			ᜈ(true);
			formatRecord.ᜀ((byte) value);

			// A nonzero indent writes 0 through the ushort setter that Rotation uses. Rotation in
			// turn writes 0 through the byte setter used here, so setting one of them to a nonzero
			// value clears the other.
			if (value != 0)
			{
				formatRecord.ᜁ((ushort) 0);
			}

			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.FormulaHidden
	{
		get { return formatRecord.ᜄ(); }
		set
		{
			formatRecord.ᜂ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.Locked
	{
		get { return formatRecord.ᜟ(); }
		set
		{
			if (ᝎ() == value)
			{
				return;
			}

			ᜋ(true);
			formatRecord.ᜎ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.JustifyLast
	{
		get { return formatRecord.ᜡ(); }
		set
		{
			formatRecord.ᜄ(value);
			SetChanged();
		}
	}

	string MellaRio.Core.IExtendedFormat.NumberFormat
	{
		// Resolves the number format entry for the index from ᝊ() in the workbook's format
		// collection.
		get { return workbook.InnerFormats.ᜁ(ᝊ()).ᜂ(); }
		set
		{
			// The string is passed to InnerFormats.ᜉ, and the result is narrowed to ushort before
			// being applied.
			ᜀ((int) (ushort) workbook.InnerFormats.ᜉ(value));
			SetChanged();
		}
	}

	string MellaRio.Core.IExtendedFormat.NumberFormatLocal
	{
		get { return __n6235e2d6b703075f237d6e78(); }
		set { ᜁ(value); }
	}

	MellaRio.Core.INumberFormat MellaRio.Core.IExtendedFormat.NumberFormatSettings
	{
		get { return workbook.InnerFormats.ᜁ(ᝊ()); }
	}

	bool MellaRio.Core.IExtendedFormat.ShrinkToFit
	{
		get { return formatRecord.ᜉ(); }
		set
		{
			if (value == ᝏ())
			{
				return;
			}

			ᜈ(true);
			formatRecord.ᜌ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.WrapText
	{
		get { return formatRecord.ᜦ(); }
		set
		{
			if (__nf1d07b80994e46a0992108fb() == value)
			{
				return;
			}

			ᜈ(true);
			formatRecord.ᜈ(value);
			SetChanged();
		}
	}

	MellaRio.VerticalAlignType MellaRio.Core.IExtendedFormat.VerticalAlignment
	{
		get
		{
			ExtendedFormatRecord record = ᜦ() ? formatRecord : ParentRecord;
			return record.est();
		}
		set
		{
			if (__n956e6de7a9f35b6174829277() == value)
			{
				return;
			}

			ᜈ(true);
			formatRecord.ᜀ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.IncludeAlignment
	{
		get
		{
			// For a format without a parent the stored flag has the opposite sense: the getter
			// returns its negation and the setter stores !value. This rule holds for every Include
			// property below.
			bool include = formatRecord.ᜆ();
			if (!HasParent)
			{
				return !include;
			}

			return include;
		}
		set
		{
			if (!HasParent)
			{
				formatRecord.ᜍ(!value);
				SetChanged();
				return;
			}

			if (ᜦ() == value)
			{
				return;
			}

			// Switching inclusion on outside loading first copies the parent's alignment into this
			// record, so the format keeps the look it was inheriting.
			if (value && !workbook.Loading)
			{
				formatRecord.ᜄ(ParentRecord);
			}

			formatRecord.ᜍ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.IncludeBorder
	{
		get
		{
			bool include = formatRecord.ᜥ();
			if (!HasParent)
			{
				return !include;
			}

			return include;
		}
		set
		{
			if (!HasParent)
			{
				formatRecord.ᜆ(!value);
				SetChanged();
				return;
			}

			if (__n72e339a6c48df2d7f70e5ceb() == value)
			{
				return;
			}

			if (value && !workbook.Loading)
			{
				// Borders are copied together with their five color objects, not only the record
				// fields.
				CopyBordersFrom(ParentFormat);
			}

			formatRecord.ᜆ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.IncludeFont
	{
		get
		{
			bool include = formatRecord.ᜃ();
			if (!HasParent)
			{
				return !include;
			}

			return include;
		}
		set
		{
			if (!HasParent)
			{
				formatRecord.ᜃ(!value);
				SetChanged();
				return;
			}

			if (ᝀ() == value)
			{
				return;
			}

			if (value && !workbook.Loading)
			{
				// Takes over the parent's font index before marking the font as owned.
				formatRecord.ᜉ(ParentRecord.esl());
			}

			formatRecord.ᜃ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.IncludeNumberFormat
	{
		get
		{
			bool include = formatRecord.eso();
			if (!HasParent)
			{
				return !include;
			}

			return include;
		}
		set
		{
			if (!HasParent)
			{
				formatRecord.ᜁ(!value);
				SetChanged();
				return;
			}

			if (__nc88af6188d74664f0fe4e959() == value)
			{
				return;
			}

			if (value && !workbook.Loading)
			{
				formatRecord.ᜈ(ParentRecord.ᜂ());
			}

			formatRecord.ᜁ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.IncludePatterns
	{
		get
		{
			bool include = formatRecord.ᜇ();
			if (!HasParent)
			{
				return !include;
			}

			return include;
		}
		set
		{
			if (!HasParent)
			{
				formatRecord.ᜋ(!value);
				SetChanged();
				return;
			}

			if (__ndcfadfc9f81c1e15de8b3b68() == value)
			{
				return;
			}

			if (value && !workbook.Loading)
			{
				// Copies the pattern record values and the two fill color objects from the parent.
				CopyPatternsFrom(ParentFormat);
			}

			formatRecord.ᜋ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.IExtendedFormat.IncludeProtection
	{
		get
		{
			bool include = formatRecord.esp();
			if (!HasParent)
			{
				return !include;
			}

			return include;
		}
		set
		{
			if (!HasParent)
			{
				formatRecord.ᜅ(!value);
				SetChanged();
				return;
			}

			if (__ne22aa5195d3e052c35b9387e() == value)
			{
				return;
			}

			if (value && !workbook.Loading)
			{
				formatRecord.ᜅ(ParentRecord);
			}

			formatRecord.ᜅ(value);
			SetChanged();
		}
	}

	MellaRio.Core.IFont MellaRio.Core.IExtendedFormat.Font
	{
		get { return workbook.InnerFonts[FontIndex]; }
	}

	MellaRio.Core.IBorders MellaRio.Core.IExtendedFormat.Borders
	{
		get
		{
			// Builds a new collection on every access; all instances work on this same format.
			return new MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection(ReservedHandle, (object) workbook, (MellaRio.Core.Interfaces.IInternalAddtionalFormat) this);
		}
	}

	bool MellaRio.Core.IExtendedFormat.IsFirstSymbolApostrophe
	{
		get { return formatRecord.ᜫ(); }
		set
		{
			formatRecord.ᜇ(value);
			SetChanged();
		}
	}

	MellaRio.ExcelColors MellaRio.Core.IExtendedFormat.PatternKnownColor
	{
		get { return PatternColorObject.ᜂ(workbook); }
		set
		{
			if (value == ᝆ())
			{
				return;
			}

			ᜍ(true);
			PatternColorObject.SetKnownColor(value);
			// Sets bit 0 of the stored pattern value on every change. For example, 0 becomes 1 and
			// 2 becomes 3.
			formatRecord.ᜌ((ushort) (formatRecord.ᜧ() | 1));
			SetChanged();
		}
	}

	System.Drawing.Color MellaRio.Core.IExtendedFormat.PatternColor
	{
		get { return PatternColorObject.ᜁ((MellaRio.Core.IWorkbook) workbook); }
		set
		{
			ᜍ(true);
			PatternColorObject.ᜀ(value, (MellaRio.Core.IWorkbook) workbook);

			// Here the pattern value is touched only when it is 0, and then it becomes 1.
			if (formatRecord.ᜧ() == 0)
			{
				formatRecord.ᜌ((ushort) (formatRecord.ᜧ() | 1));
			}

			SetChanged();
		}
	}

	public MellaRio.OColor PatternColorObject
	{
		get
		{
			// Reads the color object from this format when it owns its patterns, otherwise from
			// the parent format.
			XlsExtendedFormat format = __ndcfadfc9f81c1e15de8b3b68() ? this : ParentFormat;
			return format.InternalFillColor;
		}
	}

	MellaRio.ExcelColors MellaRio.Core.IExtendedFormat.KnownColor
	{
		get { return ColorObject.ᜂ(workbook); }
		set
		{
			if (value == ᜩ())
			{
				return;
			}

			ᜍ(true);
			ColorObject.ᜀ(value, true, workbook);

			// A pattern value of 0 is replaced by 1 when a color is assigned; any other pattern
			// value is kept.
			if (formatRecord.ᜧ() == 0)
			{
				formatRecord.ᜌ((ushort) 1);
			}

			SetChanged();
		}
	}

	System.Drawing.Color MellaRio.Core.IExtendedFormat.Color
	{
		get { return ColorObject.ᜁ((MellaRio.Core.IWorkbook) workbook); }
		set
		{
			ᜍ(true);
			ColorObject.ᜀ(value, (MellaRio.Core.IWorkbook) workbook);

			if (formatRecord.ᜧ() == 0)
			{
				formatRecord.ᜌ((ushort) 1);
			}

			SetChanged();
		}
	}

	public MellaRio.OColor ColorObject
	{
		get
		{
			XlsExtendedFormat format = __ndcfadfc9f81c1e15de8b3b68() ? this : ParentFormat;
			return format.InternalPatternColor;
		}
	}

	bool MellaRio.Core.IExtendedFormat.IsModified
	{
		get
		{
			// A format without a parent never counts as modified. Otherwise it is modified when it
			// owns at least one of the six attribute groups.
			if (!HasParent)
			{
				return false;
			}

			return ᜦ() || __n72e339a6c48df2d7f70e5ceb() || ᝀ() || __nc88af6188d74664f0fe4e959() ||
				   __ndcfadfc9f81c1e15de8b3b68() || __ne22aa5195d3e052c35b9387e();
		}
	}

	MellaRio.ReadingOrderType MellaRio.Core.IExtendedFormat.ReadingOrder
	{
		get { return (MellaRio.ReadingOrderType) formatRecord.esn(); }
		set
		{
			formatRecord.ᜋ((ushort) value);
			SetChanged();
		}
	}

	int MellaRio.Core.IExtendedFormat.Rotation
	{
		get { return formatRecord.ᜣ(); }
		set
		{
			if (value == __n31947bfb9e0da96472aaac41())
			{
				return;
			}

			ᜈ(true);
			formatRecord.ᜁ((ushort) value);

			if (value != 0)
			{
				formatRecord.ᜀ((byte) 0);
			}

			SetChanged();
		}
	}

	internal ExtendedFormatRecord.TXFType XFType
	{
		get { return formatRecord.ᜎ(); }
		set
		{
			formatRecord.ᜀ(value);
			SetChanged();
		}
	}

	internal MellaRio.Core.IGradient Gradient
	{
		get { return gradientFill; }
		set { gradientFill = (MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill) value; }
	}

	internal int Index
	{
		get { return formatIndex; }
		set { formatIndex = value; }
	}

	internal ExtendedFormatRecord Record
	{
		get { return formatRecord; }
		set
		{
			if (value == null)
			{
				// A null record is rejected, because almost every member dereferences
				// formatRecord.
				throw new ArgumentNullException();
			}

			formatRecord = value;
		}
	}

	internal int ParentIndex
	{
		get { return formatRecord.esm(); }
		set { formatRecord.ᜇ((ushort) value); }
	}

	MellaRio.Core.Spreadsheet.XlsWorkbook MellaRio.Core.Interfaces.IInternalAddtionalFormat.Workbook
	{
		get { return workbook; }
	}

	protected internal ExtendedFormatCollection ParentCollection
	{
		get { return workbook.InnerExtFormats; }
	}

	MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.BottomBorderColor
	{
		get
		{
			XlsExtendedFormat format = __n72e339a6c48df2d7f70e5ceb() ? this : ParentFormat;
			return format.InternalBottomBorderColor;
		}
	}

	MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.TopBorderColor
	{
		get
		{
			XlsExtendedFormat format = __n72e339a6c48df2d7f70e5ceb() ? this : ParentFormat;
			return format.InternalTopBorderColor;
		}
	}

	MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.LeftBorderColor
	{
		get
		{
			XlsExtendedFormat format = __n72e339a6c48df2d7f70e5ceb() ? this : ParentFormat;
			return format.InternalLeftBorderColor;
		}
	}

	MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.RightBorderColor
	{
		get
		{
			XlsExtendedFormat format = __n72e339a6c48df2d7f70e5ceb() ? this : ParentFormat;
			return format.InternalRightBorderColor;
		}
	}

	MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalBorderColor
	{
		get
		{
			XlsExtendedFormat format = __n72e339a6c48df2d7f70e5ceb() ? this : ParentFormat;
			return format.InternalDiagonalBorderColor;
		}
	}

	MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.LeftBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = __n72e339a6c48df2d7f70e5ceb() ? formatRecord : ParentRecord;
			return record.ᜈ();
		}
		set
		{
			if (ᝉ() == value)
			{
				return;
			}

			ᜊ(true);
			// The record is prepared with the workbook before the new style is written. The
			// matching side member's ᜁ() is called afterwards.
			formatRecord.ᜀ(workbook);
			formatRecord.ᜃ(value);
			ᝅ().ᜁ();
			SetChanged();
		}
	}

	MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.RightBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = __n72e339a6c48df2d7f70e5ceb() ? formatRecord : ParentRecord;
			return record.ᜭ();
		}
		set
		{
			if (ᜫ() == value)
			{
				return;
			}

			ᜊ(true);
			formatRecord.ᜀ(workbook);
			formatRecord.ᜂ(value);
			__nf3641ade59f69797afa199e8().ᜁ();
			SetChanged();
		}
	}

	MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.TopBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = __n72e339a6c48df2d7f70e5ceb() ? formatRecord : ParentRecord;
			return record.ᜐ();
		}
		set
		{
			if (__n7d47d6f177ecfcc035affa0d() == value)
			{
				return;
			}

			ᜊ(true);
			formatRecord.ᜀ(workbook);
			formatRecord.ᜁ(value);
			__n69c78427b02d2df401a01d7b().ᜁ();
			SetChanged();
		}
	}

	MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.BottomBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = __n72e339a6c48df2d7f70e5ceb() ? formatRecord : ParentRecord;
			return record.ᜋ();
		}
		set
		{
			if (ᜍ() == value)
			{
				return;
			}

			ᜊ(true);
			formatRecord.ᜀ(workbook);
			formatRecord.ᜀ(value);
			ᜡ().ᜁ();
			SetChanged();
		}
	}

	MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalUpBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = __n72e339a6c48df2d7f70e5ceb() ? formatRecord : ParentRecord;
			// The diagonal up and down getters both read record.ᜤ(), and both setters write
			// through ᜆ, so the two diagonals share one stored line style.
			return (MellaRio.LineStyleType) record.ᜤ();
		}
		set
		{
			if (__nd1d331877692f8f41256dc49() != value)
			{
				ᜊ(true);
				formatRecord.ᜆ((ushort) value);
				ᜟ().ᜁ();
				SetChanged();
			}

			// Setting a diagonal style also switches on that diagonal's visibility flag, the one
			// DiagonalUpVisible reads, even when the style was unchanged.
			if (!formatRecord.ess())
			{
				ᜊ(true);
				formatRecord.ᜉ(true);
				SetChanged();
			}
		}
	}

	MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalDownBorderLineStyle
	{
		get
		{
			ExtendedFormatRecord record = __n72e339a6c48df2d7f70e5ceb() ? formatRecord : ParentRecord;
			return (MellaRio.LineStyleType) record.ᜤ();
		}
		set
		{
			if (__n8b3ded6986c981496ff2e029() != value)
			{
				ᜊ(true);
				formatRecord.ᜆ((ushort) value);
				ᜟ().ᜁ();
				SetChanged();
			}

			// Same as the up diagonal, using the flag DiagonalDownVisible reads.
			if (!formatRecord.esr())
			{
				ᜊ(true);
				formatRecord.ᜊ(true);
				SetChanged();
			}
		}
	}

	bool MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalUpVisible
	{
		get
		{
			ExtendedFormatRecord record = __n72e339a6c48df2d7f70e5ceb() ? formatRecord : ParentRecord;
			return record.ess();
		}
		set
		{
			if (ᜢ() == value)
			{
				return;
			}

			ᜊ(true);
			formatRecord.ᜉ(value);
			SetChanged();
		}
	}

	bool MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalDownVisible
	{
		get
		{
			ExtendedFormatRecord record = __n72e339a6c48df2d7f70e5ceb() ? formatRecord : ParentRecord;
			return record.esr();
		}
		set
		{
			if (ᜮ() == value)
			{
				return;
			}

			ᜊ(true);
			formatRecord.ᜊ(value);
			SetChanged();
		}
	}

	public bool HasParent
	{
		get
		{
			// A format with its own format whose ᜢ() is false never has a parent. Otherwise
			// ParentIndex equal to workbook.MaxXFCount means "no parent".
			if (hasOwnFormat && !formatRecord.ᜢ())
			{
				return false;
			}

			return ParentIndex != workbook.MaxXFCount;
		}
	}

	public bool IsDefaultColor
	{
		get { return ᜩ() == (MellaRio.ExcelColors) 65; }
	}

	public bool IsDefaultPatternColor
	{
		get { return ᝆ() == MellaRio.ExcelColors.BlackCustom; }
	}

	private ExtendedFormatRecord ParentRecord
	{
		get
		{
			// Without a parent the format acts as its own parent, so inherited reads return this
			// record and never null.
			if (!HasParent)
			{
				return formatRecord;
			}

			return ((XlsExtendedFormat) workbook.GetExtFormat(ParentIndex)).Record;
		}
	}

	private XlsExtendedFormat ParentFormat
	{
		get
		{
			if (!HasParent)
			{
				return this;
			}

			return (XlsExtendedFormat) workbook.GetExtFormat(ParentIndex);
		}
	}

	public af NumberFormatObject
	{
		get
		{
			int index = ᝊ();
			return workbook.InnerFormats.ᜁ(index);
		}
	}

	protected MellaRio.OColor InternalPatternColor
	{
		get { return patternColor; }
	}

	protected MellaRio.OColor InternalFillColor
	{
		get { return fillColor; }
	}

	protected MellaRio.OColor InternalTopBorderColor
	{
		get { return topBorderColor; }
	}

	protected MellaRio.OColor InternalBottomBorderColor
	{
		get { return bottomBorderColor; }
	}

	protected MellaRio.OColor InternalLeftBorderColor
	{
		get { return leftBorderColor; }
	}

	protected MellaRio.OColor InternalRightBorderColor
	{
		get { return rightBorderColor; }
	}

	protected MellaRio.OColor InternalDiagonalBorderColor
	{
		get { return diagonalBorderColor; }
	}

	internal void SetChanged()
	{
		// Every setter ends here; the workbook is marked unsaved even for changes that have no
		// visible effect.
		workbook.Saved = false;
	}

	public void CopyTo(XlsExtendedFormat format)
	{
		if (format == null)
		{
			// The target is moved to this format's workbook, and its record receives this record's
			// values through ᜃ.
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}

		format.workbook = workbook;
		formatRecord.ᜃ(format.formatRecord);
	}

	public XlsExtendedFormat CreateChildFormat()
	{
		return CreateChildFormat(true);
	}

	internal XlsExtendedFormat CreateChildFormat(bool register)
	{
		XlsExtendedFormat result = this;

		// Only XF_CELL formats get a child. Any other type is returned unchanged and nothing is
		// added to the workbook.
		if (result.Record.ᜎ() != ExtendedFormatRecord.TXFType.XF_CELL)
		{
			return result;
		}

		// The copy made by the workbook is turned into an XF_STYLE record whose parent is this
		// format's index.
		result = workbook.ᜀ((MellaRio.Core.IExtendedFormat) result);
		result.Record.ᜀ(ExtendedFormatRecord.TXFType.XF_STYLE);
		result.ParentIndex = Index;

		if (register)
		{
			// Registering can return a different instance from the one built here.
			result = workbook.ᜀ(result);
		}

		return result;
	}

	internal XlsExtendedFormat CreateMergedFormat(XlsExtendedFormat source)
	{
		// The type is read before CreateChildFormat, because a non-cell format returns early
		// without a clone.
		ExtendedFormatRecord.TXFType type = Record.ᜎ();
		XlsExtendedFormat result = CreateChildFormat();

		if (type != ExtendedFormatRecord.TXFType.XF_CELL)
		{
			return result;
		}

		XlsExtendedFormat clone = (XlsExtendedFormat) result.Clone();
		bool changed = false;

		// Each group that this format does not own is taken from source into the clone and marked
		// as owned there. keepEqual is false, so source is not changed.
		if (!ᜦ())
		{
			CopyAlignment(source, clone, false);
			clone.ᜈ(true);
			changed = true;
		}

		if (!__n72e339a6c48df2d7f70e5ceb())
		{
			CopyBorders(source, clone, false);
			clone.ᜊ(true);
			changed = true;
		}

		if (!ᝀ())
		{
			CopyFont(source, clone, false);
			clone.ᜉ(true);
			changed = true;
		}

		if (!__nc88af6188d74664f0fe4e959())
		{
			CopyNumberFormat(source, clone, false);
			clone.ᜃ(true);
			changed = true;
		}

		if (!__ndcfadfc9f81c1e15de8b3b68())
		{
			CopyPatterns(source, clone, false);
			clone.ᜍ(true);
			changed = true;
		}

		if (!__ne22aa5195d3e052c35b9387e())
		{
			CopyProtection(source, clone, false);
			clone.ᜋ(true);
			changed = true;
		}

		if (changed)
		{
			// Only a clone with at least one copied group is added, and the collection's returned
			// item is used. Otherwise the child format is returned as it is.
			result = workbook.InnerExtFormats.AddItem(clone);
		}

		return result;
	}

	/// <summary>
	/// Copies into this record every group that is still inherited, so the record holds the
	/// parent's current values. Without a parent the source is this format itself.
	/// </summary>
	internal void UpdateFromParent()
	{
		ExtendedFormatRecord parentRecord = ParentRecord;

		if (!ᜦ())
		{
			formatRecord.ᜄ(parentRecord);
		}

		if (!__n72e339a6c48df2d7f70e5ceb())
		{
			CopyBordersFrom(ParentFormat);
		}

		if (!ᝀ())
		{
			formatRecord.ᜉ(parentRecord.esl());
		}

		if (!__nc88af6188d74664f0fe4e959())
		{
			formatRecord.ᜈ(parentRecord.ᜂ());
		}

		if (!__ndcfadfc9f81c1e15de8b3b68())
		{
			CopyPatternsFrom(ParentFormat);
		}

		if (!__ne22aa5195d3e052c35b9387e())
		{
			formatRecord.ᜅ(parentRecord);
		}
	}

	private void CopyBordersFrom(XlsExtendedFormat source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}

		formatRecord.ᜁ(source.formatRecord);
		topBorderColor.ᜀ(source.topBorderColor, false);
		bottomBorderColor.ᜀ(source.bottomBorderColor, false);
		leftBorderColor.ᜀ(source.leftBorderColor, false);
		rightBorderColor.ᜀ(source.rightBorderColor, false);
		diagonalBorderColor.ᜀ(source.diagonalBorderColor, false);
	}

	private void CopyPatternsFrom(XlsExtendedFormat source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}

		formatRecord.ᜂ(source.formatRecord);

		// Parse can skip CreateColors while loading, so a null color field at that point is
		// expected and the color copy is skipped.
		if (patternColor == null && workbook.Loading)
		{
			return;
		}

		patternColor.ᜀ(source.patternColor, false);
		fillColor.ᜀ(source.fillColor, false);
	}

	public void BeginUpdate()
	{
	}

	public void EndUpdate()
	{
	}

	internal void SynchronizePatterns()
	{
		XlsExtendedFormat parentFormat = ParentFormat;

		// Acts only on version 97-2003 workbooks, for formats with a parent that do not own their
		// patterns, which is the case Parse leaves without colors.
		if (workbook.Version != global::MellaRio.ExcelVersion.Version97to2003 ||
			__ndcfadfc9f81c1e15de8b3b68() || !HasParent)
		{
			return;
		}

		// If either color index of the parent differs from the stored value, the patterns are
		// marked as owned and both stored values are rewritten.
		if ((ushort) parentFormat.ForegroundColorIndex != formatRecord.esu() ||
			(ushort) parentFormat.BackgroundColorIndex != formatRecord.ᜬ())
		{
			ushort backgroundIndex = formatRecord.ᜬ();
			ushort foregroundIndex = formatRecord.esu();
			ᜍ(true);
			formatRecord.ᜊ(backgroundIndex);
			formatRecord.ᜎ(foregroundIndex);
		}

		// Colors are created here in every case that passes the first check.
		CreateColors();
	}

	protected void CreateColors()
	{
		// Each color object starts from a record value and writes its changes back through its
		// AfterChange handler. Calling this again replaces all seven objects.
		patternColor = new MellaRio.OColor((MellaRio.ExcelColors) formatRecord.esu());
		patternColor.AfterChange += OnPatternColorChanged;
		fillColor = new MellaRio.OColor((MellaRio.ExcelColors) formatRecord.ᜬ());
		fillColor.AfterChange += OnFillColorChanged;
		topBorderColor = new MellaRio.OColor((MellaRio.ExcelColors) formatRecord.ᜅ());
		topBorderColor.AfterChange += OnTopBorderColorChanged;
		bottomBorderColor = new MellaRio.OColor((MellaRio.ExcelColors) formatRecord.ᜨ());
		bottomBorderColor.AfterChange += OnBottomBorderColorChanged;
		leftBorderColor = new MellaRio.OColor((MellaRio.ExcelColors) formatRecord.esq());
		leftBorderColor.AfterChange += OnLeftBorderColorChanged;
		rightBorderColor = new MellaRio.OColor((MellaRio.ExcelColors) formatRecord.ᜩ());
		rightBorderColor.AfterChange += OnRightBorderColorChanged;
		diagonalBorderColor = new MellaRio.OColor((MellaRio.ExcelColors) formatRecord.ᜌ());
		diagonalBorderColor.AfterChange += OnDiagonalBorderColorChanged;
	}

	private void OnPatternColorChanged()
	{
		formatRecord.ᜎ((ushort) patternColor.ᜂ(workbook));
	}

	private void OnFillColorChanged()
	{
		formatRecord.ᜊ((ushort) fillColor.ᜂ(workbook));
	}

	private void OnTopBorderColorChanged()
	{
		formatRecord.ᜅ((ushort) topBorderColor.ᜂ(workbook));
	}

	private void OnBottomBorderColorChanged()
	{
		formatRecord.ᜃ((ushort) bottomBorderColor.ᜂ(workbook));
	}

	private void OnLeftBorderColorChanged()
	{
		formatRecord.ᜄ((ushort) leftBorderColor.ᜂ(workbook));
	}

	private void OnRightBorderColorChanged()
	{
		formatRecord.ᜍ((ushort) rightBorderColor.ᜂ(workbook));
	}

	private void OnDiagonalBorderColorChanged()
	{
		formatRecord.ᜂ((ushort) diagonalBorderColor.ᜂ(workbook));
	}

	public void Serialize(RecordArrayList records)
	{
		// Works on a copy, so writing the color indexes and completing the groups leaves the live
		// record unchanged.
		ExtendedFormatRecord record = (ExtendedFormatRecord) formatRecord.Clone();
		record.ᜎ((ushort) ᜩ());
		record.ᜊ((ushort) ᝆ());
		CompleteRecord(record);
		records.ᜀ((IRecordStorage) record);
	}

	protected void CompleteRecord(ExtendedFormatRecord record)
	{
		XlsExtendedFormat defaultFormat = (XlsExtendedFormat) workbook.GetExtFormat(0);
		ExtendedFormatRecord defaultRecord = defaultFormat.formatRecord;

		// Example: ParentIndex 0 always fills in missing groups. ParentIndex 5 with a parent
		// returns at once. A parentless format with formatIndex 15 returns, while one with
		// formatIndex 30 is filled.
		if (ParentIndex != 0 && (HasParent || formatIndex <= 20))
		{
			return;
		}

		// Each group the record does not include is taken from format 0, the workbook's first
		// extended format.
		if (!record.ᜆ())
		{
			record.ᜄ(defaultRecord);
		}

		if (!record.ᜥ())
		{
			record.ᜁ(defaultRecord);
		}

		if (!record.esp())
		{
			record.ᜅ(defaultRecord);
		}

		if (!record.ᜃ())
		{
			record.ᜉ(defaultRecord.esl());
		}

		if (!record.eso())
		{
			record.ᜈ(defaultRecord.ᜂ());
		}

		if (!record.ᜇ())
		{
			record.ᜂ(defaultRecord);
		}
	}
	#endregion
}
