using System;
using System.Collections;
partial class CellStyle7
{

    internal int Row;

    internal int Column;

    internal double Value;

    internal bool IsFlagged;

    internal string Text;

    internal int Index;

    internal System.Collections.Hashtable Lookup;

    internal int StringIndex;

    internal string StringValue;


    internal CellStyle7()
    {
        this.Lookup = new System.Collections.Hashtable();

        this.Index = -1;
    }

    internal void CopyFrom(CellStyle7 source)
    {
        this.Value = source.Value;
        this.IsFlagged = source.IsFlagged;
        this.Text = source.Text;
        this.Index = source.Index;
        this.StringIndex = source.StringIndex;
        this.StringValue = source.StringValue;
    }

#if MELLARIO_UNSETTLED_READCONTEXT // called by nothing; its ReadContext (the context of the Workbook3 xlsx loader ReportLoader, out) is made by no built file and is out
    internal void ResolveStringIndex(ReadContext context, int offset)
    {
        const int key = 0;
        int bestCount = 0;
        string name = null;

        if (this.Lookup == null || this.Lookup.Count == 0)
        {
            this.StringIndex = -1;
            this.StringValue = null;
            this.Lookup = null;
            return;
        }

        bool matched = false;
        System.Collections.IEnumerator keys = this.Lookup.Keys.GetEnumerator();
        while (keys.MoveNext())
        {
            string current = (string)keys.Current;
            int count = (int)this.Lookup[current];

            if (current.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                count += 65535 - offset + 1;
                matched = true;
            }

            if (bestCount < count)
            {
                name = current;
                bestCount = count;
            }
        }

        if (!matched && bestCount < 65535 - offset + 1)
        {
            name = context.Prefix;
        }

        if (name == null)
        {
            this.StringIndex = -1;
            this.StringValue = null;
        }
        else
        {
            if (name.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                name = context.Prefix;
            }

            if (context.Fonts[name] == null)
            {
                this.StringIndex = -1;
                this.StringValue = null;
            }
            else
            {
                object fontIndex = context.Fonts[name];
                CellFormat7 shape = context.Book.acym().Formats()[(int)fontIndex];

                if (shape.Text() != null && shape.Text() != "")
                {
                    this.StringIndex = context.Book.acym().Formats().FindOrInsertAt(shape, (int)fontIndex);
                }
                else
                {
                    this.StringIndex = (int)fontIndex;
                }

                this.StringValue = name;
            }
        }

        this.Lookup = null;
    }
#endif
}
