/// <summary>
/// An oval drawing object built on a shape collection; LinkTo passes another link and a property
/// bag to CopyFrom.
/// </summary>
internal class SectionLink : DrawingObject
{
    #region Constructors

    internal SectionLink(ShapeCollection book)
        : base(book, ShapeKind.Oval, book)
    {
    }

    #endregion

    #region Methods

    internal void LinkTo(SectionLink format, PropertyBag range)
    {
        CopyFrom(format, range);
    }

    #endregion
}
