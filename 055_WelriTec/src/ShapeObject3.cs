/*
 * Wraps a drawing shape in a document with typed getters and setters, most of which pass a fixed
 * integer key to the inherited ᜈ or ᜀ calls and cast or box the value. Helper objects for fill,
 * line, shadow, text path, hyperlink, container, text frame and image data are created on first
 * request, cached in inherited fields and reused afterwards. CreateRectangleShape shows the
 * expected setup order: construct with a type, then apply wrapping, lock, line colour, fill flag,
 * shadow and size.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal class ShapeObject3 : ShapeObject2, WelriTec.Interface.IDocumentObject
{
	/// <summary>
	/// The argument is cast to Document, so passing any other DocumentObject throws
	/// InvalidCastException before the base constructor runs.
	/// </summary>
	internal ShapeObject3 ( WelriTec.DocumentObject document ) : base ( (WelriTec.Document)document )
	{
	}

	internal ShapeObject3 ( WelriTec.DocumentObject document, WelriTec.Fields.Shape.ShapeType shapeType )
		: this ( document )
	{
		// These four shape types are rejected before base.ᜀ receives the type, so a failed
		// construction never passes them on.
		if ( shapeType == WelriTec.Fields.Shape.ShapeType.OleControl || shapeType == WelriTec.Fields.Shape.ShapeType.OleObject || shapeType == WelriTec.Fields.Shape.ShapeType.NonPrimitive || shapeType == WelriTec.Fields.Shape.ShapeType.CustomShape )
		{
			throw new System.NotSupportedException ( ᜌ.ᜂ ( 19 ) );
		}
		base.ᜀ ( shapeType );
	}

	/// <summary>
	/// Builds a rectangle step by step on one instance. Width is copied from the first section's
	/// ClientWidth only when the document has at least one section; otherwise the width is left
	/// unset.
	/// </summary>
	internal static ShapeObject3 CreateRectangleShape ( WelriTec.Document document )
	{
		ShapeObject3 shape = new ShapeObject3 ( document, WelriTec.Fields.Shape.ShapeType.Rectangle );
		shape.ᜀ ( WelriTec.Documents.TextWrappingStyle.Inline );
		shape.SetLocked ( true );
		shape.SetLineColor ( ShadowFormat.igm );
		shape.SetTextWrapEnabled ( false );
		shape.Shadow ().ᜂ ( true );
		shape.Shadow ().ᜁ ( true );
		shape.ᜄ ( 1.5 );
		if ( document.Sections.Count > 0 )
		{
			shape.ᜅ ( (double)document.Sections[ 0 ].PageSetup.ClientWidth );
		}
		shape.Shadow ().ᜁ ( 100d );
		return shape;
	}

	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.Shape; }
	}

	protected override void CreateLayoutInfo ()
	{
	}

	public bool IsLocked3 ()
	{
		// Unboxing with (bool) throws NullReferenceException if the returned object is null and
		// InvalidCastException if it holds another type; the other typed getters behave the same
		// way.
		return (bool)ᜈ ( 443 );
	}

	public void SetLocked ( bool value )
	{
		ᜀ ( 443, value );
	}

	public System.Drawing.Color LineColor ()
	{
		return LineFormat ().GetForeColor ();
	}

	public void SetLineColor ( System.Drawing.Color value )
	{
		LineFormat ().SetForeColor ( value );
	}

	internal bool IsAnchored ()
	{
		return (bool)ᜈ ( 511 );
	}

	internal void SetAnchored ( bool value )
	{
		ᜀ ( 511, value );
	}

	/// <summary>
	/// The value is read from the same cached Fill object that the opacity and fill colour
	/// accessors use.
	/// </summary>
	public bool TextWrapEnabled ()
	{
		return Fill ().ᜂ ();
	}

	public void SetTextWrapEnabled ( bool value )
	{
		Fill ().ᜀ ( value );
	}

	public double Opacity ()
	{
		return Fill ().ᜃ ();
	}

	public void SetOpacity ( double value )
	{
		// Calls the double overload of Fill().ᜀ, while SetTextWrapEnabled calls the bool overload
		// of the same name.
		Fill ().ᜀ ( value );
	}

	public System.Drawing.Color FillColor ()
	{
		return Fill ().gad ();
	}

	public void SetFillColor ( System.Drawing.Color value )
	{
		Fill ().ᜃ ( value );
	}

	internal WelriTec.Fields.Shape.BWMode BlackWhiteMode ()
	{
		return (WelriTec.Fields.Shape.BWMode)ᜈ ( 772 );
	}

	internal void SetBlackWhiteMode ( WelriTec.Fields.Shape.BWMode value )
	{
		ᜀ ( 772, value );
	}

	internal WelriTec.Fields.Shape.BWMode BlackWhiteFillMode ()
	{
		return (WelriTec.Fields.Shape.BWMode)ᜈ ( 773 );
	}

	internal void SetBlackWhiteFillMode ( WelriTec.Fields.Shape.BWMode value )
	{
		ᜀ ( 773, value );
	}

	internal WelriTec.Fields.Shape.BWMode BlackWhiteLineMode ()
	{
		return (WelriTec.Fields.Shape.BWMode)ᜈ ( 774 );
	}

	internal void SetBlackWhiteLineMode ( WelriTec.Fields.Shape.BWMode value )
	{
		ᜀ ( 774, value );
	}

	internal string AlternativeText ()
	{
		return (string)ᜈ ( 910 );
	}

	internal void SetAlternativeText ( string value )
	{
		// The value is passed to FlagChecker.ᜀ before it is stored, so a call that fails there
		// stores nothing.
		FlagChecker.ᜀ ( value, ᜌ.ᜂ ( 8 ) );
		ᜀ ( 910, value );
	}

	internal string Title ()
	{
		return (string)ᜈ ( 919 );
	}

	internal void SetTitle ( string value )
	{
		FlagChecker.ᜀ ( value, ᜌ.ᜂ ( 8 ) );
		ᜀ ( 919, value );
	}

	internal bool IsPrintable ()
	{
		return (bool)ᜈ ( 827 );
	}

	internal void SetPrintable ( bool value )
	{
		ᜀ ( 827, value );
	}

	internal FillFormat Fill ()
	{
		// Lazily created and cached, so every caller gets the same FillFormat instance;
		// LineFormat, TextPath, Hyperlink and Shadow follow the same pattern.
		if ( cmn == null )
		{
			cmn = new FillFormat ( this );
		}
		return cmn;
	}

	internal ShapeFillProperties LineFormat ()
	{
		if ( null == cmo )
		{
			cmo = new ShapeFillProperties ( this );
		}
		return cmo;
	}

	public bool HasContents ()
	{
		// Container() returns null when IsNotGroup is false, so this guard keeps the call below
		// from dereferencing null.
		if ( IsNotGroup () )
		{
			return Container ().__nb90eea43b1018d208bd0d121 ();
		}
		return false;
	}

	internal bool HasFloatingContent ()
	{
		if ( IsNotGroup () )
		{
			return Container ().ᜑ ();
		}
		return false;
	}

	internal ShapeContainer Container ()
	{
		// Returns null when IsNotGroup is false; callers must check for null or test IsNotGroup
		// first.
		if ( !IsNotGroup () )
		{
			return null;
		}
		if ( cmp == null )
		{
			Document document = Document;
			cmp = new ShapeContainer ( this, document );
		}
		return cmp;
	}

	internal TextFrameData TextFrame ()
	{
		// Returns null unless IsOleEmbedded is true, and a frame is only cached after that check
		// passes.
		if ( !IsOleEmbedded () )
		{
			return null;
		}
		if ( null == cmq )
		{
			cmq = new TextFrameData ( this );
		}
		return cmq;
	}

	internal bool HasTextFrame ()
	{
		if ( IsOleControl () )
		{
			return null != TextFrame ().ᜈ ();
		}
		return false;
	}

	internal ShapeProperties TextPath ()
	{
		if ( null == cmr )
		{
			cmr = new ShapeProperties ( this );
		}
		return cmr;
	}

	internal HyperlinkInfo Hyperlink ()
	{
		if ( taldaren == null )
		{
			taldaren = new HyperlinkInfo ( this );
		}
		return taldaren;
	}

	internal sprᰩ ImageData ()
	{
		// Returns null while ᜊ(1983) yields null, so no sprᰩ is created until that value exists.
		if ( base.ᜊ ( 1983 ) == null )
		{
			return null;
		}
		if ( null == cmu )
		{
			cmu = new sprᰩ ( this );
		}
		return cmu;
	}

	internal ShadowFormat Shadow ()
	{
		if ( cmt == null )
		{
			cmt = new ShadowFormat ( this );
		}
		return cmt;
	}

	internal WelriTec.Fields.Shape.ConnectorType ConnectorKind ()
	{
		return base.ConnectorKind ();
	}

	internal void SetConnectorKind ( WelriTec.Fields.Shape.ConnectorType value )
	{
		base.SetConnectorKind ( value );
	}

	internal static bool IsSupported ( ShapeObject3 shape )
	{
		// A null shape counts as unsupported, and a locked shape counts as supported without
		// checking its contents.
		if ( shape == null )
		{
			return false;
		}
		if ( shape.IsLocked3 () )
		{
			return true;
		}
		return shape.HasContents ();
	}

	internal WelriTec.Documents.OleObjectType OleKind ()
	{
		// Checks run in order: control, then non-OLE (None), then linked versus embedded, so a
		// control never reaches the TextFrame call.
		if ( IsOleControl () )
		{
			return WelriTec.Documents.OleObjectType.Control;
		}
		if ( !IsOleObject () )
		{
			return WelriTec.Documents.OleObjectType.None;
		}
		if ( TextFrame ().ᜆ () )
		{
			return WelriTec.Documents.OleObjectType.Linked;
		}
		return WelriTec.Documents.OleObjectType.Embedded;
	}

	internal PathSegment[] Points ()
	{
		return (PathSegment[])ᜈ ( 326 );
	}

	internal PointWrapper[] Segments ()
	{
		return (PointWrapper[])ᜈ ( 325 );
	}

	internal ConnectionSite[] ConnectionSites ()
	{
		return (ConnectionSite[])ᜈ ( 342 );
	}

	/// <summary>
	/// Valid indexes are 1 to 10 and map to key 326 + index, for example index 4 becomes key 330.
	/// Any other index throws ArgumentOutOfRangeException.
	/// </summary>
	internal int ResolveProperty ( int index )
	{
		int key;
		switch ( index )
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
			throw new System.ArgumentOutOfRangeException ( ᜌ.ᜂ ( 17 ) );
		}
		return (int)ᜈ ( key );
	}

	internal System.Drawing.Color ForegroundColor ()
	{
		object value = ᜊ ( 282 );
		if ( value == null )
		{
			return System.Drawing.Color.Empty;
		}
		// A stored -1 is returned as Color.Empty, the same result as a missing value.
		if ( (int)value == -1 )
		{
			return System.Drawing.Color.Empty;
		}
		// Color.Black.ToArgb() is 0xFF000000, so the OR sets the alpha to 255. For example, a
		// stored 0x00FF0000 becomes opaque red 0xFFFF0000.
		return System.Drawing.Color.FromArgb ( (int)value | System.Drawing.Color.Black.ToArgb () );
	}

	internal bool IsFlipHorizontal ()
	{
		return (bool)ᜈ ( 380 );
	}

	internal float LineWidth ()
	{
		// The stored int is passed to sprỹ.ᜋ and the result is narrowed to float.
		return (float)sprỹ.ᜋ ( (int)ᜈ ( 459 ) );
	}

	internal int ZOrder ()
	{
		return (int)ᜈ ( 339 );
	}

	internal void SetZOrder ( int value )
	{
		ᜀ ( 339, value );
	}

	internal int RelativeHeight ()
	{
		return (int)ᜈ ( 340 );
	}

	internal void SetRelativeHeight ( int value )
	{
		ᜀ ( 340, value );
	}

	internal bool IsHidden2 ()
	{
		return (bool)ᜈ ( 190 );
	}

	internal void SetHidden ( bool value )
	{
		ᜀ ( 190, value );
	}

	internal bool IsInline2 ()
	{
		return (bool)ᜈ ( 574 );
	}

	internal void SetInline ( bool value )
	{
		ᜀ ( 574, value );
	}

	internal bool IsPositionLocked ()
	{
		return (bool)ᜈ ( 700 );
	}

	internal void SetPositionLocked ( bool value )
	{
		ᜀ ( 700, value );
	}

	internal int Offset ()
	{
		return (int)ᜈ ( 720 );
	}

	internal int DistanceTop ()
	{
		return (int)ᜈ ( 644 );
	}

	internal int DistanceBottom ()
	{
		return (int)ᜈ ( 645 );
	}

	internal int DistanceLeft ()
	{
		return (int)ᜈ ( 715 );
	}

	internal int DistanceRight ()
	{
		return (int)ᜈ ( 716 );
	}

	internal int Rotation ()
	{
		return (int)ᜈ ( 717 );
	}

	internal int ScaleX ()
	{
		return (int)ᜈ ( 718 );
	}

	internal int ScaleY ()
	{
		return (int)ᜈ ( 719 );
	}

	internal bool IsFlippedVertical ()
	{
		return (bool)ᜈ ( 765 );
	}

	internal int WrapDistance ()
	{
		return (int)ᜈ ( 705 );
	}

	internal int WrapPadding ()
	{
		return (int)ᜈ ( 704 );
	}

	internal WelriTec.Fields.Shape.ThreeDRenderMode RenderMode3D ()
	{
		return (WelriTec.Fields.Shape.ThreeDRenderMode)ᜈ ( 713 );
	}

	internal ViewState[] Polygons ()
	{
		return (ViewState[])ᜈ ( 341 );
	}

	internal sprᝒ[] WrapPolygon ()
	{
		// A stored non-empty array is returned as is; null or empty falls through to a single
		// default polygon.
		sprᝒ[] stored = (sprᝒ[])ᜈ ( 343 );
		if ( stored != null && stored.Length > 0 )
		{
			return stored;
		}
		sprᝒ polygon = new sprᝒ ();
		// The four values are offsets from the shape's own position. For example, X=10, Y=20,
		// width 100 and height 50 give -10, -20, 90 and 30.
		polygon.ᜀ = new sprᩮ ( -GetX (), false );
		polygon.ᜁ = new sprᩮ ( -GetY (), false );
		polygon.ᜂ = new sprᩮ ( GetPixelWidth () - GetX (), false );
		polygon.ᜃ = new sprᩮ ( GetPixelHeight () - GetY (), false );
		sprᝒ[] result = new sprᝒ[ 1 ];
		result[ 0 ] = polygon;
		return result;
	}

	internal void SetWrapPolygon ( sprᝒ[] value )
	{
		ᜀ ( 343, value );
	}

	internal bool IsLayoutInCell2 ()
	{
		return (bool)ᜈ ( 442 );
	}
}
