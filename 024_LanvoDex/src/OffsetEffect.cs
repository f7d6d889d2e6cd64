/*
 * Holds X and Y offsets and turns them into a color matrix through ColorMatrixFactory.rdk.
 * RenderTo pushes that matrix to the processor's effect, and Transform applies it to a single
 * color. Both paths rebuild the matrix from the current offsets on every call, so changes to
 * OffsetX or OffsetY take effect immediately.
 */
using System.Security;
using System.Windows.Forms;
using System.Web;

using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class OffsetEffect : ContextBase, spr4069
{
	private FixedDecimal offsetY = new FixedDecimal();

	private FixedDecimal offsetX = new FixedDecimal();

	public OffsetEffect(IThemeResolver A_0)
		: base(A_0)
	{
	}

	public FixedDecimal OffsetY
	{
		get
		{
			return offsetY;
		}
		set
		{
			offsetY = value;
		}
	}

	public FixedDecimal OffsetX
	{
		get
		{
			return offsetX;
		}
		set
		{
			offsetX = value;
		}
	}

	public override void RenderTo(ImageProcessor A_0, FileFormat A_1, IColorFilter A_2)
	{
		A_0.get_Effect().apwd(CreateMatrix());
	}

	[System.Runtime.CompilerServices.SpecialName]
	DmlEffectOrder spr4069.__n6b86b273ff34fce19d6b804e()
	{
		return DmlEffectOrder.LuminanceEffect;
	}

	protected override ColorSpaceInfo Transform(ColorSpaceInfo A_0, IColorFilter A_1)
	{
		return new ColorSpaceInfo(ColorMatricydaRel.ljw(A_0.aahw(), CreateMatrix()));
	}

	private ColorMatricydaRel CreateMatrix()
	{
		// Maps v to (v+1)/2, so -1 gives 0, 0 gives 0.5 and 1 gives 1; other values pass through
		// the same formula without clamping.
		float x = ((float)OffsetX.Value() + 1f) / 2f;
		float y = ((float)OffsetY.Value() + 1f) / 2f;
		return ColorMatrixFactory.rdk(x, y);
	}
}
