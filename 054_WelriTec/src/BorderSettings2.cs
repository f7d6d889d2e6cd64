/*
 * Holds one border's style, width, colour, spacing, shadow and frame flags, and supplies the
 * geometry and ranking rules used to draw and compare borders. An instance is either standalone or
 * linked to an entry of a BorderCollection: while linked, every getter except the three text
 * getters returns the linked entry's value. The public setters and the clamping SetWidth and
 * SetSpacing overloads first call Unlink, which copies the linked values in and drops the link.
 * Static tables built in the static constructor supply dash patterns, segment patterns, mirror
 * pairs and style indices to the width, segment and priority helpers.
 */
using System;
using System.Collections;
using System.Drawing;

using WelriTec.Documents;

internal class BorderSettings2
{
	#region Fields

	private const int MaxWidth = 31;

	private const int MaxSpacing = 31;

	/// <summary>
	/// Non-null means linked: getters then read the entry the owner returns for ownerIndex instead
	/// of this object's fields.
	/// </summary>
	private BorderCollection owner;

	private int ownerIndex;

	private BorderStyle style;

	/// <summary>
	/// Raw stored units; Width() returns them as-is for complex styles and converts them through
	/// UnitConverter2 otherwise.
	/// </summary>
	private int width;

	/// <summary>
	/// Empty stands for no colour, and Reset tests IsEmpty to decide whether the colour changed.
	/// </summary>
	private Color color = System.Drawing.Color.Empty;

	private int spacing;

	private bool shadow;

	private bool frame;

	private string firstText;

	private string secondText;

	private string thirdText;

	/// <summary>
	/// Keyed by BorderStyle: dash and gap lengths that GetScaledDashPattern multiplies by a scale.
	/// </summary>
	private static readonly Hashtable dashPatterns;

	private static readonly Hashtable dashWidthFactors;

	/// <summary>
	/// Per-style stripe widths; positive entries scale with the border width, negative ones are
	/// fixed sizes of their absolute value.
	/// </summary>
	private static readonly Hashtable segmentPatterns;

	/// <summary>
	/// Each pair is stored once, keyed by the thin-first style; AreMirrorStyles looks it up in both
	/// directions.
	/// </summary>
	private static readonly Hashtable mirrorStyles;

	private static readonly Hashtable styleIndices;

	/// <summary>
	/// Created first in the static constructor, before the tables exist; this works because the
	/// parameterless constructor calls only Reset, which reads no table.
	/// </summary>
	internal static readonly BorderSettings2 Default;

	#endregion

	#region Constructors

	internal BorderSettings2()
	{
		Reset();
	}

	internal BorderSettings2(BorderStyle style, int width, Color color)
	{
		this.style = style;
		this.width = width;
		this.color = color;
	}

