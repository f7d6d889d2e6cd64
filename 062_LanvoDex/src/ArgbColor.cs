/*
 * Holds a color as one packed 32-bit ARGB int: alpha in the top byte, then red, green and blue in
 * the lower bytes. The channel constructors clamp each value to 0..255 and pack it into that int,
 * and the channel properties read it back by shifting and masking. Blend mixes two colors into an
 * opaque result, using the foreground's alpha as the weight for Interpolate. Equals, ==, != and
 * GetHashCode all depend only on the packed int, so separate instances with the same value count
 * as equal. Conversion to and from System.Drawing.Color is handed off to ColorConverter.
 */
using System.Drawing;

internal partial class ArgbColor
{
	private const int AlphaShift = 24;
	private const int RedShift = 16;
	private const int GreenShift = 8;
	private const int BlueShift = 0;

	/// <summary>
	/// Each predefined color is built from an already packed int by the single-argument
	/// constructor, so Clamp never runs on these values; each field is one shared, readonly
	/// instance.
	/// </summary>
	public static readonly ArgbColor PredefinedColor001 = new ArgbColor(-984833);
	public static readonly ArgbColor PredefinedColor002 = new ArgbColor(-332841);
	public static readonly ArgbColor PredefinedColor003 = new ArgbColor(-16711681);
	public static readonly ArgbColor PredefinedColor004 = new ArgbColor(-8388652);
	public static readonly ArgbColor PredefinedColor005 = new ArgbColor(-983041);
	public static readonly ArgbColor PredefinedColor006 = new ArgbColor(-657956);
	public static readonly ArgbColor PredefinedColor007 = new ArgbColor(-6972);
	public static readonly ArgbColor PredefinedColor008 = new ArgbColor(-16777216);
	public static readonly ArgbColor PredefinedColor009 = new ArgbColor(-5171);
	public static readonly ArgbColor PredefinedColor010 = new ArgbColor(-16776961);
	public static readonly ArgbColor PredefinedColor011 = new ArgbColor(-7722014);
	public static readonly ArgbColor PredefinedColor012 = new ArgbColor(-5952982);
	public static readonly ArgbColor PredefinedColor013 = new ArgbColor(-2180985);
	public static readonly ArgbColor PredefinedColor014 = new ArgbColor(-10510688);
	public static readonly ArgbColor PredefinedColor015 = new ArgbColor(-8388864);
	public static readonly ArgbColor PredefinedColor016 = new ArgbColor(-2987746);
	public static readonly ArgbColor PredefinedColor017 = new ArgbColor(-32944);
	public static readonly ArgbColor PredefinedColor018 = new ArgbColor(-10185235);
	public static readonly ArgbColor PredefinedColor019 = new ArgbColor(-1828);
	public static readonly ArgbColor PredefinedColor020 = new ArgbColor(-2354116);
	/// <summary>
	/// Holds the same packed value as PredefinedColor003, so == and Equals report the two as equal
	/// even though they are separate objects.
	/// </summary>
	public static readonly ArgbColor PredefinedColor021 = new ArgbColor(-16711681);
	public static readonly ArgbColor PredefinedColor022 = new ArgbColor(-16777077);
	public static readonly ArgbColor PredefinedColor023 = new ArgbColor(-16741493);
	public static readonly ArgbColor PredefinedColor024 = new ArgbColor(-4684277);
	public static readonly ArgbColor PredefinedColor025 = new ArgbColor(-5658199);
	public static readonly ArgbColor PredefinedColor026 = new ArgbColor(-16751616);
	public static readonly ArgbColor PredefinedColor027 = new ArgbColor(-4343957);
	public static readonly ArgbColor PredefinedColor028 = new ArgbColor(-7667573);
	public static readonly ArgbColor PredefinedColor029 = new ArgbColor(-11179217);
	public static readonly ArgbColor PredefinedColor030 = new ArgbColor(-29696);
	public static readonly ArgbColor PredefinedColor031 = new ArgbColor(-6737204);
	public static readonly ArgbColor PredefinedColor032 = new ArgbColor(-7667712);
	public static readonly ArgbColor PredefinedColor033 = new ArgbColor(-1468806);
	public static readonly ArgbColor PredefinedColor034 = new ArgbColor(-7357301);
	public static readonly ArgbColor PredefinedColor035 = new ArgbColor(-12042869);
	public static readonly ArgbColor PredefinedColor036 = new ArgbColor(-13676721);
	public static readonly ArgbColor PredefinedColor037 = new ArgbColor(-16724271);
	public static readonly ArgbColor PredefinedColor038 = new ArgbColor(-7077677);
	public static readonly ArgbColor PredefinedColor039 = new ArgbColor(-60269);
	public static readonly ArgbColor PredefinedColor040 = new ArgbColor(-16728065);
	public static readonly ArgbColor PredefinedColor041 = new ArgbColor(-9868951);
	public static readonly ArgbColor PredefinedColor042 = new ArgbColor(-14774017);
	public static readonly ArgbColor PredefinedColor043 = new ArgbColor(-5103070);
	public static readonly ArgbColor PredefinedColor044 = new ArgbColor(-1296);
	public static readonly ArgbColor PredefinedColor045 = new ArgbColor(-14513374);
	public static readonly ArgbColor PredefinedColor046 = new ArgbColor(-65281);
	public static readonly ArgbColor PredefinedColor047 = new ArgbColor(-2302756);
	public static readonly ArgbColor PredefinedColor048 = new ArgbColor(-460545);
	public static readonly ArgbColor PredefinedColor049 = new ArgbColor(-10496);
	public static readonly ArgbColor PredefinedColor050 = new ArgbColor(-8355712);
	public static readonly ArgbColor PredefinedColor051 = new ArgbColor(-16744448);
	public static readonly ArgbColor PredefinedColor052 = new ArgbColor(-5374161);
	public static readonly ArgbColor PredefinedColor053 = new ArgbColor(-2448096);
	public static readonly ArgbColor PredefinedColor054 = new ArgbColor(-983056);
	public static readonly ArgbColor PredefinedColor055 = new ArgbColor(-38476);
	public static readonly ArgbColor PredefinedColor056 = new ArgbColor(-3318692);
	public static readonly ArgbColor PredefinedColor057 = new ArgbColor(-11861886);
	public static readonly ArgbColor PredefinedColor058 = new ArgbColor(-16);
	public static readonly ArgbColor PredefinedColor059 = new ArgbColor(-989556);
	public static readonly ArgbColor PredefinedColor060 = new ArgbColor(-1644806);
	public static readonly ArgbColor PredefinedColor061 = new ArgbColor(-3851);
	public static readonly ArgbColor PredefinedColor062 = new ArgbColor(-8586240);
	public static readonly ArgbColor PredefinedColor063 = new ArgbColor(-1331);
	public static readonly ArgbColor PredefinedColor064 = new ArgbColor(-5383962);
	public static readonly ArgbColor PredefinedColor065 = new ArgbColor(-1015680);
	public static readonly ArgbColor PredefinedColor066 = new ArgbColor(-2031617);
	public static readonly ArgbColor PredefinedColor067 = new ArgbColor(-329006);
	public static readonly ArgbColor PredefinedColor068 = new ArgbColor(-2894893);
	public static readonly ArgbColor PredefinedColor069 = new ArgbColor(-7278960);
	public static readonly ArgbColor PredefinedColor070 = new ArgbColor(-18751);
	public static readonly ArgbColor PredefinedColor071 = new ArgbColor(-24454);
	public static readonly ArgbColor PredefinedColor072 = new ArgbColor(-14634326);
	public static readonly ArgbColor PredefinedColor073 = new ArgbColor(-7876870);
	public static readonly ArgbColor PredefinedColor074 = new ArgbColor(-8943463);
	public static readonly ArgbColor PredefinedColor075 = new ArgbColor(-5192482);
	public static readonly ArgbColor PredefinedColor076 = new ArgbColor(-32);
	public static readonly ArgbColor PredefinedColor077 = new ArgbColor(-16711936);
	public static readonly ArgbColor PredefinedColor078 = new ArgbColor(-13447886);
	public static readonly ArgbColor PredefinedColor079 = new ArgbColor(-331546);
	/// <summary>
	/// Holds the same packed value as PredefinedColor046, so the two compare equal under == and
	/// Equals.
	/// </summary>
	public static readonly ArgbColor PredefinedColor080 = new ArgbColor(-65281);
	public static readonly ArgbColor PredefinedColor081 = new ArgbColor(-8388608);
	public static readonly ArgbColor PredefinedColor082 = new ArgbColor(-10039894);
	public static readonly ArgbColor PredefinedColor083 = new ArgbColor(-16777011);
	public static readonly ArgbColor PredefinedColor084 = new ArgbColor(-4565549);
	public static readonly ArgbColor PredefinedColor085 = new ArgbColor(-7114533);
	public static readonly ArgbColor PredefinedColor086 = new ArgbColor(-12799119);
	public static readonly ArgbColor PredefinedColor087 = new ArgbColor(-8689426);
	public static readonly ArgbColor PredefinedColor088 = new ArgbColor(-16713062);
	public static readonly ArgbColor PredefinedColor089 = new ArgbColor(-12004916);
	public static readonly ArgbColor PredefinedColor090 = new ArgbColor(-3730043);
	public static readonly ArgbColor PredefinedColor091 = new ArgbColor(-15132304);
	public static readonly ArgbColor PredefinedColor092 = new ArgbColor(-655366);
	public static readonly ArgbColor PredefinedColor093 = new ArgbColor(-6943);
	public static readonly ArgbColor PredefinedColor094 = new ArgbColor(-6987);
	public static readonly ArgbColor PredefinedColor095 = new ArgbColor(-8531);
	public static readonly ArgbColor PredefinedColor096 = new ArgbColor(-16777088);
	public static readonly ArgbColor PredefinedColor097 = new ArgbColor(-133658);
	public static readonly ArgbColor PredefinedColor098 = new ArgbColor(-8355840);
	public static readonly ArgbColor PredefinedColor099 = new ArgbColor(-9728477);
	public static readonly ArgbColor PredefinedColor100 = new ArgbColor(-23296);
	public static readonly ArgbColor PredefinedColor101 = new ArgbColor(-47872);
	public static readonly ArgbColor PredefinedColor102 = new ArgbColor(-2461482);
	public static readonly ArgbColor PredefinedColor103 = new ArgbColor(-1120086);
	public static readonly ArgbColor PredefinedColor104 = new ArgbColor(-6751336);
	public static readonly ArgbColor PredefinedColor105 = new ArgbColor(-5247250);
	public static readonly ArgbColor PredefinedColor106 = new ArgbColor(-2396013);
	public static readonly ArgbColor PredefinedColor107 = new ArgbColor(-4139);
	public static readonly ArgbColor PredefinedColor108 = new ArgbColor(-9543);
	public static readonly ArgbColor PredefinedColor109 = new ArgbColor(-3308225);
	public static readonly ArgbColor PredefinedColor110 = new ArgbColor(-16181);
	public static readonly ArgbColor PredefinedColor111 = new ArgbColor(-2252579);
	public static readonly ArgbColor PredefinedColor112 = new ArgbColor(-5185306);
	public static readonly ArgbColor PredefinedColor113 = new ArgbColor(-8388480);
	public static readonly ArgbColor PredefinedColor114 = new ArgbColor(-65536);
	public static readonly ArgbColor PredefinedColor115 = new ArgbColor(-4419697);
	public static readonly ArgbColor PredefinedColor116 = new ArgbColor(-12490271);
	public static readonly ArgbColor PredefinedColor117 = new ArgbColor(-7650029);
	public static readonly ArgbColor PredefinedColor118 = new ArgbColor(-360334);
	public static readonly ArgbColor PredefinedColor119 = new ArgbColor(-744352);
	public static readonly ArgbColor PredefinedColor120 = new ArgbColor(-13726889);
	public static readonly ArgbColor PredefinedColor121 = new ArgbColor(-2578);
	public static readonly ArgbColor PredefinedColor122 = new ArgbColor(-6270419);
	public static readonly ArgbColor PredefinedColor123 = new ArgbColor(-4144960);
	public static readonly ArgbColor PredefinedColor124 = new ArgbColor(-7876885);
	public static readonly ArgbColor PredefinedColor125 = new ArgbColor(-9807155);
	public static readonly ArgbColor PredefinedColor126 = new ArgbColor(-9404272);
	public static readonly ArgbColor PredefinedColor127 = new ArgbColor(-1286);
	public static readonly ArgbColor PredefinedColor128 = new ArgbColor(-16711809);
	public static readonly ArgbColor PredefinedColor129 = new ArgbColor(-12156236);
	public static readonly ArgbColor PredefinedColor130 = new ArgbColor(-2968436);
	public static readonly ArgbColor PredefinedColor131 = new ArgbColor(-16744320);
	/// <summary>
	/// The packed value is zero, so IsEmpty returns true for this instance.
	/// </summary>
	public static readonly ArgbColor PredefinedColor132 = new ArgbColor(-2572328);
	public static readonly ArgbColor PredefinedColor133 = new ArgbColor(-40121);
	public static readonly ArgbColor PredefinedColor134 = new ArgbColor(-12525360);
	public static readonly ArgbColor PredefinedColor135 = new ArgbColor(-1146130);
	public static readonly ArgbColor PredefinedColor136 = new ArgbColor(-663885);
	public static readonly ArgbColor PredefinedColor137 = new ArgbColor(-1);
	public static readonly ArgbColor PredefinedColor138 = new ArgbColor(-657931);
	public static readonly ArgbColor PredefinedColor139 = new ArgbColor(-256);
	public static readonly ArgbColor PredefinedColor140 = new ArgbColor(-6632142);
	public static readonly ArgbColor PredefinedColor141 = new ArgbColor(16777215);
	public static readonly ArgbColor PredefinedColor142 = new ArgbColor(0);

