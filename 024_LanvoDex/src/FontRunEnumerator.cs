/*
 * Wraps one TextElement text run as a positioned element. It keeps its own copy of the run's
 * bounds and a bold/italic style flag set, both worked out in the constructor. Most other
 * properties read from or write to the wrapped run. Append merges a following run into this one,
 * and Reset2 clears the run and the cached bounds. The IEnumerable and IEnumerator members all
 * throw, while IsDone is always false and HasMore is always true.
 */
using System;
using System.Collections;
using System.Drawing;
using RunFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class FontRunEnumerator : Element3, IEnumerable, IEnumerator
{
	internal FontRunEnumerator(TextElement A_0)
	{
		this.run = A_0;
		// Bounds are cached once here and afterwards change only through Append and Reset2; the
		// Box, Width and Center properties read this copy.
		this.bounds = this.run.jbj();
		this.InitializeStyle();
	}

	internal override void Draw(Canvas4 A_0)
	{
	}

	/// <summary>
	/// Regular gives an explicit Regular value, and Bold and Italic are each ORed in, so Bold plus
	/// Italic gives both flags. A style with neither flag that is not Regular, such as underline
	/// alone, leaves the field at its default value.
	/// </summary>
	private void InitializeStyle()
	{
		if (this.run.jaw().Style == System.Drawing.FontStyle.Regular)
		{
			this.fontStyle = RunFontStyle.Regular;
		}
		if ((this.run.jaw().Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
		{
			this.fontStyle |= RunFontStyle.Bold;
		}
		if ((this.run.jaw().Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
		{
			this.fontStyle |= RunFontStyle.Italic;
		}
	}

	internal override PointF Location
	{
		get
		{
			return this.run.jaz();
		}
		set
		{
			this.run.jaw(value);
		}
	}

	internal override string Text
	{
		get
		{
			return this.run.__n482d9673cfee5de391f97fde();
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			// Unlike Box, this reads the run's own rectangle, and the setter passes the new
			// rectangle to the run without updating the cached bounds.
			return this.run.__n9537f32ec7599e1ae953af6c();
		}
		set
		{
			this.run.jaw(value);
		}
	}

	internal void Append(FontRunEnumerator A_0)
	{
		// The other run's text and its box width go to the wrapped run, and then the two cached
		// boxes are joined. For example, X 0 width 10 joined with X 10 width 5 gives X 0 width 15.
		this.run.jaw(A_0.Text, A_0.Box.Width);
		this.bounds = RectangleF.Union(this.Box, A_0.Box);
	}

	internal void Reset2()
	{
		this.run.jbp();
		// The cached box goes back to an empty rectangle at the origin, so a later Append union
		// starts from that point.
		this.bounds = default(RectangleF);
	}

	internal override float LineSpacing
	{
		get
		{
			return this.run.jaw().Size;
		}
	}

	internal ScaledFont Font
	{
		get
		{
			return this.run.jaw();
		}
	}

	internal ScaledFont CurrentFont
	{
		get
		{
			return this.run.jaw();
		}
	}

	internal override RunFontStyle FontStyle
	{
		get
		{
			return this.fontStyle;
		}
	}

	internal ColorValue Layout
	{
		get
		{
			return this.run.jax();
		}
	}

	internal override RectangleF Box
	{
		get
		{
			return this.bounds;
		}
	}

	internal override PointF Center
	{
		get
		{
			RectangleF box = this.Box;
			// The midpoint of the cached box: X 10 with width 20 gives a center X of 20, and Y
			// works the same way.
			return new PointF(box.Width / 2f + this.Box.X, this.Box.Height / 2f + this.Box.Y);
		}
	}

	internal override float FontSize
	{
		get
		{
			return FontRunEnumerator.fontSize;
		}
	}

	internal override float Baseline
	{
		get
		{
			return FontRunEnumerator.baseline;
		}
	}

	/// <summary>
	/// Enumeration is not supported, so any foreach over this object fails at once with the type
	/// shown in the message.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException("Base doesn't support GetEnumerator: " + base.ToString());
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("Base doesn't support MoveNext: " + base.ToString());
	}

	public override void Reset()
	{
		throw new InvalidOperationException("Base doesn't support Reset: " + base.ToString());
	}

	internal override bool IsDone
	{
		get
		{
			return false;
		}
	}

	public override object Current
	{
		get
		{
			throw new InvalidOperationException("Base doesn't support Current: " + base.ToString());
		}
	}

	internal override float Width
	{
		get
		{
			return this.Box.Width;
		}
	}

	internal override string FontName
	{
		get
		{
			return this.run.jaw().FamilyName;
		}
	}

	internal override bool HasMore
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// FontSize is always 1 and Baseline is always 0.3 for every instance, whatever the wrapped run
	/// holds.
	/// </summary>
	static FontRunEnumerator()
	{
		FontRunEnumerator.baseline = 0.3f;
		FontRunEnumerator.fontSize = 1;
	}

	private TextElement run;

	private RectangleF bounds;

	private RunFontStyle fontStyle;

	private static readonly float baseline;

	private static readonly float fontSize;
}
