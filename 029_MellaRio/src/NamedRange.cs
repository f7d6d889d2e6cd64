using System;
using MellaRio;

internal class NamedRange
{
    /// <summary>
    /// Name of the range.
    /// </summary>
    private string name;

    /// <summary>
    /// Referenced cell range.
    /// </summary>
    private MellaRio.CellRange range;

    /// <summary>
    /// Comment of the range.
    /// </summary>
    private string comment;

    private NamedRange()
    {
    }

    public NamedRange(string name, MellaRio.CellRange range, string comment)
    {
        Name = name;
        Range = range;
        Comment = comment;
    }

    public NamedRange(string name, MellaRio.CellRange range)
        : this(name, range, null)
    {
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    /// <summary>
    /// Gets or sets the cell range.
    /// </summary>
    public MellaRio.CellRange Range
    {
        get
        {
            return range;
        }
        set
        {
            range = value;
        }
    }

    /// <summary>
    /// Gets or sets the comment.
    /// </summary>
    public string Comment
    {
        get
        {
            return comment;
        }
        set
        {
            comment = value;
        }
    }
}