	/// <summary>
	/// Creates a linked instance: no field of its own is set, so the getters report the owner's
	/// entry until a setter unlinks it.
	/// </summary>
	internal BorderSettings2(BorderCollection owner, int ownerIndex)
	{
		this.owner = owner;
		this.ownerIndex = ownerIndex;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Clears the link and every property; ownerIndex is left as it was. Each RecordChange call
	/// gets the old value, so it must come before the field is overwritten.
	/// </summary>
	public void Reset()
	{
		owner = null;
		RecordChange(style != BorderStyle.None, BorderPropertyKey.Style, style);
		style = BorderStyle.None;
		RecordChange(width != 0, BorderPropertyKey.Width, width);
		width = 0;
		RecordChange(!color.IsEmpty, BorderPropertyKey.Color, color);
		color = System.Drawing.Color.Empty;
		RecordChange(spacing != 0, BorderPropertyKey.Spacing, spacing);
		spacing = 0;
		RecordChange(shadow, BorderPropertyKey.Shadow, shadow);
		shadow = false;
		RecordChange(frame, BorderPropertyKey.Frame, frame);
		frame = false;
		NotifyChanged(this, null);
		firstText = null;
		secondText = null;
		thirdText = null;
	}

	#endregion
	#region Properties

	public BorderStyle Style()
	{
		if (IsLinked())
		{
			return LinkedBorder().Style();
		}

		return style;
	}

	/// <summary>
	/// Setting None also forces the width to zero; the 0d literal selects the double overload,
	/// which runs through SetWidth and returns early because the width is not positive.
	/// </summary>
	public void Style(BorderStyle value)
	{
		Unlink();
		RecordChange(style != value, BorderPropertyKey.Style, style);
		style = value;

		if (value == BorderStyle.None)
		{
			Width(0d);
		}

		NotifyChanged(this, null);
	}

	/// <summary>
	/// Complex styles (enum value 64 or above) report the raw stored units; all others pass them
	/// through UnitConverter2.abnc.
	/// </summary>
	public double Width()
	{
		if (IsLinked())
		{
			return LinkedBorder().Width();
		}
		if (IsComplexStyle())
		{
			return width;
		}
		return UnitConverter2.abnc(width);
	}

	/// <summary>
	/// Strict: a value that clamping to 0..31 would change throws ArgumentOutOfRangeException
	/// instead of being clamped.
	/// </summary>
	public void Width(double value)
	{
		SetWidth(value, true);
	}

	/// <summary>
	/// A styled border with zero width still counts as 0.25 wide, so it stays visible; with no
	/// style the zero is returned unchanged.
	/// </summary>
	internal double EffectiveWidth()
	{
		double result = Width();
		if (result != 0d)
		{
			return result;
		}
		if (HasStyle())
		{
			return 0.25;
		}
		return result;
	}

	internal bool IsComplexStyle()
	{
		return (int)Style() >= 64;
	}

	public bool HasStyle()
	{
		return Style() != BorderStyle.None;
	}

	/// <summary>
	/// The first extent counts only when a style is set, the second counts regardless. For example
	/// None with 1 and 0 gives false, while None with 0 and 2 gives true.
	/// </summary>
	internal static bool HasPositiveExtent(BorderStyle style, float first, float second)
	{
		if (style != BorderStyle.None && first > 0f)
		{
			return true;
		}
		return second > 0f;
	}

	internal float TotalWidth()
	{
		return GetStyleWidth(Style(), (float)EffectiveWidth());
	}

	/// <summary>
	/// Example: Single with width 1 gives a total of 1, a shadow doubles that to 2, and spacing 3
	/// brings it to 5; an unstyled border is always 0.
	/// </summary>
	internal float LayoutWidth()
	{
		if (!HasStyle())
		{
			return 0f;
		}
		float num = TotalWidth();
		if (Shadow())
		{
			num *= 2f;
		}
		num += (float)Spacing();
		return num;
	}

	public Color Color()
	{
		return Color2();
	}

	public void Color(Color value)
	{
		Color2(value);
	}

	internal Color Color2()
	{
		if (IsLinked())
		{
			return LinkedBorder().Color2();
		}
		return color;
	}

	internal void Color2(Color value)
	{
		Unlink();
		RecordChange(color != value, BorderPropertyKey.Color, color);
		color = value;
		NotifyChanged(this, null);
	}

	public double Spacing()
	{
		if (IsLinked())
		{
			return LinkedBorder().Spacing();
		}
		return spacing;
	}

	public void Spacing(double value)
	{
		SetSpacing(value, true);
	}

	public bool Shadow()
	{
		if (IsLinked())
		{
			return LinkedBorder().Shadow();
		}
		return shadow;
	}

	public void Shadow(bool value)
	{
		Unlink();
		RecordChange(shadow != value, BorderPropertyKey.Shadow, shadow);
		shadow = value;
		NotifyChanged(this, null);
	}

	internal bool Frame()
	{
		if (IsLinked())
		{
			return LinkedBorder().Frame();
		}
		return frame;
	}

	internal void Frame(bool value)
	{
		Unlink();
		RecordChange(frame != value, BorderPropertyKey.Frame, frame);
		frame = value;
		NotifyChanged(this, null);
	}

	/// <summary>
	/// The three text values are plain fields: they are not resolved through the link, do not
	/// unlink and record no change.
	/// </summary>
	internal string FirstText()
	{
		return firstText;
	}

	internal void FirstText(string value)
	{
		firstText = value;
	}

	internal string SecondText()
	{
		return secondText;
	}

	internal void SecondText(string value)
	{
		secondText = value;
	}

	internal string ThirdText()
	{
		return thirdText;
	}

	internal void ThirdText(string value)
	{
		thirdText = value;
	}

	internal int Width2()
	{
		return width;
	}

	/// <summary>
	/// Writes the raw field without unlinking, so while linked the getters keep reporting the
	/// linked entry's width; callers that need the new value to show must unlink first, as SetWidth
	/// does.
	/// </summary>
	internal void Width(int value)
	{
		RecordChange(width != value, BorderPropertyKey.Width, width);
		width = value;
		NotifyChanged(this, null);
	}

	internal int Spacing2()
	{
		return spacing;
	}

	internal void Spacing(int value)
	{
		RecordChange(spacing != value, BorderPropertyKey.Spacing, spacing);
		spacing = value;
		NotifyChanged(this, null);
	}

	/// <summary>
	/// Styles without a segment pattern, such as Single or the dash styles, count as one segment.
	/// </summary>
	internal int SegmentCount()
	{
		float[] array = (float[])segmentPatterns[Style()];
		if (array != null)
		{
			return array.Length;
		}
		return 1;
	}

	internal void SetWidth(double value)
	{
		SetWidth(value, false);
	}

	/// <summary>
	/// Clamps to 0..31, throws only in strict mode, and rounds to units for complex styles or
	/// converts through UnitConverter2.abnm otherwise. Unlink must run before Width(units) because
	/// that overload does not unlink. A positive width on an unstyled border switches it to Single.
	/// </summary>
	private void SetWidth(double value, bool strict)
	{
		double clamped = MathUtil.Clamp(value, 0d, 31d);
		if (clamped != value && strict)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		Unlink();
		int units;
		if (IsComplexStyle())
		{
			units = MathUtil.RoundToInt(clamped);
		}
		else
		{
			units = UnitConverter2.abnm(clamped);
		}
		Width(units);
		if (!(clamped > 0d))
		{
			return;
		}
		if (Style() != BorderStyle.None)
		{
			return;
		}
		Style(BorderStyle.Single);
	}

	internal void SetSpacing(double value)
	{
		SetSpacing(value, false);
	}

	/// <summary>
	/// Out-of-range input throws in strict mode and is clamped to 0 or 31 otherwise; the int cast
	/// then truncates, so 2.7 is stored as 2.
	/// </summary>
	private void SetSpacing(double value, bool strict)
	{
		if (value < 0d)
		{
			if (strict)
			{
				throw new ArgumentOutOfRangeException("value");
			}
			value = 0d;
		}
		else if (value > 31d)
		{
			if (strict)
			{
				throw new ArgumentOutOfRangeException("value");
			}
			value = 31d;
		}
		Unlink();
		Spacing((int)value);
	}

	/// <summary>
	/// Compares the resolved values, so a linked and a standalone border with the same effective
	/// properties are equal. Width uses the converted Width(), and the texts use string equality by
	/// value.
	/// </summary>
	internal bool IsEqualTo(BorderSettings2 other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		if (Style() != other.Style())
		{
			return false;
		}
		if (Width() != other.Width())
		{
			return false;
		}
		Color ownColor = Color2();
		if (!ownColor.Equals(other.Color2()))
		{
			return false;
		}
		if (Spacing() != other.Spacing())
		{
			return false;
		}
		if (Frame() != other.Frame())
		{
			return false;
		}
		if (Shadow() != other.Shadow())
		{
			return false;
		}
		if (FirstText() != other.FirstText())
		{
			return false;
		}
		if (SecondText() != other.SecondText())
		{
			return false;
		}
		return ThirdText() == other.ThirdText();
	}

	/// <summary>
	/// Only an object whose exact type is BorderSettings2 can be equal; subclasses are rejected
	/// before IsEqualTo runs.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (object.ReferenceEquals(null, obj))
		{
			return false;
		}
		if (object.ReferenceEquals(this, obj))
		{
			return true;
		}
		if (obj.GetType() != typeof(BorderSettings2))
		{
			return false;
		}
		return IsEqualTo((BorderSettings2)obj);
	}

