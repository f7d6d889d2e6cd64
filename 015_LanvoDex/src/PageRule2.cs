/*
 * Exposes page-level style values, each resolved from the cascaded set with a fallback default;
 * margin boxes are built once at construction, while first, left and right page styles are rebuilt
 * on every access.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PageRule2 : ElementStyle
{
	private CascadedStyleSet styles;
	private MarginBoxes margins;

	internal PageRule2(CascadedStyleSet styles, Dictionary<MarginBox, CascadedStyleSet> marginStyles)
		: base(styles)
	{
		this.styles = styles;
		margins = new MarginBoxes(marginStyles);
	}

	public Fit Fit
	{
		get
		{
			return this.ResolveValue<FitProperty>(PropertyType.Fit, FitProperty.CreateDefault()).Value().ilz();
		}
	}

	public BackgroundPosition3 FitPosition
	{
		get
		{
			return this.ResolveValue<FitPositionProperty>(PropertyType.FitPosition, FitPositionProperty.CreateDefault()).Value();
		}
	}

	public Marks Marks
	{
		get
		{
			return this.ResolveValue<MarksDeclaration>(PropertyType.Marks, MarksDeclaration.CreateDefault()).Value().ilz();
		}
	}

	public LengthOrKeyword Bleed
	{
		get
		{
			return this.ResolveValue<BleedProperty>(PropertyType.Bleed, BleedProperty.CreateInitial()).Value().inh();
		}
	}

	/// <summary>
	/// Each access wraps a new ElementStyle over the same set, scoped by a First pseudo-element
	/// node; LeftPage and RightPage differ only in the node type.
	/// </summary>
	public MarginStyle FirstPage
	{
		get
		{
			return new ComputedMarginStyle(new ElementStyle(styles, new PseudoElementNode(PseudoElementType.First)));
		}
	}

	public MarginStyle LeftPage
	{
		get
		{
			return new ComputedMarginStyle(new ElementStyle(styles, new PseudoElementNode(PseudoElementType.Left)));
		}
	}

	public MarginStyle RightPage
	{
		get
		{
			return new ComputedMarginStyle(new ElementStyle(styles, new PseudoElementNode(PseudoElementType.Right)));
		}
	}

	/// <summary>
	/// Returns the same instance built in the constructor from the margin style map.
	/// </summary>
	public MarginBoxes Margins
	{
		get { return margins; }
	}

	public PageDescriptor Size
	{
		get
		{
			return this.ResolveValue<SizeProperty>(PropertyType.Size, SizeProperty.CreateDefault()).Value();
		}
	}
}
