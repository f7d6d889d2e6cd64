/// <summary>
/// Holds an outline level from 0 to 3 with expanded and hidden flags, expanded by default. Level
/// and Hidden keep each other consistent: hiding resets the level to 0, and a level of 1 or more
/// clears hidden first, while values outside 0 to 3 throw RecordException. CopyFrom copies all
/// three fields directly, bypassing these setters.
/// </summary>
internal class OutlineState {
    private bool expanded = true;

    private bool hidden;

    private int level;

    internal void CopyFrom(OutlineState source)
    {
        this.expanded = source.expanded;
        this.hidden = source.hidden;
        this.level = source.level;
    }

    public bool Expanded
    {
        get { return expanded; }
        set { expanded = value; }
    }

    public bool Hidden
    {
        get { return hidden; }
        set
        {
            hidden = value;
            if (value)
            {
                level = 0;
            }
        }
    }

    public int Level
    {
        get { return level; }
        set
        {
            if (value < 0 || value > 3)
            {
                throw new RecordException(ErrorCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }

            if (value >= 1)
            {
                Hidden = false;
            }

            level = value;
        }
    }
}
