/// <summary>
/// Holds one colour as a single packed 32-bit ARGB int, with alpha in the top byte followed by red,
/// green and blue, and reads each channel back out by shifting and masking. A colour is built
/// either from a raw packed int, which is kept as given, or from separate channels, which are
/// clamped to 0–255 before packing. The static fields are ready-made instances built from raw ints.
/// Instances never change after construction, compare and hash by the packed value, and can be
/// blended over a background using the foreground alpha as the weight; conversion to
/// System.Drawing.Color and to text is handed to helper classes.
/// </summary>
internal class ArgbColor
{
	private const int AlphaShift = 24;

	private const int RedShift = 16;

	private const int GreenShift = 8;

	private const int BlueShift = 0;

	/// <summary>
	/// Raw packed values go straight into the single-int constructor without clamping. A packed int
	/// is negative exactly when its alpha byte is 128 or more, because alpha holds the sign bit,
	/// and that is why every field except the last two is negative.
	/// </summary>
	public static readonly ArgbColor ArgbMinus984833 = new ArgbColor(-984833);

	public static readonly ArgbColor ArgbMinus332841 = new ArgbColor(-332841);

	public static readonly ArgbColor ArgbMinus16711681 = new ArgbColor(-16711681);

	public static readonly ArgbColor ArgbMinus8388652 = new ArgbColor(-8388652);

	public static readonly ArgbColor ArgbMinus983041 = new ArgbColor(-983041);

	public static readonly ArgbColor ArgbMinus657956 = new ArgbColor(-657956);

	public static readonly ArgbColor ArgbMinus6972 = new ArgbColor(-6972);

	public static readonly ArgbColor ArgbMinus16777216 = new ArgbColor(-16777216);

	public static readonly ArgbColor ArgbMinus5171 = new ArgbColor(-5171);

	public static readonly ArgbColor ArgbMinus16776961 = new ArgbColor(-16776961);

	public static readonly ArgbColor ArgbMinus7722014 = new ArgbColor(-7722014);

	public static readonly ArgbColor ArgbMinus5952982 = new ArgbColor(-5952982);

	public static readonly ArgbColor ArgbMinus2180985 = new ArgbColor(-2180985);

	public static readonly ArgbColor ArgbMinus10510688 = new ArgbColor(-10510688);

	public static readonly ArgbColor ArgbMinus8388864 = new ArgbColor(-8388864);

	public static readonly ArgbColor ArgbMinus2987746 = new ArgbColor(-2987746);

	public static readonly ArgbColor ArgbMinus32944 = new ArgbColor(-32944);

	public static readonly ArgbColor ArgbMinus10185235 = new ArgbColor(-10185235);

	public static readonly ArgbColor ArgbMinus1828 = new ArgbColor(-1828);

	public static readonly ArgbColor ArgbMinus2354116 = new ArgbColor(-2354116);

	/// <summary>
	/// Holds the same packed value as ArgbMinus16711681, so the two are separate objects that still
	/// compare equal under == and Equals and give the same hash.
	/// </summary>
	public static readonly ArgbColor ArgbMinus16711681B = new ArgbColor(-16711681);

	public static readonly ArgbColor ArgbMinus16777077 = new ArgbColor(-16777077);

	public static readonly ArgbColor ArgbMinus16741493 = new ArgbColor(-16741493);

	public static readonly ArgbColor ArgbMinus4684277 = new ArgbColor(-4684277);

	public static readonly ArgbColor ArgbMinus5658199 = new ArgbColor(-5658199);

	public static readonly ArgbColor ArgbMinus16751616 = new ArgbColor(-16751616);

	public static readonly ArgbColor ArgbMinus4343957 = new ArgbColor(-4343957);

	public static readonly ArgbColor ArgbMinus7667573 = new ArgbColor(-7667573);

	public static readonly ArgbColor ArgbMinus11179217 = new ArgbColor(-11179217);

	public static readonly ArgbColor ArgbMinus29696 = new ArgbColor(-29696);

	public static readonly ArgbColor ArgbMinus6737204 = new ArgbColor(-6737204);

	public static readonly ArgbColor ArgbMinus7667712 = new ArgbColor(-7667712);

	public static readonly ArgbColor ArgbMinus1468806 = new ArgbColor(-1468806);

