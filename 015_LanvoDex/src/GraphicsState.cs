using LanvoDex;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicsState
{
	private float lineWidth;

	private FontResource font;

	private float fontSize;

	private int lineCap;

	private int lineJoin;

	private int dashPhase;

#if LANVODEX_015_UNNAMED_COPIES // pattern: typed with PatternResource, the current transparency ExtGState resource that 015 GraphicsStateManager.2 (not built) keeps here; no built file reads or sets it, and no built class is that resource (024 PatternResource.2, a /Pattern stream, is out)
	private PatternResource pattern;
#endif

	private Matrix transform = new Matrix();

	private StandardAction fillPaint = StandardAction.GetNextPage();

	private StandardAction strokePaint = StandardAction.GetNextPage();

	private Color fillColor = Color.Black;

	private Color strokeColor = Color.Black;

	private float opacity = 1f;

	private float miterLimit = 10f;

	internal GraphicsState()
	{
	}

	internal GraphicsState Clone()
	{
		GraphicsState copy = (GraphicsState)MemberwiseClone();
		copy.transform = this.transform.Clone();
		return copy;
	}

	internal Matrix Transform
	{
		get
		{
			return this.transform;
		}
		set
		{
			this.transform = value;
		}
	}

	internal StandardAction FillPaint
	{
		get
		{
			return this.fillPaint;
		}
		set
		{
			this.fillPaint = value;
		}
	}

	internal StandardAction StrokePaint
	{
		get
		{
			return this.strokePaint;
		}
		set
		{
			this.strokePaint = value;
		}
	}

	internal Color FillColor
	{
		get
		{
			return this.fillColor;
		}
		set
		{
			this.fillColor = value;
		}
	}

	internal Color StrokeColor
	{
		get
		{
			return this.strokeColor;
		}
		set
		{
			this.strokeColor = value;
		}
	}

	internal float LineWidth
	{
		get
		{
			return this.lineWidth;
		}
		set
		{
			this.lineWidth = value;
		}
	}

	internal FontResource Font
	{
		get
		{
			return this.font;
		}
		set
		{
			this.font = value;
		}
	}

	internal float FontSize
	{
		get
		{
			return this.fontSize;
		}
		set
		{
			this.fontSize = value;
		}
	}

	internal int LineCap
	{
		get
		{
			return this.lineCap;
		}
		set
		{
			this.lineCap = value;
		}
	}

	internal float Opacity
	{
		get
		{
			return this.opacity;
		}
		set
		{
			this.opacity = value;
		}
	}

	internal int LineJoin
	{
		get
		{
			return this.lineJoin;
		}
		set
		{
			this.lineJoin = value;
		}
	}

	internal int DashPhase
	{
		get
		{
			return this.dashPhase;
		}
		set
		{
			this.dashPhase = value;
		}
	}

	internal float MiterLimit
	{
		get
		{
			return this.miterLimit;
		}
		set
		{
			this.miterLimit = value;
		}
	}

#if LANVODEX_015_UNNAMED_COPIES // Pattern: typed with PatternResource, the current transparency ExtGState resource that 015 GraphicsStateManager.2 (not built) keeps here; no built file reads or sets it, and no built class is that resource (024 PatternResource.2, a /Pattern stream, is out)
	internal PatternResource Pattern
	{
		get
		{
			return this.pattern;
		}
		set
		{
			this.pattern = value;
		}
	}
#endif
}
