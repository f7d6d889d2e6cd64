/*
 * Resolves one border side's colour, width and line style from a StyleContext, with the side fixed
 * at construction. Each getter switches on that side and reads the matching side-specific property
 * through the base class. Colour falls back to Source.jws() when the property is absent.
 * BorderWidth reads BorderLineStyle first, because the default width depends on the resolved
 * style.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Drawing;

internal class BorderAccessor : StyleRuleBase
{
	internal enum ElementType
	{
		Left,
		Right,
		Top,
		Bottom
	}

	/// <summary>
	/// Chosen once by the constructor; every getter uses it to pick which side's property types to
	/// read.
	/// </summary>
	private BorderAccessor.ElementType element;

	public Color BorderColor
	{
		get
		{
			switch (this.element)
			{
			case BorderAccessor.ElementType.Left:
			{
				LeftColorValue left = GetProperty<LeftColorValue>(PropertyType.BorderLeftColor);
				// A null result means the side's colour property was not found, so the colour
				// comes from Source instead of ColorComputer.
				if (left == null)
				{
					return Source.jws();
				}
				return new ColorComputer(left.jsd().jri(), Source).mes();
			}
			case BorderAccessor.ElementType.Right:
			{
				RightColorValue right = GetProperty<RightColorValue>(PropertyType.BorderRightColor);
				if (right == null)
				{
					return Source.jws();
				}
				return new ColorComputer(right.jsd().jri(), Source).mes();
			}
			case BorderAccessor.ElementType.Top:
			{
				TopColorValue top = GetProperty<TopColorValue>(PropertyType.BorderTopColor);
				if (top == null)
				{
					return Source.jws();
				}
				return new ColorComputer(top.jsd().jri(), Source).mes();
			}
			case BorderAccessor.ElementType.Bottom:
			{
				BottomColorValue bottom = GetProperty<BottomColorValue>(PropertyType.BorderBottomColor);
				if (bottom == null)
				{
					return Source.jws();
				}
				return new ColorComputer(bottom.jsd().jri(), Source).mes();
			}
			}
			// Reached only when element holds a value outside the four named members, for example
			// an integer cast to ElementType.
			return Source.jws();
		}
	}

	public BorderWidthValue BorderWidth
	{
		get
		{
			BorderWidthValue width;
			// None and Hidden get the pel() default and every other style gets pek(); that default
			// is wrapped in the side's width spec and used only when no width property is found.
			if (BorderLineStyle == BorderStyle.None || BorderLineStyle == BorderStyle.Hidden)
			{
				width = BorderWidthValue.pel();
			}
			else
			{
				width = BorderWidthValue.pek();
			}
			switch (this.element)
			{
			case BorderAccessor.ElementType.Left:
				return GetProperty<LeftWidthSpec>(PropertyType.BorderLeftWidth, new LeftWidthSpec(width)).jsd();
			case BorderAccessor.ElementType.Right:
				return GetProperty<RightWidthSpec>(PropertyType.BorderRightWidth, new RightWidthSpec(width)).jsd();
			case BorderAccessor.ElementType.Top:
				return GetProperty<TopWidthSpec>(PropertyType.BorderTopWidth, new TopWidthSpec(width)).jsd();
			case BorderAccessor.ElementType.Bottom:
				return GetProperty<BottomWidthSpec>(PropertyType.BorderBottomWidth, new BottomWidthSpec(width)).jsd();
			}
			// Same out-of-range case as the colour getter; the style-based default is returned
			// unwrapped.
			return width;
		}
	}

	public BorderStyle BorderLineStyle
	{
		get
		{
			switch (this.element)
			{
			case BorderAccessor.ElementType.Left:
				// Each side supplies its own static default spec, and jsh() turns the spec's value
				// into a BorderStyle.
				return GetProperty<LeftStyleSpec>(PropertyType.BorderLeftStyle, LeftStyleSpec.alos()).jsd().jsh();
			case BorderAccessor.ElementType.Right:
				return GetProperty<RightStyleSpec>(PropertyType.BorderRightStyle, RightStyleSpec.juf()).jsd().jsh();
			case BorderAccessor.ElementType.Top:
				return GetProperty<TopStyleSpec>(PropertyType.BorderTopStyle, TopStyleSpec.peb()).jsd().jsh();
			case BorderAccessor.ElementType.Bottom:
				return GetProperty<BottomStyleSpec>(PropertyType.BorderBottomStyle, BottomStyleSpec.ahuh()).jsd().jsh();
			}
			return BorderStyle.None;
		}
	}

	internal BorderAccessor(StyleContext context, BorderAccessor.ElementType element) : base(context)
	{
		this.element = element;
	}
}
