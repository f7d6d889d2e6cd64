/*
 * Parses the orientation keyword into an Orientation once; Match compares only orientation, so the
 * page size never affects matching.
 */
using LanvoDex.General.Paper.Css;

internal class PageMediaValue : OrientationMediaValue, IMediaValue
{
    public PageMediaValue(CssKeyword pageSize, CssKeyword orientation) : base(pageSize, orientation)
    {
        this.mediaOrientation = CssEnums.Get<Orientation>().Parse(orientation.Text);
    }

    public override bool Match(CssMedia mediaCondition)
    {
        return this.mediaOrientation == mediaCondition.Orientation;
    }
}
