using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;

/// <summary>
/// State and functionality for manipulating colors in Word files.
/// </summary>
[CLSCompliant(false)]
internal class ColorExtension
{
	#region values from Word
	/// <summary>
	/// List of palette colors as ARGB values
	/// </summary>
	static readonly int[] _standardColors = new int[] { 0, -16777216, -16776961, -16711681, -16744448, -65281, -65536, -256, -1, -16777077, -16741493, -16751616, -7667573, -7667712, -256, -8355712, -2894893 };

	/// <summary>
	/// List of colors from Word
	/// </summary>
	internal static readonly uint[] officeValues = new uint[]
	{
		0xFF000000,
		ToOfficeValue(Color.Black),
		ToOfficeValue(Color.Blue),
		ToOfficeValue(Color.Cyan),
		ToOfficeValue(Color.Green),
		ToOfficeValue(Color.Magenta),
		ToOfficeValue(Color.Red),
		ToOfficeValue(Color.Yellow),
		ToOfficeValue(Color.White),
		ToOfficeValue(Color.DarkBlue),
		ToOfficeValue(Color.DarkCyan),
		ToOfficeValue(Color.DarkGreen),
		ToOfficeValue(Color.DarkMagenta),
		ToOfficeValue(Color.DarkRed),
		ToOfficeValue(Color.Gold),
		0x808080,
		ToOfficeValue(Color.LightGray)
	};

	/// <summary>
	/// List of system colors
	/// </summary>
	internal static readonly List<Color> namedColors = new List<Color>(new Color[]
		{
			Color.Empty,
			Color.Black,
			Color.Blue,
			Color.Cyan,
			Color.Green,
			Color.Magenta,
			Color.Red,
			Color.Yellow,
			Color.White,
			Color.DarkBlue,
			Color.DarkCyan,
			Color.DarkGreen,
			Color.DarkMagenta,
			Color.DarkRed,
			Color.Gold,
			Color.DarkGray,
			Color.LightGray
		});
	#endregion
	#region Instance
	/// <summary>
	/// Empty color.
	/// </summary>
	public static ColorExtension Empty
	{
		get
		{
			return new ColorExtension(0);
		}
	}

	/// <summary>
	/// Black color.
	/// </summary>
	public static ColorExtension Black
	{ 
		get
		{
			return new ColorExtension(1);
		} 
	}
	/// <summary>
	/// Blue color.
	/// </summary>
	public static ColorExtension Blue
	{
		get
		{
			return new ColorExtension(2);
		}
	}

	/// <summary>
	/// Cyan color.
	/// </summary>
	public static ColorExtension Cyan
	{
		get
		{
			return new ColorExtension(3);
		}
	}

	/// <summary>
	/// Green color.
	/// </summary>
	public static ColorExtension Green
	{
		get
		{
			return new ColorExtension(4);
		}
	}

	/// <summary>
	/// Magenta color.
	/// </summary>
	public static ColorExtension Magenta
	{
		get
		{
			return new ColorExtension(5);
		}
	}

	/// <summary>
	/// Red color.
	/// </summary>
	public static ColorExtension Red
	{
		get
		{
			return new ColorExtension(6);
		}
	}

	/// <summary>
	/// Yellow color.
	/// </summary>
	public static ColorExtension Yellow
	{
		get
		{
			return new ColorExtension(7);
		}
	}

	/// <summary>
	/// White color.
	/// </summary>
	public static ColorExtension White
	{
		get
		{
			return new ColorExtension(8);
		}
	}

	/// <summary>
	/// DarkBlue color.
	/// </summary>
	public static ColorExtension DarkBlue
	{
		get
		{
			return new ColorExtension(9);
		}
	}

	/// <summary>
	/// DarkCyan color.
	/// </summary>
	public static ColorExtension DarkCyan
	{
		get
		{
			return new ColorExtension(10);
		}
	}

	/// <summary>
	/// DarkGreen color.
	/// </summary>
	public static ColorExtension DarkGreen
	{
		get
		{
			return new ColorExtension(11);
		}
	}

	/// <summary>
	/// DarkMagenta color.
	/// </summary>
	public static ColorExtension DarkMagenta
	{
		get
		{
			return new ColorExtension(12);
		}
	}

	/// <summary>
	/// DarkRed color.
	/// </summary>
	public static ColorExtension DarkRed
	{
		get
		{
			return new ColorExtension(13);
		}
	}

	/// <summary>
	/// Gold color.
	/// </summary>
	public static ColorExtension Gold
	{
		get
		{
			return new ColorExtension(14);
		}
	}

	/// <summary>
	/// DarkGray color.
	/// </summary>
	public static ColorExtension DarkGray
	{
		get
		{
			return new ColorExtension(15);
		}
	}

	/// <summary>
	/// LightGray color.
	/// </summary>
	public static ColorExtension LightGray
	{
		get
		{
			return new ColorExtension(16);
		}
	}
	#endregion

	#region Members
	Color _value;
	byte alternateValue;

	public Color Color
	{
		get
		{
			return this._value;
		}
	}
	public byte Index
	{
		get
		{
			return this.alternateValue;
		}
	}
	public int Argb
	{
		get
		{
			return _standardColors[this.alternateValue];
		}
	}
	#endregion
	#region Constructor
	/// <summary>
	/// Initializes a new instance of the <see cref="ColorExtension"/> class.
	/// </summary>
	/// <param name="colorValue">Palette index</param>
	public ColorExtension(byte colorValue)
	{
		this._value = Color.FromArgb(_standardColors[colorValue]);
		this.alternateValue = colorValue; 
	}
	#endregion
	#region Methods
	/// <summary>
	/// Return color
	/// </summary>
	/// <param name="colorRank">Palette index</param>
	/// <returns>Color</returns>
	public static Color FromPaletteIndex(int colorRank)
	{
		if (colorRank >= 0 
			&& colorRank <= _standardColors.Length - 1)
			return Color.FromArgb(_standardColors[colorRank]);
		return Color.Empty;
	}

