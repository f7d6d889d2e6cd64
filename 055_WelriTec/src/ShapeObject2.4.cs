/*
 * Models a document shape whose settings live in a numeric-keyed property store inherited from
 * DrawingShape. Typed accessors read or write one property id each and cast the stored object to
 * the expected type. Line, fill, text-frame, wrap, layout, anchor, effects and drawing helpers are
 * built on first request and cached in private fields. The text-frame, wrap and drawing helpers
 * are only handed out when the shape passes a check first. The static Create builds a preset
 * rectangle by calling several of these setters after the shape type is set in the constructor.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

internal class ShapeObject2 : DrawingShape, IDocumentObject
{
    #region 构造函数
    internal ShapeObject2(DocumentBase doc)
        : base((Document)doc)
    {
    }
    /// <summary>
    /// Rejects the OLE control, OLE object, non-primitive and custom shape types with
    /// NotSupportedException before any shape type is stored, so such an instance is never returned
    /// from here.
    /// </summary>
    internal ShapeObject2(DocumentBase doc, ShapeType shapeType)
        : this(doc)
    {
        if (shapeType == ShapeType.OleControl || shapeType == ShapeType.OleObject || shapeType == ShapeType.NonPrimitive || shapeType == ShapeType.CustomShape)
            throw new NotSupportedException();

        this.SetShapeType(shapeType);
    }
    #endregion

    #region 构造Floating Text Box
    /// <summary>
    /// Builds an inline, locked rectangle with the default fill, no outline, wrapped text anchored
    /// to the margin and a height of 100. The width is copied from the first section's client width
    /// only when the document has a section; with none, the width keeps whatever value the base
    /// shape starts with.
    /// </summary>
    internal static ShapeObject2 Create(Document document)
    {
        ShapeObject2 shape = new ShapeObject2(document, ShapeType.Rectangle);
        shape.SetTextWrappingStyle(WelriTec.Documents.TextWrappingStyle.Inline);
        shape.SetLocked(true);
        shape.SetFillColor(ShapeEffects.DefaultFillColor);
        shape.SetLineVisible(false);
        shape.GetShapeEffects().SetWrapText(true);
        shape.GetShapeEffects().SetAnchorToMargin(true);
        shape.SetPt(1.5);
        if (document.Sections.Count > 0)
            shape.SetWidth(document.Sections[0].PageSetup.ClientWidth);
        shape.GetShapeEffects().SetHeight(100d);
        return shape;
    }
    #endregion

    public override WelriTec.Documents.DocumentObjectType ObjectType
    {
        get
        {
            return WelriTec.Documents.DocumentObjectType.Shape;
        }
    }

    /// <summary>
    /// Overridden with an empty body, so no layout info is built for this shape type.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
    }

    #region 属性
    /// <summary>
    /// The unboxing cast throws if the stored value is null or not a bool, so the property store
    /// must hold a value for this id. The other typed getters here cast the same way.
    /// </summary>
    public bool GetLocked()
    {
        return (bool)this.GetPropertyValue(443);
    }

    public void SetLocked(bool value)
    {
        this.SetPropertyValue(443, value);
    }

    /// <summary>
    /// Fill and line colors are not kept under property ids here; they go through the cached
    /// FillFormat and LineFormat helpers.
    /// </summary>
    public Color GetFillColor()
    {
        return this.GetFillFormat().GetForeColor();
    }

    public void SetFillColor(Color value)
    {
        this.GetFillFormat().SetForeColor(value);
    }

    internal bool GetAllowOverlap()
    {
        return (bool)GetPropertyValue(511);
    }

    internal void SetAllowOverlap(bool value)
    {
        SetPropertyValue(511, value);
    }

    public bool GetLineVisible()
    {
        return this.GetLineFormat().GetVisible();
    }

    public void SetLineVisible(bool value)
    {
        this.GetLineFormat().SetVisible(value);
    }

    public double GetLineWeight()
    {
        return this.GetLineFormat().GetWeight();
    }

    public void SetLineWeight(double value)
    {
        this.GetLineFormat().SetWeight(value);
    }

    public Color GetLineColor()
    {
        return this.GetLineFormat().GetForeColor();
    }

    public void SetLineColor(Color value)
    {
        this.GetLineFormat().SetForeColor(value);
    }

    internal BWMode GetBlackWhiteMode()
    {
        return (BWMode)GetPropertyValue(772);
    }

    internal void SetBlackWhiteMode(BWMode value)
    {
        SetPropertyValue(772, value);
    }

    internal BWMode GetBlackWhiteModeSecondary()
    {
        return (BWMode)GetPropertyValue(773);
    }

    internal void SetBlackWhiteModeSecondary(BWMode value)
    {
        SetPropertyValue(773, value);
    }

    internal BWMode GetBlackWhiteModeTertiary()
    {
        return (BWMode)GetPropertyValue(774);
    }

    internal void SetBlackWhiteModeTertiary(BWMode value)
    {
        SetPropertyValue(774, value);
    }

    internal string GetAlternateText()
    {
        return (String)GetPropertyValue(910);
    }

    /// <summary>
    /// The value goes through ArgumentChecker.CheckNull before it is stored, as in SetTitle.
    /// </summary>
    internal void SetAlternateText(string value)
    {
        ArgumentChecker.CheckNull(value, "value");
        SetPropertyValue(910, value);
    }

    internal string GetTitle()
    {
        return (String)GetPropertyValue(919);
    }

    internal void SetTitle(string value)
    {
        ArgumentChecker.CheckNull(value, "value");
        SetPropertyValue(919, value);
    }

    internal bool GetIsPositioned()
    {
        return (bool)GetPropertyValue(827);
    }

    internal void SetIsPositioned(bool value)
    {
        SetPropertyValue(827, value);
    }

    /// <summary>
    /// Created on the first call and reused afterwards, so every caller shares one LineFormat bound
    /// to this shape. The other lazy accessors below follow the same pattern.
    /// </summary>
    internal LineFormat GetLineFormat()
    {
        if (this.lineFormat == null)
            this.lineFormat = new LineFormat(this);
        return this.lineFormat;
    }

    internal FillFormat GetFillFormat()
    {
        if (this.fillFormat == null)
            this.fillFormat = new FillFormat(this);
        return this.fillFormat;
    }

    /// <summary>
    /// Returns false for shapes that are not text boxes, which keeps it from dereferencing the null
    /// that GetTextFrame gives them.
    /// </summary>
    public bool HasTextFrameContent()
    {
        if (this.IsTextBox())
            return this.GetTextFrame().HasText();
        return false;
    }

    internal bool HasTextFrameFlag()
    {
        if (this.IsTextBox())
            return this.GetTextFrame().HasFlag();
        return false;
    }

    /// <summary>
    /// Returns null when the shape is not a text box, and creates no frame in that case; callers
    /// must check for null.
    /// </summary>
    internal ShapeTextFrame GetTextFrame()
    {
        if (!this.IsTextBox())
            return null;
        if (this.textFrame == null)
            this.textFrame = new ShapeTextFrame(this, this.Document);
        return this.textFrame;
    }

    /// <summary>
    /// Returns null unless HasOleFormat is true; the helper is only built once that check passes.
    /// </summary>
    internal ShapeWrapFormat GetWrapFormat()
    {
        if (!this.HasOleFormat())
            return null;
        if (this.wrapFormat == null)
            this.wrapFormat = new ShapeWrapFormat(this);
        return this.wrapFormat;
    }

    /// <summary>
    /// Returns false for shapes without an ActiveX control; otherwise reports whether the wrap
    /// format holds data.
    /// </summary>
    internal bool HasWrapPolygonData()
    {
        if (this.HasActiveXControl())
            return this.GetWrapFormat().GetData() != null;
        return false;
    }

    internal ShapeLayout GetShapeLayout()
    {
        if (this.shapeLayout == null)
            this.shapeLayout = new ShapeLayout(this);
        return this.shapeLayout;
    }

    internal ShapeAnchor GetShapeAnchor()
    {
        if (this.shapeAnchor == null)
            this.shapeAnchor = new ShapeAnchor(this);
        return this.shapeAnchor;
    }

    /// <summary>
    /// The direct property 1983 is checked on every call, so this returns null whenever that value
    /// is absent, even if a ShapeDrawing was cached earlier.
    /// </summary>
    internal ShapeDrawing GetShapeDrawing()
    {
        if (this.GetDirectPropertyValue(1983) == null)
            return null;
        if (this.shapeDrawing == null)
            this.shapeDrawing = new ShapeDrawing(this);
        return this.shapeDrawing;
    }

    internal ShapeEffects GetShapeEffects()
    {
        if (this.shapeEffects == null)
            this.shapeEffects = new ShapeEffects(this);
        return this.shapeEffects;
    }

    /// <summary>
    /// These hide the base members with new and only forward to them.
    /// </summary>
    internal new ConnectorType GetConnectorType()
    {
        return base.GetConnectorType();
    }

    internal new void SetConnectorType(ConnectorType value)
    {
        base.SetConnectorType(value);
    }

    /// <summary>
    /// A null shape gives false. A locked shape gives true without looking at its text; otherwise
    /// the result is whether the text frame has content.
    /// </summary>
    internal static bool IsAnchorBlocked(ShapeObject2 shape)
    {
        if (shape == null)
            return false;
        if (shape.GetLocked())
            return true;
        return shape.HasTextFrameContent();
    }

    /// <summary>
    /// Checks run in order: an ActiveX control is Control, anything else that is not a chart is
    /// None, and a chart is Linked or Embedded depending on its wrap format.
    /// </summary>
    internal OleObjectType GetOleObjectType()
    {
        if (this.HasActiveXControl())
            return OleObjectType.Control;
        if (!this.IsChart())
            return OleObjectType.None;
        if (this.GetWrapFormat().IsLinked())
            return OleObjectType.Linked;
        return OleObjectType.Embedded;
    }

    internal ShapeGuide[] GetGuides()
    {
        return (ShapeGuide[])GetPropertyValue(326);
    }

    internal PathPoint[] GetPaths()
    {
        return (PathPoint[])GetPropertyValue(325);
    }

    internal ShapeHandle[] GetHandles()
    {
        return (ShapeHandle[])GetPropertyValue(342);
    }

    /// <summary>
    /// Indexes 1 through 10 map to property ids 327 through 336 (id = index + 326); any other index
    /// throws ArgumentOutOfRangeException. For example, index 4 reads id 330. The method returns
    /// the int stored under that id, not the id itself.
    /// </summary>
    internal int MapPropertyId(int index)
    {
        int propertyId;
        switch (index)
        {
            case 1:
                propertyId = 327;
                break;
            case 2:
                propertyId = 328;
                break;
            case 3:
                propertyId = 329;
                break;
            case 4:
                propertyId = 330;
                break;
            case 5:
                propertyId = 331;
                break;
            case 6:
                propertyId = 332;
                break;
            case 7:
                propertyId = 333;
                break;
            case 8:
                propertyId = 334;
                break;
            case 9:
                propertyId = 335;
                break;
            case 10:
                propertyId = 336;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return (int)GetPropertyValue(propertyId);
    }

    /// <summary>
    /// Reads only the direct value. A missing value or -1 gives Color.Empty. Any other value has
    /// its top byte forced to 0xFF so the color is opaque: 0x00336699 becomes 0xFF336699. The
    /// unchecked cast is needed because 0xff000000 does not fit in a signed int.
    /// </summary>
    internal Color GetBackColor()
    {
        object value = this.GetDirectPropertyValue(282);
        if (value == null || (int)value == -1)
            return Color.Empty;
        return Color.FromArgb((int)value | unchecked((int)0xff000000));
    }

    internal bool GetIsAutoSized()
    {
        return (bool)GetPropertyValue(380);
    }

    /// <summary>
    /// The stored int goes through ShapeHelper.FromFixedPointValue and is then narrowed to float.
    /// </summary>
    internal float GetRotationAngle()
    {
        return (float)ShapeHelper.FromFixedPointValue((int)GetPropertyValue(459));
    }

    internal int GetZIndex()
    {
        return (int)GetPropertyValue(339);
    }

    internal void SetZIndex(int value)
    {
        SetPropertyValue(339, value);
    }

    internal int GetRelativeHeight()
    {
        return (int)GetPropertyValue(340);
    }

    internal void SetRelativeHeight(int value)
    {
        SetPropertyValue(340, value);
    }

    internal bool GetIsHidden()
    {
        return (bool)GetPropertyValue(190);
    }

    internal void SetIsHidden(bool value)
    {
        SetPropertyValue(190, value);
    }

    internal bool GetIsLayoutInCell()
    {
        return (bool)GetPropertyValue(574);
    }

    internal void SetIsLayoutInCell(bool value)
    {
        SetPropertyValue(574, value);
    }

    internal bool GetIsGroupChild()
    {
        return (bool)GetPropertyValue(700);
    }

    internal void SetIsGroupChild(bool value)
    {
        SetPropertyValue(700, value);
    }

    internal int GetTextLeftInset()
    {
        return (int)GetPropertyValue(720);
    }

    internal int GetTextTopInset()
    {
        return (int)GetPropertyValue(644);
    }

    internal int GetTextRightInset()
    {
        return (int)GetPropertyValue(645);
    }

    internal int GetTextBottomInset()
    {
        return (int)GetPropertyValue(715);
    }

    internal int GetGuideOffsetX()
    {
        return (int)GetPropertyValue(716);
    }

    internal int GetGuideOffsetY()
    {
        return (int)GetPropertyValue(717);
    }

    internal int GetStrokeOffset()
    {
        return (int)GetPropertyValue(718);
    }

    internal int GetStrokeWidth()
    {
        return (int)GetPropertyValue(719);
    }

    internal bool GetIsShadowed()
    {
        return (bool)GetPropertyValue(765);
    }

    internal int GetShadowOffset()
    {
        return (int)GetPropertyValue(705);
    }

    internal int GetShadowScale()
    {
        return (int)GetPropertyValue(704);
    }

    internal ThreeDRenderMode GetThreeDRenderMode()
    {
        return (ThreeDRenderMode)GetPropertyValue(713);
    }

    internal ImageFlags[] GetGroupItems()
    {
        return (ImageFlags[])GetPropertyValue(341);
    }

    /// <summary>
    /// A stored, non-empty array is returned as is. Otherwise a single polygon is built from the
    /// coordinate space, offset by its origin. For example, origin (100, 50), width 1000 and height
    /// 500 give left -100, top -50, right 900 and bottom 450. The built array is new on each call
    /// and is not stored back.
    /// </summary>
    internal WrapPolygon[] GetWrapPolygons()
    {
        WrapPolygon[] polygons = (WrapPolygon[])GetPropertyValue(343);
        if (polygons != null && polygons.Length > 0)
            return polygons;

        WrapPolygon polygon = new WrapPolygon();
        polygon.Left = new FlagState(-this.GetCoordOriginX(), false);
        polygon.Top = new FlagState(-this.GetCoordOriginY(), false);
        polygon.Right = new FlagState(this.GetCoordWidth() - this.GetCoordOriginX(), false);
        polygon.Bottom = new FlagState(this.GetCoordHeight() - this.GetCoordOriginY(), false);
        WrapPolygon[] result = new WrapPolygon[1];
        result[0] = polygon;
        return result;
    }

    internal void SetWrapPolygons(WrapPolygon[] value)
    {
        SetPropertyValue(343, value);
    }

    internal bool GetIsBehindDocument()
    {
        return (bool)GetPropertyValue(442);
    }
    #endregion

    /// <summary>
    /// Caches for the lazily built helpers. Each stays null until its accessor is first called.
    /// </summary>
    private LineFormat lineFormat;
    private FillFormat fillFormat;
    private ShapeTextFrame textFrame;
    private ShapeWrapFormat wrapFormat;
    private ShapeLayout shapeLayout;
    private ShapeAnchor shapeAnchor;
    private ShapeEffects shapeEffects;
    private ShapeDrawing shapeDrawing;
}
