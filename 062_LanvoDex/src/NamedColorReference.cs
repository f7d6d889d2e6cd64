/*
 * A color element that resolves to whatever spr᱓.ᜀ returns for its name; Clone copies the name and
 * then hands the copy to the base.
 */
using System;

internal class NamedColorReference : ElementBase
{
	public String ColorName
	{
		get
		{
			// A null name is replaced with an empty one here, so Apply and Clone pass an empty
			// string rather than null.
			if (colorName == null)
			{
				colorName = string.Empty;
			}
			return colorName;
		}

		set
		{
			colorName = value;
		}
	}

	public NamedColorReference()
	{
	}

	public NamedColorReference(String name)
	{
		colorName = name;
	}

	protected override ArgbColor Apply(sprὐ context)
	{
		return spr᱓.ᜀ(ColorName);
	}

	public override Element Clone()
	{
		NamedColorReference retVal = new NamedColorReference();
		retVal.ColorName = ColorName;

		base.ᜀ(retVal);

		return retVal;
	}

	private String colorName;
}
