/*
 * Builds deduplicated format, border, style and font lists from the workbook's cell format
 * records. Create seeds two default formats and one default border. It then adds record 0 as
 * non-merged and record 15 as merged, followed by the rest in index order. Each record becomes a
 * RangeFormat placed in styles when merged and in fonts otherwise, with its Priority set to its
 * position in that list.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
internal class PartBuilder
{
    internal ArrayList formats=new ArrayList();
    internal ArrayList borders=new ArrayList();
    internal ArrayList fonts=new ArrayList();
    internal ArrayList styles=new ArrayList();
    internal ArrayList names=new ArrayList();
    internal Hashtable stringTable=new Hashtable();
    internal Hashtable recordIndex=new Hashtable();
    private PackageWriter5 package;
    internal static PartBuilder Create(PackageWriter5 writer)
    {
        PartBuilder builder=new PartBuilder();
        builder.package=writer;
        builder.AddDefaultFormats();
        builder.AddDefaultBorder();
        CellFormatRecords records=writer.Workbook.Sheets().rhv();
        CellFormat7 format=records.yqz(0);
        // Forcing record 0 to non-merged and record 15 to merged, and adding them first, puts them
        // at position 0 of fonts and of styles respectively.
        format.SetMerged(false);
        builder.AddCellRecord(format,0);
        format=records.yqz(15);
        format.SetMerged(true);
        builder.AddCellRecord(format,15);
        for(int index=1;index <records.Count;index ++)
        {
            if(index ==15)
            {
                // Record 15 was already added; adding it again would make Hashtable.Add throw on
                // the duplicate key in stringTable.
                continue;
            }
            format=records.yqz(index);
            builder.AddCellRecord(format,index);
        }
        return builder;
    }
    internal void AddDefaultFormats()
    {
        int key=14;
        FormatRecord4 first=new FormatRecord4();
        first.Style=new CellEntry3();
        first.Style.Pattern=RecordTableEnumerator.b("",key);
        // These two entries take indices 0 and 1. GetFormatIndex returns the first matching entry,
        // so a format equal to them resolves to 0.
        first.Index=formats.Add(first);
        FormatRecord4 second=new FormatRecord4();
        second.Style=new CellEntry3();
        second.Style.Pattern=RecordTableEnumerator.b("",key);
        second.Index=formats.Add(second);
    }
    internal void AddDefaultBorder()
    {
        CellStyleSet set=new CellStyleSet();
        set.TopBorder=new TextStyle2();
        set.BottomBorder=new TextStyle2();
        set.LeftBorder=new TextStyle2();
        set.RightBorder=new TextStyle2();
        set.Pattern=new TextStyle2();
        set.Index=borders.Add(set);
    }
    internal void AddCellRecord(CellFormat7 format,int index)
    {
        int key=0;
        RangeFormat record=new RangeFormat();
        record.ColorScale=format;
        record.IsEnabled=format.IsMerged();
        if(format.TagId() !=-1 && format.TagId() !=0)
        {
            record.StopIfTrue=true;
        }
        record.StartRow=(short)format.TagId();
        if(format.ExistingRules() !=null)
        {
            record.EndRow=(short)format.Rules().Index();
            record.IsPercent=true;
        }
        if(format.PatternKind() !=0 || format.IsSuperscript())
        {
            record.StartColumn=GetFormatIndex(format);
            record.IsBottom=true;
        }
        if(format.Annotation() !=null)
        {
            record.EndColumn=GetBorderIndex(format);
            record.IsRank=true;
        }
        record.Operand=ChannelState.Read(format);
        if(record.Operand !=null)
        {
            record.IsText=true;
        }
        record.SecondOperand=ToggleState2.Read(format);
        if(record.SecondOperand !=null)
        {
            record.IsTimePeriod=true;
        }
        record.DxfIndex=(short)index;
        if(format.IsMerged())
        {
            // recordIndex holds only non-merged records added before this one. The style points at
            // a record's font position only when that record's SheetIndex was already processed;
            // otherwise RuleType is left untouched.
            if(format.SheetIndex() !=0 && recordIndex.ContainsKey(format.SheetIndex()))
            {
                record.RuleType=ValueConverter.ToInt16((int)recordIndex[format.SheetIndex()]);
            }
            int styleIndex=styles.Add(record);
            record.Priority=styleIndex;
            // Compact packages store the style position as the string from
            // EnumTextConverter2.ToInvariantString, and others store it as a boxed int, so readers
            // of stringTable must expect either form.
            if(package.IsCompact)
            {
                stringTable.Add(index,EnumTextConverter2.ToInvariantString(styleIndex));
            }
            else
            {
                stringTable.Add(index,styleIndex);
            }
            return;
        }
        int fontIndex=fonts.Add(record);
        record.Priority=fontIndex;
        recordIndex.Add(index,fontIndex);
        // Record 0 always gets a named entry with a fixed label; other non-merged records get one
        // only when they carry text.
        if(index ==0)
        {
            this.AddNamedRecord(format,RecordTableEnumerator.b("",key),record.Priority);
        }
        else if(format.Text() !=null)
        {
            this.AddNamedRecord(format,format.Text(),record.Priority);
        }
    }
    internal void AddNamedRecord(CellFormat7 format,string label,int firstIndex)
    {
        IndexRange range=new IndexRange();
        range.Label=label;
        range.FirstIndex = firstIndex;
        names.Add(range);
    }
    private short GetFormatIndex(CellFormat7 format)
    {
        if(format.PatternKind() ==0 && !format.IsSuperscript())
        {
            return 0;
        }
        FormatRecord4 record=FormatRecord4.ReadFormat(format);
        // The search compares records linearly with SameAs. A match returns the existing Index;
        // otherwise the record is appended and its list position becomes its Index. For example,
        // the first format unlike both defaults gets 2.
        for(int i=0;i <formats.Count;i ++)
        {
            FormatRecord4 existing=(FormatRecord4)formats[i];
            if(FormatRecord4.SameAs(record,existing))
            {
                return(short)existing.Index;
            }
        }
        int added=formats.Add(record);
        record.Index=added;
        return(short)added;
    }
    private short GetBorderIndex(CellFormat7 format)
    {
        if(!format.HasAnnotation())
        {
            return 0;
        }
        CellStyleSet set=CellStyleSet.Create(format);
        // Uses the same reuse scheme as GetFormatIndex but compares with CellStyleSet.AreEqual;
        // the default border is entry 0.
        for(int i=0;i <borders.Count;i ++)
        {
            CellStyleSet existing=(CellStyleSet)borders[i];
            if(CellStyleSet.AreEqual(set,existing))
            {
                return(short)existing.Index;
            }
        }
        int added=borders.Add(set);
        set.Index=added;
        return(short)added;
    }
}
