// Written from its callers: the format of a chart group's up bars or down bars (MS-XLS DropBar with its
// LineFormat and AreaFormat), the pair ChartFormat.GetPosition()/GetSize() makes on demand and SheetCell.Decoration()/
// Underline() return: an area (Animator) and a line (StyleSource2) bound back to it. Declared nowhere under this name. Its
// twin in the other chart rendering is WorkbookPartHost (ChartOptions.LeftBorder()/RightBorder()): ChartItem reads its
// ExistingFontPart/FontPart/ExistingFillPart/FillPart where StyleFormat reads ysf()/ysg()/yse()/ysd() (ChartItem.cs
// 275/318/355/401, StyleFormat.cs 211/254/290/331); the B reader SpreadsheetRecordReader.ReadRecord ReadSheetRecords fills FillPart
// from LineFormat (4103) and FontPart from AreaFormat (4106). yse(BookRecord) is the copy ChartFormat.CopyFrom calls
// (WorkbookPartHost.CopyFrom). Only the members built callers use: no caller here names the twin's border part. The area
// and line are made and copied as LayerState makes and copies its own (GetAnimator/GetBindingTracker/CopyFrom). The
// constructor takes Worksheet2 as StyleSource2's does until SheetModel (Worksheet2.2.cs) is built.
internal class BookRecord
{
    private Worksheet2 sheet;

    private Animator area;

    private StyleSource2 line;

    internal BookRecord(Worksheet2 sheet)
    {
        this.sheet = sheet;
    }

    internal Animator ysf()
    {
        return area;
    }

    internal Animator ysg()
    {
        if (area == null)
        {
            area = new Animator(sheet, this);
        }
        return area;
    }

    internal StyleSource2 yse()
    {
        return line;
    }

    internal StyleSource2 ysd()
    {
        if (line == null)
        {
            line = new StyleSource2(sheet, this);
        }
        return line;
    }

    internal void yse(BookRecord source)
    {
        if (source.area != null)
        {
            ysg().muq(source.area);
        }
        if (source.line != null)
        {
            ysd().CopyFrom(source.line);
        }
    }
}
