/*
 * Holds the full set of formatting settings for one table cell: borders, shading, colors, width,
 * merge state, texture, alignment, text direction and several flags. The constructor calls Reset,
 * so every new instance starts from the same defaults that Reset later restores. Most members are
 * plain get/set pairs with no checks. SetTexture and SetWidthType turn raw integers into enum
 * values. Clone gives a copy that shares no Shading2 or BorderCollection instance with the source.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal class CellFormat2 : DocumentObject2
{
	private BorderCollection borders;
	private Shading2 shading;
	/// <summary>
	/// Nullable values such as this one are null after Reset; callers can tell whether a value was
	/// ever assigned by checking HasValue.
	/// </summary>
	private Color? backColor;
	private Color? foregroundColor;
	private bool noWrap;
	private bool? hideMark;
	private int? preferredWidth;
	private WidthType widthType;
	private bool fitText;
	private WelriTec.Documents.CellMerge? horizontalMerge;
	private WelriTec.Documents.CellMerge? verticalMerge;
	private WelriTec.TextureStyle? textureStyle;
	private WelriTec.Documents.VerticalAlignment? verticalAlignment;
	private WelriTec.Documents.TextDirection? textDirection;
	private int angle;
	private bool selected;
	private bool isProtected;
	private bool locked;
	private bool shaded;

	/// <summary>
	/// Reset runs here so that a new instance has the same state as one that has just been reset.
	/// </summary>
	public CellFormat2()
	{
		Reset();
	}

	/// <summary>
	/// Restores every setting to its default, mostly through the property setters, so a reused
	/// instance carries nothing over from earlier use.
	/// </summary>
	public void Reset()
	{
		// The field is cleared directly because Borders has no setter; the next read of Borders
		// then creates an empty BorderCollection.
		borders = null;
		BackColor = null;
		ForegroundColor = null;
		NoWrap = false;
		HideMark = null;
		// A fresh Shading2 replaces the old one instead of being reset in place, so a Shading2
		// that another object still references keeps its values.
		Shading = new Shading2();
		PreferredWidth = null;
		WidthType = WidthType.Auto;
		// FitText defaults to true while the other flags default to false, so after Reset it is
		// the only flag that is set.
		FitText = true;
		HorizontalMerge = null;
		VerticalMerge = null;
		TextureStyle = null;
		VerticalAlignment = null;
		TextDirection = null;
		Angle = 0;
		Selected = false;
		Protected = false;
		Locked = false;
		Shaded = false;
	}

	/// <summary>
	/// Creates the collection on first read, so callers can add borders without a null check; it
	/// stays null until then, even right after Reset.
	/// </summary>
	public BorderCollection Borders
	{
		get
		{
			if (borders == null)
			{
				borders = new BorderCollection();
			}
			return borders;
		}
	}

	public Shading2 Shading
	{
		get
		{
			return shading;
		}
		set
		{
			shading = value;
		}
	}

	public Color? BackColor
	{
		get
		{
			return backColor;
		}
		set
		{
			backColor = value;
		}
	}

	public Color? ForegroundColor
	{
		get
		{
			return foregroundColor;
		}
		set
		{
			foregroundColor = value;
		}
	}

	public bool NoWrap
	{
		get
		{
			return noWrap;
		}
		set
		{
			noWrap = value;
		}
	}

	public bool? HideMark
	{
		get
		{
			return hideMark;
		}
		set
		{
			hideMark = value;
		}
	}

	public int? PreferredWidth
	{
		get
		{
			return preferredWidth;
		}
		set
		{
			preferredWidth = value;
		}
	}

	public WidthType WidthType
	{
		get
		{
			return widthType;
		}
		set
		{
			widthType = value;
		}
	}

	public bool FitText
	{
		get
		{
			return fitText;
		}
		set
		{
			fitText = value;
		}
	}

	public WelriTec.Documents.CellMerge? HorizontalMerge
	{
		get
		{
			return horizontalMerge;
		}
		set
		{
			horizontalMerge = value;
		}
	}

	public WelriTec.Documents.CellMerge? VerticalMerge
	{
		get
		{
			return verticalMerge;
		}
		set
		{
			verticalMerge = value;
		}
	}

	public WelriTec.TextureStyle? TextureStyle
	{
		get
		{
			return textureStyle;
		}
		set
		{
			textureStyle = value;
		}
	}

	public WelriTec.Documents.VerticalAlignment? VerticalAlignment
	{
		get
		{
			return verticalAlignment;
		}
		set
		{
			verticalAlignment = value;
		}
	}

	public WelriTec.Documents.TextDirection? TextDirection
	{
		get
		{
			return textDirection;
		}
		set
		{
			textDirection = value;
		}
	}

	public int Angle
	{
		get
		{
			return angle;
		}
		set
		{
			angle = value;
		}
	}

	public bool Selected
	{
		get
		{
			return selected;
		}
		set
		{
			selected = value;
		}
	}

	public bool Protected
	{
		get
		{
			return isProtected;
		}
		set
		{
			isProtected = value;
		}
	}

	public bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}

	public bool Shaded
	{
		get
		{
			return shaded;
		}
		set
		{
			shaded = value;
		}
	}

	/// <summary>
	/// Maps a shading percentage given in hundredths of a percent to a TextureStyle, in steps of
	/// 250: for example 500 gives Texture5Percent and 1250 gives Texture12Pt5Percent.
	/// </summary>
	public void SetTexture(int textureValue)
	{
		// The nested range tests narrow the value before each small switch; for example 3250 is
		// above 2250, at most 3500 and above 2750, so it reaches the switch that returns
		// Texture32Pt5Percent.
		if (textureValue <= 4750)
		{
			if (textureValue <= 2250)
			{
				if (textureValue <= 1000)
				{
					if (textureValue <= 500)
					{
						switch (textureValue)
						{
							case 500:
								TextureStyle = WelriTec.TextureStyle.Texture5Percent;
								return;
							case 250:
								TextureStyle = WelriTec.TextureStyle.Texture2Pt5Percent;
								return;
						}
					}
					else
					{
						switch (textureValue)
						{
							case 1000:
								TextureStyle = WelriTec.TextureStyle.Texture10Percent;
								return;
							case 750:
								TextureStyle = WelriTec.TextureStyle.Texture7Pt5Percent;
								return;
						}
					}
				}
				else if (textureValue <= 1500)
				{
					switch (textureValue)
					{
						case 1500:
							TextureStyle = WelriTec.TextureStyle.Texture15Percent;
							return;
						case 1250:
							TextureStyle = WelriTec.TextureStyle.Texture12Pt5Percent;
							return;
					}
				}
				else
				{
					switch (textureValue)
					{
						case 2250:
							TextureStyle = WelriTec.TextureStyle.Texture22Pt5Percent;
							return;
						case 2000:
							TextureStyle = WelriTec.TextureStyle.Texture20Percent;
							return;
						case 1750:
							TextureStyle = WelriTec.TextureStyle.Texture17Pt5Percent;
							return;
					}
				}
			}
			else if (textureValue <= 3500)
			{
				if (textureValue <= 2750)
				{
					switch (textureValue)
					{
						case 2750:
							TextureStyle = WelriTec.TextureStyle.Texture27Pt5Percent;
							return;
						case 2500:
							TextureStyle = WelriTec.TextureStyle.Texture25Percent;
							return;
					}
				}
				else
				{
					switch (textureValue)
					{
						case 3500:
							TextureStyle = WelriTec.TextureStyle.Texture35Percent;
							return;
						case 3250:
							TextureStyle = WelriTec.TextureStyle.Texture32Pt5Percent;
							return;
						case 3000:
							TextureStyle = WelriTec.TextureStyle.Texture30Percent;
							return;
					}
				}
			}
			else if (textureValue <= 4000)
			{
				switch (textureValue)
				{
					case 4000:
						TextureStyle = WelriTec.TextureStyle.Texture40Percent;
						return;
					case 3750:
						TextureStyle = WelriTec.TextureStyle.Texture37Pt5Percent;
						return;
				}
			}
			else
			{
				switch (textureValue)
				{
					case 4750:
						TextureStyle = WelriTec.TextureStyle.Texture47Pt5Percent;
						return;
					case 4500:
						TextureStyle = WelriTec.TextureStyle.Texture45Percent;
						return;
					case 4250:
						TextureStyle = WelriTec.TextureStyle.Texture42Pt5Percent;
						return;
				}
			}
		}
		else if (textureValue <= 7250)
		{
			if (textureValue <= 6000)
			{
				if (textureValue <= 5250)
				{
					switch (textureValue)
					{
						case 5250:
							TextureStyle = WelriTec.TextureStyle.Texture52Pt5Percent;
							return;
						case 5000:
							TextureStyle = WelriTec.TextureStyle.Texture50Percent;
							return;
					}
				}
				else
				{
					switch (textureValue)
					{
						case 6000:
							TextureStyle = WelriTec.TextureStyle.Texture60Percent;
							return;
						case 5750:
							TextureStyle = WelriTec.TextureStyle.Texture57Pt5Percent;
							return;
						case 5500:
							TextureStyle = WelriTec.TextureStyle.Texture55Percent;
							return;
					}
				}
			}
			else if (textureValue <= 6500)
			{
				switch (textureValue)
				{
					case 6500:
						TextureStyle = WelriTec.TextureStyle.Texture65Percent;
						return;
					case 6250:
						TextureStyle = WelriTec.TextureStyle.Texture62Pt5Percent;
						return;
				}
			}
			else
			{
				switch (textureValue)
				{
					case 7250:
						TextureStyle = WelriTec.TextureStyle.Texture72Pt5Percent;
						return;
					case 7000:
						TextureStyle = WelriTec.TextureStyle.Texture70Percent;
						return;
					case 6750:
						TextureStyle = WelriTec.TextureStyle.Texture67Pt5Percent;
						return;
				}
			}
		}
		else if (textureValue <= 8500)
		{
			if (textureValue <= 7750)
			{
				switch (textureValue)
				{
					case 7750:
						TextureStyle = WelriTec.TextureStyle.Texture77Pt5Percent;
						return;
					case 7500:
						TextureStyle = WelriTec.TextureStyle.Texture75Percent;
						return;
				}
			}
			else
			{
				switch (textureValue)
				{
					case 8500:
						TextureStyle = WelriTec.TextureStyle.Texture85Percent;
						return;
					case 8250:
						TextureStyle = WelriTec.TextureStyle.Texture82Pt5Percent;
						return;
					case 8000:
						TextureStyle = WelriTec.TextureStyle.Texture80Percent;
						return;
				}
			}
		}
		else if (textureValue <= 9000)
		{
			switch (textureValue)
			{
				case 9000:
					TextureStyle = WelriTec.TextureStyle.Texture90Percent;
					return;
				case 8750:
					TextureStyle = WelriTec.TextureStyle.Texture87Pt5Percent;
					return;
			}
		}
		else
		{
			switch (textureValue)
			{
				case 9750:
					TextureStyle = WelriTec.TextureStyle.Texture97Pt5Percent;
					return;
				case 9500:
					TextureStyle = WelriTec.TextureStyle.Texture95Percent;
					return;
				case 9250:
					TextureStyle = WelriTec.TextureStyle.Texture92Pt5Percent;
					return;
			}
		}
		// Reached only when no case matched, so 0, negative values, values above 9750 and any
		// value that is not a multiple of 250 all give TextureNone instead of an error.
		TextureStyle = WelriTec.TextureStyle.TextureNone;
	}

	/// <summary>
	/// The integer is cast to WidthType with no range check, so a number that matches no named
	/// member is stored as it is.
	/// </summary>
	public void SetWidthType(int widthTypeValue)
	{
		WidthType = (WidthType)widthTypeValue;
	}

	/// <summary>
	/// Copies the value settings and gives the copy its own Shading2 and BorderCollection, so a
	/// later change to either object does not reach the other.
	/// </summary>
	public CellFormat2 Clone()
	{
		// MemberwiseClone copies every field, which makes the nullable values, flags and enums
		// independent; only the two reference fields still point at shared objects.
		CellFormat2 result = (CellFormat2)MemberwiseClone();
		result.Shading = Shading.Clone();
		// Going through the Borders getter creates an empty collection on the source when none
		// exists yet, so after Clone both objects always hold a non-null collection.
		result.borders = Borders.Clone();
		return result;
	}
}