	/// <summary>
	/// Mixes the raw fields, each multiplied in by 397 and combined with XOR; a null text
	/// contributes 0.
	/// </summary>
	public override int GetHashCode()
	{
		int value = (int)style;
		value = value * 397 ^ width;
		value = value * 397 ^ color.GetHashCode();
		value = value * 397 ^ spacing;
		value = value * 397 ^ shadow.GetHashCode();
		value = value * 397 ^ frame.GetHashCode();
		value = value * 397 ^ ((firstText != null) ? firstText.GetHashCode() : 0);
		value = value * 397 ^ ((secondText != null) ? secondText.GetHashCode() : 0);
		value = value * 397 ^ ((thirdText != null) ? thirdText.GetHashCode() : 0);
		return value;
	}

	/// <summary>
	/// An unstyled border matches nothing, not even an identical unstyled one.
	/// </summary>
	internal bool MatchesVisibleStyle(BorderSettings2 other)
	{
		if (HasStyle())
		{
			return IsEqualTo(other);
		}
		return false;
	}

	internal bool HasSameStyle(BorderSettings2 other)
	{
		return AreMirrorStyles(Style(), other.Style());
	}

	/// <summary>
	/// True only for a mirror pair, in either order; a style compared with itself gives false,
	/// which is why IsSameBorder checks plain equality separately.
	/// </summary>
	internal static bool AreMirrorStyles(BorderStyle first, BorderStyle second)
	{
		if (mirrorStyles.ContainsKey(first) && (BorderStyle)mirrorStyles[first] == second)
		{
			return true;
		}
		if (mirrorStyles.ContainsKey(second) && (BorderStyle)mirrorStyles[second] == first)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only multi-segment styles can match; Single and other unlisted styles return false at once.
	/// mirrored is set before the style check and is true when the two styles are a mirror pair.
	/// Colour and spacing are not compared, only style, width and frame.
	/// </summary>
	internal bool IsSameBorder(BorderSettings2 other, out bool mirrored)
	{
		if (!HasStyle() || SegmentCount() == 1)
		{
			mirrored = false;
			return false;
		}
		mirrored = HasSameStyle(other);
		if (Style() != other.Style() && !mirrored)
		{
			return false;
		}
		if (Width() != other.Width())
		{
			return false;
		}
		return Frame() == other.Frame();
	}

	private BorderSettings2 LinkedBorder()
	{
		return (BorderSettings2)owner.__n6b86b273ff34fce19d6b804e(ownerIndex);
	}

	public bool HasOwner()
	{
		return IsLinked();
	}

	internal bool IsLinked()
	{
		return owner != null;
	}

	/// <summary>
	/// Refused while linked; an unlinked instance gets a shallow copy of its fields.
	/// </summary>
	internal BorderSettings2 Clone()
	{
		if (IsLinked())
		{
			throw new InvalidOperationException("Can't clone a BorderSimple in inherited state.");
		}
		return (BorderSettings2)MemberwiseClone();
	}
	#endregion

	/// <summary>
	/// CopyFrom must run while owner is still set, because LinkedBorder reads owner to find the
	/// source.
	/// </summary>
	private void Unlink()
	{
		if (!IsLinked())
		{
			return;
		}
		CopyFrom(LinkedBorder());
		RecordChange(owner != null, BorderPropertyKey.Owner, owner);
		owner = null;
		NotifyChanged(this, null);
	}

	/// <summary>
	/// Style, colour, shadow and frame are read through the source's getters, which resolve the
	/// source's own link, whereas width and spacing are read from its raw fields through Width2 and
	/// Spacing2.
	/// </summary>
	private void CopyFrom(BorderSettings2 source)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		RecordChange(ownerIndex != source.ownerIndex, BorderPropertyKey.OwnerIndex, ownerIndex);
		ownerIndex = source.ownerIndex;
		RecordChange(style != source.Style(), BorderPropertyKey.Style, style);
		style = source.Style();
		RecordChange(width != source.Width2(), BorderPropertyKey.Width, width);
		width = source.Width2();
		RecordChange(color != source.Color2(), BorderPropertyKey.Color, color);
		color = source.Color2();
		RecordChange(spacing != source.Spacing2(), BorderPropertyKey.Spacing, spacing);
		spacing = source.Spacing2();
		RecordChange(shadow != source.Shadow(), BorderPropertyKey.Shadow, shadow);
		shadow = source.Shadow();
		RecordChange(frame != source.Frame(), BorderPropertyKey.Frame, frame);
		frame = source.Frame();
		NotifyChanged(this, null);
		firstText = source.FirstText();
		secondText = source.SecondText();
		thirdText = source.ThirdText();
	}

