/*
 * Keeps an ordered list of key/value entries that records selected settings from a CellFormat7 so
 * they can be written back later. Capture reads a format and appends one entry per qualifying
 * setting, using Matches to keep only Rgb-kind colors that workbook.rgk() does not contain.
 * Restore walks the entries in insertion order and assigns each value back onto a format. Entries
 * can also be added directly with Add, AddKeyed or AddRange, and FindByKey looks one up.
 */
using System.Collections;

internal partial class EntryCollection5 : CollectionBase
{
    public void AddRange(EntryCollection5 other)
    {
        // Appends the other collection's Entry objects themselves, so both collections then share
        // them; a null other throws.
        InnerList.AddRange(other.InnerList);
    }

    public int Add(Entry entry)
    {
        // Writing to InnerList skips CollectionBase's OnInsert and OnValidate hooks, and the
        // returned Count - 1 is the new entry's index, for example 0 after the first add.
        InnerList.Add(entry);
        return base.Count - 1;
    }

    public int AddKeyed(ChartType3 key, object value)
    {
        Entry entry = new Entry();
        entry.Key = key;
        entry.Value = value;
        InnerList.Add(entry);
        return base.Count - 1;
    }

    public Entry this[int index]
    {
        get
        {
            return (Entry)InnerList[index];
        }
    }

    public Entry FindByKey(ChartType3 key)
    {
        // A linear scan that returns the first entry with the key, or null; with duplicate keys
        // this differs from Restore, where the last entry wins.
        for (int i = 0; i < base.Count; i++)
        {
            if (this[i].Key == key)
            {
                return this[i];
            }
        }
        return null;
    }

    internal bool Matches(WorkbookContext workbook, ColorValue2 color)
    {
        // Only Rgb-kind colors can match, and any other kind returns false, so Capture never
        // records it. An Rgb color matches when its value, resolved through workbook.rgl(), is not
        // in workbook.rgk().
        switch (color.Kind())
        {
            case FormulaErrorKind.Rgb:
                return !workbook.rgk().ContainsColor(color.ResolveColor(workbook.rgl()));
            default:
                return false;
        }
    }

    internal void Capture(CellFormat7 format)
    {
        WorkbookContext workbook = format.Workbook();
        // Indent is kept only above 15, so 16 is recorded and 15 is not.
        if (format.amim(RecordKind4.Indent) && format.Indent() > 15)
        {
            AddKeyed(ChartType3.Indent, format.Indent());
        }
        if (format.amim(RecordKind4.FontColor) && Matches(workbook, format.Rules().vig))
        {
            AddKeyed(ChartType3.FontColor, format.Rules().vig);
        }
        // A superscript format records one GradientFill built from both fill colors and the fill
        // style and index; because of the else, its separate fill colors are then not captured.
        if (format.IsSuperscript())
        {
            GradientFill gradient = new GradientFill(null, null);
            gradient.SetGradient(BindingMode.Linear, format.FillProps, 0d, format.amhr, format.FillStyle(), format.FillIndex());
            AddKeyed(ChartType3.Gradient, gradient);
        }
        else if (format.amim(RecordKind4.Fill))
        {
            if (format.amim(RecordKind4.FillColor) && Matches(workbook, format.FillProps))
            {
                AddKeyed(ChartType3.FillColor, format.FillProps);
            }
            if (format.amim(RecordKind4.FillBackColor) && Matches(workbook, format.amhr))
            {
                AddKeyed(ChartType3.FillBackColor, format.amhr);
            }
        }
        // Without the Borders flag, none of the five border colors below is captured.
        if (!format.amim(RecordKind4.Borders))
        {
            return;
        }
        if (format.amim(RecordKind4.LeftBorder) && Matches(workbook, format.Annotation2().ysb(BorderEdge.Left).aydw))
        {
            AddKeyed(ChartType3.LeftBorderColor, format.Annotation2().ysb(BorderEdge.Left).aydw);
        }
        if (format.amim(RecordKind4.RightBorder) && Matches(workbook, format.Annotation2().ysb(BorderEdge.Right).aydw))
        {
            AddKeyed(ChartType3.RightBorderColor, format.Annotation2().ysb(BorderEdge.Right).aydw);
        }
        if (format.amim(RecordKind4.TopBorder) && Matches(workbook, format.Annotation2().ysb(BorderEdge.Top).aydw))
        {
            AddKeyed(ChartType3.TopBorderColor, format.Annotation2().ysb(BorderEdge.Top).aydw);
        }
        if (format.amim(RecordKind4.BottomBorder) && Matches(workbook, format.Annotation2().ysb(BorderEdge.Bottom).aydw))
        {
            AddKeyed(ChartType3.BottomBorderColor, format.Annotation2().ysb(BorderEdge.Bottom).aydw);
        }
        // One diagonal color comes from Annotation2().Fill, and Restore writes it to both diagonal
        // edges.
        if (format.amim(RecordKind4.DiagonalBorder) && Matches(workbook, format.Annotation2().Fill))
        {
            AddKeyed(ChartType3.DiagonalBorderColor, format.Annotation2().Fill);
        }
    }

    internal bool Restore(CellFormat7 format)
    {
        bool fontChanged = false;
        // Entries apply in insertion order, so a later entry with the same key overwrites an
        // earlier one.
        for (int i = 0; i < base.Count; i++)
        {
            Entry entry = this[i];
            switch (entry.Key)
            {
                case ChartType3.FillColor:
                    format.FillProps = (ColorValue2)entry.Value;
                    break;
                case ChartType3.FillBackColor:
                    format.amhr = (ColorValue2)entry.Value;
                    break;
                case ChartType3.Gradient:
                    GradientFill gradient = (GradientFill)entry.Value;
                    gradient.DrawGradient(format, format.Workbook().rgl());
                    break;
                case ChartType3.TopBorderColor:
                    format.Annotation2().ysb(BorderEdge.Top).aydw = (ColorValue2)entry.Value;
                    break;
                case ChartType3.BottomBorderColor:
                    format.Annotation2().ysb(BorderEdge.Bottom).aydw = (ColorValue2)entry.Value;
                    break;
                case ChartType3.LeftBorderColor:
                    format.Annotation2().ysb(BorderEdge.Left).aydw = (ColorValue2)entry.Value;
                    break;
                case ChartType3.RightBorderColor:
                    format.Annotation2().ysb(BorderEdge.Right).aydw = (ColorValue2)entry.Value;
                    break;
                case ChartType3.DiagonalBorderColor:
                    format.Annotation2().ysb(BorderEdge.DiagonalDown).aydw = (ColorValue2)entry.Value;
                    format.Annotation2().ysb(BorderEdge.DiagonalUp).aydw = (ColorValue2)entry.Value;
                    break;
                case ChartType3.FontColor:
                    fontChanged = true;
                    format.Rules().vig = (ColorValue2)entry.Value;
                    break;
                case ChartType3.Underline:
                    fontChanged = true;
                    // Only 1 and 2 map to Single and Double; other values change nothing but still
                    // set fontChanged.
                    int underline = (int)entry.Value;
                    switch (underline)
                    {
                        case 1:
                            format.Rules().viv(MellaRio.FontUnderlineType.Single);
                            break;
                        case 2:
                            format.Rules().viv(MellaRio.FontUnderlineType.Double);
                            break;
                    }
                    break;
                case ChartType3.Indent:
                    format.Indent((short)entry.Value);
                    break;
            }
        }
        // True when any FontColor or Underline entry was applied.
        return fontChanged;
    }
}
