/*
 * Keeps a 64-entry indexed color table in a SortedList, each entry an int with red in the low
 * byte, green in the next and blue in the third, and converts between those packed values, Color
 * objects and indices. Lookups by value scan entries 8–63 before 0–7, so a value found in both
 * ranges resolves to the higher block. A lazily built array mirrors entries 8–63 as Color objects,
 * and SetExtendedColor keeps it in step once it exists.
 */
using System;
using System.Drawing;
using System.Collections;

[Serializable]
internal partial class ColorPalette2
{
	#region Fields

	/// <summary>
	/// Keyed by palette index; the constructor fills keys 0–63, and SetIndexedColor can add further
	/// keys, which raises Count.
	/// </summary>
	private SortedList colors;

	/// <summary>
	/// Null until ExtendedColors is first read; element i corresponds to palette index i+8.
	/// </summary>
	private Color[] extendedColors;

	#endregion

	#region Attributes & Services

	internal ColorPalette2()
	{
		colors = new SortedList();
		colors[0] =  (0);
		colors[1] =  ( 16777215);
		colors[2] =  ( 255);
		colors[3] =  ( 65280);
		colors[4] =  ( 16711680);
		colors[5] =  ( 65535);
		colors[6] =  ( 16711935);
		colors[7] =  ( 16776960);
		colors[8] =  ( 0);
		colors[9] =  ( 16777215);
		colors[0x0a] =  ( 255);
		colors[0x0b] =  ( 65280);
		colors[0x0c] =  ( 16711680);
		colors[0x0d] =  ( 65535);
		colors[0x0e] =  ( 16711935);
		colors[0x0f] =  ( 16776960);
		colors[0x10] =  ( 128);
		colors[0x11] =  ( 32768);
		colors[0x12] =  ( 8388608);
		colors[0x13] =  ( 32896);
		colors[0x14] =  ( 8388736);
		colors[0x15] =  ( 8421376);
		colors[0x16] =  ( 12632256);
		colors[0x17] =  ( 8421504);
		colors[0x18] =  ( 16751001);
		colors[0x19] =  ( 6697881);
		colors[0x1a] =  ( 13434879);
		colors[0x1b] =  ( 16777164);
		colors[0x1c] =  ( 6684774);
		colors[0x1d] =  ( 8421631);
		colors[0x1e] =  ( 13395456);
		colors[0x1f] =  ( 16764108);
		colors[0x20] =  ( 8388608);
		colors[0x21] =  ( 16711935);
		colors[0x22] =  ( 65535);
		colors[0x23] =  ( 16776960);
		colors[0x24] =  ( 8388736);
		colors[0x25] =  ( 128);
		colors[0x26] =  ( 8421376);
		colors[0x27] =  ( 16711680);
		colors[0x28] =  ( 16763904);
		colors[0x29] =  ( 16777164);
		colors[0x2a] =  ( 13434828);
		colors[0x2b] =  ( 10092543);
		colors[0x2c] =  ( 16764057);
		colors[0x2d] =  ( 13408767);
		colors[0x2e] =  ( 16751052);
		colors[0x2f] =  ( 10079487);
		colors[0x30] =  ( 16737843);
		colors[0x31] =  ( 13421619);
		colors[0x32] =  ( 52377);
		colors[0x33] =  ( 52479);
		colors[0x34] =  ( 39423);
		colors[0x35] =  ( 26367);
		colors[0x36] =  ( 10053222);
		colors[0x37] =  ( 9868950);
		colors[0x38] =  ( 6697728);
		colors[0x39] =  ( 6723891);
		colors[0x3a] =  ( 13056);
		colors[0x3b] =  ( 13107);
		colors[0x3c] =  ( 13209);
		colors[0x3d] =  ( 6697881);
		colors[0x3e] =  ( 10040115);
		colors[0x3f] =  ( 3355443);
	}

	internal SortedList IndexedColors()
	{
		return colors;
	}

	/// <summary>
	/// Returns -1 when no entry matches; an index below 8 is returned only if no entry from 8 to 63
	/// holds the value.
	/// </summary>
	private int IndexOfValue(int value)
	{
		for(int i=63;i>=8;i--)
		{
			if((int)colors[i]==value)
			{
				return i;
			}
		}
		for(int i=0;i<8;i++)
		{
			if((int)colors[i]==value)
			{
				return i;
			}
		}
		return -1;
	}