	/// <summary>
	/// Returns a scaled copy so the shared table keeps its base values; for example DotDash at
	/// scale 2 gives 14, 6, 6, 6. Styles without a pattern give null.
	/// </summary>
	internal static float[] GetScaledDashPattern(BorderStyle style, float scale)
	{
		float[] pattern = (float[])dashPatterns[style];
		if (pattern == null)
		{
			return null;
		}
		float[] array = (float[])pattern.Clone();
		for (int num = 0; num < array.Length; num++)
		{
			array[num] *= scale;
		}
		return array;
	}

	/// <summary>
	/// The scale argument is not used. Only the five dash styles have entries; for any other style
	/// the lookup yields null and the float unboxing throws.
	/// </summary>
	internal static float GetDashWidthFactor(BorderStyle style, float scale)
	{
		return (float)dashWidthFactors[style];
	}

	/// <summary>
	/// Positive entries are multiplied by the scale, negative ones become fixed absolute sizes and
	/// zeros stay zero. A style without a pattern gets a single stripe equal to the scale.
	/// </summary>
	internal static float[] GetSegmentPattern(BorderStyle style, float scale)
	{
		float[] pattern = (float[])segmentPatterns[style];
		if (pattern == null)
		{
			float[] single = new float[1];
			single[0] = scale;
			return single;
		}
		float[] array = (float[])pattern.Clone();
		for (int num = 0; num < array.Length; num++)
		{
			if (array[num] >= 0f)
			{
				array[num] *= scale;
			}
			else
			{
				array[num] = Math.Abs(array[num]);
			}
		}
		return array;
	}

