/*
 * Holds row layout numbers and a scale mode for one serializer, and asks that serializer's host
 * directly for the nesting and grouping checks. CopyFrom takes every per-row value from another
 * instance but keeps this one's serializer and DefaultKind. CalculateSize turns the nesting check
 * into a size.
 */
using System;

internal class RowFormat
{
    /// <summary>
    /// These are static and not read-only, so every instance shares them and a change is seen
    /// everywhere.
    /// </summary>
    internal static float DefaultWidth = 1024, DefaultHeight = 256;

    private ModelSerializer serializer;

    private ScaleMode kind;

    internal ScaleMode DefaultKind;

    private int index;

    private int level;

    private int count;

    private int span;

    private int margin;

    private int padding;

    private int height;

    private int width;

    private bool flagged;

    internal RowFormat(ModelSerializer serializer)
    {
        this.serializer = serializer;
        // Starts as mode 2; DefaultKind is not set here and keeps its own default.
        this.kind = (ScaleMode)2;
    }

    public void CopyFrom(RowFormat other)
    {
        // The serializer and DefaultKind are not copied, so the copy stays bound to its own host.
        this.kind = other.kind;
        this.flagged = other.flagged;
        this.index = other.index;
        this.level = other.level;
        this.span = other.span;
        this.count = other.count;
        this.margin = other.margin;
        this.padding = other.padding;
        this.height = other.height;
        this.width = other.width;
    }

    public bool Flagged()
    {
        return this.flagged;
    }

    public void Flagged(bool value)
    {
        // Stores the value that is passed.
        this.flagged = value;
    }

    public int CalculateSize()
    {
        // Returns 26, or 26 - 2 = 24 when the host is a nested shape.
        int size = 26;
        if (this.HasFeature())
        {
            size -= 2;
        }
        return size;
    }

    public bool HasFeature()
    {
        // Asks the host on every call, so the answer comes from the host at that moment and is not
        // a stored flag.
        return this.serializer.Host().IsNestedShape();
    }

    public bool CanMerge()
    {
        // Like HasFeature, reads the host's grouping on each call.
        return this.serializer.Host().IsGrouped2();
    }

    public ScaleMode Kind()
    {
        return this.kind;
    }

    public void Kind(ScaleMode value)
    {
        if (this.kind != value)
        {
            this.kind = value;
        }
    }

    /// <summary>
    /// Height and Width are ints here, unlike the float DefaultWidth and DefaultHeight.
    /// </summary>
    public int Height()
    {
        return this.height;
    }

    public void Height(int value)
    {
        this.height = value;
    }

    public int Level()
    {
        return this.level;
    }

    public void Level(int value)
    {
        this.level = value;
    }

    public int Margin()
    {
        return this.margin;
    }

    public void Margin(int value)
    {
        this.margin = value;
    }

    public int Index()
    {
        return this.index;
    }

    public void Index(int value)
    {
        this.index = value;
    }

    public int Width()
    {
        return this.width;
    }

    public void Width(int value)
    {
        this.width = value;
    }

    public int Count()
    {
        return this.count;
    }

    public void Count(int value)
    {
        this.count = value;
    }

    public int Padding()
    {
        return this.padding;
    }

    public void Padding(int value)
    {
        this.padding = value;
    }

    public int Span()
    {
        return this.span;
    }

    public void Span(int value)
    {
        this.span = value;
    }
}
