/*
 * Apply and ApplyTo first run an sprḙ effect built from the shared context before their own step.
 * Apply then passes to the exported image a matrix that sprẞ.CreateDifferenceMatrix derives from
 * PrimaryColor and SecondaryColor, and ApplyEffect uses the same kind of matrix to produce a new
 * SolidBrush2 from the brush's default form.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class DuotoneEffect : EffectRendererBase, sprḁ
{
	private IHierarchy primaryColor;

	private IHierarchy secondaryColor;

	public DuotoneEffect(sprὐ A_0)
		: base(A_0)
	{
	}

	public IHierarchy PrimaryColor
	{
		get { return primaryColor; }
		set { primaryColor = value; }
	}

	public IHierarchy SecondaryColor
	{
		get { return secondaryColor; }
		set { secondaryColor = value; }
	}

	public override void Apply(ImageExporter A_0, FileFormat A_1, sprḧ A_2)
	{
		sprḁ effect = new sprḙ(context);
		effect.Apply(A_0, A_1, A_2);
		A_0.Image.ᜀ(CreateMatrix(A_2));
	}

	public override void ApplyTo(sprḖ A_0, sprḧ A_1)
	{
		sprḁ effect = new sprḙ(context);
		effect.ApplyTo(A_0, A_1);
		base.ApplyTo(A_0, A_1);
	}

	DmlEffectOrder sprḁ.Order
	{
		get { return DmlEffectOrder.Duotone; }
	}

	protected override SolidBrush2 ApplyEffect(SolidBrush2 A_0, sprḧ A_1)
	{
		return new SolidBrush2(sprᩩ.ᜀ(A_0.CreateDefault(), CreateMatrix(A_1)));
	}

	private sprᩩ CreateMatrix(sprḧ A_0)
	{
		return sprẞ.CreateDifferenceMatrix(A_0, context, PrimaryColor, SecondaryColor);
	}
}
