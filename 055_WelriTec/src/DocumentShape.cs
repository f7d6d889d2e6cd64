/*
 * Wraps a drawing shape as a document object and exposes its settings as get/set pairs over
 * integer-keyed property storage inherited from DrawingShape. Simple values are read through
 * GetPropertyOrDefault and written through SetProperty. Line, fill, text, OLE, picture, wrap,
 * shape-property and WordArt settings go through helper objects, each created on first request and
 * cached in a field. A factory builds a preset inline rectangle sized from the document's first
 * section, and some getters compute a fallback, such as a single bounding rectangle when no wrap
 * polygon is stored.
 */
using WelriTec.Interface;
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

/// <summary>
/// Represents a shape stored in a document.
/// </summary>
internal class DocumentShape : DrawingShape, IDocumentObject
{
    #region Fields

    /// <summary>
    /// Each helper field stays null until its getter first runs, then keeps the same instance for
    /// the life of the shape, so state held by a helper is shared by every later caller.
    /// </summary>
    private LineFormat lineFormat;
    private ShapeFill fillFormat;
    private TextBody2 textBody;
    private ShapeOleFormat oleFormat;
    private PictureFormat pictureFormat;
    private WrapFormat wrapFormat;
    private ShapeProperties shapeProperties;
    private WordArt wordArt;

    #endregion

    #region Constructor

    /// <summary>
    /// The argument is cast to Document, so passing a DocumentObject that is not a Document throws
    /// InvalidCastException before any shape setup runs.
    /// </summary>
    internal DocumentShape(WelriTec.DocumentObject doc)
        : base((Document)doc)
    {
    }

    internal DocumentShape(WelriTec.DocumentObject doc, ShapeType type)
        : this(doc)
    {
        // Four shape types are rejected with NotSupportedException; for any other type the kind is
        // set only after the base setup of the chained constructor has run.
        if (type == ShapeType.NonPrimitive || type == ShapeType.OleControl ||
            type == ShapeType.CustomShape || type == ShapeType.OleObject)
        {
            throw new NotSupportedException("Cannot create shape of specified type.");
        }
        else
        {
            SetShapeKind(type);
        }
    }

    #endregion

    #region Static shapes constructors

    internal static DocumentShape CreateDefaultShape(Document doc)
    {
        // Builds a preset shape in a fixed order: inline rectangle, filled with the horizontal
        // rule color, no stroke, flagged as a horizontal and standard rule, height 1.5.
        DocumentShape shape = new DocumentShape(doc, ShapeType.Rectangle);
        shape.TextWrapping(TextWrappingStyle.Inline);
        shape.SetFilled(true);
        shape.SetFillColor(ShapeProperties.HorizontalRuleColor);
        shape.SetStroked(false);
        shape.GetShapeProperties().SetHorizontalRule(true);
        shape.GetShapeProperties().SetStandardRule(true);
        shape.Height(1.5);
        // The width is taken from the first section's client width only when the document has
        // sections; with none, the width keeps whatever the base constructor left.
        if (doc.Sections.Count > 0)
            shape.ApplyWidth((double)doc.Sections[0].PageSetup.ClientWidth);
        // The width percent is set to 100 regardless of whether an absolute width was applied
        // above.
        shape.GetShapeProperties().SetWidthPercent(100d);
        return shape;
    }

    internal static bool IsPictureShape(DocumentShape shape)
    {
        // A null shape yields false; otherwise the fill flag is checked first and text is
        // consulted only for unfilled shapes.
        if (shape == null)
            return false;
        if (shape.IsFilled())
            return true;
        return shape.HasText();
    }

    #endregion

