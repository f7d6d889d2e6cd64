/*
 * Records, for one CellFormat7, which property groups differ from an inherited format, in four
 * Changed flags alongside text, label, a font-rule tracker and a reference string. A parent format
 * is looked up by SheetIndex only when the format has no text of its own. Each flag starts from
 * the format's own Has… check and otherwise compares properties with the parent, or with the rhx()
 * format where the parent lacks that group.
 */
using System;

internal class RecordCursor
{
    internal string Reference;
    internal CellFormatSnapshot2 Tracker;
    private string text;
    private string label;
    private string hint;
    internal CellFormat7 Format;
    internal bool DiagonalChanged;
    internal bool PatternChanged;
    internal bool BorderChanged;
    internal bool AlignmentChanged;

    internal RecordCursor(CellFormat7 format, int index)
    {
        // Stays null unless the format has no text and its SheetIndex lies inside the workbook's
        // format list; while it is null every comparison below is skipped.
        CellFormat7 parent = null;
        bool markAll = false;
        if (format.Text() == null)
        {
            // The index argument is used only here, appended to a fixed prefix to give text to
            // formats that have none.
            this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", (ushort)7) + SpreadsheetHelpers.FormatInt(index);
            if (format.SheetIndex() >= 0 && format.SheetIndex() < format.Workbook().GetFormats().Count)
            {
                parent = format.Workbook().GetFormats().GetFormat(format.SheetIndex());
                this.Label = parent.Text();
            }
        }
        else
        {
            this.text = format.Text();
            // Text equal to this marker forces all four flags on further down, bypassing the
            // property comparisons.
            if (this.text != null && this.text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", (ushort)7))
            {
                this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", (ushort)7);
                markAll = true;
            }
        }

        CellFormat7 defaultFormat = format.Workbook().rhx();
        if (format.HasBottomBorder())
        {
            this.Tracker = new CellFormatSnapshot2(format.Rules());
        }
        else if (parent != null && format.ExistingRules() != null)
        {
            // Without its own bottom border, a tracker is kept only when the rules have a nonzero
            // index and differ from the parent's rules, or from the workbook default font if the
            // parent has no bottom border.
            FontInfo2 baseFont = parent.HasBottomBorder() ? parent.Rules() : format.Workbook().GetDefaultFont();
            if (format.Rules().Index() != 0 && !format.Rules().IsEqualWith(baseFont, format.Workbook().GetWorkbook(), format.Workbook().GetWorkbook()))
            {
                this.Tracker = new CellFormatSnapshot2(format.Rules());
            }
        }

        this.Format = format;
        int row;
        string formula;
        format.Decompose(out row, out formula);
        // Reference stays null unless the format has a top border or its decomposed row differs
        // from the parent's outline level.
        if (format.HasTopBorder() || (parent != null && row != parent.OutlineLevel()))
        {
            this.Reference = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0", (ushort)7) + row;
        }

        // Tracker and Reference are already settled here, so the early return skips only the
        // per-group comparisons.
        if (markAll)
        {
            this.AlignmentChanged = true;
            this.BorderChanged = true;
            this.PatternChanged = true;
            this.DiagonalChanged = true;
            return;
        }

        this.AlignmentChanged = this.Format.HasLeftBorder();
        if (!this.AlignmentChanged && parent != null)
        {
            // For example, if the parent has no left border, any difference from the rhx() format
            // in the seven alignment properties sets AlignmentChanged.
            CellFormat7 source = parent.HasLeftBorder() ? parent : defaultFormat;
            if (format.VerticalAlignment() != source.VerticalAlignment()
                || format.Indent() != source.Indent()
                || format.Alignment() != source.Alignment()
                || format.IsShrunk() != source.IsShrunk()
                || format.IsUnderlined() != source.IsUnderlined()
                || format.Rotation() != source.Rotation()
                || format.ReadingOrder() != source.ReadingOrder())
            {
                this.AlignmentChanged = true;
            }
        }

        this.BorderChanged = this.Format.HasRightBorder();
        // Unlike the other groups, no properties are compared: the flag rises only when the parent
        // lacks a right border and the format has an annotation.
        if (!this.BorderChanged && parent != null && !parent.HasRightBorder() && format.HasAnnotation())
        {
            this.BorderChanged = true;
        }

        this.PatternChanged = this.Format.HasPattern();
        if (!this.PatternChanged && parent != null)
        {
            CellFormat7 source = parent.HasPattern() ? parent : defaultFormat;
            if (format.IsItalic() != source.IsItalic() || format.IsLocked() != source.IsLocked())
            {
                this.PatternChanged = true;
            }
        }

        this.DiagonalChanged = this.Format.HasDiagonal();
        if (!this.DiagonalChanged && parent != null)
        {
            CellFormat7 source = parent.HasDiagonal() ? parent : defaultFormat;
            if (format.PatternKind() != source.PatternKind())
            {
                this.DiagonalChanged = true;
            }
        }
    }

    /// <summary>
    /// The flags stay false and the strings null.
    /// </summary>
    internal RecordCursor(CellFormat7 format) => this.Format = format;

    internal string Text
    {
        get => this.text;
        set => this.text = value;
    }

    internal string Label
    {
        get => this.label;
        set => this.label = value;
    }

    internal string Hint
    {
        get => this.hint;
        set => this.hint = value;
    }

    internal bool MatchesText(CellFormat7 format) => format.Equals(this.text);

    internal CellFormat7 ResetSource() => null;
}
