using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;

#if MELLARIO_WORKBOOKHOLDER_UNUSED
// named by nothing built (its twin WorkbookContainer is out); IWorkbooks has no indexer, XlsWorkbook no ReleaseResources
/// <summary>
/// Holds the application context and closes its workbooks when disposed.
/// </summary>
internal class WorkbookHolder : IDisposable
{
    private ExcelObjectFactory application;
    private bool disposed;
    private bool isOpen = true;

    public WorkbookHolder()
    {
        application = new ExcelObjectFactory();
    }

    ~WorkbookHolder()
    {
        Dispose();
    }

    [DebuggerStepThrough]
    internal IApplicationContext GetWorkbookList()
    {
        if (disposed)
        {
            throw new ObjectDisposedException("", "");
        }

        return application;
    }

    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
        set
        {
            isOpen = value;
        }
    }

    /// <summary>
    /// Closes all workbooks and releases the application context.
    /// </summary>
    public void Dispose()
    {
        if (disposed)
        {
            return;
        }

        IWorkbooks workbooks = application.Workbooks();
        for (int i = workbooks.Count - 1; i >= 0; i--)
        {
            (workbooks[i] as XlsWorkbook).ReleaseResources();
            workbooks[i].Close();
        }

        application = null;
        disposed = true;
        GC.SuppressFinalize(this);
    }
}
#endif

internal class CellAddress2
{
    internal int Row;
    internal int Column;
    internal int Sheet;

    internal void CopyFrom(CellAddress2 source)
    {
        Row = source.Row;
        Column = source.Column;
        Sheet = source.Sheet;
    }
}

/// <summary>
/// Group of drawing objects.
/// </summary>
[DefaultMember("Item")]
internal class ShapeGroup2 : DrawingObject
{
    private ArrayList children;
    private Insets2 groupStyle;
    private int groupIndex;

    internal ShapeGroup2(ShapeCollection sheet)
        : base(sheet, ShapeKind.Group, sheet)
    {
        children = new ArrayList();
        Context.GetFormat().OptionFlags = 513;
        groupStyle = new Insets2();
    }

    internal Insets2 GroupStyle()
    {
            return groupStyle;
        }

    internal int GroupIndex()
    {
            return groupIndex;
        }

    internal void SetGroupIndex(int value)
    {
        groupIndex = value;
    }

    internal int GetTotalSize()
    {
        int size = GetMaxWidth() - 8;
        if (!HasHyperlink())
        {
            return size;
        }

        if (children == null || children.Count == 0)
        {
            return size;
        }

        foreach (DrawingObject child in children)
        {
            if (child.HasHyperlink())
            {
                size += ((ShapeGroup2)child).GetTotalSize() + 8;
            }
            else
            {
                size += child.GetMaxWidth();
            }
        }

        return size;
    }

    internal DrawingObject GetChild(int index)
    {
        return (DrawingObject)children[index];
    }

    internal ArrayList GetChildren()
    {
        return children;
    }

    internal DrawingObject[] GetChildArray()
    {
        if (children == null)
        {
            return null;
        }

        DrawingObject[] result = new DrawingObject[children.Count];
        for (int i = 0; i < children.Count; i++)
        {
            result[i] = (DrawingObject)children[i];
        }

        return result;
    }

    internal void ClearChildren()
    {
        children = null;
    }

    internal void ResetChildren()
    {
        children = new ArrayList();
    }

    internal void AddChild(DrawingObject child)
    {
        child.Tag = this;
        children.Add(child);
    }

    internal void CopyGroupFrom(ShapeGroup2 source, PropertyBag properties)
    {
        CopyFrom(source, properties);
        if (source.groupStyle != null)
        {
            groupStyle = new Insets2();
            groupStyle.CopyFrom(source.groupStyle);
        }
    }
}

internal class ShapeWrapper : DrawingObject
{
    private CellEntry2 target;

    internal ShapeWrapper(ShapeCollection sheet, CellEntry2 entry)
        : base(sheet, ShapeKind.Wrapped, sheet)
    {
        target = entry;
        Body = new RangeSegmenter(this);
    }

    internal CellEntry2 GetTarget()
    {
        return target;
    }

