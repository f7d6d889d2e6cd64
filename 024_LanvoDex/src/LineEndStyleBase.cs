/*
 * Holds a line end's type, head size and tail size, and converts them into either a GDI+ LineCap
 * or a PsLineStyle. Subclasses supply ApplyTo and Clone, and a Clone creates the new instance and
 * then calls CopyTo to fill it. Every conversion switch throws ArgumentOutOfRangeException for an
 * enum value it does not list, so an unlisted value fails when the style is converted or applied,
 * not when it is set.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;
using System;
using System.Drawing.Drawing2D;

internal abstract class LineEndStyleBase
{
	private DmlLineEndSize headSize;

	private DmlLineEndType type;

	private DmlLineEndSize tailSize;

	public abstract void ApplyTo(Pen2 pen);

	public abstract LineEndStyleBase Clone();

	public DmlLineEndSize HeadSize
	{
		get
		{
			return headSize;
		}
		set
		{
			headSize = value;
		}
	}

	public DmlLineEndSize TailSize
	{
		get
		{
			return tailSize;
		}
		set
		{
			tailSize = value;
		}
	}

	public DmlLineEndType Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	/// <summary>
	/// Copies all three settings onto target, so a subclass's Clone needs only construct the
	/// instance.
	/// </summary>
	protected void CopyTo(LineEndStyleBase target)
	{
		target.HeadSize = HeadSize;
		target.TailSize = TailSize;
		target.Type = Type;
	}

	/// <summary>
	/// The three arrow kinds all collapse to ArrowAnchor, so converting a LineCap back cannot tell
	/// them apart. None maps to a Flat cap.
	/// </summary>
	protected LineCap ToLineCap()
	{
		switch (Type)
		{
		case DmlLineEndType.None:
			return LineCap.Flat;
		case DmlLineEndType.Diamond:
			return LineCap.DiamondAnchor;
		case DmlLineEndType.Oval:
			return LineCap.RoundAnchor;
		case DmlLineEndType.StealthArrow:
		case DmlLineEndType.TriangleArrowHead:
		case DmlLineEndType.ArrowHead:
			return LineCap.ArrowAnchor;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Builds a new PsLineStyle from the converted type and sizes on each call, so changing the
	/// properties afterwards does not alter a style already returned.
	/// </summary>
	protected PsLineStyle ToPsLineStyle()
	{
		PsLineStyle style = new PsLineStyle();
		style.alht(ToPsLineEndType(Type));
		style.alhu(ToPsLineEndSize(HeadSize));
		style.alht(ToPsLineEndSize(TailSize));
		return style;
	}

	/// <summary>
	/// The names do not match one for one: ArrowHead becomes Open and TriangleArrowHead becomes
	/// Arrow, while StealthArrow becomes Stealth.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.PsLineEndType ToPsLineEndType(DmlLineEndType endType)
	{
		switch (endType)
		{
		case DmlLineEndType.None:
			return LanvoDex.General.Paper.Drawing.PsLineEndType.None;
		case DmlLineEndType.ArrowHead:
			return LanvoDex.General.Paper.Drawing.PsLineEndType.Open;
		case DmlLineEndType.Diamond:
			return LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond;
		case DmlLineEndType.Oval:
			return LanvoDex.General.Paper.Drawing.PsLineEndType.Oval;
		case DmlLineEndType.StealthArrow:
			return LanvoDex.General.Paper.Drawing.PsLineEndType.Stealth;
		case DmlLineEndType.TriangleArrowHead:
			return LanvoDex.General.Paper.Drawing.PsLineEndType.Arrow;
		default:
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("qrueti|zup\bed}kp", 8));
		}
	}

	/// <summary>
	/// Maps Small, Medium and Large to the same-named PsLineEndSize values.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.PsLineEndSize ToPsLineEndSize(DmlLineEndSize endSize)
	{
		switch (endSize)
		{
		case DmlLineEndSize.Small:
			return LanvoDex.General.Paper.Drawing.PsLineEndSize.Small;
		case DmlLineEndSize.Large:
			return LanvoDex.General.Paper.Drawing.PsLineEndSize.Large;
		case DmlLineEndSize.Medium:
			return LanvoDex.General.Paper.Drawing.PsLineEndSize.Medium;
		default:
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("qrueti|zup\bed}kp", 4));
		}
	}
}