	internal static int GetSegmentCount(BorderStyle style)
	{
		float[] array = (float[])segmentPatterns[style];
		if (array != null)
		{
			return array.Length;
		}
		return 1;
	}

	/// <summary>
	/// For multi-segment styles the total is the sum of the scaled pattern. For example
	/// ThinThickSmallGap at width 2 gives 2 + 0.75 + 0.75 = 3.5, and Emboss3D at width 2 gives 0.5
	/// + 0 + 2 + 0 + 0.5 = 3. Thick and Hairline are always 0.75, whatever the width.
	/// </summary>
	internal static float GetStyleWidth(BorderStyle style, float width)
	{
		switch (style)
		{
			case BorderStyle.None:
				return 0f;
			case BorderStyle.Thick:
			case BorderStyle.Hairline:
				return 0.75f;
			case BorderStyle.Double:
			case BorderStyle.Triple:
			case BorderStyle.ThinThickSmallGap:
			case BorderStyle.ThickThinSmallGap:
			case BorderStyle.ThinThickThinSmallGap:
			case BorderStyle.ThinThickMediumGap:
			case BorderStyle.ThickThinMediumGap:
			case BorderStyle.ThinThickThinMediumGap:
			case BorderStyle.ThinThickLargeGap:
			case BorderStyle.ThickThinLargeGap:
			case BorderStyle.ThinThickThinLargeGap:
			case BorderStyle.Emboss3D:
			case BorderStyle.Engrave3D:
				{
					float num = 0f;
					float[] array = GetSegmentPattern(style, width);
					for (int i = 0; i < array.Length; i++)
					{
						num += array[i];
					}
					return num;
				}
			case BorderStyle.Wave:
				return 2.5f * width;
			case BorderStyle.DoubleWave:
				return 6.75f * width;
			default:
				return width;
		}
	}

	/// <summary>
	/// Styles missing from the table rank as 0, the same as None.
	/// </summary>
	internal int GetStyleIndex()
	{
		object obj = styleIndices[Style()];
		if (obj == null)
		{
			return 0;
		}
		return (int)obj;
	}