	public static readonly ArgbColor ArgbMinus7357301 = new ArgbColor(-7357301);

	public static readonly ArgbColor ArgbMinus12042869 = new ArgbColor(-12042869);

	public static readonly ArgbColor ArgbMinus13676721 = new ArgbColor(-13676721);

	public static readonly ArgbColor ArgbMinus16724271 = new ArgbColor(-16724271);

	public static readonly ArgbColor ArgbMinus7077677 = new ArgbColor(-7077677);

	public static readonly ArgbColor ArgbMinus60269 = new ArgbColor(-60269);

	public static readonly ArgbColor ArgbMinus16728065 = new ArgbColor(-16728065);

	public static readonly ArgbColor ArgbMinus9868951 = new ArgbColor(-9868951);

	public static readonly ArgbColor ArgbMinus14774017 = new ArgbColor(-14774017);

	public static readonly ArgbColor ArgbMinus5103070 = new ArgbColor(-5103070);

	public static readonly ArgbColor ArgbMinus1296 = new ArgbColor(-1296);

	public static readonly ArgbColor ArgbMinus14513374 = new ArgbColor(-14513374);

	public static readonly ArgbColor ArgbMinus65281 = new ArgbColor(-65281);

	public static readonly ArgbColor ArgbMinus2302756 = new ArgbColor(-2302756);

	public static readonly ArgbColor ArgbMinus460545 = new ArgbColor(-460545);

	public static readonly ArgbColor ArgbMinus10496 = new ArgbColor(-10496);

	public static readonly ArgbColor ArgbMinus8355712 = new ArgbColor(-8355712);

	public static readonly ArgbColor ArgbMinus16744448 = new ArgbColor(-16744448);

	public static readonly ArgbColor ArgbMinus5374161 = new ArgbColor(-5374161);

	public static readonly ArgbColor ArgbMinus2448096 = new ArgbColor(-2448096);

	public static readonly ArgbColor ArgbMinus983056 = new ArgbColor(-983056);

	public static readonly ArgbColor ArgbMinus38476 = new ArgbColor(-38476);

	public static readonly ArgbColor ArgbMinus3318692 = new ArgbColor(-3318692);

	public static readonly ArgbColor ArgbMinus11861886 = new ArgbColor(-11861886);

	public static readonly ArgbColor ArgbMinus16 = new ArgbColor(-16);

	public static readonly ArgbColor ArgbMinus989556 = new ArgbColor(-989556);

	public static readonly ArgbColor ArgbMinus1644806 = new ArgbColor(-1644806);

	public static readonly ArgbColor ArgbMinus3851 = new ArgbColor(-3851);

	public static readonly ArgbColor ArgbMinus8586240 = new ArgbColor(-8586240);

	public static readonly ArgbColor ArgbMinus1331 = new ArgbColor(-1331);

	public static readonly ArgbColor ArgbMinus5383962 = new ArgbColor(-5383962);

	public static readonly ArgbColor ArgbMinus1015680 = new ArgbColor(-1015680);

	public static readonly ArgbColor ArgbMinus2031617 = new ArgbColor(-2031617);

	public static readonly ArgbColor ArgbMinus329006 = new ArgbColor(-329006);

	public static readonly ArgbColor ArgbMinus2894893 = new ArgbColor(-2894893);

	public static readonly ArgbColor ArgbMinus7278960 = new ArgbColor(-7278960);

	public static readonly ArgbColor ArgbMinus18751 = new ArgbColor(-18751);

	public static readonly ArgbColor ArgbMinus24454 = new ArgbColor(-24454);

	public static readonly ArgbColor ArgbMinus14634326 = new ArgbColor(-14634326);

	public static readonly ArgbColor ArgbMinus7876870 = new ArgbColor(-7876870);

	public static readonly ArgbColor ArgbMinus8943463 = new ArgbColor(-8943463);

	public static readonly ArgbColor ArgbMinus5192482 = new ArgbColor(-5192482);

	public static readonly ArgbColor ArgbMinus32 = new ArgbColor(-32);

	public static readonly ArgbColor ArgbMinus16711936 = new ArgbColor(-16711936);

	public static readonly ArgbColor ArgbMinus13447886 = new ArgbColor(-13447886);

