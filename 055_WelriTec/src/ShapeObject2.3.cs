/*
 * Wraps a shape node so that callers read and write its settings through typed get/set pairs, each
 * of which stores or fetches a boxed value in the base class's property table under a fixed
 * integer id. Grouped settings (line, fill, text frame, group data, options, wrap, anchor and
 * picture) are handed out as helper objects that are created on first request with this shape as
 * owner, then cached in fields and reused. Some helpers exist only when the shape qualifies, so
 * their getters can return null. A static factory builds a ready-made inline rectangle, and the
 * shape-type constructor turns away OLE and custom kinds.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Utilities;

/// <summary>
/// Getters unbox whatever the base property lookup yields, so a property with no value would make
/// the cast to bool, int or float throw rather than return a default.
/// </summary>
internal class ShapeObject2 : ShapeCore, WelriTec.Interface.IDocumentObject
{
	private LineFormat lineFormat;

	private FillSettings fillSettings;

	/// <summary>
	/// Held as FillFormat but served by GetTextFrame; stays null while the shape has no text frame.
	/// </summary>
	private FillFormat textFrame;

	private ShapeGroupData groupShapeData;

	private ShapeOptions shapeOptions;

	private WrapFormat wrapFormat;

	private AnchorFormat anchorFormat;

	private PictureFormat pictureFormat;

	/// <summary>
	/// The cast through object is a direct cast, so passing a DocumentBase that is not a Document
	/// throws InvalidCastException before the base constructor runs.
	/// </summary>
	internal ShapeObject2(WelriTec.DocumentBase document)
		: base((WelriTec.Document)(object)document)
	{
	}

	internal ShapeObject2(WelriTec.DocumentBase document, WelriTec.Fields.Shape.ShapeType shapeType)
		: this(document)
	{
		// OleControl, OleObject, CustomShape and the enum's default value are rejected before any
		// type is stored, so a shape made here never carries one of those four types.
		if (shapeType == WelriTec.Fields.Shape.ShapeType.OleControl || shapeType == WelriTec.Fields.Shape.ShapeType.OleObject || shapeType == default(WelriTec.Fields.Shape.ShapeType) || shapeType == WelriTec.Fields.Shape.ShapeType.CustomShape)
		{
			throw new System.NotSupportedException(WelriTec.BookmarkStart.b("", 8));
		}
		base.SetShapeType(shapeType);
	}

	/// <summary>
	/// Builds a rectangle styled as a full-width rule: inline, overlap allowed, default fill, no
	/// outline, no shading, 1.5 high.
	/// </summary>
	internal static ShapeObject2 CreateDefaultShape(WelriTec.Document document)
	{
		ShapeObject2 shape = new ShapeObject2((WelriTec.DocumentBase)document, WelriTec.Fields.Shape.ShapeType.Rectangle);
		((ShapeCore)shape).SetTextWrappingStyle(WelriTec.Documents.TextWrappingStyle.Inline);
		shape.SetAllowOverlap(true);
		shape.SetFillColor(AnchorFormat.DefaultFillColor);
		shape.SetIsLineVisible(false);
		shape.GetAnchorFormat().SetIsHorizontalRule(true);
		shape.GetAnchorFormat().SetUseNoShade(true);
		((ShapeCore)shape).SetHeight(1.5);
		// With no sections, the width stays at whatever the constructor left, and only the 100
		// percent relative width is recorded.
		if (document.Sections.Count > 0)
		{
			((ShapeCore)shape).SetWidth((double)document.Sections[0].PageSetup.ClientWidth);
		}
		shape.GetAnchorFormat().SetWidthPercent(100.0);
		return shape;
	}

	public override WelriTec.Documents.DocumentObjectType GetObjectType()
	{
		return DocumentObjectType.Shape;
	}

	/// <summary>
	/// Does nothing, so this type adds no layout information of its own.
	/// </summary>
	protected override void CreateLayoutInfo()
	{
	}

	public bool GetAllowOverlap()
	{
		return (bool)base.GetProperty(443);
	}

	public void SetAllowOverlap(bool value)
	{
		this.SetProperty(443, value);
	}

	/// <summary>
	/// Colour reads and writes go through the cached fill helper rather than straight to a property
	/// id.
	/// </summary>
	public System.Drawing.Color GetFillColor()
	{
		return GetFillFormat().GetColor();
	}

	public void SetFillColor(System.Drawing.Color value)
	{
		GetFillFormat().SetColor(value);
	}

	internal bool GetUseBackground()
	{
		return (bool)base.GetProperty(511);
	}

	internal void SetUseBackground(bool value)
	{
		this.SetProperty(511, value);
	}

	public bool GetIsLineVisible()
	{
		return GetLineFormat().GetIsVisible();
	}

	public void SetIsLineVisible(bool value)
	{
		GetLineFormat().SetIsVisible(value);
	}

	public double GetLineWeight()
	{
		return GetLineFormat().GetWeight();
	}

	public void SetLineWeight(double value)
	{
		GetLineFormat().SetWeight(value);
	}

	public System.Drawing.Color GetLineColor()
	{
		return GetLineFormat().GetColor();
	}

	public void SetLineColor(System.Drawing.Color value)
	{
		GetLineFormat().SetColor(value);
	}

	internal WelriTec.Fields.Shape.BWMode GetBlackWhiteMode()
	{
		return (WelriTec.Fields.Shape.BWMode)base.GetProperty(772);
	}

	internal void SetBlackWhiteMode(WelriTec.Fields.Shape.BWMode value)
	{
		this.SetProperty(772, value);
	}

	internal WelriTec.Fields.Shape.BWMode GetBlackAndWhiteSetting()
	{
		return (WelriTec.Fields.Shape.BWMode)base.GetProperty(773);
	}

	internal void SetBlackAndWhiteSetting(WelriTec.Fields.Shape.BWMode value)
	{
		this.SetProperty(773, value);
	}

	internal WelriTec.Fields.Shape.BWMode GetBlackWhiteModeSelected()
	{
		return (WelriTec.Fields.Shape.BWMode)base.GetProperty(774);
	}

	internal void SetBlackWhiteModeSelected(WelriTec.Fields.Shape.BWMode value)
	{
		this.SetProperty(774, value);
	}

	internal string GetAlternativeText()
	{
		return (string)base.GetProperty(910);
	}

	internal void SetAlternativeText(string value)
	{
		// A null value is checked by the validator before anything is stored.
		ArgumentValidator.ThrowIfNull(value, WelriTec.BookmarkStart.b("", 12));
		this.SetProperty(910, value);
	}

	internal string GetTitle()
	{
		return (string)base.GetProperty(919);
	}

	internal void SetTitle(string value)
	{
		ArgumentValidator.ThrowIfNull(value, WelriTec.BookmarkStart.b("", 13));
		this.SetProperty(919, value);
	}

	internal bool GetIsBorderHidden()
	{
		return (bool)base.GetProperty(827);
	}

	internal void SetIsBorderHidden(bool value)
	{
		this.SetProperty(827, value);
	}

	/// <summary>
	/// Created once on first use and reused, so every line setter on this shape edits the same
	/// LineFormat instance.
	/// </summary>
	internal LineFormat GetLineFormat()
	{
		if (lineFormat == null)
		{
			lineFormat = new LineFormat(this);
		}
		return lineFormat;
	}

	internal FillSettings GetFillFormat()
	{
		if (fillSettings == null)
		{
			fillSettings = new FillSettings(this);
		}
		return fillSettings;
	}

	/// <summary>
	/// False whenever HasTextFrame is false, without creating the text frame helper.
	/// </summary>
	public bool HasTextContent()
	{
		if (HasTextFrame())
		{
			return GetTextFrame().HasText();
		}
		return false;
	}

	internal bool HasTextWrapping()
	{
		if (HasTextFrame())
		{
			return GetTextFrame().HasWrapping();
		}
		return false;
	}

	/// <summary>
	/// Returns null, and caches nothing, while HasTextFrame is false. The document is taken with
	/// "as", so the helper receives null if the owner is not a Document.
	/// </summary>
	internal FillFormat GetTextFrame()
	{
		if (!HasTextFrame())
		{
			return null;
		}
		if (textFrame == null)
		{
			WelriTec.Document document = base.Document as WelriTec.Document;
			textFrame = new FillFormat(this, document);
		}
		return textFrame;
	}

	/// <summary>
	/// Returns null unless IsOle reports true; otherwise the group data is created once and cached.
	/// </summary>
	internal ShapeGroupData GetGroupShape()
	{
		if (!IsOle())
		{
			return null;
		}
		if (groupShapeData == null)
		{
			groupShapeData = new ShapeGroupData(this);
		}
		return groupShapeData;
	}

	internal bool HasGroupShape()
	{
		if (IsOleControl())
		{
			return GetGroupShape().GetGroup() != null;
		}
		return false;
	}

	internal ShapeOptions GetShapeOptions()
	{
		if (shapeOptions == null)
		{
			shapeOptions = new ShapeOptions(this);
		}
		return shapeOptions;
	}

	internal WrapFormat GetWrapFormat()
	{
		if (wrapFormat == null)
		{
			wrapFormat = new WrapFormat(this);
		}
		return wrapFormat;
	}

	/// <summary>
	/// Reads the direct property only, so the helper exists just when id 1983 is set on this shape
	/// itself; otherwise null is returned.
	/// </summary>
	internal PictureFormat GetPictureFormat()
	{
		if (base.GetDirectProperty(1983) == null)
		{
			return null;
		}
		if (pictureFormat == null)
		{
			pictureFormat = new PictureFormat(this);
		}
		return pictureFormat;
	}

	internal AnchorFormat GetAnchorFormat()
	{
		if (anchorFormat == null)
		{
			anchorFormat = new AnchorFormat(this);
		}
		return anchorFormat;
	}

	internal WelriTec.Fields.Shape.ConnectorType GetConnectorType()
	{
		return base.GetConnectorType();
	}

	internal void SetConnectorType(WelriTec.Fields.Shape.ConnectorType value)
	{
		base.SetConnectorType(value);
	}

	/// <summary>
	/// A null shape counts as having nothing visible. When overlap is allowed the result is true no
	/// matter the text; otherwise it depends on the text frame holding text.
	/// </summary>
	internal static bool HasVisibleContent(ShapeObject2 shape)
	{
		if (shape != null)
		{
			if (shape.GetAllowOverlap())
			{
				return true;
			}
			return shape.HasTextContent();
		}
		return false;
	}

	/// <summary>
	/// Checks run in order: control first, then not-an-object gives None, and only a real OLE
	/// object is split into Linked or Embedded by its group data.
	/// </summary>
	internal WelriTec.Fields.Shape.OleObjectType GetOleObjectType()
	{
		if (IsOleControl())
		{
			return WelriTec.Fields.Shape.OleObjectType.Control;
		}
		if (!IsOleObject())
		{
			return WelriTec.Fields.Shape.OleObjectType.None;
		}
		if (GetGroupShape().IsLinked())
		{
			return WelriTec.Fields.Shape.OleObjectType.Linked;
		}
		return WelriTec.Fields.Shape.OleObjectType.Embedded;
	}

	internal PathCommand[] GetShapeGuides()
	{
		return (PathCommand[])base.GetProperty(326);
	}

	internal PathSegment[] GetPathSegments()
	{
		return (PathSegment[])base.GetProperty(325);
	}

	internal AdjustmentValue[] GetAdjustments()
	{
		return (AdjustmentValue[])base.GetProperty(342);
	}

	/// <summary>
	/// Despite its name this returns the stored int value, not the id. Indexes 1 to 10 map to ids
	/// 327 to 336, that is 326 plus the index; for example index 3 reads id 329. Any other index,
	/// including 0, throws ArgumentOutOfRangeException.
	/// </summary>
	internal int ResolvePropertyId(int index)
	{
		int propertyId = default(int);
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
			throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 19));
		}
		return (int)base.GetProperty(propertyId);
	}

	/// <summary>
	/// Only a directly set value counts. Null or -1 gives Color.Empty. Otherwise the alpha byte is
	/// forced to 0xFF, so a stored 0x00FF0000 becomes opaque red.
	/// </summary>
	internal System.Drawing.Color GetBorderColor()
	{
		object value = base.GetDirectProperty(282);
		if (value != null && (int)value != -1)
		{
			return System.Drawing.Color.FromArgb((int)value | -16777216);
		}
		return System.Drawing.Color.Empty;
	}

	internal bool GetUseRelativeSize()
	{
		return (bool)base.GetProperty(380);
	}

	/// <summary>
	/// The stored integer is converted by UnitConverter.FixedToDouble and then narrowed to float.
	/// </summary>
	internal float GetRotation()
	{
		return (float)UnitConverter.FixedToDouble((int)base.GetProperty(459));
	}

	internal int GetZOrder()
	{
		return (int)base.GetProperty(339);
	}

	internal void SetZOrder(int value)
	{
		this.SetProperty(339, value);
	}

	internal int GetRelativeIndex()
	{
		return (int)base.GetProperty(340);
	}

	internal void SetRelativeIndex(int value)
	{
		this.SetProperty(340, value);
	}

	internal bool GetIsFlipped()
	{
		return (bool)base.GetProperty(190);
	}

	internal void SetIsFlipped(bool value)
	{
		this.SetProperty(190, value);
	}

	internal bool GetIsAspectLocked()
	{
		return (bool)base.GetProperty(574);
	}

	internal void SetIsAspectLocked(bool value)
	{
		this.SetProperty(574, value);
	}

	internal bool GetIsHorizontal()
	{
		return (bool)base.GetProperty(700);
	}

	internal void SetIsHorizontal(bool value)
	{
		this.SetProperty(700, value);
	}

	internal int GetLeftInset()
	{
		return (int)base.GetProperty(720);
	}

	internal int GetTopInset()
	{
		return (int)base.GetProperty(644);
	}

	internal int GetRightInset()
	{
		return (int)base.GetProperty(645);
	}

	internal int GetBottomInset()
	{
		return (int)base.GetProperty(715);
	}

	internal int GetRelativeLeft()
	{
		return (int)base.GetProperty(716);
	}

	internal int GetRelativeTop()
	{
		return (int)base.GetProperty(717);
	}

	internal int GetRelativeWidth()
	{
		return (int)base.GetProperty(718);
	}

	internal int GetRelativeHeight()
	{
		return (int)base.GetProperty(719);
	}

	internal bool GetIsLayoutInCell()
	{
		return (bool)base.GetProperty(765);
	}

	internal int GetStackOrder()
	{
		return (int)base.GetProperty(705);
	}

	internal int GetGroupIndex()
	{
		return (int)base.GetProperty(704);
	}

	internal WelriTec.Fields.Shape.ThreeDRenderMode GetThreeDRenderMode()
	{
		return (WelriTec.Fields.Shape.ThreeDRenderMode)base.GetProperty(713);
	}

	internal ImageOptions[] GetConnectionSites()
	{
		return (ImageOptions[])base.GetProperty(341);
	}

	/// <summary>
	/// When no polygon is stored, or the stored array is empty, a single frame covering the
	/// coordinate space is made on the fly and not saved. With origin (100, 50), coordinate width
	/// 1000 and height 500 it spans left -100, top -50, right 900, bottom 450.
	/// </summary>
	internal FrameRecord[] GetWrapPolygon()
	{
		FrameRecord[] array = (FrameRecord[])base.GetProperty(343);
		if (array == null || array.Length == 0)
		{
			FrameRecord frame = new FrameRecord();
			// Each edge subtracts the coordinate origin, so the frame is expressed relative to
			// that origin; the false flag is passed the same way to all four edges.
			frame.Left = new ShapeCoordinate(0.0 - GetCoordOriginX(), false);
			frame.Top = new ShapeCoordinate(0.0 - GetCoordOriginY(), false);
			frame.Right = new ShapeCoordinate(GetCoordWidth() - GetCoordOriginX(), false);
			frame.Bottom = new ShapeCoordinate(GetCoordHeight() - GetCoordOriginY(), false);
			FrameRecord[] array2 = new FrameRecord[1]
			{
				frame
			};
			return array2;
		}
		return array;
	}

	/// <summary>
	/// Stores the array as given; a null or empty value makes GetWrapPolygon fall back to the
	/// computed frame.
	/// </summary>
	internal void SetWrapPolygon(FrameRecord[] value)
	{
		this.SetProperty(343, value);
	}

	internal bool GetIsBehindDocument()
	{
		return (bool)base.GetProperty(442);
	}
}