	/// <summary>
	/// Dot and DashLargeGap have a fixed priority of 1; other styles use index times raw width, so
	/// Double (index 3) with width 4 scores 12 and None always scores 0.
	/// </summary>
	internal int GetPriority()
	{
		if (Style() == BorderStyle.Dot || Style() == BorderStyle.DashLargeGap)
		{
			return 1;
		}
		return GetStyleIndex() * Width2();
	}

	/// <summary>
	/// Decides in this order: higher priority, then higher style index, then lower brightness, then
	/// lower B + 2G, then lower green, with an exact tie going to first. For example, with equal
	/// style and width, black (brightness 0) beats white (255 + 255 + 510 = 1020).
	/// </summary>
	internal static BorderSettings2 ChooseDominant(BorderSettings2 first, BorderSettings2 second)
	{
		if (first == null)
		{
			return second;
		}
		if (second == null)
		{
			return first;
		}
		if (first.GetPriority() != second.GetPriority())
		{
			if (first.GetPriority() > second.GetPriority())
			{
				return first;
			}
			return second;
		}
		int firstIndex = first.GetStyleIndex();
		int secondIndex = second.GetStyleIndex();
		if (firstIndex != secondIndex)
		{
			if (firstIndex > secondIndex)
			{
				return first;
			}
			return second;
		}
		int firstWeight = first.GetBrightness();
		int secondWeight = second.GetBrightness();
		if (firstWeight != secondWeight)
		{
			if (firstWeight < secondWeight)
			{
				return first;
			}
			return second;
		}
		firstWeight = first.GetBlueGreenWeight();
		secondWeight = second.GetBlueGreenWeight();
		if (firstWeight != secondWeight)
		{
			if (firstWeight < secondWeight)
			{
				return first;
			}
			return second;
		}
		if (first.GetGreen() <= second.GetGreen())
		{
			return first;
		}
		return second;
	}

	private int GetBrightness()
	{
		return Color().R + Color().B + 2 * Color().G;
	}

	private int GetBlueGreenWeight()
	{
		return Color().B + 2 * Color().G;
	}

	private int GetGreen()
	{
		return Color().G;
	}