	/// <summary>
	/// The only state of an instance; because it is readonly, a color never changes after
	/// construction, which keeps its hash code stable when it is used as a dictionary key.
	/// </summary>
	private readonly int _argb;

	/// <summary>
	/// Creates a Color from a 32bit signed integer.
	/// </summary>
	/// <param name="argb">Source color</param>
	public ArgbColor(int argb)
	{
		// The int is stored as given with no clamping or checks. Negative values are normal here:
		// any alpha of 128 or more sets the sign bit, so alpha 128 with all color channels 0 packs
		// to -2147483648.
		this._argb = argb;
	}

	/// <summary>
	/// Packs four channel values into one int. Each channel is first clamped to 0..255, so
	/// out-of-range input saturates instead of spilling into a neighbouring byte. For example,
	/// (255, 300, -5, 16) becomes alpha 255, red 255, green 0, blue 16, which is 0xFFFF0010.
	/// </summary>
	public ArgbColor(int alpha, int red, int green, int blue)
	{
		// Shifting an alpha of 128 or more into the top byte gives a negative int; the OR below
		// still joins the four bytes correctly because each channel occupies its own byte.
		alpha = (Clamp(alpha) & 255) << 24;
		red = (Clamp(red) & 255) << 16;
		green = (Clamp(green) & 255) << 8;
		blue = (Clamp(blue) & 255);
		_argb = alpha | red | green | blue;
	}