    #region Overrides

    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.Shape; }
    }

    /// <summary>
    /// Intentionally empty, so this shape adds no layout information of its own.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
    }

    #endregion

    #region Properties

    public bool IsFilled()
    {
        return (bool)GetPropertyOrDefault(443);
    }

    public void SetFilled(bool value)
    {
        SetProperty(443, value);
    }

    public Color GetFillColor()
    {
        return GetFillFormat().GetColor();
    }

    public void SetFillColor(Color value)
    {
        GetFillFormat().SetColor(value);
    }

    internal bool IsAnchored()
    {
        return (bool)GetPropertyOrDefault(511);
    }

    internal void SetAnchored(bool value)
    {
        SetProperty(511, value);
    }

    /// <summary>
    /// The stroke accessors below all go through the one cached LineFormat, so visibility, weight
    /// and color are kept together in that helper rather than read directly by this class.
    /// </summary>
    public bool IsStroked()
    {
        return GetLineFormat().IsVisible();
    }

    public void SetStroked(bool value)
    {
        GetLineFormat().SetVisible(value);
    }

    public double GetStrokeWeight()
    {
        return GetLineFormat().GetWeight();
    }

    public void SetStrokeWeight(double value)
    {
        GetLineFormat().SetWeight(value);
    }

    public Color GetStrokeColor()
    {
        return GetLineFormat().GetColor();
    }

    public void SetStrokeColor(Color value)
    {
        GetLineFormat().SetColor(value);
    }

    internal BWMode GetBlackWhiteMode()
    {
        return (BWMode)GetPropertyOrDefault(772);
    }

    internal void SetBlackWhiteMode(BWMode value)
    {
        SetProperty(772, value);
    }

    internal BWMode GetBlackWhiteLine()
    {
        return (BWMode)GetPropertyOrDefault(773);
    }

    internal void SetBlackWhiteLine(BWMode value)
    {
        SetProperty(773, value);
    }

    internal BWMode GetBlackWhiteText()
    {
        return (BWMode)GetPropertyOrDefault(774);
    }

    internal void SetBlackWhiteText(BWMode value)
    {
        SetProperty(774, value);
    }

    internal string GetAlternativeText()
    {
        return (string)GetPropertyOrDefault(910);
    }

    internal void SetAlternativeText(string value)
    {
        StringHelper.ValidateNotNull(value, "AnchorLock");

        SetProperty(910, value);
    }

    internal string GetTitle()
    {
        return (string)GetPropertyOrDefault(919);
    }

    internal void SetTitle(string value)
    {
        StringHelper.ValidateNotNull(value, "BlackAndWhite");

        SetProperty(919, value);
    }

    internal bool IsHidden()
    {
        return (bool)GetPropertyOrDefault(827);
    }

    internal void SetHidden(bool value)
    {
        SetProperty(827, value);
    }

    internal LineFormat GetLineFormat()
    {
        // Created lazily and passed this shape, so the helper works against this shape's own
        // properties.
        if (lineFormat == null)
            lineFormat = new LineFormat(this);
        return lineFormat;
    }

    internal ShapeFill GetFillFormat()
    {
        if (fillFormat == null)
            fillFormat = new ShapeFill(this);
        return fillFormat;
    }

    public bool HasText()
    {
        // Group shapes report no text; only non-group shapes consult the text body.
        if (IsNonGroup())
            return GetTextBody().HasText();
        return false;
    }

    internal bool HasTextContent()
    {
        if (IsNonGroup())
            return GetTextBody().HasContent();
        return false;
    }

    internal TextBody2 GetTextBody()
    {
        // Returns null for group shapes without creating a text body, so callers must check for
        // null before using the result.
        if (!IsNonGroup())
            return null;
        if (textBody == null)
        {
            Document document = Document;
            textBody = new TextBody2(this, document);
        }
        return textBody;
    }

    internal ShapeOleFormat GetOleFormat()
    {
        // Returns null when the shape is not OLE, and the format object is created only for OLE
        // shapes.
        if (!IsOle())
            return null;
        if (oleFormat == null)
            oleFormat = new ShapeOleFormat(this);
        return oleFormat;
    }

    internal bool HasOleObject()
    {
        // Only OLE controls are checked; any other shape returns false without touching the OLE
        // format.
        if (IsOleControl())
            return !(GetOleFormat().GetOleControl() == null);
        return false;
    }

    internal PictureFormat GetPictureFormat()
    {
        if (pictureFormat == null)
            pictureFormat = new PictureFormat(this);
        return pictureFormat;
    }

    internal WrapFormat GetWrapFormat()
    {
        if (wrapFormat == null)
            wrapFormat = new WrapFormat(this);
        return wrapFormat;
    }

    internal WordArt GetWordArt()
    {
        // The stored property is rechecked on every call, so once that property is absent the
        // method returns null even if a WordArt helper was already cached.
        if (GetProperty(1983) == null)
            return null;
        if (wordArt == null)
            wordArt = new WordArt(this);
        return wordArt;
    }

    internal ShapeProperties GetShapeProperties()
    {
        if (shapeProperties == null)
            shapeProperties = new ShapeProperties(this);
        return shapeProperties;
    }

    internal ConnectorType Connector()
    {
        return base.Connector();
    }

    internal void Connector(ConnectorType value)
    {
        base.Connector(value);
    }

    internal OleObjectType GetOleObjectType()
    {
        // The order of checks decides the result: a control wins first, a non-OLE shape gives
        // None, and only a remaining OLE object is split into Linked or Embedded by its format.
        if (IsOleControl())
            return OleObjectType.Control;
        if (!IsOleObject())
            return OleObjectType.None;
        if (GetOleFormat().IsLinked())
            return OleObjectType.Linked;
        return OleObjectType.Embedded;
    }

    internal PathSegment[] GetVertices()
    {
        return (PathSegment[])GetPropertyOrDefault(326);
    }

    internal CoordinatePair[] GetGroupItems()
    {
        return (CoordinatePair[])GetPropertyOrDefault(325);
    }

    internal FontSpec[] GetSubShapes()
    {
        return (FontSpec[])GetPropertyOrDefault(342);
    }

    internal Color GetBorderColor()
    {
        // Uses GetProperty rather than the default-aware getter, so an absent value comes back
        // null and maps to Color.Empty, the same as a stored -1.
        object value = GetProperty(282);
        if (value == null || (int)value == -1)
            return Color.Empty;
        // ORing with -16777216 sets the top byte of the ARGB integer to 0xFF, so the returned
        // color is always fully opaque, for example 0x00336699 becomes 0xFF336699.
        return Color.FromArgb((int)value | -16777216);
    }

    internal bool IsHorizontallyFlipped()
    {
        return (bool)GetPropertyOrDefault(380);
    }

    internal float GetRotation()
    {
        return (float)FixedPoint.ToDouble((int)GetPropertyOrDefault(459));
    }

    internal int GetZOrder()
    {
        return (int)GetPropertyOrDefault(339);
    }

    internal void SetZOrder(int value)
    {
        SetProperty(339, value);
    }

    internal int GetLeftMargin()
    {
        return (int)GetPropertyOrDefault(340);
    }

    internal void SetLeftMargin(int value)
    {
        SetProperty(340, value);
    }

    internal bool IsBehindText2()
    {
        return (bool)GetPropertyOrDefault(190);
    }

    internal void SetBehindText(bool value)
    {
        SetProperty(190, value);
    }

    internal bool IsLocked2()
    {
        return (bool)GetPropertyOrDefault(574);
    }

    internal void SetLocked(bool value)
    {
        SetProperty(574, value);
    }

    internal bool IsInline2()
    {
        return (bool)GetPropertyOrDefault(700);
    }

    internal void SetInline(bool value)
    {
        SetProperty(700, value);
    }

    internal int GetWrapDistanceTop()
    {
        return (int)GetPropertyOrDefault(720);
    }

    internal int GetWidthPercent()
    {
        return (int)GetPropertyOrDefault(644);
    }

    internal int GetHeightPercent()
    {
        return (int)GetPropertyOrDefault(645);
    }

    internal int GetWrapDistanceLeft()
    {
        return (int)GetPropertyOrDefault(715);
    }

    internal int GetWrapDistanceRight()
    {
        return (int)GetPropertyOrDefault(716);
    }

    internal int GetWrapDistanceBottom()
    {
        return (int)GetPropertyOrDefault(717);
    }

    internal int GetCropTop()
    {
        return (int)GetPropertyOrDefault(718);
    }

    internal int GetCropBottom()
    {
        return (int)GetPropertyOrDefault(719);
    }

    internal bool IsSnapToGrid()
    {
        return (bool)GetPropertyOrDefault(765);
    }

    internal int GetHorizontalOffset()
    {
        return (int)GetPropertyOrDefault(705);
    }

    internal int GetVerticalOffset()
    {
        return (int)GetPropertyOrDefault(704);
    }

    internal ThreeDRenderMode GetThreeDRenderMode()
    {
        return (ThreeDRenderMode)GetPropertyOrDefault(713);
    }

    internal FormatFlags[] GetShapeAnchors()
    {
        return (FormatFlags[])GetPropertyOrDefault(341);
    }

    /// <summary>
    /// Gets the wrap polygon, or a single rectangle covering the shape when none is stored.
    /// </summary>
    internal RectSpec[] GetWrapPolygon()
    {
        RectSpec[] points = (RectSpec[])GetPropertyOrDefault(343);
        // A stored polygon is returned only when it has at least one entry; null and empty arrays
        // both fall through to the computed rectangle.
        if (points != null && points.Length > 0)
            return points;

        // The fallback rectangle is relative to the shape's location: with LocationX 100,
        // LocationY 50, width 400 and height 200 it gives Left -100, Top -50, Right 300, Bottom
        // 150. It is built fresh on each call and never stored.
        RectSpec bounds = new RectSpec();
        bounds.Left = new FlagToggle(-LocationX(), false);
        bounds.Top = new FlagToggle(-LocationY(), false);
        bounds.Right = new FlagToggle(ExtentWidth() - LocationX(), false);
        bounds.Bottom = new FlagToggle(ExtentHeight() - LocationY(), false);
        RectSpec[] result = new RectSpec[1];
        result[0] = bounds;
        return result;
    }

    internal void SetWrapPolygon(RectSpec[] value)
    {
        SetProperty(343, value);
    }

    internal bool IsDecorative()
    {
        return (bool)GetPropertyOrDefault(442);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Maps indexes 1 through 10 to consecutive keys 327 through 336, that is index plus 326, so
    /// index 3 reads key 329. Any other index throws ArgumentOutOfRangeException.
    /// </summary>
    internal int MapPropertyId(int index)
    {
        int propertyId;
        switch (index)
        {
            case 1: propertyId = 327; break;
            case 2: propertyId = 328; break;
            case 3: propertyId = 329; break;
            case 4: propertyId = 330; break;
            case 5: propertyId = 331; break;
            case 6: propertyId = 332; break;
            case 7: propertyId = 333; break;
            case 8: propertyId = 334; break;
            case 9: propertyId = 335; break;
            case 10: propertyId = 336; break;
            default: throw new ArgumentOutOfRangeException("");
        }
        // Returns the integer value stored under the mapped key, not the key itself.
        return (int)GetPropertyOrDefault(propertyId);
    }

    #endregion
}