	static BorderSettings2()
	{
		Default = new BorderSettings2();
		dashPatterns = new Hashtable();
		dashPatterns.Add(BorderStyle.Dot, new float[2]
		{
			1f,
			1f
		});
		dashPatterns.Add(BorderStyle.DashSmallGap, new float[2]
		{
			4f,
			1f
		});
		dashPatterns.Add(BorderStyle.DashLargeGap, new float[2]
		{
			4f,
			4f
		});
		dashPatterns.Add(BorderStyle.DotDash, new float[4]
		{
			7f,
			3f,
			3f,
			3f
		});
		dashPatterns.Add(BorderStyle.DotDotDash, new float[6]
		{
			6f,
			2f,
			2f,
			2f,
			2f,
			2f
		});
		dashWidthFactors = new Hashtable();
		dashWidthFactors.Add(BorderStyle.Dot, 2f);
		dashWidthFactors.Add(BorderStyle.DashSmallGap, 5f);
		dashWidthFactors.Add(BorderStyle.DashLargeGap, 8f);
		dashWidthFactors.Add(BorderStyle.DotDash, 16f);
		dashWidthFactors.Add(BorderStyle.DotDotDash, 16f);
		segmentPatterns = new Hashtable();
		segmentPatterns.Add(BorderStyle.Double, new float[3]
		{
			1f,
			1f,
			1f
		});
		segmentPatterns.Add(BorderStyle.Triple, new float[5]
		{
			1f,
			1f,
			1f,
			1f,
			1f
		});
		segmentPatterns.Add(BorderStyle.ThinThickSmallGap, new float[3]
		{
			1f,
			-0.75f,
			-0.75f
		});
		segmentPatterns.Add(BorderStyle.ThickThinSmallGap, new float[3]
		{
			-0.75f,
			-0.75f,
			1f
		});
		segmentPatterns.Add(BorderStyle.ThinThickMediumGap, new float[3]
		{
			1f,
			0.5f,
			0.5f
		});
		segmentPatterns.Add(BorderStyle.ThickThinMediumGap, new float[3]
		{
			0.5f,
			0.5f,
			1f
		});
		segmentPatterns.Add(BorderStyle.ThinThickLargeGap, new float[3]
		{
			-1.5f,
			1f,
			-0.75f
		});
		segmentPatterns.Add(BorderStyle.ThickThinLargeGap, new float[3]
		{
			-0.75f,
			1f,
			-1.5f
		});
		segmentPatterns.Add(BorderStyle.ThinThickThinSmallGap, new float[5]
		{
			-0.75f,
			-0.75f,
			1f,
			-0.75f,
			-0.75f
		});
		segmentPatterns.Add(BorderStyle.ThinThickThinMediumGap, new float[5]
		{
			0.5f,
			0.5f,
			1f,
			0.5f,
			0.5f
		});
		segmentPatterns.Add(BorderStyle.ThinThickThinLargeGap, new float[5]
		{
			-0.75f,
			1f,
			-1.5f,
			1f,
			-0.75f
		});
		segmentPatterns.Add(BorderStyle.Emboss3D, new float[5]
		{
			0.25f,
			0f,
			1f,
			0f,
			0.25f
		});
		segmentPatterns.Add(BorderStyle.Engrave3D, new float[5]
		{
			0.25f,
			0f,
			1f,
			0f,
			0.25f
		});
		mirrorStyles = new Hashtable();
		mirrorStyles.Add(BorderStyle.ThinThickSmallGap, BorderStyle.ThickThinSmallGap);
		mirrorStyles.Add(BorderStyle.ThinThickMediumGap, BorderStyle.ThickThinMediumGap);
		mirrorStyles.Add(BorderStyle.ThinThickLargeGap, BorderStyle.ThickThinLargeGap);
		// Single and Hairline share index 1, so they tie in ChooseDominant until colour decides.
		styleIndices = new Hashtable(27);
		styleIndices.Add(BorderStyle.Single, 1);
		styleIndices.Add(BorderStyle.Thick, 2);
		styleIndices.Add(BorderStyle.Double, 3);
		styleIndices.Add(BorderStyle.Dot, 4);
		styleIndices.Add(BorderStyle.DashLargeGap, 5);
		styleIndices.Add(BorderStyle.DotDash, 8);
		styleIndices.Add(BorderStyle.DotDotDash, 9);
		styleIndices.Add(BorderStyle.Triple, 10);
		styleIndices.Add(BorderStyle.ThinThickSmallGap, 11);
		styleIndices.Add(BorderStyle.ThickThinSmallGap, 12);
		styleIndices.Add(BorderStyle.ThinThickThinSmallGap, 13);
		styleIndices.Add(BorderStyle.ThinThickMediumGap, 14);
		styleIndices.Add(BorderStyle.ThickThinMediumGap, 15);
		styleIndices.Add(BorderStyle.ThinThickThinMediumGap, 16);
		styleIndices.Add(BorderStyle.ThinThickLargeGap, 17);
		styleIndices.Add(BorderStyle.ThickThinLargeGap, 18);
		styleIndices.Add(BorderStyle.ThinThickThinLargeGap, 19);
		styleIndices.Add(BorderStyle.Wave, 20);
		styleIndices.Add(BorderStyle.DoubleWave, 21);
		styleIndices.Add(BorderStyle.DashSmallGap, 22);
		styleIndices.Add(BorderStyle.DashDotStroker, 23);
		styleIndices.Add(BorderStyle.Emboss3D, 24);
		styleIndices.Add(BorderStyle.Engrave3D, 25);
		styleIndices.Add(BorderStyle.Outset, 26);
		styleIndices.Add(BorderStyle.Inset, 27);
		styleIndices.Add(BorderStyle.None, 0);
		styleIndices.Add(BorderStyle.Hairline, 1);
	}

	/// <summary>
	/// Accepts enum values 0 to 27 inclusive, so a complex style (64 or above) is never valid here.
	/// </summary>
	internal bool IsValidStyle()
	{
		if ((int)Style() >= 0)
		{
			return (int)Style() <= 27;
		}
		return false;
	}

	internal static void RecordChange(params object[] values)
	{
	}

	internal static void NotifyChanged(params object[] values)
	{
	}
}
