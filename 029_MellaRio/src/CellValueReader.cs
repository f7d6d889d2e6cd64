/*
 * Holds a cell value and label that are read from and written through to the first style entry of
 * an attached sheet range's cell store, and otherwise come from cached text. The entry's kind
 * decides where they are kept. CellValue entries keep the value and label as the first and second
 * criteria. TopBottom entries keep a numeric priority. Setters also refresh the cached ValueText
 * or LabelText, so the cache holds the last assigned text. The other properties only expose
 * fields.
 */
using System;
#pragma warning disable 1591
#pragma warning disable 108

internal class CellValueReader
{
    internal int RankIndex;

    internal ValueKind6 FormatStyle;

    internal int ExtraIndex;

    internal int DepthValue;

    internal int ModeFlag;

    internal CellRangeState SheetRange;

    internal string ValueText;

    internal string LabelText;

    internal int OffsetValue;

    internal string TagText;

    internal CellValueReader(Worksheet2 worksheet)
    {
        int key = 7;
        // Mode and Offset start at -1 rather than the default zero.
        ModeFlag = -1;
        OffsetValue = -1;
        // The range state receives this reader as well as the worksheet, so a range is attached
        // from construction on.
        SheetRange = new CellRangeState(worksheet, this);
        SheetRange.SetAddress(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", key));
    }

    public CellRangeState Sheet
    {
        get { return SheetRange; }
    }

    public ValueKind6 Format
    {
        get { return FormatStyle; }
    }

    public int Rank
    {
        get { return RankIndex; }
    }

    public string Value
    {
        get
        {
            // Without a range there is no entry to consult, so the cached ValueText is the answer.
            CellRangeState sheet = Sheet;
            if (sheet == null)
            {
                return ValueText;
            }

            StyleEntryCollection styles = sheet.CellStore();
            // Only entry 0 is consulted, and its kind decides where the value lives.
            StyleEntry2 entry = styles.FindOrAdd(0);
            ChartType2 kind = entry.Kind();
            if (kind == ChartType2.CellValue)
            {
                CriteriaCollection criteria = (CriteriaCollection)entry.Value();
                Binding first = criteria.GetCriteria(0);
                return first.Value.ToString();
            }

            if (kind != ChartType2.TopBottom)
            {
                return ValueText;
            }

            ItemState state = (ItemState)entry.Value();
            // A TopBottom entry stores the value as an integer priority, which is turned back into
            // text with invariant formatting; priority 3 gives "3".
            return EnumTextConverter2.ToInvariantString(state.Priority);
        }
        set
        {
            CellRangeState sheet = Sheet;
            if (sheet != null)
            {
                StyleEntryCollection styles = sheet.CellStore();
                StyleEntry2 entry = styles.FindOrAdd(0);
                ChartType2 kind = entry.Kind();
                if (kind == ChartType2.CellValue)
                {
                    CriteriaCollection criteria = (CriteriaCollection)entry.Value();
                    Binding first = criteria.GetCriteria(0);
                    first.Value = value;
                }
                else if (kind == ChartType2.TopBottom)
                {
                    ItemState state = (ItemState)entry.Value();
                    // The text is parsed to an integer before it is stored as the priority.
                    state.Priority = EnumTextConverter2.ParseInt(value);
                }
            }

            // The value is cached even after it is written through, so a later read without a
            // range returns this text.
            ValueText = value;
        }
    }

    public string Label
    {
        get
        {
            CellRangeState sheet = Sheet;
            if (sheet == null)
            {
                return LabelText;
            }

            StyleEntryCollection styles = sheet.CellStore();
            StyleEntry2 entry = styles.FindOrAdd(0);
            ChartType2 kind = entry.Kind();
            if (kind != ChartType2.CellValue)
            {
                return LabelText;
            }

            CriteriaCollection criteria = (CriteriaCollection)entry.Value();
            // A label exists only as a second criterion, so with zero or one criteria the cached
            // text is returned.
            if (criteria.Count <= 1)
            {
                return LabelText;
            }

            Binding second = criteria.GetCriteria(1);
            return second.Value.ToString();
        }
        set
        {
            CellRangeState sheet = Sheet;
            if (sheet != null)
            {
                StyleEntryCollection styles = sheet.CellStore();
                StyleEntry2 entry = styles.FindOrAdd(0);
                ChartType2 kind = entry.Kind();
                if (kind == ChartType2.CellValue)
                {
                    CriteriaCollection criteria = (CriteriaCollection)entry.Value();
                    // With fewer than two criteria the new label goes only to the cache, and no
                    // criterion is added.
                    if (criteria.Count > 1)
                    {
                        Binding second = criteria.GetCriteria(1);
                        second.Value = value;
                    }
                }
                else if (kind == ChartType2.TopBottom)
                {
                    // The getter returns LabelText for TopBottom entries, but the setter also
                    // stores the label as the parsed priority. Setting Label on such an entry
                    // therefore changes what Value returns.
                    ItemState state = (ItemState)entry.Value();
                    state.Priority = EnumTextConverter2.ParseInt(value);
                }
            }

            LabelText = value;
        }
    }

    public int Depth
    {
        get { return DepthValue; }
        set { DepthValue = value; }
    }

    public int Offset
    {
        get { return OffsetValue; }
        set { OffsetValue = value; }
    }

    public string Tag
    {
        get { return TagText; }
        set { TagText = value; }
    }

    public int Mode
    {
        get { return ModeFlag; }
        set { ModeFlag = value; }
    }
}
