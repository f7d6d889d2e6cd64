/*
 * Builds a 12-byte packet describing an element's colour. Bytes 0–2 hold RGB, byte 4 the line
 * style, bytes 6–7 the weight (0xFFFF for none), byte 8 flag bits, and byte 10 a palette index.
 * The constructor sets default values. The Set and Clear methods overwrite fixed bytes for preset
 * states. The two WritePixels overloads fill the packet from an ElementRecord and resolve its
 * colour against the palette given at construction.
 */
using System.Drawing;

internal class PixelColorPacket : PacketBase
{
	private ColorPalette2 targetPalette;

    private ElementRecord targetElement;

    internal PixelColorPacket(Session session,ColorPalette2 palette)
	{
		targetPalette = palette;
		Tag(4103);
		kind = session;
		Size(12);
		data = new byte[12];
		data[6] = byte.MaxValue;
		data[7] = byte.MaxValue;
		data[8] = 9;
		data[10] = 77;
	}

	internal void SetIdleState()
	{
		data[0] = 128;
		data[1] = 128;
		data[2] = 128;
		data[6] = 0;
		data[7] = 0;
		data[8] = 0;
		data[10] = 23;
	}

	internal void SetDefaultState()
	{
		data[6] = 0;
		data[7] = 0;
		data[8] = 1;
		data[10] = 79;
	}

	internal void SetMode5Header()
	{
		data[4] = 5;
		data[8] = 8;
		data[10] = 77;
	}

	internal void ClearFlags()
	{
		data[8] = 0;
		data[10] = 79;
	}

	internal void WritePixels(ElementRecord element,int index)
	{
		targetElement = element;
		// A hidden element gets style 5 with no weight and returns early. Its colour, weight and
		// automatic bit are not written, and bytes 0–2 keep their earlier values.
		if (!targetElement.IsVisible())
		{
			data[4] = 5;
			data[6] = byte.MaxValue;
			data[7] = byte.MaxValue;
			data[8] = 8;
			data[10] = 77;
			return;
		}
		if (ColorHelper.IsEmptyColor(targetElement.GetColor()))
		{
			if (element.IsAutomatic())
			{
			    data[0] = 0;
			    data[1] = 0;
			    data[2] = 0;
			    data[10] = 77;
			    data[8] = 9;
			}
			else
			{
				// A non-automatic element with an empty colour gets a rotating index. For example,
				// index 30 gives (32 + 30) % 56 = 6.
				int num2 = (32 + index) % 56;
				data[10] = (byte)num2;
				data[8] = 0;
			}
		}
		else
		{
			// An exact palette match is tried first, then the closest RGB match. Bytes 0–2 still
			// hold the exact colour.
			int num = targetPalette.GetColorIndex(targetElement.GetColor());
			if (num == -1)
			{
				Color color = targetElement.GetColor();
				num = targetPalette.FindClosestColorIndex(color.R, color.G, color.B);
			}
			data[0] = targetElement.GetColor().R;
			data[1] = targetElement.GetColor().G;
			data[2] = targetElement.GetColor().B;
			data[10] = (byte)num;
			data[8] = 0;
		}
		data[4] = (byte)targetElement.GetLineStyle();
		if (targetElement.GetWeight() != SortOrder3.None)
		{
			data[6] = (byte)targetElement.GetWeight();
			data[7] = 0;
		}
		else
		{
			data[6] = byte.MaxValue;
			data[7] = byte.MaxValue;
		}
		// Bit 0 of byte 8 follows IsAutomatic. Clearing it with 254 keeps the other bits.
		if (targetElement.IsAutomatic())
		{
			data[8] |= 1;
		}
		else
		{
			data[8] &= 254;
		}
	}

	/// <summary>
	/// Unlike the other overload, a hidden element does not return early. When highlight is true,
	/// byte 8 is forced to 4 before the automatic bit is applied.
	/// </summary>
	internal void WritePixels(ElementRecord element,bool highlight)
	{
		targetElement = element;
		if (ColorHelper.IsEmptyColor(targetElement.GetColor()))
		{
		    data[0] = 0;
		    data[1] = 0;
		    data[2] = 0;
		    data[10] = 77;
		    data[8] = 9;
		}
		else
		{
			Color color = targetElement.GetColor();
			int num = targetPalette.GetColorIndex(color);
			if (num == -1)
			{
				num = targetPalette.FindClosestColorIndex(color.R, color.G, color.B);
			}
			// If no palette index is found, bytes 0–2, 8 and 10 keep their previous values.
			if (num != -1)
			{
				data[0] = targetElement.GetColor().R;
				data[1] = targetElement.GetColor().G;
				data[2] = targetElement.GetColor().B;
				data[10] = (byte)num;
				// Keeps only the low three flag bits.
				data[8] &= 7;
				if (highlight)
				{
					data[8] = 4;
				}
			}
		}
		data[4] = (byte)targetElement.GetLineStyle();
		if (!targetElement.IsVisible())
		{
			data[4] = 5;
			if (highlight)
			{
				data[8] = 4;
			}
		}
		// A nonzero line style combined with highlight also forces byte 8 to 4.
		if (data[4] != 0 && highlight)
		{
			data[8] = 4;
		}
		if (targetElement.GetWeight() != SortOrder3.None)
		{
			data[6] = (byte)targetElement.GetWeight();
			data[7] = 0;
		}
		else
		{
			data[6] = byte.MaxValue;
			data[7] = byte.MaxValue;
		}
		if (targetElement.IsAutomatic())
		{
			data[8] |= 1;
		}
		else
		{
			data[8] &= 254;
		}
	}

	internal void ClearTrailer()
	{
		data[8] = 0;
	}
}