	/// <summary>
	/// Keeps the red, green and blue of baseColor and replaces only its alpha, which is clamped
	/// like the others. Passing a null baseColor throws when its channel properties are read.
	/// </summary>
	public ArgbColor(int alpha, ArgbColor baseColor) : this(alpha, baseColor.Red, baseColor.Green, baseColor.Blue)
	{
	}

	/// <summary>
	/// Colors built from three channels are always fully opaque, with alpha 255.
	/// </summary>
	public ArgbColor(int red, int green, int blue) : this(255, red, green, blue)
	{
	}

	/// <summary>
	/// Gets the Alpha channel value.
	/// </summary>
	public int Alpha { get { return (_argb >> 24) & 0xFF; } }

	/// <summary>
	/// Gets the Red channel value.
	/// </summary>
	public int Red { get { return (_argb >> 16) & 0xFF; } }

	/// <summary>
	/// Gets the Green channel value.
	/// </summary>
	public int Green { get { return (_argb >> 8) & 0xFF; } }

	/// <summary>
	/// Gets the Blue channel value.
	/// </summary>
	public int Blue { get { return _argb & 0xFF; } }

	/// <summary>
	/// Gets a value indicating whether this instance is an empty color.
	/// </summary>
	public bool IsEmpty { get { return (_argb == 0); } }