	public static readonly ArgbColor ArgbMinus331546 = new ArgbColor(-331546);

	/// <summary>
	/// Same packed value as ArgbMinus65281; the two fields are equal by value but are not the same
	/// reference.
	/// </summary>
	public static readonly ArgbColor ArgbMinus65281B = new ArgbColor(-65281);

	public static readonly ArgbColor ArgbMinus8388608 = new ArgbColor(-8388608);

	public static readonly ArgbColor ArgbMinus10039894 = new ArgbColor(-10039894);

	public static readonly ArgbColor ArgbMinus16777011 = new ArgbColor(-16777011);

	public static readonly ArgbColor ArgbMinus4565549 = new ArgbColor(-4565549);

	public static readonly ArgbColor ArgbMinus7114533 = new ArgbColor(-7114533);

	public static readonly ArgbColor ArgbMinus12799119 = new ArgbColor(-12799119);

	public static readonly ArgbColor ArgbMinus8689426 = new ArgbColor(-8689426);

	public static readonly ArgbColor ArgbMinus16713062 = new ArgbColor(-16713062);

	public static readonly ArgbColor ArgbMinus12004916 = new ArgbColor(-12004916);

	public static readonly ArgbColor ArgbMinus3730043 = new ArgbColor(-3730043);

	public static readonly ArgbColor ArgbMinus15132304 = new ArgbColor(-15132304);

	public static readonly ArgbColor ArgbMinus655366 = new ArgbColor(-655366);

	public static readonly ArgbColor ArgbMinus6943 = new ArgbColor(-6943);

	public static readonly ArgbColor ArgbMinus6987 = new ArgbColor(-6987);

	public static readonly ArgbColor ArgbMinus8531 = new ArgbColor(-8531);

	public static readonly ArgbColor ArgbMinus16777088 = new ArgbColor(-16777088);

	public static readonly ArgbColor ArgbMinus133658 = new ArgbColor(-133658);

	public static readonly ArgbColor ArgbMinus8355840 = new ArgbColor(-8355840);

	public static readonly ArgbColor ArgbMinus9728477 = new ArgbColor(-9728477);

	public static readonly ArgbColor ArgbMinus23296 = new ArgbColor(-23296);

	public static readonly ArgbColor ArgbMinus47872 = new ArgbColor(-47872);

	public static readonly ArgbColor ArgbMinus2461482 = new ArgbColor(-2461482);

	public static readonly ArgbColor ArgbMinus1120086 = new ArgbColor(-1120086);

	public static readonly ArgbColor ArgbMinus6751336 = new ArgbColor(-6751336);

	public static readonly ArgbColor ArgbMinus5247250 = new ArgbColor(-5247250);

	public static readonly ArgbColor ArgbMinus2396013 = new ArgbColor(-2396013);

	public static readonly ArgbColor ArgbMinus4139 = new ArgbColor(-4139);

	public static readonly ArgbColor ArgbMinus9543 = new ArgbColor(-9543);

	public static readonly ArgbColor ArgbMinus3308225 = new ArgbColor(-3308225);

	public static readonly ArgbColor ArgbMinus16181 = new ArgbColor(-16181);

	public static readonly ArgbColor ArgbMinus2252579 = new ArgbColor(-2252579);

	public static readonly ArgbColor ArgbMinus5185306 = new ArgbColor(-5185306);

	public static readonly ArgbColor ArgbMinus8388480 = new ArgbColor(-8388480);

	public static readonly ArgbColor ArgbMinus65536 = new ArgbColor(-65536);

	public static readonly ArgbColor ArgbMinus4419697 = new ArgbColor(-4419697);

	public static readonly ArgbColor ArgbMinus12490271 = new ArgbColor(-12490271);

	public static readonly ArgbColor ArgbMinus7650029 = new ArgbColor(-7650029);

	public static readonly ArgbColor ArgbMinus360334 = new ArgbColor(-360334);

	public static readonly ArgbColor ArgbMinus744352 = new ArgbColor(-744352);

	public static readonly ArgbColor ArgbMinus13726889 = new ArgbColor(-13726889);

	public static readonly ArgbColor ArgbMinus2578 = new ArgbColor(-2578);

