/// <summary>
/// Holds one Angle and two ScaleValue settings on top of EffectProcessorBase, and passes the parent
/// context to the base constructor. Each field is given a new instance at construction, so a getter
/// returns an object until a caller assigns null. Setters replace the stored reference outright.
/// </summary>
internal class Workspace : EffectProcessorBase
{
	private Angle primary = new Angle();

	private ScaleValue secondary = new ScaleValue();

	private ScaleValue tertiary = new ScaleValue();

	public Workspace(ParentContext parent) : base(parent)
	{
	}

	public Angle Primary
	{
		get
		{
			return primary;
		}
		set
		{
			primary = value;
		}
	}

	public ScaleValue Secondary
	{
		get
		{
			return secondary;
		}
		set
		{
			secondary = value;
		}
	}

	public ScaleValue Tertiary
	{
		get
		{
			return tertiary;
		}
		set
		{
			tertiary = value;
		}
	}

}