	/// <summary>
	/// True when red, green and blue are all equal; alpha plays no part, so a transparent and an
	/// opaque color with equal channels are both gray.
	/// </summary>
	public bool IsGray
	{
		get
		{
			return Red == Green && Green == Blue;
		}
	}

	/// <summary>
	/// The conversion itself happens in ColorConverter; this method only forwards the instance to
	/// it.
	/// </summary>
	public System.Drawing.Color ToColor()
	{
		return ColorConverter.ToSystemColor(this);
	}

	/// <summary>
	/// Mirror of ToColor: ColorConverter.FromSystemColor builds the ArgbColor from the
	/// System.Drawing.Color.
	/// </summary>
	public static ArgbColor FromColor(System.Drawing.Color color)
	{
		return ColorConverter.FromSystemColor(color);
	}

	/// <summary>
	/// Same as the three-channel constructor, so the result has alpha 255 and clamped channels.
	/// </summary>
	public static ArgbColor FromRgb(int r, int g, int b)
	{
		return new ArgbColor(r, g, b);
	}

	public static ArgbColor FromArgb(int a, int r, int g, int b)
	{
		return new ArgbColor(a, r, g, b);
	}

	/// <summary>
	/// Weights the foreground by its own alpha and moves each background channel toward it. For
	/// example, a foreground with alpha 128 and red 200 over a background with red 100 gives ratio
	/// 128/255 ≈ 0.502, so red ≈ 100 + 0.502 × 100 = 150.2 before rounding. The background's alpha
	/// is ignored and the result is always opaque. A foreground alpha of 0 returns the background's
	/// channels, and 255 returns the foreground's.
	/// </summary>
	public static ArgbColor Blend(ArgbColor foreground, ArgbColor background)
	{
		var ratio = foreground.Alpha / 255.0f;
		var red = Interpolate(background.Red, foreground.Red, ratio);
		var green = Interpolate(background.Green, foreground.Green, ratio);
		var blue = Interpolate(background.Blue, foreground.Blue, ratio);

		return new ArgbColor(255, red, green, blue);
	}