	internal int GetColorIndex(Color color)
	{
		// For R=1, G=2, B=3 the packed value is 1 + 512 + 196608 = 197121.
		return	IndexOfValue(color.R + (color.G << 8) + (color.B << 16));
	}

	internal void SetIndexedColor(int value,int index)
	{
		colors[index]=value;
	}

	internal void SetExtendedColor(Color color,int index)
	{
		int value=color.R+(color.G<<8)+(color.B<<16);
		SetIndexedColor(value,index);
		if(extendedColors!=null)
		{
			// Once the array exists, index must be at least 8 here, since array positions are
			// offset by 8.
			extendedColors[index-8]=color;
		}
	}

	internal void CopyFrom(ColorPalette2 other)
	{
		// Only entries 8–63 are copied; entries 0–7 keep their current values.
		int z=8;
		while(z<64)
		{
			colors[z]=other.colors[z];
			z=z+1;
		}
	}

	internal Color GetColor(int index)
	{
		int a=(int)colors[index];
		int red=(a&0xff);
		int green=(a&0xff00)>>8;
		int blue=(a&0xff0000)>>16;
		return Color.FromArgb(red,green,blue);
	}

	/// <summary>
	/// Swaps the low and third bytes while keeping the second and top bytes, so 0x00112233 becomes
	/// 0x00332211.
	/// </summary>
	internal int GetBgrValue(int index)
	{
		int a=(int)colors[index];
		int blue=a&0xff;
		int red=((a&0xff0000)>>16);
		a=(int)(a & 0xff00ff00);
		a=a|(blue<<16);
		a=a|red;
		return a;
	}

	internal int FindClosestColorIndex(int red,int green,int blue)
	{
		int res=-1;

		int num=Int32.MaxValue;

		for(int j=8;j<64;j++)
		{
			int n=Convert.ToInt32(colors[j]);
			int r=n&0xff;
			int g=(n&0xff00)>>8;
			int b =(n&0xff0000)>>16;
			// Squared Euclidean distance in RGB; the strict comparison keeps the first of equally
			// close entries, and because entries 8–63 are scanned first they win ties over 0–7.
			n=	(red-r)*(red-r)+(blue-b)*(blue-b)+(green-g)*(green-g);
			if(n<num)
			{
				num=n;
				res=j;
			}
		}
		for(int i=0;i<8;i++)
		{
			int n=Convert.ToInt32(colors[i]);
			int r=n&0xff;
			int g=(n&0xff00)>>8;
			int b =(n&0xff0000)>>16;
			n=	(red-r)*(red-r)+(blue-b)*(blue-b)+(green-g)*(green-g);
			if(n<num)
			{
				num=n;
				res=i;
			}
		}
		return res;
	}

	internal int FindClosestIndex(int value)
	{
		return FindClosestColorIndex(value&0xff,(value&0xff00)>>8,(value&0xff0000)>>16);
	}

	private Color ToColor(int value)
	{
		int red=value&0xff;
		int green=(value&0xff00)>>8;
		int blue=(value&0xff0000)>>16;
		return Color.FromArgb(red,green,blue);
	}

	internal Color LookupColor(int index)
	{
		switch(index)
		{
			case 64:
			case 65:
			case 67:
			case 77:
			case 78:
			case 79:
			case 81:
			case 32767:
				return Color.Empty;
			case 80:
				return Color.FromArgb(255,255,225);
		}
		// With the default 64 entries, index 64 is matched above and every other index over 64
		// returns Color.Empty here.
		if(index>colors.Count)
		{
			return Color.Empty;
		}
		return ToColor((int)colors[index]);
	}

	internal Color[] ExtendedColors
	{
		get
		{
			if(extendedColors==null)
			{
				extendedColors=new Color[56];
				for(int i=0;i<56;i++)
				{
					extendedColors[i]=GetColor(i+8);
				}
			}
			return extendedColors;
		}
	}

	internal bool ContainsColor(Color color)
	{
		int value=color.R+(color.G<<8)+(color.B<<16);
		// Unlike IndexOfValue, this scans every key from 0 to Count-1 in order and only reports
		// presence.
		for(int i=0;i<colors.Count;i++)
		{
			if((int)colors[i]==value)
			{
				return true;
			}
		}
		return false;
	}

	internal int GetIndexedValue(int index)
	{
		// Any index of 64 or more yields 0 instead of a table lookup.
		if(index>=64)
		{
			return 0;
		}
		return (int)colors[index];
	}
	#endregion
}
