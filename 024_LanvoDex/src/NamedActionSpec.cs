/*
 * Holds a named action with four integer bounds, built from explicit values or by parsing a
 * space-separated string. Both constructors store the name first and reject it when its first
 * Coordinates element is zero. Coordinates, FirstCoordinate and HasCoordinates come from the name
 * through CharCodeConverter on each read, not from the bounds.
 */
using System;

internal class NamedActionSpec
{
    private string name;

    private int bottom;

    private int left;

    private int right;

    private int top;

    public NamedActionSpec(string name, int left, int top, int right, int bottom)
    {
        this.ActionName = name;

        // The name must be assigned before this check, because FirstCoordinate reads Coordinates
        // from ActionName; if Coordinates is empty, indexing element zero throws
        // IndexOutOfRangeException.
        if (this.FirstCoordinate == 0)
        {
            throw new ArgumentException("invalid named action name");
        }

        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }

    /// <summary>
    /// parse string value like "PrintPage 1 2 3 4" (name, left, top, right, bottom)
    /// </summary>
    public NamedActionSpec(string value)
    {
        string[] items = value.Split(new char[] { ' ' });

        // Items past the fifth are ignored.
        if (items.Length < 5)
        {
            throw new ArgumentException("invalid string value");
        }
        ActionName = items[0];
        if (FirstCoordinate == 0)
        {
            throw new ArgumentException(string.Format("0 can't be parsed as named action name ", ActionName));
        }
        // Splitting on single spaces keeps empty items, so an empty field leaves that bound at
        // zero and shifts the rest: "PrintPage  1 2 3" gives Left 0, Top 1, Right 2, Bottom 3.
        // Non-numeric text makes int.Parse throw FormatException.
        if (items[1] != "")
        {
            Left = int.Parse(items[1]);
        }
        if (items[2] != "")
        {
            Top = int.Parse(items[2]);
        }
        if (items[3] != "")
        {
            Right = int.Parse(items[3]);
        }
        if (items[4] != "")
        {
            Bottom = int.Parse(items[4]);
        }
    }
    public string ActionName
    {
        get
        {
            return this.name;
        }

        private set
        {
            this.name = value;
        }
    }

    public int Top
    {
        get
        {
            return this.top;
        }

        private set
        {
            this.top = value;
        }
    }

    public int Left
    {
        get
        {
            return this.left;
        }

        private set
        {
            this.left = value;
        }
    }

    public int Right
    {
        get
        {
            return this.right;
        }

        private set
        {
            this.right = value;
        }
    }

    public int Bottom
    {
        get
        {
            return this.bottom;
        }

        private set
        {
            this.bottom = value;
        }
    }

    public bool HasCoordinates
    {
        get
        {
            return Coordinates.Length > 0;
        }
    }

    public int FirstCoordinate
    {
        get
        {
            return Coordinates[0];
        }
    }

    /// <summary>
    /// Recomputed from ActionName on every access, so each derived property converts the name
    /// again.
    /// </summary>
    public int[] Coordinates
    {
        get
        {
            return CharCodeConverter.ToCharCodes(ActionName);
        }
    }
}