	public static readonly ArgbColor ArgbMinus6270419 = new ArgbColor(-6270419);

	public static readonly ArgbColor ArgbMinus4144960 = new ArgbColor(-4144960);

	public static readonly ArgbColor ArgbMinus7876885 = new ArgbColor(-7876885);

	public static readonly ArgbColor ArgbMinus9807155 = new ArgbColor(-9807155);

	public static readonly ArgbColor ArgbMinus9404272 = new ArgbColor(-9404272);

	public static readonly ArgbColor ArgbMinus1286 = new ArgbColor(-1286);

	public static readonly ArgbColor ArgbMinus16711809 = new ArgbColor(-16711809);

	public static readonly ArgbColor ArgbMinus12156236 = new ArgbColor(-12156236);

	public static readonly ArgbColor ArgbMinus2968436 = new ArgbColor(-2968436);

	public static readonly ArgbColor ArgbMinus16744320 = new ArgbColor(-16744320);

	public static readonly ArgbColor ArgbMinus2572328 = new ArgbColor(-2572328);

	public static readonly ArgbColor ArgbMinus40121 = new ArgbColor(-40121);

	public static readonly ArgbColor ArgbMinus12525360 = new ArgbColor(-12525360);

	public static readonly ArgbColor ArgbMinus1146130 = new ArgbColor(-1146130);

	public static readonly ArgbColor ArgbMinus663885 = new ArgbColor(-663885);

	public static readonly ArgbColor ArgbMinus1 = new ArgbColor(-1);

	public static readonly ArgbColor ArgbMinus657931 = new ArgbColor(-657931);

	public static readonly ArgbColor ArgbMinus256 = new ArgbColor(-256);

	public static readonly ArgbColor ArgbMinus6632142 = new ArgbColor(-6632142);

	public static readonly ArgbColor ArgbPos16777215 = new ArgbColor(16777215);

	public static readonly ArgbColor ArgbZero = new ArgbColor(0);

	/// <summary>
	/// The only state of the object; every channel getter, equality and the hash derive from it,
	/// and because it is readonly the shared static instances cannot be altered through any member.
	/// </summary>
	private readonly int argb;

	/// <summary>
	/// Any 32-bit int decodes to four channels of 0–255, so the value is stored as it is with no
	/// range check.
	/// </summary>
	public ArgbColor(int value)
	{
		argb = value;
	}

	/// <summary>
	/// Each channel is clamped to 0–255 and then placed in its byte. For example, (300, -5, 128,
	/// 16) becomes (255, 0, 128, 16), which packs to 0xFF008010, stored as the int -16744432.
	/// </summary>
	public ArgbColor(int alpha, int red, int green, int blue)
	{
		// Shifting 255 left by 24 sets the sign bit; in C#'s default unchecked context this gives
		// a negative int rather than an overflow exception.
		alpha = (Clamp(alpha) & 0xFF) << 24;
		red = (Clamp(red) & 0xFF) << 16;
		green = (Clamp(green) & 0xFF) << 8;
		blue = (Clamp(blue) & 0xFF);
		argb = (alpha | red | green | blue);
	}

	/// <summary>
	/// Takes red, green and blue from color and replaces only its alpha, which is clamped like any
	/// other channel; a null color throws NullReferenceException when its Red is read.
	/// </summary>
	public ArgbColor(int alpha, ArgbColor color)
		: this(alpha, color.Red, color.Green, color.Blue)
	{
	}

	/// <summary>
	/// Shorthand for a fully opaque colour, with alpha 255.
	/// </summary>
	public ArgbColor(int red, int green, int blue)
		: this(255, red, green, blue)
	{
	}

	public int Alpha
	{
		get
		{
			// For an int, >> is an arithmetic shift that copies the sign bit into the high bits,
			// so the 0xFF mask is what keeps the result in 0–255. For -16744432, the shift gives
			// -1 and the mask turns it into 255.
			return (argb >> 24) & 0xFF;
		}
	}

	public int Red
	{
		get
		{
			return (argb >> 16) & 0xFF;
		}
	}

	public int Green
	{
		get
		{
			return (argb >> 8) & 0xFF;
		}
	}

	public int Blue
	{
		get
		{
			// Blue sits in the lowest byte, so masking alone is enough.
			return argb & 0xFF;
		}
	}

