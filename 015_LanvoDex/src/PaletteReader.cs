/*
 * Reads a block into an apc after positioning the reader from ᜁ: a type byte decides the array
 * length, then the array is filled one byte at a time.
 */
using LanvoDex.Widget;
using LanvoDex.Widget.Appearance;

internal partial class PaletteReader
{
	private aah reader;

	public PaletteReader(avd A_0, aah A_1)
	{
		reader = A_1;
		ᜁ = A_0;
	}

	public void Read(apc A_0)
	{
		reader.ᜀ(ᜁ.ᜑ().ᜂ().ᜥ);
		A_0.ᜀ(reader.ᜄ());
		int length = 0;
		byte b = A_0.ᜀ();
		// Type 0 takes the length from ᜁ, and type 3 uses a count times 3 plus 2, so a count of 4
		// gives 14 bytes. Any other type leaves the array empty.
		if (b == 0)
		{
			length = (int)ᜁ.__n01485efd6a05ab365aec7ee8().ᜀ();
		}
		else if (b == 3)
		{
			length = reader.ᜅ() * 3 + 2;
		}
		A_0.ᜀ(new byte[length]);
		for (int i = 0; i < A_0.ᜁ().Length; i++)
		{
			A_0.ᜁ()[i] = reader.ᜄ();
		}
	}
}
