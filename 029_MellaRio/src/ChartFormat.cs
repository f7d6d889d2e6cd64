/*
 * Holds the formatting state of one item in a ContentList. It keeps range-checked numeric
 * settings, flags and sub-objects that are created only when first needed: StyleSource2 for
 * border, shadow, glow and fill, StyleFormat for gradient, texture, pattern and picture, and
 * BookRecord for position and size. Each sub-object is built with owner.GetOwner() as its context.
 * The shape-type constructor and SetShapeType run Initialize, which first adjusts defaults by
 * shape type and then creates or clears the text body. Several public flags are read or written
 * only for certain shape types, and the Internal setters skip that check.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartFormat
{
	/// <summary>
	/// List this item belongs to; FindOwnerIndex searches it, and its GetOwner() result is passed
	/// to every sub-object this class creates.
	/// </summary>
	private ContentList owner;

	internal byte[] rawData;

	private CellFormat12 textBody;

	private TokenKind3 shapeType;

	private bool visible;

	private bool resizable;

	private StyleSource2 border;

	private bool locked;

	private StyleSource2 shadow;

	private bool printable;

	private StyleSource2 glow;

	private bool flipped;

	private BookRecord position;

	private BookRecord size;

	private bool dirty;

	/// <summary>
	/// Default 150; SetSpacing accepts 0 to 500.
	/// </summary>
	private int spacing = 150;

	private int rotation;

	private int offsetX;

	/// <summary>
	/// Default 75; SetScalePercent accepts 5 to 200.
	/// </summary>
	private int scalePercent = 75;

	private ViewMode4 colorScheme;

	private bool autoScale = true;

	private double scale = 1.0;

	private int zoom = 100;

	private GradientDirection styleInfo;

	private bool tracking;

	/// <summary>
	/// Default 50; ResetShapeState sets 0 for some kinds, and SetTilt accepts 0 or 10 to 90.
	/// </summary>
	private int tilt = 50;

	private bool stable;

	private bool snapToGrid = true;

	private bool drawingEnabled = true;

	private StyleSource2 fill;

	private StyleFormat gradient;

	private StyleFormat texture;

	private StyleFormat pattern;

	private StyleFormat picture;

	internal ContentList GetOwner()
	{
		return owner;
	}

	/// <summary>
	/// owner and shapeType must be assigned before Initialize, because both steps switch on
	/// shapeType and CreateTextBody hands this instance to the new text body.
	/// </summary>
	internal ChartFormat(ContentList owner, TokenKind3 shapeType, bool visible)
	{
		this.owner = owner;
		this.shapeType = shapeType;
		this.visible = visible;
		Initialize();
	}

	/// <summary>
	/// ResetShapeState only raises values for listed kinds and never restores defaults, so after a
	/// type change values set for the old type remain (offsetX stays 100, for example).
	/// </summary>
	internal void Initialize()
	{
		ResetShapeState();
		CreateTextBody();
	}

	internal void ResetShapeState()
	{
		// Kinds with no case leave every field as it is.
		switch (shapeType)
		{
		case TokenKind3.Kind7:
		case TokenKind3.Kind8:
		case TokenKind3.Kind10:
		case TokenKind3.Kind11:
		case TokenKind3.Kind15:
		case TokenKind3.Kind16:
		case TokenKind3.Kind19:
		case TokenKind3.Kind20:
		case TokenKind3.Kind22:
		case TokenKind3.Kind23:
		case TokenKind3.Kind25:
		case TokenKind3.Kind26:
		case TokenKind3.Kind29:
		case TokenKind3.Kind30:
		case TokenKind3.Kind32:
		case TokenKind3.Kind33:
		case TokenKind3.Kind51:
		case TokenKind3.Kind52:
		case TokenKind3.Kind54:
		case TokenKind3.Kind55:
			// 100 is the upper bound that SetOffsetX itself accepts.
			offsetX = 100;
			break;
		case TokenKind3.Kind35:
		case TokenKind3.Kind36:
			dirty = true;
			break;
		case TokenKind3.Kind44:
		case TokenKind3.Kind45:
		case TokenKind3.Kind47:
		case TokenKind3.Kind48:
			dirty = true;
			tilt = 0;
			break;
		case TokenKind3.Kind46:
		case TokenKind3.Kind49:
			// Kinds 46 and 49 are also in GetLocked's list, so these shapes report locked as true.
			locked = true;
			dirty = true;
			tilt = 0;
			break;
		}
	}

	internal CellFormat12 GetTextBody()
	{
		return textBody;
	}

	internal void SetTextBody(CellFormat12 value)
	{
		textBody = value;
	}

	/// <summary>
	/// Returns the same field as GetTextBody.
	/// </summary>
	internal CellFormat12 GetTextBodyRef()
	{
		return textBody;
	}

	private void CreateTextBody()
	{
		// Listed kinds get a fresh CellFormat12 with mxh() called on it. Every other kind sets the
		// body to null, so changing to such a kind drops any earlier text body.
		switch (shapeType)
		{
		case TokenKind3.Kind13:
		case TokenKind3.Kind21:
		case TokenKind3.Kind22:
		case TokenKind3.Kind23:
		case TokenKind3.Kind24:
		case TokenKind3.Kind25:
		case TokenKind3.Kind26:
		case TokenKind3.Kind27:
		case TokenKind3.Kind28:
		case TokenKind3.Kind29:
		case TokenKind3.Kind30:
		case TokenKind3.Kind31:
		case TokenKind3.Kind32:
		case TokenKind3.Kind33:
		case TokenKind3.Kind34:
		case TokenKind3.Kind36:
		case TokenKind3.Kind37:
		case TokenKind3.Kind38:
		case TokenKind3.Kind39:
		case TokenKind3.Kind44:
		case TokenKind3.Kind46:
		case TokenKind3.Kind47:
		case TokenKind3.Kind48:
		case TokenKind3.Kind49:
		case TokenKind3.Kind50:
		case TokenKind3.Kind51:
		case TokenKind3.Kind52:
		case TokenKind3.Kind53:
		case TokenKind3.Kind54:
		case TokenKind3.Kind55:
		case TokenKind3.Kind56:
		case TokenKind3.Kind57:
		case TokenKind3.Kind60:
		case TokenKind3.Kind61:
		case TokenKind3.Kind62:
		case TokenKind3.Kind64:
			textBody = new CellFormat12(this);
			textBody.mxh();
			break;
		default:
			// With no body, GetTextLayout, GetFillFormat, GetEffects and GetTextStyle all return
			// null.
			textBody = null;
			break;
		}
	}

	/// <summary>
	/// Skips Initialize: shapeType keeps its default value and textBody stays null until CopyFrom
	/// or the setters assign them.
	/// </summary>
	internal ChartFormat(ContentList owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// shapeType is copied directly without rerunning Initialize. Sub-objects are copied only under
	/// a guard flag: glow under printable, border under resizable, shadow under locked, fill under
	/// drawingEnabled, and position and size under flipped. When the guard is false, this instance
	/// keeps whatever sub-object it already had. The new copies are bound to this instance's owner
	/// context, not the source's.
	/// </summary>
	internal void CopyFrom(ChartFormat source)
	{
		shapeType = source.shapeType;
		visible = source.visible;
		rotation = source.rotation;
		spacing = source.spacing;
		dirty = source.dirty;
		offsetX = source.offsetX;
		visible = source.visible;
		tilt = source.tilt;
		stable = source.stable;
		printable = source.printable;
		snapToGrid = source.snapToGrid;
		tracking = source.tracking;
		zoom = source.zoom;
		autoScale = source.autoScale;
		scalePercent = source.scalePercent;
		styleInfo = source.styleInfo;
		colorScheme = source.colorScheme;
		scale = source.scale;
		// The guard reads printable after it has been copied from the source.
		if (printable && source.glow != null)
		{
			glow = new StyleSource2(owner.GetOwner(), this);
			glow.CopyFrom(source.glow);
		}
		resizable = source.resizable;
		if (resizable && source.border != null)
		{
			border = new StyleSource2(owner.GetOwner(), this);
			border.CopyFrom(source.border);
		}
		locked = source.locked;
		if (locked && source.shadow != null)
		{
			shadow = new StyleSource2(owner.GetOwner(), this);
			shadow.CopyFrom(source.shadow);
		}
		drawingEnabled = source.drawingEnabled;
		if (drawingEnabled && source.fill != null)
		{
			fill = new StyleSource2(owner.GetOwner(), this);
			fill.CopyFrom(source.fill);
		}
		flipped = source.flipped;
		if (flipped)
		{
			if (source.position != null)
			{
				position = new BookRecord(owner.GetOwner());
				position.yse(source.position);
			}
			if (source.size != null)
			{
				size = new BookRecord(owner.GetOwner());
				size.yse(source.size);
			}
		}
		// An existing target body is reused, and a new one is created without mxh(). If the source
		// has no body, the target's body is left unchanged.
		if (source.textBody != null)
		{
			if (textBody == null)
			{
				textBody = new CellFormat12(this);
			}
			textBody.mwm(source.textBody);
		}
		if (source.gradient != null)
		{
			gradient = new StyleFormat(owner.GetOwner(), this, ConnectorKind.Gradient);
			gradient.CopyAll(source.gradient);
		}
		if (source.texture != null)
		{
			texture = new StyleFormat(owner.GetOwner(), this, ConnectorKind.Texture);
			texture.CopyAll(source.texture);
		}
		if (source.pattern != null)
		{
			pattern = new StyleFormat(owner.GetOwner(), this, ConnectorKind.Pattern);
			pattern.CopyAll(source.pattern);
		}
		if (source.picture != null)
		{
			picture = new StyleFormat(owner.GetOwner(), this, ConnectorKind.Picture);
			picture.CopyAll(source.picture);
		}
	}

	/// <summary>
	/// Like the next three accessors, this delegates to the text body and returns null for shape
	/// types that have none.
	/// </summary>
	internal ShapeFormat GetTextLayout()
	{
		if (textBody != null)
		{
			return textBody.mwy();
		}
		return null;
	}

	internal StyleSource2 GetFillFormat()
	{
		if (textBody != null)
		{
			return textBody.mwu();
		}
		return null;
	}

	internal Animator GetEffects()
	{
		if (textBody != null)
		{
			return textBody.mwv();
		}
		return null;
	}

	internal IndecydaRel GetTextStyle()
	{
		if (textBody != null)
		{
			return textBody.mww();
		}
		return null;
	}

	internal TokenKind3 GetShapeType()
	{
		return shapeType;
	}

	internal void SetShapeType(TokenKind3 value)
	{
		if (shapeType != value)
		{
			shapeType = value;
			Initialize();
		}
	}

	internal void SetShapeTypeRaw(TokenKind3 value)
	{
		shapeType = value;
	}

	/// <summary>
	/// Linear scan by reference, so it costs O(n) in the list size. It throws RecordException
	/// instead of returning -1 when this instance is not in the list.
	/// </summary>
	internal int FindOwnerIndex()
	{
		for (int i = 0; i < owner.Count; i++)
		{
			if (this == owner[i])
			{
				return i;
			}
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("㺜ን歞靠ꐢⲤᎦട䚨鞘㕬Ⲯа䅲ॴᵶ", 1));
	}

	/// <summary>
	/// Counts cells of the owner's owner whose CellValue() is this exact instance, compared by
	/// reference. The result is 0 when none match.
	/// </summary>
	internal int CountMatchingItems()
	{
		int num = 0;
		foreach (SheetCell current in owner.GetOwner().Cells())
		{
			if (current.CellValue() == this)
			{
				num++;
			}
		}
		return num;
	}

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		if (visible != value)
		{
			visible = value;
		}
	}

	/// <summary>
	/// Returns false for any kind that fails IsFilterKind, whatever the stored value. SetResizable
	/// silently ignores such kinds, and SetResizableInternal bypasses the check.
	/// </summary>
	public bool IsResizable()
	{
		if (SegmentCollection2.IsFilterKind(shapeType))
		{
			return resizable;
		}
		return false;
	}

	public void SetResizable(bool value)
	{
		if (SegmentCollection2.IsFilterKind(shapeType))
		{
			resizable = value;
		}
	}

	internal void SetResizableInternal(bool value)
	{
		resizable = value;
	}

	/// <summary>
	/// Created on first call; later calls return the same object, so the result is never null.
	/// </summary>
	public StyleSource2 GetBorder()
	{
		if (border == null)
		{
			border = new StyleSource2(owner.GetOwner(), this);
		}
		return border;
	}

	/// <summary>
	/// Only these six kinds report the stored flag, and all others read false. SetLocked uses the
	/// same list and silently ignores other kinds.
	/// </summary>
	public bool GetLocked()
	{
		switch (shapeType)
		{
		case TokenKind3.Kind7:
		case TokenKind3.Kind8:
		case TokenKind3.Kind15:
		case TokenKind3.Kind16:
		case TokenKind3.Kind46:
		case TokenKind3.Kind49:
			return locked;
		default:
			return false;
		}
	}

	public void SetLocked(bool value)
	{
		switch (shapeType)
		{
		case TokenKind3.Kind7:
		case TokenKind3.Kind8:
		case TokenKind3.Kind15:
		case TokenKind3.Kind16:
		case TokenKind3.Kind46:
		case TokenKind3.Kind49:
			locked = value;
			break;
		}
	}

	internal void SetLockedInternal(bool value)
	{
		locked = value;
	}

	public StyleSource2 GetShadow()
	{
		if (shadow == null)
		{
			return shadow = new StyleSource2(owner.GetOwner(), this);
		}
		return shadow;
	}

	/// <summary>
	/// Allowed when the kind passes either IsFilterKind or IsDefaultKind; otherwise it reads false
	/// and SetPrintable does nothing.
	/// </summary>
	public bool GetPrintable()
	{
		if (!SegmentCollection2.IsFilterKind(shapeType) && !SegmentCollection2.IsDefaultKind(shapeType))
		{
			return false;
		}
		return printable;
	}

	public void SetPrintable(bool value)
	{
		if (SegmentCollection2.IsFilterKind(shapeType) || SegmentCollection2.IsDefaultKind(shapeType))
		{
			printable = value;
		}
	}

	internal void SetPrintableInternal(bool value)
	{
		printable = value;
	}

	public StyleSource2 GetGlow()
	{
		if (glow == null)
		{
			return glow = new StyleSource2(owner.GetOwner(), this);
		}
		return glow;
	}

	/// <summary>
	/// Gated by IsFilterKind only, like resizable. The flag also decides whether CopyFrom copies
	/// position and size.
	/// </summary>
	public bool GetFlipped()
	{
		if (!SegmentCollection2.IsFilterKind(shapeType))
		{
			return false;
		}
		return flipped;
	}

	public void SetFlipped(bool value)
	{
		if (SegmentCollection2.IsFilterKind(shapeType))
		{
			flipped = value;
		}
	}

	internal void SetFlippedInternal(bool value)
	{
		flipped = value;
	}

	/// <summary>
	/// Created on demand. GetPositionRaw and GetSizeRaw return the field as it is, which may be
	/// null.
	/// </summary>
	internal BookRecord GetPosition()
	{
		if (position == null)
		{
			position = new BookRecord(owner.GetOwner());
		}
		return position;
	}

	public BookRecord GetSize()
	{
		if (size == null)
		{
			size = new BookRecord(owner.GetOwner());
		}
		return size;
	}

	internal BookRecord GetPositionRaw()
	{
		return position;
	}

	internal BookRecord GetSizeRaw()
	{
		return size;
	}

	public bool IsDirty()
	{
		return dirty;
	}

	public void SetDirty(bool value)
	{
		dirty = value;
	}

	public int GetSpacing()
	{
		return spacing;
	}

	public void SetSpacing(int value)
	{
		// Both bounds are inclusive, so 500 is stored and 501 throws ArgumentException.
		if (value > 500 || value < 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("౩᝭ᱯⅡ䦼㪶㖰ᄢ䰴㴶૸䊺泼ᮾ猀䚂孄䶆岈㞌", 13));
		}
		spacing = value;
	}

	public int GetRotation()
	{
		return rotation;
	}

	public void SetRotation(int value)
	{
		// Accepts 0 through 360 inclusive.
		if (value > 360 || value < 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("౩᝭ᱯⅡ䦼㪶㖰ᄢ䰴㴶૸䊺泼ᮾ猀䚂孄䶆岈㞌", 13));
		}
		rotation = value;
	}

	public int GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(int value)
	{
		// Accepts -100 to 100 inclusive. Out-of-range values throw RecordException rather than
		// ArgumentException.
		if (value <= 100 && value >= -100)
		{
			offsetX = value;
			return;
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("㉐㽒ⱔ᱖ᕘᕚ᭜㍞᩠㝢⩤Ꙧ牨警殪敬橮媰᭲", 10));
	}

	public int GetScalePercent()
	{
		return scalePercent;
	}

	public void SetScalePercent(int value)
	{
		// 5 and 200 are accepted; 4 or 201 throws RecordException.
		if (value > 200 || value < 5)
		{
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("㑗僙ᵛᥝᱟ䙡㍣ᩥ㝧⩩㥫㉭ᕯ湱玳⡵摷嵹坻摽", 16));
		}
		scalePercent = value;
	}

	public ViewMode4 GetColorScheme()
	{
		return colorScheme;
	}

	public void SetColorScheme(ViewMode4 value)
	{
		colorScheme = value;
	}

	public double GetScale()
	{
		return scale;
	}

	/// <summary>
	/// No range check. Setting a scale turns autoScale off, and only SetAutoScale turns it back on.
	/// </summary>
	public void SetScale(double value)
	{
		scale = value;
		autoScale = false;
	}

	internal bool GetAutoScale()
	{
		return autoScale;
	}

	internal void SetAutoScale(bool value)
	{
		autoScale = value;
	}

	public int GetZoom()
	{
		return zoom;
	}

	public void SetZoom(int value)
	{
		// Accepts 0 through 300 inclusive.
		if (value > 300 || value < 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("౩᝭ᱯⅡ䦼㪶㖰ᄢ䰴㴶૸䊺泼ᮾ猀䚂孄䶆岈㞌", 19));
		}
		zoom = value;
	}

	public GradientDirection GetStyleInfo()
	{
		return styleInfo;
	}

	public void SetStyleInfo(GradientDirection value)
	{
		styleInfo = value;
	}

	public bool GetTracking()
	{
		return tracking;
	}

	public void SetTracking(bool value)
	{
		tracking = value;
	}

	public int GetTilt()
	{
		return tilt;
	}

	public void SetTilt(int value)
	{
		// 0 is allowed as a value on its own. Otherwise the range is 10 to 90: 5 throws, 10 and 90
		// are stored, and 95 throws.
		if (value != 0 && (value > 90 || value < 10))
		{
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("ῄ≆≈ℂ⁀₾∄ↆ⁐≢≄∆⁈₂⅞≀ↁ⇇™、% ; ⁕≽", 7));
		}
		tilt = value;
	}

	internal bool IsStable()
	{
		return stable;
	}

	internal void SetStable(bool value)
	{
		stable = value;
	}

	public bool GetSnapToGrid()
	{
		return snapToGrid;
	}

	public void SetSnapToGrid(bool value)
	{
		snapToGrid = value;
	}

	internal bool GetDrawingEnabled()
	{
		return drawingEnabled;
	}

	internal void SetDrawingEnabled(bool value)
	{
		drawingEnabled = value;
	}

	/// <summary>
	/// Created on demand, like border, shadow and glow. GetFillRaw and the other Raw getters return
	/// null when nothing has been created yet.
	/// </summary>
	internal StyleSource2 GetFill()
	{
		if (fill == null)
		{
			return fill = new StyleSource2(owner.GetOwner(), this);
		}
		return fill;
	}

	internal StyleSource2 GetFillRaw()
	{
		return fill;
	}

	internal StyleSource2 GetGlowRaw()
	{
		return glow;
	}

	internal StyleSource2 GetBorderRaw()
	{
		return border;
	}

	internal StyleSource2 GetShadowRaw()
	{
		return shadow;
	}

	/// <summary>
	/// Each of these four getters creates its StyleFormat once, tagged with its own ConnectorKind,
	/// which matches the kind CopyFrom uses for the same field.
	/// </summary>
	internal StyleFormat GetGradient()
	{
		if (gradient == null)
		{
			gradient = new StyleFormat(owner.GetOwner(), this, ConnectorKind.Gradient);
		}
		return gradient;
	}

	internal StyleFormat GetTexture()
	{
		if (texture == null)
		{
			texture = new StyleFormat(owner.GetOwner(), this, ConnectorKind.Texture);
		}
		return texture;
	}

	internal StyleFormat GetPattern()
	{
		if (pattern == null)
		{
			pattern = new StyleFormat(owner.GetOwner(), this, ConnectorKind.Pattern);
		}
		return pattern;
	}

	internal StyleFormat GetPicture()
	{
		if (picture == null)
		{
			picture = new StyleFormat(owner.GetOwner(), this, ConnectorKind.Picture);
		}
		return picture;
	}
}
