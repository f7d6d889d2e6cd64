// Written from its callers: the chart data label (MS-XLS AttachedLabel/DataLabExtContents, ECMA-376
// c:dLbls/c:dLbl), a text layer (LayerState) owned by a series (SheetCell.Comments), a data point (SeriesPoint.ytt/yts)
// or a trend line (CellRecord.arje). Declared nowhere under this name; its other rendering is CellFormat3 (over
// ViewNode/SheetContext, owners CellEntry/TabState, written by SheetXmlWriter.WriteSegments line for line as SheetXmlWriter2.4
// writes this one), whose bodies these members follow. The show flags, by the writers' element order and the .xls
// AttachedLabel bits the readers set: legend key, value, category name, series name, percent, bubble size.
// Callers: SheetXmlWriter2.3/.4/.7/.8 (the chart part writer), ElementDescriptor, LayoutWriter, SheetCell, SeriesPoint.
// Not written: the font inheritance from the series label (CellFormat3.BuildNode; LayerState.BuildContent serves),
// the flag setter abku(BorderEdge2, bool) (its type is declared nowhere). The position is RecordKind3, the label
// position of the twin CellFormat3 (CellTokenMapper.ToDisplayName = EnumTextConverter2.ParseToken), the separator HorizontalAlignment2.
using System.Collections;

internal class AttributeSet : LayerState
{
    private object owner;

    private byte explicitMask;

    private bool locked;

    private Alignment7 alignment = Alignment7.General;

    private BorderStyle6 style;

    private int index;

    private ArrayList children;

    private string text;

    private bool showValue;

    private bool showBubbleSize;

    private bool showCategoryName;

    private bool showSeriesName;

    private bool showPercent;

    private bool showLegendKey;

    private string formatCode;

    private int formatIndex;

    private bool linkedFormat = true;

    private HorizontalAlignment2 separator;

    // The show flags were set on this label itself (else a point's label follows its series' label).
    internal bool abkj;

    private RecordKind3 position;

    // The position is the chart type's default.
    internal bool abkl = true;

    internal AttributeSet(object owner, Worksheet2 chart) : base(chart)
    {
        this.owner = owner;
    }

    private AttributeSet SeriesLabel()
    {
        if (owner is SeriesPoint)
        {
            AttributeSet parent = ((SeriesPoint)owner).ysx().CommentsOrNull();
            if (parent != null && parent.abkj)
            {
                return parent;
            }
        }
        return null;
    }

    private AttributeSet SeriesFormatLabel()
    {
        if (owner is SeriesPoint)
        {
            return ((SeriesPoint)owner).ysx().CommentsOrNull();
        }
        return null;
    }

    internal bool abko()
    {
        return locked;
    }

    internal Alignment7 GetKind()
    {
        return alignment;
    }

    internal BorderStyle6 GetBorder()
    {
        return style;
    }

    internal int abkw()
    {
        return index;
    }

    internal ArrayList GetEntries()
    {
        return children;
    }

    internal string GetText()
    {
        return text;
    }

    internal FontFormat able()
    {
        return ResolveContent();
    }

    internal TokenKind3 ablf()
    {
        if (owner is SeriesPoint)
        {
            return ((SeriesPoint)owner).ysx().ValueToken();
        }
        if (owner is SheetCell)
        {
            return ((SheetCell)owner).ValueToken();
        }
        return TokenKind3.None;
    }

    internal bool ablj()
    {
        if (!abkj && SeriesLabel() != null)
        {
            return SeriesLabel().ablj();
        }
        return showValue;
    }

    internal bool abln()
    {
        if (!abkj && SeriesLabel() != null)
        {
            return SeriesLabel().abln();
        }
        return showBubbleSize;
    }

    internal bool ablq()
    {
        if (!abkj && SeriesLabel() != null)
        {
            return SeriesLabel().ablq();
        }
        return showCategoryName;
    }

    internal bool abkr()
    {
        if (!abkj && SeriesLabel() != null)
        {
            return SeriesLabel().abkr();
        }
        return showSeriesName;
    }

    internal bool abli()
    {
        if (!abkj && SeriesLabel() != null)
        {
            return SeriesLabel().abli();
        }
        return showPercent;
    }

    internal bool ablw()
    {
        if (!abkj && SeriesLabel() != null)
        {
            return SeriesLabel().ablw();
        }
        return showLegendKey;
    }

    internal string Name
    {
        get
        {
            return formatCode;
        }
    }

    internal new int Index
    {
        get
        {
            return formatIndex;
        }
    }

    internal bool abma()
    {
        if (!abme() && owner is SeriesPoint)
        {
            AttributeSet parent = SeriesFormatLabel();
            if (parent != null && parent.abme())
            {
                return parent.linkedFormat;
            }
        }
        return linkedFormat;
    }

    internal bool IsDefault
    {
        get
        {
            return linkedFormat;
        }
    }

    internal bool abme()
    {
        return (explicitMask & 1) != 0;
    }

    internal HorizontalAlignment2 abkn()
    {
        return separator;
    }

    internal bool abmg()
    {
        return (explicitMask & 2) != 0;
    }

    internal void abku(AttributeSet source)
    {
        CopyFrom(source);
        explicitMask = source.explicitMask;
        separator = source.separator;
        index = source.index;
        alignment = source.alignment;
        style = source.style;
        text = source.text;
        showSeriesName = source.showSeriesName;
        showBubbleSize = source.showBubbleSize;
        showValue = source.showValue;
        showLegendKey = source.showLegendKey;
        showCategoryName = source.showCategoryName;
        showPercent = source.showPercent;
        abkj = source.abkj;
        position = source.position;
        abkl = source.abkl;
        formatCode = source.formatCode;
        formatIndex = source.formatIndex;
        linkedFormat = source.linkedFormat;
        locked = source.locked;
    }

    internal bool abkt(AttributeSet other)
    {
        return explicitMask == other.explicitMask && separator == other.separator && index == other.index && alignment == other.alignment && style == other.style && text == other.text && showSeriesName == other.showSeriesName && showBubbleSize == other.showBubbleSize && showValue == other.showValue && showLegendKey == other.showLegendKey && showCategoryName == other.showCategoryName && showPercent == other.showPercent && position == other.position && abkl == other.abkl && formatCode == other.formatCode && formatIndex == other.formatIndex && linkedFormat == other.linkedFormat && locked == other.locked;
    }

    internal object ablv()
    {
        return owner;
    }

    internal bool abmh()
    {
        return owner is SheetCell;
    }

    internal bool abmk()
    {
        if (showCategoryName || showSeriesName || showBubbleSize || showValue)
        {
            return true;
        }
        return abli();
    }

    internal bool abml()
    {
        if (SegmentCollection2.IsBorderKind(ablf()))
        {
            return abli() || showSeriesName || showValue || showBubbleSize;
        }
        if (SegmentCollection2.IsPrintKind(ablf()))
        {
            return abli() || showSeriesName || showValue || showCategoryName;
        }
        return abli() || showSeriesName || showValue;
    }

    internal RecordKind3 ablx()
    {
        return position;
    }

    // Sets the position and marks it as set on this label (twin CellFormat3.SetKindInternal).
    internal void abkr(RecordKind3 value)
    {
        position = value;
        abkl = false;
    }
}
