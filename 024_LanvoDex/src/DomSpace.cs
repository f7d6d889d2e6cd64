/*
 * A layout span whose only behaviour is reporting the Space span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class DomSpace : DomSpan
{
    #region Properties

    public override BasicLayoutSpanType GetSpanType
    {
        get { return BasicLayoutSpanType.Space; }
    }

    #endregion
}
