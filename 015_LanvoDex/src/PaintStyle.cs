/// <summary>
/// Holds fill, outline and shadow settings. Each starts as a new instance, so the getters never
/// return null unless a setter stores null.
/// </summary>
internal class PaintStyle : ContainerBase
{
	private AngleSource fill = new AngleSource();
	private Measurement outline = new Measurement();
	private Measurement shadow = new Measurement();
	public PaintStyle(ParentContext2 A_0) : base(A_0)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public AngleSource Fill()
	{
		return fill;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Fill(AngleSource A_0)
	{
		fill = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Measurement Outline()
	{
		return outline;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Outline(Measurement A_0)
	{
		outline = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Measurement Shadow()
	{
		return shadow;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Shadow(Measurement A_0)
	{
		shadow = A_0;
	}
}
