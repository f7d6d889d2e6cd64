/// <summary>
/// Stores a label, a position and an integer of flags, and reports through IsAnchor and NotAnchor
/// whether the runtime object is an Anchor instance.
/// </summary>
internal class AnchorTag
{
    internal string Label;
    internal int Position;
    internal int Flags;

    internal AnchorTag()
    {
    }

    internal AnchorTag( string label, int position )
    {
        this.Label = label;
        this.Position = position;
    }

    internal bool NotAnchor
    {
        get
        {
            return !(this is Anchor);
        }
    }

    internal bool IsAnchor
    {
        get
        {
            return this is Anchor;
        }
    }
}
