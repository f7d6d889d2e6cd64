/*
 * Parses a nested markup stream, read through ReaderHelper, into text-body model objects. The
 * public entry method builds a PageCacheItem and hands one child to ApplyRunAttributes, which
 * splits its children among ReadParagraphProperties, ApplyTextProperties and
 * ApplyParagraphProperties; those descend into runs, fields, breaks and the style readers. Most
 * readers follow one shape: a loop over occ() for attributes, then a loop over oby(name) for child
 * elements, with each name compared against expected names in order and unmatched ones sent to
 * ohp() or ohr(). The sub-parsers for fills, lines, fonts, effects and handles are created lazily
 * and kept for later calls. The internal methods call ohn with their context before reading, and
 * the private helpers are reached only through them.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

/// <summary>
/// State carries across calls on one instance: the sub-parsers persist once built, and cacheItem is
/// replaced by each entry call that gets past the root check.
/// </summary>
internal class DmlTextReader : ActionParserBase, IElementReader
{
	#region Constructors

	public DmlTextReader( IComponentProvider provider )
	: base( provider )
	{}

	#endregion

	#region Members

	/// <summary>
	/// Backing fields for the lazy properties below. Each stays null until its property is first
	/// read; handle and shape can also be assigned through their setters.
	/// </summary>
	private IConverter font;
	private BrushElement brush;
	private LineElement line;
	/// <summary>
	/// Holds the item the entry method is building. It is left untouched when that method returns
	/// null early.
	/// </summary>
	private PageCacheItem cacheItem;
	private TextHandle handle;
	private IFormatter shape;

	#endregion //Members

	/// <summary>
	/// Built with ohm() on first read if nothing was assigned. Assigning null makes the next read
	/// build a fresh one.
	/// </summary>
	public TextHandle Handle
	{
		get
		{
			if ( handle == null )
				handle = new ImagePainter( ohm() );

			return handle;
		}
		set
		{
			handle = value;
		}
	}

	/// <summary>
	/// Built once with ohm() and then used for every fill child in ReadProperties(ChartTextStyle).
	/// There is no setter, so it cannot be replaced from outside.
	/// </summary>
	public BrushElement Brush
	{
		get
		{
			if ( brush == null )
				brush = new FillPainter( ohm() );

			return brush;
		}
	}

	public LineElement Line
	{
		get
		{
			if ( line == null )
				line = new TextPainter( ohm() );

			return line;
		}
	}

	/// <summary>
	/// Built lazily and shared by every font child this instance parses.
	/// </summary>
	public IConverter Font
	{
		get
		{
			if ( font == null )
				font = new ActionReader2( ohm() );

			return font;
		}
	}

	/// <summary>
	/// Settable like Handle; the getter builds a default with ohm() only when the field is null.
	/// </summary>
	public IFormatter Shape
	{
		get
		{
			if ( shape == null )
				shape = new ShapeEffectsReader( ohm() );

			return shape;
		}
		set
		{
			shape = value;
		}
	}

	/// <summary>
	/// Returns null without reading further when the current name does not match the expected root.
	/// Otherwise a new PageCacheItem is filled from the children and returned. One recognized child
	/// is parsed by ApplyRunAttributes into the item's aiei-style text shape from askg(), one sets
	/// aske(true), and one passes the Handle parser's result to aske. Any other child goes to
	/// ohp().
	/// </summary>
	public PageCacheItem __n5feceb66ffc86f38d952786c( ActionContext context )
	{
		ohn( context );

		if ( context.obt() != PdfNamedAction.b( "", 2 ) )
			return null;

		// A new item is made for each call, so results from an earlier call are not mixed in; the
		// field keeps it after the method returns.
		cacheItem = new PageCacheItem();

		while ( context.oby( PdfNamedAction.b( "", 2 ) ) )
		{
			string element = context.obt();

			if ( element == PdfNamedAction.b( "", 2 ) )
				ApplyRunAttributes( ReaderHelper, cacheItem.askg(), PdfNamedAction.b( "", 2 ) );
			else if ( element == PdfNamedAction.b( "", 2 ) )
				cacheItem.aske( true );
			else if ( element == PdfNamedAction.b( "", 2 ) )
				cacheItem.aske( Handle.__n6b86b273ff34fce19d6b804e( ReaderHelper ) );
			else
				ohp();
		}

		return cacheItem;
	}

	/// <summary>
	/// Walks the children of the element named by elementName and routes each into textShape. One
	/// kind becomes a SeriesItem from ReadParagraphProperties, one fills the object from
	/// textShape.aieh(), and one fills the styles from textShape.aiei(). The loop is bounded by the
	/// name the caller passes, not by a name read here.
	/// </summary>
	internal void ApplyRunAttributes( ActionContext context, TextShape textShape, string elementName )
	{
		ohn( context );

		while ( ReaderHelper.oby( elementName ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 1 ) )
				textShape.aieh( ReadParagraphProperties( ReaderHelper ) );
			else if ( element == PdfNamedAction.b( "", 1 ) )
				ApplyTextProperties( ReaderHelper, textShape.aieh() );
			else if ( element == PdfNamedAction.b( "", 1 ) )
				ApplyParagraphProperties( ReaderHelper, textShape.aiei() );
			else
				ohp();
		}
	}

	/// <summary>
	/// Works in two phases. First the occ() loop maps attributes onto properties, converting
	/// enumerated strings through the Read* helpers below and numbers through obw() or obx(). Then
	/// the oby loop consumes the child elements.
	/// </summary>
	internal void ApplyTextProperties( ActionContext context, spr5477 properties )
	{
		ohn( context );

		// Unrecognized attributes go to ohr() rather than ohp(). One flag attribute becomes a
		// column order: true gives RightToLeft and false gives LeftToRight.
		while ( ReaderHelper.occ() )
		{
			string attribute = ReaderHelper.obt();

			if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acwx( ReadAnchoring() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxf( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxc().qxr( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxc().qxt( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxc().qxq( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxc().qxs( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxj( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxl( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acwx( new NumberValue( ReaderHelper.obx() ) );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxj( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acwx( ReaderHelper.__n535fa30d7e25dd8a49f15367()
					? DmlTextColumnOrder.RightToLeft
					: DmlTextColumnOrder.LeftToRight );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acwx( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxh( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acxg( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acwx( ReadHorizontalOverflow() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acwx( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acwx( ReadVerticalType() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acwx( ReadVerticalOverflow() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				properties.acwx( ReadWrapping() );
			else
				ohr();
		}

		// Every child element here goes either to oho() or to ohp(); none of them changes
		// properties.
		while ( ReaderHelper.oby( PdfNamedAction.b( "", 4 ) ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 4 )
				|| element == PdfNamedAction.b( "", 4 )
				|| element == PdfNamedAction.b( "", 4 )
				|| element == PdfNamedAction.b( "", 4 )
				|| element == PdfNamedAction.b( "", 4 )
				|| element == PdfNamedAction.b( "", 4 )
				|| element == PdfNamedAction.b( "", 4 )
				|| element == PdfNamedAction.b( "", 4 ) )
				oho();
			else
				ohp();
		}
	}

	/// <summary>
	/// Unknown values fall back to Square, the same result as the second recognized value, so only
	/// the first recognized value yields None.
	/// </summary>
	private DmlTextWrappingType ReadWrapping()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 12 ) )
			return DmlTextWrappingType.None;

		if ( value == PdfNamedAction.b( "", 12 ) )
			return DmlTextWrappingType.Square;

		return DmlTextWrappingType.Square;
	}

	/// <summary>
	/// Each recognized string maps to one enum member; anything else falls back to Overflow.
	/// </summary>
	private DmlTextVerticalOverflowType ReadVerticalOverflow()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlTextVerticalOverflowType.Overflow;

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlTextVerticalOverflowType.Clip;

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlTextVerticalOverflowType.Ellipsis;

		return DmlTextVerticalOverflowType.Overflow;
	}

	/// <summary>
	/// Seven strings are recognized; any other value reads as Horizontal, the same as the first.
	/// </summary>
	private DmlTextVerticalType ReadVerticalType()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 11 ) )
			return DmlTextVerticalType.Horizontal;

		if ( value == PdfNamedAction.b( "", 11 ) )
			return DmlTextVerticalType.Vertical;

		if ( value == PdfNamedAction.b( "", 11 ) )
			return DmlTextVerticalType.Vertical270;

		if ( value == PdfNamedAction.b( "", 11 ) )
			return DmlTextVerticalType.WordArtVertical;

		if ( value == PdfNamedAction.b( "", 11 ) )
			return DmlTextVerticalType.EastAsianVertical;

		if ( value == PdfNamedAction.b( "", 11 ) )
			return DmlTextVerticalType.MongolianVertical;

		if ( value == PdfNamedAction.b( "", 11 ) )
			return DmlTextVerticalType.WordArtVerticalRightToLeft;

		return DmlTextVerticalType.Horizontal;
	}

	/// <summary>
	/// Only two values are recognized; everything else is treated as Overflow.
	/// </summary>
	private DmlTextHorizontalOverflowType ReadHorizontalOverflow()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 18 ) )
			return DmlTextHorizontalOverflowType.Overflow;

		if ( value == PdfNamedAction.b( "", 18 ) )
			return DmlTextHorizontalOverflowType.Clip;

		return DmlTextHorizontalOverflowType.Overflow;
	}

	/// <summary>
	/// Unmatched values fall back to Top, the same as the first recognized value.
	/// </summary>
	private DmlTextAnchoringType ReadAnchoring()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 5 ) )
			return DmlTextAnchoringType.Top;

		if ( value == PdfNamedAction.b( "", 5 ) )
			return DmlTextAnchoringType.Center;

		if ( value == PdfNamedAction.b( "", 5 ) )
			return DmlTextAnchoringType.Bottom;

		if ( value == PdfNamedAction.b( "", 5 ) )
			return DmlTextAnchoringType.Justified;

		if ( value == PdfNamedAction.b( "", 5 ) )
			return DmlTextAnchoringType.Distributed;

		return DmlTextAnchoringType.Top;
	}

	/// <summary>
	/// Each recognized child names one level of styles, taken from a distinct accessor on styles.
	/// It is parsed by whichever ReadProperties overload matches that accessor's static return
	/// type. Unknown children go to ReaderHelper.__n4fc82b26aecb47d2868c4efb() instead of ohp().
	/// </summary>
	internal void ApplyParagraphProperties( ActionContext context, spr4051 styles )
	{
		ohn( context );

		while ( ReaderHelper.oby( PdfNamedAction.b( "", 11 ) ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tyt() );
			else if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tyu() );
			else if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tyv() );
			else if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tyw() );
			else if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tyx() );
			else if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tyy() );
			else if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tyz() );
			else if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tza() );
			else if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tzb() );
			else if ( element == PdfNamedAction.b( "", 11 ) )
				ReadProperties( styles.tzc() );
			else
				ReaderHelper.__n4fc82b26aecb47d2868c4efb();
		}
	}

	/// <summary>
	/// Builds a SeriesItem from its children. Breaks, fields, runs and placeholders are each parsed
	/// and passed to qyb as they are met. One child fills the item's own style from qxz(), one goes
	/// to oho(), and the rest go to ohp().
	/// </summary>
	internal SeriesItem ReadParagraphProperties( ActionContext context )
	{
		ohn( context );
		SeriesItem data = new SeriesItem();

		while ( ReaderHelper.oby( PdfNamedAction.b( "", 4 ) ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 4 ) )
				data.qyb( ReadBreak() );
			else if ( element == PdfNamedAction.b( "", 4 ) )
				data.qyb( ReadField() );
			else if ( element == PdfNamedAction.b( "", 4 ) )
				data.qyb( ReadRun() );
			else if ( element == PdfNamedAction.b( "", 4 ) )
				data.qyb( ReadPlaceholder() );
			else if ( element == PdfNamedAction.b( "", 4 ) )
				ReadProperties( data.qxz() );
			else if ( element == PdfNamedAction.b( "", 4 ) )
				oho();
			else
				ohp();
		}

		return data;
	}

	/// <summary>
	/// Builds an empty object and hands the element to oho(). Nothing from the element is stored in
	/// the object.
	/// </summary>
	private spr6319 ReadPlaceholder()
	{
		spr6319 data = new spr6319();
		oho();
		return data;
	}

	/// <summary>
	/// Each matching child is added to the current ile() value with +, so repeated children
	/// accumulate instead of replacing. For strings, "ab" then "cd" leaves "abcd". The other
	/// recognized child fills the run's style.
	/// </summary>
	private spr2551 ReadRun()
	{
		spr2551 data = new spr2551();

		while ( ReaderHelper.oby( PdfNamedAction.b( "", 19 ) ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 19 ) )
				data.ile( data.ile() + ReaderHelper.ocd() );
			else if ( element == PdfNamedAction.b( "", 19 ) )
				ReadProperties( data.__n4e07408562bedb8b60ce05c1() );
			else
				ohp();
		}

		return data;
	}

	/// <summary>
	/// The element's name is captured before the attribute loop and later bounds the child loop, so
	/// one method serves every element with this content shape, whatever its name. Several
	/// attributes share a setter such as agpi, and the overload is chosen by argument type: a
	/// string, a ScaledValue from obx(), an Angle from obw(), a flag, or an enum from a Read*
	/// helper.
	/// </summary>
	private void ReadProperties( ChartTextStyle style )
	{
		string elementName = ReaderHelper.obt();

		while ( ReaderHelper.occ() )
		{
			string attribute = ReaderHelper.obt();

			if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReaderHelper.obv() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpj( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpi( new ScaledValue( ReaderHelper.obx() ) );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpk( ReaderHelper.obv() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReadCapitalization() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpo( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpp( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpk( new Angle( ReaderHelper.obw() ) );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpt( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpv( ReaderHelper.obv() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpx( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpv( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpk( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpi( new Angle( ReaderHelper.obw() ) );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReadStrike() );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpv( new Angle( ReaderHelper.obw() ) );
			else if ( attribute == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReadUnderline() );
			else
				ohr();
		}

		// Children route to the lazy sub-parsers. Fill names go to Brush, one name to Line, and
		// one to a repeated Font read. Four names go to ReadAttributes with a fresh object each,
		// and one goes to Shape with style.agpo() and ohl(). A further set of names is passed to
		// oho().
		while ( ReaderHelper.oby( elementName ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 ) )
				style.agpi( Brush.__n5feceb66ffc86f38d952786c( ReaderHelper ) );
			else if ( element == PdfNamedAction.b( "", 0 ) )
				style.agpi( Line.__n5feceb66ffc86f38d952786c( ReaderHelper ) );
			else if ( element == PdfNamedAction.b( "", 0 ) )
			{
				// Repeats while oby holds for its name, so several font nodes inside one element
				// are each passed to agpi in turn.
				while ( ReaderHelper.oby( PdfNamedAction.b( "", 0 ) ) )
					style.agpi( Font.ReadNode( ReaderHelper ) );
			}
			else if ( element == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReadAttributes( new spr3185() ) );
			else if ( element == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReadAttributes( new spr256() ) );
			else if ( element == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReadAttributes( new spr3132() ) );
			else if ( element == PdfNamedAction.b( "", 0 ) )
				style.agpi( ReadAttributes( new DefaultLineFormat() ) );
			else if ( element == PdfNamedAction.b( "", 0 ) )
				Shape.__n5feceb66ffc86f38d952786c( style.agpo(), ohl() );
			else if ( element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 )
				|| element == PdfNamedAction.b( "", 0 ) )
				oho();
			else
				ohp();
		}
	}

	/// <summary>
	/// Recognized strings map one-to-one onto underline kinds; unmatched values read as None.
	/// </summary>
	private DmlTextUnderlineType ReadUnderline()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.None;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.Words;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.Single;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.Double;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.Heavy;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.Dotted;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.HeavyDotted;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.Dashed;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.HeavyDashed;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.LongDashed;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.HeavyLongDashed;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.DotDash;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.HeavyDotDash;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.DotDotDash;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.HeavyDotDotDash;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.Wavy;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.HeavyWavy;

		if ( value == PdfNamedAction.b( "", 4 ) )
			return DmlTextUnderlineType.DoubleWavy;

		return DmlTextUnderlineType.None;
	}

	/// <summary>
	/// Returns the same instance it fills, which lets callers create it and pass it on in one
	/// expression. Two setters each accept two attributes, one read with obw() and one with obv().
	/// Unknown attributes here go to ohp(), not to ohr() as in the other attribute loops.
	/// </summary>
	private T ReadAttributes<T>( T data ) where T : spr3788
	{
		while ( ReaderHelper.occ() )
		{
			string attribute = ReaderHelper.obt();

			if ( attribute == PdfNamedAction.b( "", 4 ) )
				data.lfx( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				data.lfx( ReaderHelper.obv() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				data.lfy( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 4 ) )
				data.lfy( ReaderHelper.obv() );
			else
				ohp();
		}

		return data;
	}

	/// <summary>
	/// Unmatched values read as No, the same as the first recognized value.
	/// </summary>
	private DmlTextStrike ReadStrike()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 14 ) )
			return DmlTextStrike.No;

		if ( value == PdfNamedAction.b( "", 14 ) )
			return DmlTextStrike.Single;

		if ( value == PdfNamedAction.b( "", 14 ) )
			return DmlTextStrike.Double;

		return DmlTextStrike.No;
	}

	/// <summary>
	/// Unmatched values read as None.
	/// </summary>
	private DmlCapitalization ReadCapitalization()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlCapitalization.None;

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlCapitalization.Small;

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlCapitalization.All;

		return DmlCapitalization.None;
	}

	/// <summary>
	/// The two attributes are read with the fallbacks Guid.Empty and string.Empty before any child,
	/// so a field without them still gets defined values.
	/// </summary>
	private DocumentInfo ReadField()
	{
		DocumentInfo data = new DocumentInfo();
		data.SetId( ReaderHelper.obu( PdfNamedAction.b( "", 8 ), Guid.Empty ) );
		data.SetTitle( ReaderHelper.obu( PdfNamedAction.b( "", 8 ), string.Empty ) );

		// A matching child sets the subject to the current Title followed by that child's text:
		// Title "A" and text "B" give "AB". A later such child replaces the subject rather than
		// extending it while Title is unchanged.
		while ( ReaderHelper.oby( PdfNamedAction.b( "", 8 ) ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 8 ) )
				ReadProperties( data.__n4e07408562bedb8b60ce05c1() );
			else if ( element == PdfNamedAction.b( "", 8 ) )
				ReadProperties( data.Metadata );
			else if ( element == PdfNamedAction.b( "", 8 ) )
				data.SetSubject( data.Title + ReaderHelper.ocd() );
			else
				ohp();
		}

		return data;
	}

	/// <summary>
	/// Has the same two-phase shape as the ChartTextStyle overload, with the captured name bounding
	/// the child loop. Numbers come from obw() and flags from __n535fa30d7e25dd8a49f15367(), and
	/// two attributes are converted through ReadTextAlignment and ReadFontAlignment. Three children
	/// take a PaintSource from ReadSpacing, one recurses into the style from akgv(), and unmatched
	/// children go to ohr().
	/// </summary>
	private void ReadProperties( ChartFontStyle format )
	{
		string elementName = ReaderHelper.obt();

		while ( ReaderHelper.occ() )
		{
			string attribute = ReaderHelper.obt();

			if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgj( ReadTextAlignment() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgl( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgk( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgp( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgj( ReadFontAlignment() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgn( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgj( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgj( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgp( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgk( ReaderHelper.obw() );
			else if ( attribute == PdfNamedAction.b( "", 16 ) )
				format.akgn( ReaderHelper.__n535fa30d7e25dd8a49f15367() );
			else
				ohr();
		}

		while ( ReaderHelper.oby( elementName ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 16 ) )
				ReadProperties( format.akgv() );
			else if ( element == PdfNamedAction.b( "", 16 ) )
				format.akgp( ReadSpacing() );
			else if ( element == PdfNamedAction.b( "", 16 ) )
				format.akgj( ReadSpacing() );
			else if ( element == PdfNamedAction.b( "", 16 ) )
				format.akgn( ReadSpacing() );
			else if ( element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 )
				|| element == PdfNamedAction.b( "", 16 ) )
				oho();
			else
				ohr();
		}
	}

	/// <summary>
	/// Returns null when no recognized child is present. When several are present, the last one
	/// that produced a value wins.
	/// </summary>
	private PaintSource ReadSpacing()
	{
		PaintSource data = null;
		string elementName = ReaderHelper.obt();

		while ( ReaderHelper.oby( elementName ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 1 ) )
			{
				// A missing attribute yields the fallback 100000, so this child always produces a
				// ScaledFont. If 50000 is read, the scale becomes ScaledValue(50000).
				double interval = ReaderHelper.obu( PdfNamedAction.b( "", 1 ), 100000d );
				ScaledFont scaled = new ScaledFont();
				scaled.SetScale( new ScaledValue( interval ) );
				data = scaled;
			}
			else if ( element == PdfNamedAction.b( "", 1 ) )
			{
				// The -1 fallback and the > 0 check mean a missing, zero or negative count leaves
				// data as it was. A count of 240 gives a wrapper with Angle(240); a count of 0
				// leaves null if nothing came before.
				int ptCount = ReaderHelper.obu( PdfNamedAction.b( "", 1 ), -1 );

				if ( ptCount > 0 )
				{
					ResourceWrapper wrapper = new ResourceWrapper();
					wrapper.SetBrush( new Angle( ptCount ) );
					data = wrapper;
				}
			}
			else
				ohp();
		}

		return data;
	}

	/// <summary>
	/// Unmatched values read as Baseline, the same as the last recognized value.
	/// </summary>
	private DmlFontAlignment ReadFontAlignment()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlFontAlignment.Automatic;

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlFontAlignment.Top;

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlFontAlignment.Center;

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlFontAlignment.Bottom;

		if ( value == PdfNamedAction.b( "", 16 ) )
			return DmlFontAlignment.Baseline;

		return DmlFontAlignment.Baseline;
	}

	/// <summary>
	/// Seven strings are recognized; anything else reads as Left.
	/// </summary>
	private DmlTextAlignment ReadTextAlignment()
	{
		string value = ReaderHelper.obv();

		if ( value == PdfNamedAction.b( "", 1 ) )
			return DmlTextAlignment.Left;

		if ( value == PdfNamedAction.b( "", 1 ) )
			return DmlTextAlignment.Center;

		if ( value == PdfNamedAction.b( "", 1 ) )
			return DmlTextAlignment.Right;

		if ( value == PdfNamedAction.b( "", 1 ) )
			return DmlTextAlignment.Justified;

		if ( value == PdfNamedAction.b( "", 1 ) )
			return DmlTextAlignment.JustifiedLow;

		if ( value == PdfNamedAction.b( "", 1 ) )
			return DmlTextAlignment.Distributed;

		if ( value == PdfNamedAction.b( "", 1 ) )
			return DmlTextAlignment.ThaiDistributed;

		return DmlTextAlignment.Left;
	}

	/// <summary>
	/// Only one child kind is recognized, and it fills the break's style. The object is returned
	/// even when the element has no children.
	/// </summary>
	private spr5608 ReadBreak()
	{
		spr5608 data = new spr5608();

		while ( ReaderHelper.oby( PdfNamedAction.b( "", 2 ) ) )
		{
			string element = ReaderHelper.obt();

			if ( element == PdfNamedAction.b( "", 2 ) )
				ReadProperties( data.__n4e07408562bedb8b60ce05c1() );
			else
				ohp();
		}

		return data;
	}
}