	/// <summary>
	/// Get palette index
	/// </summary>
	/// <param name="color">Color</param>
	/// <returns>Palette index</returns>
	public static int IndexOf(Color color)
	{
		int rgb = color.ToArgb();

		for (int i = 0; i < _standardColors.Length; i++)
		{
			if (_standardColors[i] == rgb)
				return i;
		}
		return GetNonStandardColorRank(color); 
	}

	internal static Color ToDrawingColor(OfficeColor color)
	{
		return FromOfficeValue(GetValueAt(color));
	}

	internal static OfficeColor ToOfficeColor(Color color)
	{ 
		return NearestOfficeColor(ToOfficeValue(color)); 
	}

	#region Create Color

	internal static uint GetValueAt(OfficeColor color)
	{
		if ((int)color >= officeValues.Length)
		{
			return 0xFF000000;
		}

		return officeValues[(int)color];
	}

	/// <summary>
	/// Convert color to bgr and return
	/// </summary>
	/// <param name="color">Color</param>
	/// <returns>Converted color</returns>
	public static uint ToOfficeValue(Color color)
	{
		return ToOfficeBits(color, false);
	}

	/// <summary>
	/// Convert color to bgr and return
	/// </summary>
	/// <param name="color">Color</param>
	/// <param name="noAlpha">noAlpha</param>
	/// <returns>Converted color</returns>
	public static uint ToOfficeBits(Color color, bool noAlpha)
	{
		uint result = 0;

		result = result | color.R;
		result = result | ((uint)color.G << 8);
		result = result | ((uint)color.B << 16);

		if (noAlpha)
			return result;

		return result | ((uint)(~color.A) << 24);
	}

	/// <summary>
	/// Returns the Word color value at the given position of the color table.
	/// </summary>
	/// <param name="index">Position in the color table</param>
	/// <returns>Color value</returns>
	public static uint GetValueAt(int index)
	{
		if (index < officeValues.Length)
			return ColorExtension.officeValues[index];

		return 0xFF000000;
	}

	public static int NearestValueIndex(uint color)
	{
		int result = 0;
		double foundOffset = double.PositiveInfinity;

		for (int indx = 0; indx < officeValues.Length; indx++)
		{
			double currentOffset = GetColorOffset(officeValues[indx], color);

			if (currentOffset <= foundOffset)
			{
				result = indx;
				foundOffset = currentOffset;
			}
		}
		if (color == 0xff000000)
			return 0;
		return result;
	}

	internal static OfficeColor NearestOfficeColor(uint color)
	{
		double foundOffset = double.PositiveInfinity;
		OfficeColor result = OfficeColor.Black;
		for (int indx = 0; indx < officeValues.Length; indx++)
		{
			double currentOffset = GetColorOffset(officeValues[indx], color);

			if (currentOffset <= foundOffset)
			{
				result = (OfficeColor)indx;
				foundOffset = currentOffset;
			}
		}

		if (color == 0xff000000)
			return OfficeColor.Auto;
		return result;
	}

	public static Color FromOfficeValue(uint color)
	{
		if (color != 0xff000000)
		{
			byte alpha = (byte)(color & 0xff);
			byte green = (byte)((color & 0xff00) >> 8);
			byte blue = (byte)((color & 0xff0000) >> 16);
			byte red = (byte)(~((color & 0xff000000) >> 24));

			return Color.FromArgb(red, alpha, green, blue);
		}
		else
		{
			return Color.Empty;
		}
	}

	/// <summary>
	/// Get the index of the nearest Word color
	/// </summary>
	/// <param name="color">Color</param>
	/// <returns>Index in the color table</returns>
	public static int NearestIndex(Color color)
	{
		return NearestValueIndex(ToOfficeValue(color));
	}

	public static Color FromOfficeIndex(int index)
	{
		return FromOfficeValue(GetValueAt(index));
	}

	private static int GetNonStandardColorRank(Color color)
	{
		int currentOffset;
		int indx;
		int value2;
		int value3;

		int result;
		int foundIndex = 0;
		int foundOffset = int.MaxValue;

		for (indx = 0; indx < _standardColors.Length; indx++)
		{
			Color systemColor = Color.FromArgb(_standardColors[indx]);
			value2 = Math.Abs(systemColor.R - color.R);
			value3 = Math.Abs(systemColor.B - color.B);
			currentOffset = Math.Abs(systemColor.G - color.G);

			result = value2 + value3 + currentOffset;

			if (result < foundOffset)
			{
				foundIndex = indx;
				foundOffset = result;
			}
		}
		return foundIndex;
	}

	private static double GetColorOffset(uint offset, uint value)
	{
		double currentOffset;
		byte red;
		byte green;
		byte blue;

		byte aNull;
		byte aNull2;
		byte aNull3;

		aNull = (byte)(offset & 0xff);
		aNull2 = (byte)((offset & 0xff00) >> 8);
		aNull3 = (byte)((offset & 0xff0000) >> 16);

		red = (byte)(value & 0xff);
		green = (byte)((value & 0xff00) >> 8);
		blue = (byte)((value & 0xff0000) >> 16);

		currentOffset = Math.Abs(aNull - red) + Math.Abs(aNull2 - green) + Math.Abs(aNull3 - blue);

		return currentOffset;
	}
	#endregion
	#endregion
}
