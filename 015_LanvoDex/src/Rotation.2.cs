internal class Rotation : bp
{
	sprᾗ spin;

	public Rotation()
	{
		// Starts with a default sprᾗ, so Rotate can read Spin() before SetSpin is called.
		spin = new sprᾗ();
	}

	public sprᾗ Spin()
	{
		return spin;
	}

	public void SetSpin(sprᾗ value)
	{
		spin = value;
	}

	public override sprẜ Rotate(sprẜ destination)
	{
		Magnitude magnitude = new Magnitude(destination);
		// Adds the spin's ᜂ divided by 360 to the magnitude's ᜂ; a spin ᜂ of 90 adds 0.25.
		magnitude.ᜂ(magnitude.ᜂ() + Spin().ᜂ() / 360d);
		return new sprẜ(destination.ᜁ(), magnitude.ᜁ());
	}

	public override ICopyable Clone()
	{
		Rotation copy = new Rotation();
		copy.SetSpin(Spin());
		return copy;
	}
}
