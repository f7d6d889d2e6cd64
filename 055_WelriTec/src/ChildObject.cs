internal partial class ChildObject : ShapeObject2, WelriTec.Interface.IDocumentObject
{
    /// <summary>
    /// The argument is cast directly to WelriTec.Document, so passing any other DocumentBase
    /// subtype throws InvalidCastException before the base constructor runs.
    /// </summary>
    internal ChildObject(WelriTec.DocumentBase document) : base(((WelriTec.Document)document))
    {
    }

    /// <summary>
    /// This constructor first runs the single-argument constructor through this(document), then
    /// validates the type, and only then hands it to base.ᜀ. A rejected type therefore throws after
    /// the object is partly built but before any shape type is set.
    /// </summary>
    internal ChildObject(WelriTec.DocumentBase document, WelriTec.Fields.Shape.ShapeType shapeType) : this(document)
    {
        // Four values are refused: OleControl, OleObject, CustomShape, and default(ShapeType),
        // which is the enum's zero value. Every other ShapeType value passes through.
        if (shapeType == WelriTec.Fields.Shape.ShapeType.OleControl
            || shapeType == WelriTec.Fields.Shape.ShapeType.OleObject
            || shapeType == WelriTec.Fields.Shape.ShapeType.CustomShape
            || shapeType == default(WelriTec.Fields.Shape.ShapeType))
        {
            throw new System.NotSupportedException(WelriTec.BookmarkStart.b("", 18));
        }
        base.ᜀ(shapeType);
    }

    /// <summary>
    /// Builds a Rectangle and applies a fixed series of settings. Each setting goes either straight
    /// to the shape or to the ShapeFormat, FillFormat or LineFormat helper that the getters below
    /// create on first use.
    /// </summary>
    internal static ChildObject CreateDefaultShape(WelriTec.Document document)
    {
        ChildObject shape;
        shape = new ChildObject(document, WelriTec.Fields.Shape.ShapeType.Rectangle);
        shape.ᜀ(WelriTec.Documents.TextWrappingStyle.Inline);
        // The shape is marked hidden, so IsDrawable returns true for it even without a text frame,
        // because the hidden check comes first there.
        shape.SetHidden(true);
        shape.SetFillColor(ShapeFormat.fhk);
        shape.SetLineVisible(false);
        // ᜂ and ᜁ are called here with bool arguments. The call to ᜁ at the end passes a double
        // instead, so C# overload resolution picks a different method of the same name.
        shape.GetShapeFormat().ᜂ(true);
        shape.GetShapeFormat().ᜁ(true);
        shape.ᜄ(1.5);

        // With zero sections the width step is skipped. The shape then keeps whatever value ᜅ had
        // after construction and the earlier settings. Otherwise only the first section's page
        // setup is consulted, even when there are several sections.
        switch (document.Sections.Count)
        {
            case 0:
                break;
            default:
                // ClientWidth is widened to double to match ᜅ's parameter.
                shape.ᜅ((double)document.Sections[0].PageSetup.ClientWidth);

                break;
        }
        shape.GetShapeFormat().ᜁ(100.0);
        return shape;

    }

    [System.Runtime.CompilerServices.SpecialName]
    public override WelriTec.Documents.DocumentObjectType DocumentObjectType
    {
        // Every ChildObject reports Shape, whatever ShapeType it was built with.
        get { return WelriTec.Documents.DocumentObjectType.Shape; }
    }

    protected override void CreateLayoutInfo()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsHidden()
    {
        // The result of ᜈ is unboxed with a direct cast. If it returns null or a value that is not
        // a boxed bool, the cast throws instead of yielding false. The same applies to the other
        // bool and int getters in this class.
        return (bool)base.ᜈ(0x1BB);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetHidden(bool value)
    {
        // The setter uses key 0x1BB, the same key IsHidden reads. Getter and setter must keep
        // matching keys, as every Get/Set pair below does.
        this.ᜀ(0x1BB, (object)value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Color GetFillColor()
    {
        // Fill colour is not stored under a key on this object. It goes through the lazily created
        // FillFormat, so the first call to either GetFillColor or SetFillColor creates that
        // helper.
        return GetFillFormat().ᜀ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFillColor(System.Drawing.Color value)
    {
        GetFillFormat().ᜃ(value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLocked()
    {
        return  (bool)base.ᜈ(0x1FF);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLocked(bool value)
    {
       this.ᜀ(0x1FF, (object)value);
        return;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLineVisible()
    {
        // Line visibility, weight and colour all go through the one cached LineFormat.
        // SetLineVisible and SetLineWeight both call a method named ᜀ on it, and the bool or
        // double argument decides which overload runs.
        return GetLineFormat().ᜂ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineVisible(bool value)
    {
        GetLineFormat().ᜀ(value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetLineWeight()
    {
        return GetLineFormat().ᜃ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineWeight(double value)
    {
        GetLineFormat().ᜀ(value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Color GetLineColor()
    {
        return GetLineFormat().gwv();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineColor(System.Drawing.Color value)
    {
        GetLineFormat().ᜃ(value);
        return;
    }

    #region Black and White
    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Fields.Shape.BWMode GetBlackWhiteMode()
    {
        // The three black-and-white keys are consecutive: 0x304, 0x305 and 0x306. Unboxing to
        // BWMode succeeds only if the stored object is a boxed BWMode or a value of its underlying
        // integral type.
        return (WelriTec.Fields.Shape.BWMode)base.ᜈ(0x304);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBlackWhiteMode(WelriTec.Fields.Shape.BWMode value)
    {
        this.ᜀ(0x304, (object)value);
        return;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Fields.Shape.BWMode GetBlackWhiteModeNormal()
    {
        return (WelriTec.Fields.Shape.BWMode)base.ᜈ(0x305);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBlackWhiteModeNormal(WelriTec.Fields.Shape.BWMode value)
    {
        this.ᜀ(0x305, (object)value);
        return;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Fields.Shape.BWMode GetBlackWhiteModeHover()
    {
        return (WelriTec.Fields.Shape.BWMode)base.ᜈ(0x306);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBlackWhiteModeHover(WelriTec.Fields.Shape.BWMode value)
    {
        this.ᜀ(0x306, (object)value);
        return;
    }
    #endregion

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetAlternateText()
    {
        return (string)base.ᜈ(0x38E);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAlternateText(string value)
    {
        // The value is first passed to sprᩛ.ᜀ together with a message string, and only then
        // stored. If that call throws, nothing is written. SetTitle follows the same order.
        sprᩛ.ᜀ(value,WelriTec.BookmarkStart.b("", 19));
        this.ᜀ(0x38E, (object)value);
        return;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string GetTitle()
    {
        return (string)base.ᜈ(0x397);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTitle(string value)
    {
        sprᩛ.ᜀ(value,WelriTec.BookmarkStart.b("", 4));
        this.ᜀ(0x397, (object)value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLayoutInCell()
    {
        return (bool)base.ᜈ(0x33B);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLayoutInCell(bool value)
    {
        this.ᜀ(0x33B, (object)value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LineFormat GetLineFormat()
    {
        // The LineFormat is created on first request with this shape as its argument, and the
        // cached instance is returned on later calls. FillFormat, ShapeWrapping, ShapeLocking and
        // ShapeFormat follow the same pattern.
        if (lineFormat == null)
            lineFormat = new LineFormat(this);
        return lineFormat;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FillFormat GetFillFormat()
    {
        if (fillFormat == null)
            fillFormat = new FillFormat(this);
        return fillFormat;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasTextFrame()
    {
        // When ᝨ() is false this returns false without touching GetTextFrame, so no TextFrame is
        // ever created for such a shape.
        if (ᝨ())
        return GetTextFrame().__nb90eea43b1018d208bd0d121();
        return false;
    }
	[System.Runtime.CompilerServices.SpecialName]
    internal bool IsTextFrameEnabled()
    {
        if (ᝨ())
            return  GetTextFrame().ᜑ();
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextFrame GetTextFrame()
    {
		// ᝨ() is checked on every call, even after a frame has been cached. A cached frame is
		// therefore only returned while ᝨ() still holds; otherwise the method returns null.
		if (!ᝨ())
			return null;
		if (textFrame != null)
            return textFrame;
        WelriTec.Document document = this.Document;
        textFrame = new TextFrame(this, document);
        return textFrame;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextBody GetTextBody()
    {
        // Access to the text body is gated by ប(). When ប() is false the method returns null and
        // creates no TextBody.
        if (!ប())
            return null;

        if (textBody == null)
        {
            textBody = new TextBody(this);
        }
        return textBody;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasTextBody()
    {
        // The check here uses ទ(), not ប(). It then reports true only when the text body's ᜈ()
        // returns something other than null.
        if (ទ()) return GetTextBody().ᜈ() != null;
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeWrapping GetShapeWrapping()
    {
		if (wrapping == null)
			wrapping = new ShapeWrapping(this);
        return wrapping;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeLocking GetShapeLocking()
    {
		if (locking == null)
			locking = new ShapeLocking(this);
        return locking;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextWrapSettings GetTextWrapSettings()
    {
        // The null check on base.ᜊ(0x7BF) runs before the cache is consulted. A previously created
        // TextWrapSettings is therefore hidden again whenever that lookup returns null.
        if (base.ᜊ(0x7BF) == null)
        {
            return null;
        }
		if (textWrapSettings == null)
			textWrapSettings = new TextWrapSettings(this);
        return textWrapSettings;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeFormat GetShapeFormat()
    {
		if (shapeFormat == null)
			shapeFormat = new ShapeFormat(this);
        return shapeFormat;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Fields.Shape.ConnectorType GetConnectorType()
    {
        return base.ᜄ();
	}
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetConnectorType(WelriTec.Fields.Shape.ConnectorType value)
    {
		base.ᜀ(value);
        return;
    }

    /// <summary>
    /// Checks run in this order: a null shape gives false, a hidden shape gives true, and anything
    /// else reports whether it has a text frame. For example, a shape from CreateDefaultShape
    /// returns true at the hidden check without HasTextFrame ever being called.
    /// </summary>
    internal static bool IsDrawable(ChildObject shape)
    {
        if (shape == null)
        {
            return false;
        }
        if (shape.IsHidden())
        {
            return true;
        }
        return shape.HasTextFrame();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Fields.Shape.OleObjectType GetOleObjectType()
    {
        // The order of the checks decides the result. If ទ() is true the answer is Control, even
        // when egg() would also be true. Otherwise a false egg() gives None, and only then does
        // the text body's ᜆ() choose between Linked and Embedded.
        if (ទ())
        {
            return WelriTec.Fields.Shape.OleObjectType.Control;
        }
        if (!egg())
        {
            return WelriTec.Fields.Shape.OleObjectType.None;
        }
        if (GetTextBody().ᜆ())
        {
            return WelriTec.Fields.Shape.OleObjectType.Linked;
        }
        return WelriTec.Fields.Shape.OleObjectType.Embedded;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CodeEntry[] GetGroupItems()
    {
        return ((CodeEntry[])base.ᜈ(0x146));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal Pair[] GetFieldItems()
    {
        return (Pair[])base.ᜈ(0x145);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PathEntry[] GetChildItems()
    {
        return ((PathEntry[])base.ᜈ(0x156));
    }

    /// <summary>
    /// Valid indexes are 1 through 10, and each maps to key 0x146 + index. For example, index 3
    /// reads key 0x149 and index 10 reads key 0x150. Index 0, negative values and anything above 10
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    internal int GetPathSegment(int index)
    {
        int key;

        switch (index)
        {
            case 1:
                key = 0x147;
                break;
            case 2:
                key = 0x148;
                break;
            case 3:
                key = 0x149;
                break;
            case 4:
                key = 0x14A;
                break;
            case 5:
                key = 0x14B;
                break;
            case 6:
                key = 0x14C;
                break;
            case 7:
                key = 0x14D;
                break;
            case 8:
                key = 0x14E;
                break;
            case 9:
                key = 0x14F;
                break;
            case 10:
                key = 0x150;
                break;
            default:
                throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 1));
        }
        return ((int)base.ᜈ(key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Color GetStrokeColor()
    {
        object result;
        // This uses ᜊ rather than ᜈ, and the code expects it may return null. Both null and a
        // stored -1 produce Color.Empty.
        result = base.ᜊ(0x11A);
        if (result == null)
        {
            return System.Drawing.Color.Empty;
        }
        if ((int)result == -1)
        {
            return System.Drawing.Color.Empty;
        }

        int rgb;
        // OR-ing with -16777216 sets the top byte, so the colour always has alpha 255 while the
        // low 24 bits are kept. For example, a stored 0x0000FF becomes 0xFF0000FF, and
        // Color.FromArgb reads that as A=255, R=0, G=0, B=255.
        rgb = ((int)result) | ((int)-16777216);
        return System.Drawing.Color.FromArgb(rgb);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFlipped()
    {
        return (bool)base.ᜈ(0x17C);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetRotation()
    {
        // The stored int is passed to MathUnitConverter.ᜋ, and its result is narrowed to float.
        return (float)MathUnitConverter.ᜋ((int)base.ᜈ(0x1CB));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetZIndex()
    {
        return (int)base.ᜈ(0x153);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetZIndex(int value)
    {
        this.ᜀ(0x153, (object)value);
        return;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetLeftMargin()
    {
        return (int)base.ᜈ(0x154);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLeftMargin(int value)
    {
        this.ᜀ(0x154, (object)value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsInline()
    {
        return (bool)base.ᜈ(0xBE);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetInline(bool value)
    {
        this.ᜀ(0xBE, (object)value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsBehindText()
    {
        return (bool)base.ᜈ(0x23E);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBehindText(bool value)
    {
        this.ᜀ(0x23E, (object)value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsAnchored()
    {
        return (bool)base.ᜈ(0x2BC);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAnchored(bool value)
    {
        this.ᜀ(0x2BC, (object)value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetHorizontalPosition()
    {
        return (int)base.ᜈ(0x2D0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetVerticalPosition()
    {
        return (int)base.ᜈ(0x284);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetWidth()
    {
        return (int)base.ᜈ(0x285);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetHeight()
    {
        return (int)base.ᜈ(0x2CB);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetTopMargin()
    {
        return (int)base.ᜈ(0x2CC);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetBottomMargin()
    {
        return (int)base.ᜈ(0x2CD);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRightMargin()
    {
        return (int)base.ᜈ(0x2CE);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetDistanceFromText()
    {
        return (int)base.ᜈ(0x2CF);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLayoutLocked()
    {
        return (bool)base.ᜈ(0x2FD);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRelativeHeight()
    {
        return (int)base.ᜈ(0x2C1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRelativeWidth()
    {
        return (int)base.ᜈ(0x2C0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.Fields.Shape.ThreeDRenderMode GetThreeDRenderMode()
    {
        return (WelriTec.Fields.Shape.ThreeDRenderMode)base.ᜈ(0x2C9);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FlaggedEntry[] GetChildShapes()
    {
        return (FlaggedEntry[])base.ᜈ(0x155);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal Quad[] GetPolygonVertices()
    {
        Quad[] segments;
        // A stored array with at least one element is returned as it is. A null or empty array
        // falls through to a single computed entry.
        segments = (Quad[])base.ᜈ(0x157);
		if (segments != null && segments.Length > 0)
		{
			return segments;
		}

		// The fallback Quad is built from four values: ᜀ = -ណ(), ᜁ = -ឌ(), ᜂ = egy() - ណ(), and ᜃ
		// = ផ() - ឌ(). For example, with ណ()=10, ឌ()=20, egy()=110 and ផ()=70, it holds -10, -20,
		// 100 and 50.
		var start = new Quad();
		start.ᜀ = new SignedValue(-ណ(), false);
		start.ᜁ = new SignedValue(-ឌ(), false);
		start.ᜂ = new SignedValue((egy() - ណ()), false);
		start.ᜃ = new SignedValue((ផ() - ឌ()), false);

		// The fallback array is never written back under key 0x157. Each call without stored
		// vertices builds a new one-element array.
		var ends = new Quad[1];
		ends[0] = start;
		return ends;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPolygonVertices(Quad[] vertices)
    {
        // Storing null or an empty array here makes GetPolygonVertices return the computed
        // single-entry fallback again.
        this.ᜀ(0x157, (object)vertices);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsPolygonClosed()
    {
        return (bool)base.ᜈ(0x1BA);
    }
}
