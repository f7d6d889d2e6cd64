/*
 * Brush that takes its color from an optional child brush and falls back to sprḉ.ទ when there is
 * none. Clone gives the copy a clone of the child, while CopyFrom stores the given brush itself as
 * the child.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing;

internal partial class WrapperElement : spr᷐, spr᳖
{
	[SpecialName]
	public Brush Child()
	{
		return child;
	}

	[SpecialName]
	public void Child(Brush value)
	{
		child = value;
	}

	protected override sprḉ ComputeColor(ColorConversion conversion)
	{
		if (Child() != null)
		{
			return Child().ᜀ(conversion, null);
		}
		return sprḉ.ទ;
	}

	public override Brush Clone()
	{
		WrapperElement copy = new WrapperElement();
		if (Child() != null)
		{
			copy.Child(Child().Clone());
		}
		ᜀ(copy);
		return copy;
	}

	public override void CopyFrom(Brush brush)
	{
		Child(brush);
	}
}