    public CellEntry2 Target
    {
        get
        {
            return target;
        }
    }

    internal void CopyFrom(ShapeWrapper source, PropertyBag properties)
    {
        CopyFrom((DrawingObject)source, properties);
        target.CopyFrom(source.target);
    }
}

internal class CellColorPair
{
    internal CellsColor FirstColor;
    internal CellsColor SecondColor;
    internal int FirstIndex = -1;
    internal int SecondIndex = -1;
}

internal class CellFormat5
{
    private CellRangeScanner scanner;
    private NumberFormatId kind;
    internal int Flags;
    internal string Name;

    internal CellFormat5(CellRangeScanner owner)
    {
        scanner = owner;
        kind = NumberFormatId.General;
        Flags = 36;
    }

    internal void CopyFrom(CellFormat5 source)
    {
        kind = source.kind;
        Flags = source.Flags;
    }

    internal bool HasFlag(int mask)
    {
        return (Flags & mask) != 0;
    }

    internal void SetFlag(bool value, int mask)
    {
        Flags &= (ushort)~mask;
        Flags |= (ushort)(value ? mask : 0);
    }

    internal void AssignKind(NumberFormatId value)
    {
        scanner.IsInitialized = false;
        kind = value;
    }

    internal NumberFormatId GetKind()
    {
        return kind;
    }

    internal void SetKind(NumberFormatId value)
    {
        scanner.IsInitialized = false;
        kind = value;
        if (IsDefaultKind)
        {
            scanner.CacheFields.SetFlag(false, 496);
        }
        else
        {
            scanner.CacheFields.SetFlag(true, 1008);
        }

        if (IsSimpleKind)
        {
            Flags |= 4;
        }
    }

    internal bool IsCompoundKind
    {
        get
        {
            return kind >= NumberFormatId.Fraction && kind <= NumberFormatId.DateTime;
        }
    }

    internal bool IsSimpleKind
    {
        get
        {
            return kind >= NumberFormatId.Decimal && kind <= NumberFormatId.Scientific;
        }
    }

    internal bool IsDefaultKind
    {
        get
        {
            return kind == NumberFormatId.General;
        }
    }
}

internal class PropertyRecord5
{
    internal short Version;
    internal string Title;
    internal string Author;
    internal string Company;
    internal short Revision;
    internal ushort Options;
    internal ushort Attributes;
    internal string Comments;
    internal string Keywords;
    internal string Subject;
    internal CellRangeScanner Owner;
    internal ArrayList Chunks;

    internal PropertyRecord5(CellRangeScanner owner)
    {
        Owner = owner;
        Options = 512;
        Attributes = 79;
        Version = 0;
        Revision = 0;
    }

    internal void CopyFrom(PropertyRecord5 source)
    {
        Version = source.Version;
        Title = source.Title;
        Author = source.Author;
        Company = source.Company;
        Revision = source.Revision;
        Options = source.Options;
        Attributes = source.Attributes;
        Comments = source.Comments;
        Keywords = source.Keywords;
        Subject = source.Subject;

        if (source.Chunks == null || source.Chunks.Count <= 0)
        {
            return;
        }

        Chunks = new ArrayList();
        foreach (byte[] chunk in source.Chunks)
        {
            byte[] copy = new byte[chunk.Length];
            Array.Copy(chunk, copy, copy.Length);
            Chunks.Add(copy);
        }
    }

    internal void SetAttribute(bool value, int mask)
    {
        Attributes &= (ushort)~mask;
        Attributes = (ushort)(Attributes | (ushort)(value ? mask : 0));
    }

    internal bool HasAttribute(int mask)
    {
        return (Attributes & (ushort)mask) != 0;
    }

    internal void SetOption(bool value, int mask)
    {
        Options &= (ushort)~mask;
        Options = (ushort)(Options | (ushort)(value ? mask : 0));
    }

    internal bool HasOption(int mask)
    {
        return (Options & mask) != 0;
    }
}

internal class SheetProtection
{
    internal string Password;
    internal bool Contents;
    internal bool Objects;
    internal bool Scenarios;
    internal bool Structure;
    internal bool Windows;
}