	public bool IsEmpty
	{
		get
		{
			// Only the packed value 0 counts as empty, so FromArgb(0, 0, 0, 0) is empty, but a
			// fully transparent colour with any nonzero red, green or blue is not.
			return argb == 0;
		}
	}

	public bool IsGray
	{
		get
		{
			// Alpha plays no part here; the result is true only when red, green and blue are all
			// equal.
			if (Red == Green)
			{
				return Green == Blue;
			}
			return false;
		}
	}

	public System.Drawing.Color ToColor()
	{
		// The conversion in both directions is done by ColorConverter; this type only forwards the
		// call.
		return ColorConverter.ToSystemColor(this);
	}

	public static ArgbColor FromColor(System.Drawing.Color color)
	{
		return ColorConverter.FromSystemColor(color);
	}

	public static ArgbColor FromRgb(int red, int green, int blue)
	{
		return new ArgbColor(red, green, blue);
	}

	public static ArgbColor FromArgb(int alpha, int red, int green, int blue)
	{
		return new ArgbColor(alpha, red, green, blue);
	}

	/// <summary>
	/// Each channel moves from the background toward the foreground by foreground alpha / 255. With
	/// foreground alpha 128 and red 200 over a background red of 100, amount is about 0.502, so 100
	/// + 0.502 * 100 ≈ 150.2 is passed to MathUtil.RoundToInt.
	/// </summary>
	public static ArgbColor Blend(ArgbColor foreground, ArgbColor background)
	{
		float amount = (float)foreground.Alpha / 255f;
		int red = Interpolate(background.Red, foreground.Red, amount);
		int green = Interpolate(background.Green, foreground.Green, amount);
		int blue = Interpolate(background.Blue, foreground.Blue, amount);
		// The result is always opaque, and the background's own alpha is never read.
		return new ArgbColor(255, red, green, blue);
	}

	/// <summary>
	/// An amount of 0 yields from and an amount of 1 yields to. The result is not clamped here;
	/// Blend only passes amounts in 0–1, and its constructor clamps the channels in any case.
	/// </summary>
	internal static int Interpolate(int from, int to, float amount)
	{
		return MathUtil.RoundToInt(from + amount * (float)(to - from));
	}

	public override string ToString()
	{
		// Writes a '#' followed by the packed int as formatted by
		// InvariantConvert.FormatIntPatternK.
		return string.Format("#{0}", InvariantConvert.FormatIntPatternK(argb));
	}

	/// <summary>
	/// Saturates instead of wrapping, so 300 becomes 255 and -5 becomes 0; values already in 0–255
	/// pass through unchanged.
	/// </summary>
	private static int Clamp(int value)
	{
		if (value > 255)
		{
			value = 255;
		}
		else if (value < 0)
		{
			value = 0;
		}
		return value;
	}

	public int ToArgb()
	{
		return argb;
	}

	/// <summary>
	/// Returning the packed value keeps the hash consistent with Equals, since both depend only on
	/// argb.
	/// </summary>
	public override int GetHashCode()
	{
		return argb;
	}

	public override bool Equals(object obj)
	{
		// The is test returns false for null and for any object that is not an ArgbColor or a
		// subclass of it.
		if (obj is ArgbColor)
		{
			return ValueEquals(this, (ArgbColor)obj);
		}
		return false;
	}

	public static bool ValueEquals(ArgbColor left, ArgbColor right)
	{
		// Checking the reference first makes two null arguments compare equal, and it skips the
		// value compare when both are the same instance.
		if (object.ReferenceEquals(left, right))
		{
			return true;
		}
		if (object.ReferenceEquals(null, left))
		{
			return false;
		}
		if (object.ReferenceEquals(null, right))
		{
			return false;
		}
		return left.argb == right.argb;
	}

	/// <summary>
	/// ValueEquals tests for null with ReferenceEquals because using == inside it would call this
	/// operator again and recurse without end.
	/// </summary>
	public static bool operator ==(ArgbColor left, ArgbColor right)
	{
		return ValueEquals(left, right);
	}

	public static bool operator !=(ArgbColor left, ArgbColor right)
	{
		return !ValueEquals(left, right);
	}
}