	/// <summary>
	/// Linear step from colorA at ratio 0 to colorB at ratio 1, converted to an int by
	/// MathUtil.RoundToInt. Blend only passes ratios between 0 and 1; a ratio outside that range
	/// would give a value outside the two inputs, and the ArgbColor constructor would then clamp
	/// it.
	/// </summary>
	internal static int Interpolate(int colorA, int colorB, float ratio)
	{
		return MathUtil.RoundToInt(colorA + ratio * (colorB - colorA));
	}

	/// <summary>
	/// The format pattern comes from PdfNamedAction.DecryptString, and the packed int, formatted by
	/// InvariantConvert, is the only argument inserted into it.
	/// </summary>
	public override string ToString()
	{
		return string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("[argb:0\u08faX8]", 2), (object)InvariantConvert.FormatIntWithDefaultPattern(_argb));
	}

	/// <summary>
	/// Saturates instead of wrapping: -1 becomes 0, 256 becomes 255, and any value from 0 to 255
	/// passes through unchanged.
	/// </summary>
	private static int Clamp(int value)
	{
		switch (value)
		{
			case int s when s < 0: return 0;
			case int s when s > 255: return 255;
			default: return value;
		}
	}

	/// <summary>
	/// Returns the packed value exactly as stored, so new ArgbColor(c.ToArgb()) is equal to c.
	/// </summary>
	public int ToArgb()
	{
		return this._argb;
	}

	/// <summary>
	/// The hash is the packed int itself, so colors that are equal under AreEqual always share a
	/// hash code.
	/// </summary>
	public override int GetHashCode()
	{
		return _argb;
	}

	/// <summary>
	/// Returns false for null and for any object that is not an ArgbColor, because the type test
	/// fails in both cases; otherwise the check goes through AreEqual.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is ArgbColor) return AreEqual(this, (ArgbColor)obj);
		return false;
	}

	/// <summary>
	/// The reference check comes first so that two null arguments count as equal. After it, a
	/// single null returns false instead of throwing, and two non-null colors are equal exactly
	/// when their packed ints match.
	/// </summary>
	public static bool AreEqual(ArgbColor a, ArgbColor b)
	{
		if (object.ReferenceEquals(a, b)) return true;
		if (object.ReferenceEquals(null, a)) return false;
		if (object.ReferenceEquals(null, b)) return false;
		return a._argb == b._argb;
	}

	/// <summary>
	/// Both operators go through AreEqual, so comparing a color with null never throws, and != is
	/// always the exact opposite of ==.
	/// </summary>
	public static bool operator ==(ArgbColor a, ArgbColor b) { return AreEqual(a, b); }
	public static bool operator !=(ArgbColor a, ArgbColor b) { return !AreEqual(a, b); }
}
