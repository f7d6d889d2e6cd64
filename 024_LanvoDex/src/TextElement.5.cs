/*
 * Holds one run of positioned text with its font, colors, measured size and optional transform.
 * Draw hands it to a visitor and then adds the decoration chosen by underlineStyle. The main
 * constructor rejects null font, colors and text and stores the text after font.wgd().ugx. Size
 * comes from font.wgm(text) unless it is passed in. BaselineY, TopY and Rectangle are recomputed
 * from location and font metrics on each read, so they follow later changes to Font or Location.
 * AppendText and Reset edit text and size together.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using SysDrawing = System.Drawing.Drawing2D;


internal class TextElement : ChartDrawingElement, IRenderable
{
	private TextFont font;
	private ColorValue color;
	private ColorValue shadowColor;
	private PointF location;
	private SizeF size;
	private string text;
	private string label;
	/// <summary>
	/// Only stored and returned through CachedBounds; nothing here computes it.
	/// </summary>
	private RectangleF cachedBounds;
	private ParentNode container;
	private float spacing;
	/// <summary>
	/// When true, GetVisualText returns the text units in reverse order.
	/// </summary>
	private bool reversed;
	private bool primaryFlag;
	private bool secondaryFlag;
	/// <summary>
	/// Picks the decoration Draw adds: 1 or 3 draws one line, 2 or 4 draws two lines, and any other
	/// value draws none.
	/// </summary>
	private int underlineStyle;
	private object tag;
	private ElementMetadata metadata;
	private ChartTransform transform;
	private ExtensionData underline;


	/// <summary>
	/// Unlike the main constructor, this one does no null checks. It keeps text as given without
	/// ugx, leaves size empty and uses ColorValue.ycb as the shadow color.
	/// </summary>
	public TextElement( TextFont font, Color color, PointF location, string text ) 
	{
		this.location = PointF.Empty;
		this.size = SizeF.Empty;
		this.label = "";
		this.cachedBounds = RectangleF.Empty;
		this.font = font;
		this.color = ColorValue.yci(color);
		this.shadowColor = ColorValue.ycb;
		this.location = location;
		this.text = text;
	}

	/// <summary>
	/// Chains with shadow ycb and spacing 0, so size is measured by font.wgm(text) on the text as
	/// passed in.
	/// </summary>
	public TextElement( TextFont font, Color color, PointF location, string text, bool primaryFlag, bool secondaryFlag ) : 
		this( font, ColorValue.yci(color), ColorValue.ycb, location, text, 0f )
	{
		this.secondaryFlag = secondaryFlag;
		this.primaryFlag = primaryFlag;
	}

	public TextElement
	( 
		TextFont font, 
		ColorValue color, 
		ColorValue shadowColor, 
		PointF location, 
		string text, 
		float spacing 
	)
		: 
		this( 
			font,
			color,
			shadowColor, 
			location, 
			text, 
			font.wgm( text ),
			spacing, 
			false ) 
	{}

	public TextElement
	( 
		TextFont font, 
		ColorValue color, 
		ColorValue shadowColor, 
		PointF location, 
		string text, 
		SizeF size, 
		float spacing 
	)
		: 
		this( 
			font,
			color,
			shadowColor, 
			location, 
			text,
			size, 
			spacing, 
			false ) 
	{}


	/// <summary>
	/// All chained constructors end here. Font, color, shadowColor and text must be non-null, or
	/// ArgumentNullException is thrown.
	/// </summary>
	public TextElement
	( 
		TextFont font, 
		ColorValue color, 
		ColorValue shadowColor, 
		PointF location, 
		string text, 
		SizeF size, 
		float spacing,
		bool reversed
	)
	{
		this.location = PointF.Empty;
		this.size = SizeF.Empty;
		this.label = "";
		this.cachedBounds = RectangleF.Empty;
		int pp = 15;
 
		if ( font == null )
			throw new ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b("\x23\x2d\x38\x39\x32\x28\x38\xf\x2c\x23\x60\x34\x3c\x3c\x32\x2a\x38\x69\x62\x64\x68\x7b\x3f\x33\x2a\x38\x2c\x23", pp) );

		if ( color == null )
			throw new ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b("\x23\x2d\x38\x39\x32\x28\x38\xf\x2c\x23\x60\x34\x3c\x3c\x32\x2a\x38\x69\x64\x68\x73\x0\x37\x38\x3c\x2d\x2e\x38\x2f\x0\x25\x24\x27\x3c\x36\x2b\x2b\x2c\x2d\x2a\x61\x2c\x38\x61\x2c\x2f\x24\x2a\x2b\x28\x23", pp) );

		if ( shadowColor == null )
			throw new ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b("\x23\x2d\x38\x39\x32\x28\x38\xf\x2c\x23\x60\x34\x3c\x3c\x32\x2a\x38\x69\x67\x6f\x72\x6c\x31\x3a\x32\x24\x3c\x31\x1b\x24\x2a\x2b\x2c\x2d\x2a\x61\x2c\x38\x61\x35\x26\x3c\x38\x2f\x2c\x38\x2f\x23", pp) );

		if ( text == null )
			throw new ArgumentNullException( LanvoDex.Actions.PdfNamedAction.b("\x23\x2d\x38\x39\x32\x28\x38\xf\x2c\x23\x60\x34\x3c\x3c\x32\x2a\x38\x69\x67\x6f\x72\x6c\x31\x3a\x32\x24\x3c", pp) );

		this.font = font;
		this.color = color;
		this.shadowColor = shadowColor;
		this.location = location;
		// Size is not remeasured after this conversion.
		this.text = font.wgd().ugx( text );	
		this.size = size;
		this.spacing = spacing;
		this.reversed = reversed;
	}


	public TextElement()
	{
		location = PointF.Empty;
		size = SizeF.Empty;
		label = "";
		cachedBounds = RectangleF.Empty;
	}


	public TextFont Font
	{
		get
		{
			
			return font;
		}

		set
		{
			font = value;
		}
	}


	public ColorValue Color
	{
		get
		{
			
			return color;
		}

		set
		{
			
			color = value;
		}
	}


	public ColorValue ShadowColor
	{
		get
		{
			
			return shadowColor;
		}
	}
	

	public PointF Location
	{
		get
		{
			
			return location;
		}

		set
		{
			
			location = value;
		}
	}


	public virtual string Text
	{
		get
		{
			
			return text;
		}

		set
		{
			
			text = value;
		}
	}


	public virtual RectangleF CachedBounds
	{
		get
		{
			
			return cachedBounds;
		}

		set
		{
			
			cachedBounds = value;
		}
	}


	public string GetVisualText
	{
		get
		{
			if ( reversed == true )
			{			
				ArrayList lineParts = new ArrayList();
			
				// CharSequence yields int units that are reversed as a list and rebuilt with
				// CharConverter.abwo, so the units of "abc" come back as c, b, a.
				foreach ( int i in new CharSequence(text) )
					lineParts.Add( i ); 

				lineParts.Reverse();

				StringBuilder	result = new StringBuilder();
				foreach ( int i in lineParts )
					result.Append( CharConverter.abwo(i) );

				return result.ToString();
			}

			return text;
		}
	}

	public PointF TextOrigin
	{
		get
		{
			
			return new PointF( LeftX, BaselineY );
		}
	}


	public SizeF Size
	{
		get
		{
			return size;
		}

		set
		{
			size = value;
		}
	}

	public float BaselineY
	{
		// Computed as location.Y minus font.wgm().
		get{ return location.Y - font.wgm(); }
	}


	public float TopY
	{
		// Computed as location.Y plus font.wgn(); Draw places its lines relative to this value.
		get{ return location.Y + font.wgn(); }
	}



	public float LeftX
	{
		get{ return location.X; }
	}

	public ParentNode Container
	{
		get
		{
			
			return container;
		}

		set
		{
			
			container = value;
		}
	}


	public float Spacing
	{
		get
		{

			return spacing;
		}

		set
		{

			spacing = value;
		}
	}


	public RectangleF Rectangle
	{
		// The origin is (LeftX, BaselineY), not Location.
		get{ return new RectangleF( LeftX, BaselineY, Size.Width, Size.Height ); }
	}



	public object Tag
	{
		get
		{
			return tag;
		}

		set
		{
			tag = value;
		}
	}


	internal ElementMetadata Metadata
	{
		get
		{
			return metadata;
		}

		set
		{
			metadata = value;
		}
	}
	

	public ChartTransform Transform
	{
		get
		{
			return transform;
		}

		set
		{
			transform = value;
		}
	}
	
	public ExtensionData Underline
	{
		get
		{
			return underline;
		}

		set
		{
			underline = value;
		}
	}
	

	public string Label
	{
		get { return label; }
		set { label = value; }
	}


	public override void Draw( ElementVisitor2 visitor )
	{
		float tw;

		// The element itself is visited first, and any decoration lines follow.
		visitor.__n5feceb66ffc86f38d952786c( this );		


		ExtensionData	line = null;
		switch( underlineStyle )
		{
			case 1:
			case 3:
				// For PdfSpecialElement visitors, the single-line styles stop here, after the text
				// has already been visited.
				if ( visitor is PdfSpecialElement )
					return;

				// Thickness is wgl()/25.4, scaled by 1.65 when wgg() holds, and the line is offset
				// wgl()/50.8 from TopY; wgl()=12.7 gives thickness 0.5 and offset 0.25.
				tw = Font.wgl() / 25.4f;
				if ( Font.wgg() )
					tw *= 1.65f;

				line = ExtensionData.__n6b86b273ff34fce19d6b804e( new PointF( LeftX, TopY - Font.wgl() / 50.8f ), 
					new PointF( LeftX + Size.Width, TopY - Font.wgl() / 50.8f ) );

				line.hwg( new PdfPen2(Color) );
				line.hwg( Transform );
				line.hwg().wfg( tw );
				line.__n5feceb66ffc86f38d952786c( visitor );
				break;

			case 2:
			case 4:
				// Two lines of thickness wgl()/10 sit half a thickness on either side of TopY, so
				// their edges meet; wgl()=10 puts them at TopY-0.5 and TopY+0.5.
				tw = Font.wgl() / 10f;
				if ( Font.wgg() )
					tw *= 1.65f;

				line = ExtensionData.__n6b86b273ff34fce19d6b804e( new PointF( LeftX, TopY - 0.5f*tw ), 
					new PointF( LeftX + Size.Width, TopY - 0.5f*tw ) );

				PdfPen2	tempBrush = new PdfPen2( Color );
				line.hwg( tempBrush );
				line.hwg( Transform );
				line.hwg().wfg( tw );
				line.__n5feceb66ffc86f38d952786c( visitor );

				line = ExtensionData.__n6b86b273ff34fce19d6b804e( new PointF( LeftX, TopY + 0.5f*tw ), 
					new PointF( LeftX + Size.Width, TopY + 0.5f*tw ) );

				line.hwg( Transform );
				line.hwg( tempBrush );
				line.hwg().wfg( tw );
				line.__n5feceb66ffc86f38d952786c( visitor );
				break;
		}
	}

	public override ChartDrawingElement Clone()
	{
		// Underline and Transform are replaced with copies, so edits to the clone's line or matrix
		// don't reach this element; other fields stay as base.Clone returned them.
		TextElement gaphanStyle = (TextElement)base.Clone();
		if ( this.Underline != null )
		{
			gaphanStyle.Underline = (ExtensionData)this.Underline.Clone();
		}
		if ( this.Transform != null )
		{
			gaphanStyle.Transform = this.Transform.ahbz();
		}
		return gaphanStyle;
	}



	internal ChartTransform BuildItalicMatrix()
	{
		// Translating to Location, skewing and translating back makes the skew act around Location
		// instead of the coordinate origin.
		ChartTransform	angle = new ChartTransform();

		angle.ahbp( Location.X, Location.Y );
		angle.ahbr( new ChartTransform(1f, 0f, -0.34906587f, 1f, 0f, 0f) );
		angle.ahbp( -Location.X, -Location.Y );

		return angle;
	}



	public void AppendText( string value, float width )
	{
		// Width is added as given rather than measured, the text skips ugx, and the height stays
		// unchanged.
		text += value;		
		size = new SizeF( size.Width + width, size.Height );
	}


	public void Reset()
	{
		// Clears only text and size; location, font and colors stay as they are.
		text = String.Empty;
		size = SizeF.Empty;
	}
}
