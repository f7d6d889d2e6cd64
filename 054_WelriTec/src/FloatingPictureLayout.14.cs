/*
 * Extends TableLayoutBase, building a regular expression into the inherited pattern field at
 * construction and exposing the owner as IMeasurableShape plus a settable layouter.
 */
#nullable disable


internal class FloatingPictureLayout : TableLayoutBase
{
    public FloatingPictureLayout(IMeasurableShape owner, DataSource2 dataSource)
      : base(owner, dataSource)
    {
        int num = 14;
        this.pattern = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", num));
    }

    /// <summary>
    /// Yields null instead of throwing when the stored owner is not an IMeasurableShape.
    /// </summary>
    public IMeasurableShape Owner => this.owner as IMeasurableShape;

    internal DocumentLayouter2 Rule
    {
        get => this.rule;
        set => this.rule = value;
    }
}
