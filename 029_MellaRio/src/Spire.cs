using System;
using System.Collections;
using System.Drawing;

#if MELLARIO_COUNTHEADER_UNUSED // made only by SheetBinaryWriter.cs (out, a rendering of ProjectWriter); the column-break list it counts (arfe()) is held by no built class
internal class CountHeader : RecordBase2
{
    // 构造函数
    internal CountHeader(WorkbookContext context)
    {
        iws = 394;
        iwr = new byte[8];
        // The same count fills both four-byte halves of the eight-byte payload.
        Array.Copy(BitConverter.GetBytes(context.arfe().Count), 0, iwr, 0, 4);
        Array.Copy(BitConverter.GetBytes(context.arfe().Count), 0, iwr, 4, 4);
    }
}
#endif

internal class ResultSet
{
    internal string Name;
    internal string Label;
    internal string Description;
    internal ArrayList Items = new ArrayList();

    // 构造函数
    public ResultSet()
    {
    }
}

internal class Theme
{
    internal Color Accent = Color.Empty;
    internal string Title;
    internal string Subtitle;
    internal ObjectRegistry Style = new ObjectRegistry();
    private bool modified;

    // 构造函数
    public Theme()
    {
    }

    internal Color ReadAccent()
    {
        return Accent;
    }

    internal void WriteAccent(Color value)
    {
        Accent = value;
        // Writing the accent sets the modified flag.
        modified = true;
    }

    internal bool IsModified()
    {
        return modified;
    }

    internal void SetModified(bool value)
    {
        modified = value;
    }
}

internal class PageRecord
{
    internal string Path;
    internal string Key;
    internal int Level;
    internal bool IsHidden;
    internal int Offset;
    internal bool IsLocked;
    internal LockMode Owner;
    internal Alignment2 Primary;
    internal Alignment2 Secondary;

    // 构造函数
    internal PageRecord()
    {
        Path = null;
        Key = null;
        Level = 0;
        IsHidden = false;
        Offset = 0;
        IsLocked = false;
    }

    /// <summary>
    /// Offset, Primary and Secondary are not compared, so records that differ only in those still
    /// match.
    /// </summary>
    internal bool MatchesRecord(PageRecord other)
    {
        if (Path != other.Path)
        {
            return false;
        }
        if (Key != other.Key)
        {
            return false;
        }
        if (IsHidden != other.IsHidden)
        {
            return false;
        }
        if (IsLocked != other.IsLocked)
        {
            return false;
        }
        if (Level != other.Level)
        {
            return false;
        }
        return Owner == other.Owner;
    }

    internal void WriteTo(CellFormat7 format, bool alternate)
    {
        if (Path != null)
        {
            format.VerticalAlignment(EnumTextConverter2.ParseDirection(Path));
        }
        if (Key != null)
        {
            format.Alignment(EnumTextConverter2.ParseSymbol(Key));
        }
        // Offset is written only when positive; the flag picks which of the two setters receives
        // it.
        if (Offset > 0)
        {
            if (alternate)
            {
                format.apap(Offset);
            }
            else
            {
                format.apao(Offset);
            }
        }
        format.IsShrunk(IsHidden);
        format.IsUnderlined(IsLocked);
        // 255 is excluded from the mapping; any other Level above 90 is written as 90 minus it, so
        // 120 becomes -30, undoing ReadFrom.
        if (Level != 255 && Level > 90)
        {
            format.apav(90 - Level);
        }
        else
        {
            format.apav(Level);
        }
        format.LockState(Owner);
    }

    internal static PageRecord ReadFrom(CellFormat7 format)
    {
        bool applies = format.apbe();
        // When this format does not apply alignment itself, it falls back to the parent format at
        // index apax, but only for an index above zero and inside the list bounds.
        if (!applies && format.apax() > 0 && format.apax() < format.Workbook().rhv().Count)
        {
            CellFormat7 parent = format.Workbook().rhv().atsg(format.apax());
            applies = parent.apbe();
        }
        // Null means no alignment applies here or on the parent, so callers must handle a missing
        // record.
        if (!applies)
        {
            return null;
        }

        PageRecord record = new PageRecord();
        if (format.apam(RecordKind4.HorizontalAlignment))
        {
            record.Path = EnumTextConverter2.FormatDirection(format.VerticalAlignment());
        }
        if (format.apam(RecordKind4.VerticalAlignment))
        {
            record.Key = EnumTextConverter2.FormatSymbol(format.Alignment());
        }
        // A negative rotation is stored as 90 minus it, so -30 becomes 120; WriteTo turns values
        // above 90 back into negatives, and 255 passes through unchanged both ways.
        int rotation = format.apbn();
        if (rotation < 0)
        {
            record.Level = 90 - rotation;
        }
        else
        {
            record.Level = rotation;
        }
        record.IsHidden = format.IsShrunk();
        record.Offset = format.apbk();
        record.IsLocked = format.IsUnderlined();
        record.Owner = format.LockState();
        record.Primary = format.apbq();
        record.Secondary = format.VerticalAlignmentCode();
        return record;
    }
}
