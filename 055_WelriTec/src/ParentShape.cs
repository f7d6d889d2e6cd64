using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ParentShape : ShapeObject2
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ParentShape"/> class.
    /// </summary>
    /// <param name="doc">The doc.</param>
    public ParentShape(Document doc) : base(doc)
    {
        this.SetShapeType(WelriTec.Fields.Shape.ShapeType.Group);
    }

    #endregion

    #region Prpperties

    /// <summary>
    /// Gets the type of the entity. Instead of using the reflection base on type comparsion,
    /// we specify the type directly in each class for performance.
    /// </summary>
    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.ShapeGroup; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Creates the layout info.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
    }

    #endregion

    #region Properties

    internal EditAs EditMode
    {
        get
        {
            return (EditAs)this.GetShapeAttr(1280);
        }

        set
        {
            this.SetShapeAttr(1280, value);
        }
    }

    #endregion
}
