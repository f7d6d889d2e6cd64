/// <summary>
/// Rebuilds each color after multiplying the value held in a Volume by a factor from ᜂ().
/// </summary>
internal class VolumeEffect : ColorProcessor
{


	public override ArgbColor Process(ArgbColor color)
	{
        Volume volume = new Volume(color);
        volume.ᜁ(volume.ᜀ() * ᜂ().ᜀ());
        return new ArgbColor(color.ᜁ(), volume.ᜁ());
    }


	protected override ColorProcessor Clone()
	{
        // The effect has no fields of its own, so a new instance serves as the copy.
        return new VolumeEffect();
    }
}
