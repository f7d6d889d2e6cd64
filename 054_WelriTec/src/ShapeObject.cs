/*
 * Exposes one drawing shape's attributes as paired getter and setter methods that read a numbered
 * key through __n4fc82b26aecb47d2868c4efb, cast the result to the expected type, and write the key
 * back through eph. Line, fill, shadow, anchor, border and signature helpers are built on first
 * request and cached in fields, so later calls hand out the same instance. CreateDefaultShape
 * chains several of these setters to build a configured rectangle. A few readers, such as
 * BackColor and WrapPolygons, turn an absent or special stored value into a usable default instead
 * of returning it as is.
 */
using System;

using System.Drawing;

using WelriTec;

using WelriTec.Documents;

using WelriTec.Fields;

using WelriTec.Fields.Shape;

using WelriTec.Interface;


using OleObjectType = WelriTec.Documents.OleObjectType;

internal partial class ShapeObject : ShapeObject2, IDocumentObject
{
	[System.Runtime.CompilerServices.SpecialName]
	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.Shape; }
	}

	protected override void CreateLayoutInfo()
	{
	}

	/// <summary>
	/// The argument is cast to WelriTec.Document before the base constructor runs, so passing any
	/// other DocumentObject subtype throws InvalidCastException.
	/// </summary>
	internal ShapeObject(WelriTec.DocumentObject document)
		: base((WelriTec.Document)document)
	{
	}

	internal ShapeObject(WelriTec.DocumentObject document, ShapeType type)
		: this(document)
	{
		// These four types are rejected before eph(type) runs, so no shape type is ever stored for
		// them.
		if (type == ShapeType.OleObject || type == ShapeType.OleControl || type == ShapeType.NonPrimitive || type == ShapeType.CustomShape)
		{
			throw new NotSupportedException(Spire.CompoundFile.Doc.ClipboardData.b("日嶅簿嶃＀嶍嵍崏嶏岱嵉嶌嵍\u2d55嵑嵏嶋嶉嶆嶲嵏嶁嶋岷嵖\u2d51巆嶈量嶉嶐", 1));
		}
		eph(type);
	}

	/// <summary>
	/// Builds a rectangle, then sets wrapping, hidden, fill colour, line visibility, border flags,
	/// height, width and border width, in that order.
	/// </summary>
	internal static ShapeObject CreateDefaultShape(WelriTec.Document document)
	{
		ShapeObject shape = new ShapeObject(document, ShapeType.Rectangle);
		shape.eph(TextWrappingStyle.Inline);
		shape.IsHidden(value: true);
		shape.FillColor = ShapeAttributes2.DefaultLineColor;
		shape.IsLineVisible(value: false);
		shape.Border().SetIsVisible(true);
		shape.Border().SetIsAnchored(true);
		shape.Height = 1.5;
		// With zero sections the width is not set, so the shape keeps whatever width the base gave
		// it.
		if (document.Sections.Count > 0)
		{
			shape.Width = document.Sections[0].PageSetup.ClientWidth;
		}
		shape.Border().SetWidth(100.0);
		return shape;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHidden()
	{
		// A bool cast unboxes the stored object, so a null or non-bool value at key 443 throws
		// rather than reading as false.
		return (bool)__n4fc82b26aecb47d2868c4efb(443);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsHidden(bool value)
	{
		eph(443, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Color FillColor
	{
		// Both accessors go through Fill, so the first use of FillColor also creates and caches
		// the ShapeFill2 instance.
		get { return Fill.GetForeColor(); }
		set { Fill.SetForeColor(value); }
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFilled()
	{
		return (bool)__n4fc82b26aecb47d2868c4efb(511);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsFilled(bool value)
	{
		eph(511, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLineVisible()
	{
		// All four line members delegate to the one cached LineFormat from Line(), so a weight or
		// colour set here is what later reads return.
		return Line().IsVisible();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsLineVisible(bool value)
	{
		Line().SetVisible(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double LineWidth()
	{
		return Line().GetWeight();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void LineWidth(double value)
	{
		Line().SetWeight(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Color LineColor()
	{
		return Line().GetColor();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void LineColor(Color value)
	{
		Line().SetColor(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BWMode BlackWhiteMode()
	{
		// The three black-and-white modes sit on consecutive keys 772, 773 and 774 and are stored
		// independently; setting one leaves the others as they were.
		return (BWMode)__n4fc82b26aecb47d2868c4efb(772);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void BlackWhiteMode(BWMode bWMode)
	{
		eph(772, bWMode);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BWMode BlackWhiteFillMode()
	{
		return (BWMode)__n4fc82b26aecb47d2868c4efb(773);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void BlackWhiteFillMode(BWMode bWMode)
	{
		eph(773, bWMode);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BWMode BlackWhiteLineMode()
	{
		return (BWMode)__n4fc82b26aecb47d2868c4efb(774);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void BlackWhiteLineMode(BWMode value)
	{
		eph(774, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string AlternateText()
	{
		// Casting a null stored value to string yields null, so this getter can return null even
		// though the setter refuses null.
		return (string)__n4fc82b26aecb47d2868c4efb(910);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void AlternateText(string value)
	{
		// The value passes StringHelper.ValidateNotNull before eph stores it under key 910.
		StringHelper.ValidateNotNull(value, Spire.CompoundFile.Doc.ClipboardData.b("噟噱噳器噳噼器噺噷噣器噭噧噴噾噰器噾噪噩噳器噲噴噰噱噾噩噹噰\u2d55噭噳噳招噠噱噲噴器噳噴噲噩噴噰", 6));
		eph(910, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Title()
	{
		return (string)__n4fc82b26aecb47d2868c4efb(919);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Title(string value)
	{
		StringHelper.ValidateNotNull(value, Spire.CompoundFile.Doc.ClipboardData.b("噟噱噳器噳噼器噺噷噣器噭噧噴噾噰器噯噴噵噩噲", 7));
		eph(919, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLocked()
	{
		return (bool)__n4fc82b26aecb47d2868c4efb(827);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsLocked(bool value)
	{
		eph(827, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LineFormat Line()
	{
		// Created on first call and cached in eti; every later call returns that same LineFormat.
		if (eti == null)
		{
			eti = new LineFormat(this);
		}
		return eti;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeFill2 Fill
	{
		get
		{
			if (etj == null)
			{
				etj = new ShapeFill2(this);
			}
			return etj;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool HasTextFrame()
	{
		// TextFrame() returns null when eqc() is false, so this guard keeps HasImage from being
		// read on null.
		if (eqc())
		{
			return TextFrame().HasImage;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasTextFrameText()
	{
		if (eqc())
		{
			// Both the null check and the length check are needed; an empty byte array counts as
			// no text.
			return TextFrame().ImageBytes != null && TextFrame().ImageBytes.Length > 0;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Fields.DocPicture TextFrame()
	{
		if (!eqc())
		{
			return null;
		}
		// ImageData is read once and cached in etk, so later changes to ImageData are not seen
		// through this method.
		if (etk == null)
		{
			WelriTec.Document document = Document;
			etk = ImageData;
		}
		return etk;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Fields.DocOleObject TextBody()
	{
		// When epy() is false this returns null without touching etl.
		if (!epy())
		{
			return null;
		}
		if (etl == null)
		{
			etl = OleFormat;
		}
		return etl;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasTextBody()
	{
		if (epx())
		{
			return TextBody().OleObject != null;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShadowFormat Shadow()
	{
		if (etm == null)
		{
			etm = new ShadowFormat(this);
		}
		return etm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal AnchorFormat Anchor()
	{
		if (etn == null)
		{
			etn = new AnchorFormat(this);
		}
		return etn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SignatureView OleData()
	{
		// A null at key 1983 returns null before anything is cached, so the SignatureView is only
		// created once that key holds a value.
		if (__n5feceb66ffc86f38d952786c(1983) == null)
		{
			return null;
		}
		if (etp == null)
		{
			etp = new SignatureView(this);
		}
		return etp;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeAttributes2 Border()
	{
		if (eto == null)
		{
			eto = new ShapeAttributes2(this);
		}
		return eto;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ConnectorType ConnectorKind()
	{
		return eqq();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ConnectorKind(ConnectorType value)
	{
		eph(value);
	}

	internal static bool IsFloatingShape(ShapeObject shape)
	{
		// A null shape counts as not floating; a hidden shape counts as floating without checking
		// its text frame.
		if (shape != null)
		{
			if (shape.IsHidden())
			{
				return true;
			}
			return shape.HasTextFrame();
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal OleObjectType OleType()
	{
		// epx() is tested first, so a shape for which both epx() and epw() hold is reported as
		// Control.
		if (epx())
		{
			return OleObjectType.Control;
		}
		if (epw())
		{
			// For an object passing epw(), the IsLinked flag of TextBody() alone decides between
			// Linked and Embedded.
			if (TextBody().IsLinked)
			{
				return OleObjectType.Linked;
			}
			return OleObjectType.Embedded;
		}
		return OleObjectType.None;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PathSegment[] GroupItems()
	{
		// These array readers pass a stored null straight through, unlike WrapPolygons, which
		// supplies a fallback.
		return (PathSegment[])__n4fc82b26aecb47d2868c4efb(326);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PathPoint[] TextItems()
	{
		return (PathPoint[])__n4fc82b26aecb47d2868c4efb(325);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeOptions[] AnchorItems()
	{
		return (ShapeOptions[])__n4fc82b26aecb47d2868c4efb(342);
	}

	/// <summary>
	/// Maps index 1 to 10 onto keys 327 to 336, that is key = index + 326; for example index 4
	/// reads key 330.
	/// </summary>
	internal int ResolveResourceId(int index)
	{
		int key = 0;
		switch (index)
		{
		case 1:
			key = 327;
			break;
		case 2:
			key = 328;
			break;
		case 3:
			key = 329;
			break;
		case 4:
			key = 330;
			break;
		case 5:
			key = 331;
			break;
		case 6:
			key = 332;
			break;
		case 7:
			key = 333;
			break;
		case 8:
			key = 334;
			break;
		case 9:
			key = 335;
			break;
		case 10:
			key = 336;
			break;
		default:
			// Any index outside 1 to 10, including 0 and negatives, throws before any value is
			// read.
			throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("噌噡噮噧噥噡噧嘠噸噼器噸噼噴噯\u2d53噭噥噥", 4));
		}
		return (int)__n4fc82b26aecb47d2868c4efb(key);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Color BackColor()
	{
		// Read through __n5feceb66ffc86f38d952786c, whose result is checked for null here, unlike
		// the direct casts elsewhere.
		object obj = __n5feceb66ffc86f38d952786c(282);
		if (obj == null)
		{
			return System.Drawing.Color.Empty;
		}
		// -1 is treated the same as an absent value and gives Color.Empty.
		if ((int)obj == -1)
		{
			return Color.Empty;
		}
		// Forces the alpha byte to 255 so the result is opaque; for example 0x336699 becomes
		// 0xFF336699, and a stored 0 gives opaque black rather than Color.Empty.
		return System.Drawing.Color.FromArgb((int)obj | unchecked((int)0xFF000000));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFlippedHorizontal()
	{
		return (bool)__n4fc82b26aecb47d2868c4efb(380);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal new float Rotation
	{
		// Read-only; the stored integer at key 459 goes through UnitConverter.EmuToPoints and is
		// narrowed to float, and new hides the base member of the same name.
		get { return (float)UnitConverter.EmuToPoints((int)__n4fc82b26aecb47d2868c4efb(459)); }
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ZIndex()
	{
		// ZIndex (key 339) and RelativeHeight (key 340) are separate values; setting one does not
		// change the other.
		return (int)__n4fc82b26aecb47d2868c4efb(339);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ZIndex(int value)
	{
		eph(339, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int RelativeHeight()
	{
		return (int)__n4fc82b26aecb47d2868c4efb(340);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void RelativeHeight(int value)
	{
		eph(340, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsAllowOverlap()
	{
		return (bool)__n4fc82b26aecb47d2868c4efb(190);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsAllowOverlap(bool value)
	{
		eph(190, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLayoutInCell()
	{
		return (bool)__n4fc82b26aecb47d2868c4efb(574);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsLayoutInCell(bool value)
	{
		eph(574, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsBehindDocument()
	{
		return (bool)__n4fc82b26aecb47d2868c4efb(700);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsBehindDocument(bool value)
	{
		eph(700, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int WrapDistanceTop()
	{
		// WrapDistanceTop reads key 720, which is distinct from DistanceTop at key 644, so the two
		// can differ.
		return (int)__n4fc82b26aecb47d2868c4efb(720);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int DistanceTop()
	{
		return (int)__n4fc82b26aecb47d2868c4efb(644);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int DistanceBottom()
	{
		return (int)__n4fc82b26aecb47d2868c4efb(645);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int DistanceLeft()
	{
		return (int)__n4fc82b26aecb47d2868c4efb(715);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int DistanceRight()
	{
		return (int)__n4fc82b26aecb47d2868c4efb(716);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int PositionX()
	{
		return (int)__n4fc82b26aecb47d2868c4efb(717);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int PositionY()
	{
		return (int)__n4fc82b26aecb47d2868c4efb(718);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Depth()
	{
		return (int)__n4fc82b26aecb47d2868c4efb(719);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool AnchorLocked
	{
		// Read-only here: no setter for key 765 exists on this class.
		get { return (bool)__n4fc82b26aecb47d2868c4efb(765); }
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int RelativePositionX()
	{
		return (int)__n4fc82b26aecb47d2868c4efb(705);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int RelativePositionY()
	{
		// The Y offset lives at key 704, one below the X offset at key 705.
		return (int)__n4fc82b26aecb47d2868c4efb(704);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ThreeDRenderMode ThreeDMode()
	{
		return (ThreeDRenderMode)__n4fc82b26aecb47d2868c4efb(713);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal EdgeFlags[] GroupChildren()
	{
		return (EdgeFlags[])__n4fc82b26aecb47d2868c4efb(341);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal StoreGroup[] WrapPolygons()
	{
		StoreGroup[] array = (StoreGroup[])__n4fc82b26aecb47d2868c4efb(343);
		// An empty array is treated like a missing one, so callers always get at least one
		// polygon.
		if (array == null || array.Length <= 0)
		{
			StoreGroup group = new StoreGroup();
			// The fallback covers the coordinate space: with origin (100, 50) and size (1000, 800)
			// it gives head -100, body -50, tail 900 and footer 750.
			group.HeadBucket = new Coordinate(-CoordOriginX, false);
			group.BodyBucket = new Coordinate(-CoordOriginY, false);
			group.TailBucket = new Coordinate(CoordSizeWidth - CoordOriginX, false);
			group.FooterBucket = new Coordinate(CoordSizeHeight - CoordOriginY, false);
			// The fallback is built fresh on each call and is not stored, so changing it does
			// nothing until it is written back through the setter.
			return new StoreGroup[1] { group };
		}
		return array;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void WrapPolygons(StoreGroup[] value)
	{
		eph(343, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsBehindText()
	{
		// Key 442 is distinct from key 700 used by IsBehindDocument; the two flags are stored
		// separately.
		return (bool)__n4fc82b26aecb47d2868c4efb(442);
	}
}
