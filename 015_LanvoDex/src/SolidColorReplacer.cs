/// <summary>
/// Recolors content to one fixed color. Shape paths get a new sprᤀ for their owner and outline when
/// these are present. Images get a color matrix that is built on first use and then cached.
/// </summary>
internal class SolidColorReplacer : qc
{
	private readonly Color2 color;

	private spr᷀ colorMatrix;

	public SolidColorReplacer(Color2 color)
	{
		this.color = color;
	}

	internal override void ᜀ(ShapePath path)
	{
		if (path.Owner() != null)
		{
			path.Owner().ᜀ((sprᾪ)new sprᤀ(color));
		}
		if (path.Outline() != null)
		{
			path.Outline((sprᾪ)new sprᤀ(color));
		}
	}

	internal override void ᜀ(sprᩕ image)
	{
		if (colorMatrix == null)
		{
			CreateColorMatrix();
		}
		image.ᜁ().ᜀ(colorMatrix);
	}

	private void CreateColorMatrix()
	{
		// Zeroing the diagonal drops each source channel, and the entries in row 4 take their
		// values from the color's components.
		colorMatrix = new spr᷀();
		colorMatrix.ᜀ(0, 0, 0f);
		colorMatrix.ᜀ(4, 0, (float)color.ᜃ());
		colorMatrix.ᜀ(1, 1, 0f);
		colorMatrix.ᜀ(4, 1, (float)color.ᜆ());
		colorMatrix.ᜀ(2, 2, 0f);
		colorMatrix.ᜀ(4, 2, (float)color.ᜄ());
		colorMatrix.ᜀ(3, 3, 0f);
		colorMatrix.ᜀ(4, 3, (float)color.ᜁ());
		colorMatrix.ᜀ(4, 0, 0.01f);
		colorMatrix.ᜀ(4, 1, 0.01f);
		colorMatrix.ᜀ(4, 2, 0.01f);
	}
}
