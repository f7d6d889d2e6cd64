/*
 * Holds one formula as raw text plus a compiled byte form, along with a list of references to
 * items of a sheet record in the host table. SetFormulaText compiles through the workbook's
 * rew().khs, and FormulaText turns the bytes back into text through rcy().amdi. Each of these
 * calls sits between rcx(this) and rcx(null). FindReferenceIndex maps an item name to a slot in
 * references and adds one when needed. FormatReference and AppendReference turn a slot back into
 * text.
 */
using System;
using System.Collections;
using System.Text;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal class Formula4
{
    internal int lastRefIndex = -1;
    internal ArrayTable Host;
    private int sheetIndex;
    internal string Name;
    private string rawText;
    internal byte[] compiledBytes;
    internal StyleCollection2 references;
    internal BorderSettings formulaRecord;

    internal int SheetIndex
    {
        get
        {
            return sheetIndex;
        }
        set
        {
            sheetIndex = value;
        }
    }

    /// <summary>
    /// sheetIndex is set after rcx(this) and before khs runs; rawText is stored only after
    /// compilation returns, so if khs throws, rawText keeps its previous value.
    /// </summary>
    internal void SetFormulaText( int index, string text )
    {
        Workbook2 workbook = Host.Workbook.Document.Workbook();
        workbook.rcx( this );
        sheetIndex = index;
        compiledBytes = workbook.rew().khs( text, 0, 0, ParseOptions.None, ValueKind.Formula, false, false );
        workbook.rcx( null );
        rawText = text;
    }

    /// <summary>
    /// The lookup goes from the sheet record at SheetIndex in Host.Fields, to the reference entry,
    /// to its first part's adaj, which indexes record.Items. The item's payload text is used, or a
    /// fixed string when the payload is null. The text is quoted when IsPlainIdentifier returns
    /// true. Only mode 1 adds the sheet name and separators.
    /// </summary>
    internal string FormatReference( int referenceIndex, int mode )
    {
        ArrayTable table = Host;
        SheetRecord record = (SheetRecord) table.Fields[this.SheetIndex];
        StyleCollection2 refs = references;
        CellEntry6 entry = refs[referenceIndex];
        SharedState holder = (SharedState) record.Items[(int) entry.anqr()[0].adaj];
        object payload = holder.Payload;
        string text = "";
        if (payload != null)
        {
            text = payload.ToString();
        }
        else
        {
            text = RecordTableEnumerator.b("<top.b=..", 7);
        }
        if (CellValueHelpers.IsPlainIdentifier(text))
        {
            text = '\'' + text + '\'';
        }
        if (mode != 1)
        {
            return text;
        }
        string sheetName = record.Name;
        if (CellValueHelpers.IsPlainIdentifier(sheetName))
        {
            sheetName = '\'' + sheetName + '\'';
        }
        return (sheetName + RecordTableEnumerator.b("!!", 7) + text) + RecordTableEnumerator.b("!!", 7);
    }

    /// <summary>
    /// Uses the same lookup as FormatReference but appends to builder. With withSheet the form is
    /// sheet[item], for example Data[Q1] when ihp is false for both. Each part is wrapped in single
    /// quotes when ihp returns true.
    /// </summary>
    internal void AppendReference( System.Text.StringBuilder builder, int referenceIndex, bool withSheet )
    {
        ArrayTable table = Host;
        SheetRecord record = (SheetRecord) table.Fields[this.SheetIndex];
        StyleCollection2 refs = references;
        CellEntry6 entry = refs[referenceIndex];
        SharedState holder = (SharedState) record.Items[(int) entry.anqr()[0].adaj];
        if (withSheet)
        {
            string sheetName = record.Name;
            if (ReferenceWriter.ihp(sheetName))
            {
                builder.Append('\'');
                builder.Append(sheetName);
                builder.Append('\'');
            }
            else
            {
                builder.Append(sheetName);
            }
            builder.Append('[');
        }
        string text = "";
        if (holder.Payload != null)
        {
            text = holder.Payload.ToString();
        }
        else
        {
            text = RecordTableEnumerator.b("<top.b=..", 13);
        }
        if (ReferenceWriter.ihp(text))
        {
            builder.Append('\'');
            builder.Append(text);
            builder.Append('\'');
        }
        else
        {
            builder.Append(text);
        }
        if (withSheet)
        {
            builder.Append(']');
        }
    }

    /// <summary>
    /// Matching is case-insensitive because both sides are upper-cased. An empty reference throws
    /// at the last-character check.
    /// </summary>
    internal int FindReferenceIndex( string reference )
    {
        string name = reference.ToUpper();
        if (name[name.Length - 1] == ']')
        {
            int bracket = name.LastIndexOf( '[' );
            if (bracket != -1)
            {
                // Keeps only the text inside the last bracket pair, for example "DATA[Q1]" gives a
                // bracket index of 4 and Substring(5, 2), which is "Q1".
                name = name.Substring( bracket + 1, name.Length - 2 - bracket );
            }
        }
        if (name != null && name[0] == '\'')
        {
            // Removes one character from each end when the name starts with a quote, for example
            // "'Q 1'" becomes "Q 1".
            name = name.Substring(1, name.Length - 2);
        }
        ArrayTable table = Host;
        StyleCollection2 refs = references;
        int result = -1;
        SheetRecord record = (SheetRecord) table.Fields[this.SheetIndex];
        if (record == null)
        {
            return result;
        }
        System.Collections.ArrayList items = record.Items;
        // Only the first item whose upper-cased payload equals the name is considered, because the
        // loop returns from inside its body.
        for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
        {
            string itemName;
            if (((SharedState) items[itemIndex]).Payload != null)
            {
                itemName = ((SharedState) items[itemIndex]).Payload.ToString().ToUpper();
            }
            else
            {
                itemName = RecordTableEnumerator.b("<top.b=..", 0);
            }
            if (!itemName.Equals(name))
            {
                continue;
            }
            // The first reference with any part pointing at this item index wins.
            for (int refIndex = 0; refIndex < refs.Count; refIndex++)
            {
                CellEntry6 entry = refs[refIndex];
                for (int part = 0; part < entry.anqr().Count; part++)
                {
                    ReferencePart referencePart = entry.anqr()[part];
                    if (referencePart.adaj == itemIndex)
                    {
                        result = refIndex;
                        break;
                    }
                }
                if (result != -1)
                {
                    break;
                }
            }
            // When no reference points at the item, a new CellEntry6 for it is appended and the
            // old Count is returned, for example 3 when three references already existed.
            if (result == -1)
            {
                result = refs.Count;
                refs.AddStyle( new CellEntry6( SheetIndex, itemIndex ) );
            }
            return result;
        }
        // Returns -1 when the sheet record is null or no item matches.
        return result;
    }

    public string FormulaText
    {
        get
        {
            string text = default(string);
            try
            {
                if (compiledBytes == null)
                {
                    text = rawText;
                }
                else
                {
                    Workbook2 workbook = Host.Workbook.Document.Workbook();
                    workbook.rcx( this );
                    string parsed = workbook.rcy().amdi( 0, compiledBytes, 0, 0, false );
                    workbook.rcx( null );
                    text = parsed;
                }
            }
            catch
            {
                text = rawText;
            }
            return text;
        }
    }

    internal void SetRawText( string text )
    {
        rawText = text;
    }

    internal string GetRawText()
    {
        return rawText;
    }

    /// <summary>
    /// sheetIndex comes from style.opu() and the record's alsl from style.opx(). A single
    /// PivotGroupItem gets hzo 2 for Column, 0 for Row, and keeps its default for any other axis.
    /// Its hzq list holds the single boxed value.
    /// </summary>
    internal Formula4( ArrayTable host, CellStyle2 style, string name, string caption, AxisKind2 axis, int value )
    {
        this.Host = host;
        references = new StyleCollection2();
        sheetIndex = style.opu();
        formulaRecord = new BorderSettings();
        formulaRecord.alsl = (byte) style.opx();
        PivotGroupItem item = new PivotGroupItem();
        formulaRecord.alsp.Add( item );
        if( axis == AxisKind2.Column )
        {
            item.hzo = 2;
        }
        else if( axis == AxisKind2.Row )
        {
            item.hzo = 0;
        }

        // This must follow the sheetIndex assignment above. Bit 1024 is ORed in, so SheetIndex 3
        // gives 1027, and the ushort cast drops any bits above 16.
        item.hzp = (ushort) (this.SheetIndex | 1024);
        item.iaf( 1 );
        item.hzq = new System.Collections.ArrayList();
        item.hzq.Add( (object) value );
        Name = name;
    }

    /// <summary>
    /// sheetIndex is still 0 here, so hzp becomes 1024; Name and hzq are left unset.
    /// </summary>
    internal Formula4( ArrayTable host )
    {
        this.Host = host;
        formulaRecord = new BorderSettings();
        references = new StyleCollection2();
        PivotGroupItem item = new PivotGroupItem();
        formulaRecord.alsp.Add( item );
        item.hzp = (ushort) (this.SheetIndex | 1024);
        item.iaf( 1 );
    }
}
