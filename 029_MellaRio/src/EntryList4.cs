/*
 * Holds an ordered list of color-effect entries, each a kind paired with an integer value, and
 * applies them to a color. Entries are added with AddEntry or CreateEntry, which allow repeated
 * kinds, or with SetValue, which updates the first entry of a kind in place. GetValue, FindEntry
 * and HasSameEntries look entries up by kind and only ever see the first match. ApplyEffects folds
 * the entries in list order onto a color through ColorAdjuster, so their order changes the result.
 */
using System;
using System.Collections;

using System.Drawing;


internal class EntryList4 : CollectionBase
{
	/// <summary>
	/// Appends without checking for an existing entry of the same kind and returns the new entry's
	/// position, which is Count - 1 after the add.
	/// </summary>
	public int AddEntry(CacheSlot entry)
	{
		InnerList.Add(entry);
		return Count - 1;
	}

	public CacheSlot this[int index]
	{
		get
		{
			return (CacheSlot)InnerList[index];
		}
	}

	/// <summary>
	/// Like AddEntry but builds the slot itself; a second entry of an existing kind is stored but
	/// stays hidden from every lookup by kind.
	/// </summary>
	internal int CreateEntry(OptionKind2 kind, int value)
	{
		CacheSlot entry = new CacheSlot(kind, value);
		InnerList.Add(entry);
		return Count - 1;
	}

	/// <summary>
	/// Changes the first matching slot in place, otherwise appends, so a kind written only through
	/// this method occurs once.
	/// </summary>
	internal void SetValue(OptionKind2 kind, int value)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Source == kind)
			{
				this[i].Index = value;
				return;
			}
		}
		CacheSlot entry = new CacheSlot(kind, value);
		InnerList.Add(entry);
	}

	/// <summary>
	/// An absent kind returns 0, the same as a stored 0.
	/// </summary>
	internal int GetValue(OptionKind2 kind)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Source == kind)
			{
				return this[i].Index;
			}
		}
		return 0;
	}

	/// <summary>
	/// With applyAll set, every entry is applied in list order and each step works on the previous
	/// step's output.
	/// </summary>
	internal Color ApplyEffects(Color color, bool applyAll)
	{
		if (applyAll)
		{
			int num = 0;
			while (true)
			{
				if (num >= Count)
				{
					return color;
				}
				CacheSlot entry = this[num];
				OptionKind2 kind = entry.Source;
				switch (kind)
				{
				case OptionKind2.Tint:
					// Most values are fixed-point with 100000 per unit, so an Index of 50000 is
					// passed as 0.5.
					color = ColorAdjuster.ScaleLinearChannels(color, entry.Index / 100000.0);
					break;
				case OptionKind2.Shade:
					color = ColorAdjuster.ClampLinearChannels(color, entry.Index / 100000.0);
					break;
				case OptionKind2.Alpha:
					color = ColorAdjuster.SetTransparency(color, entry.Index / 100000.0);
					break;
				case OptionKind2.AlphaModulation:
					color = ColorAdjuster.BlendAlpha(color, entry.Index / 100000.0);
					break;
				case OptionKind2.AlphaOffset:
					color = ColorAdjuster.SubtractAlpha(color, entry.Index / 100000.0);
					break;
				case OptionKind2.Red:
					color = ColorAdjuster.SetRed(color, entry.Index / 100000.0);
					break;
				case OptionKind2.RedModulation:
					color = ColorAdjuster.MultiplyRed(color, entry.Index / 100000.0);
					break;
				case OptionKind2.RedOffset:
					color = ColorAdjuster.OffsetRed(color, entry.Index / 100000.0);
					break;
				case OptionKind2.Green:
					color = ColorAdjuster.SetGreen(color, entry.Index / 100000.0);
					break;
				case OptionKind2.GreenModulation:
					color = ColorAdjuster.MultiplyGreen(color, entry.Index / 100000.0);
					break;
				case OptionKind2.GreenOffset:
					color = ColorAdjuster.OffsetGreen(color, entry.Index / 100000.0);
					break;
				case OptionKind2.Blue:
					color = ColorAdjuster.SetBlue(color, entry.Index / 100000.0);
					break;
				case OptionKind2.BlueModulation:
					color = ColorAdjuster.MultiplyBlue(color, entry.Index / 100000.0);
					break;
				case OptionKind2.BlueOffset:
					color = ColorAdjuster.OffsetBlue(color, entry.Index / 100000.0);
					break;
				case OptionKind2.Hue:
					// Hue set and offset use 60000 per unit instead, so an Index of 5400000 is
					// passed as 90.0.
					color = ColorAdjuster.SetHue(color, entry.Index / 60000.0);
					break;
				case OptionKind2.HueModulation:
					color = ColorAdjuster.MultiplyHue(color, entry.Index / 100000.0);
					break;
				case OptionKind2.HueOffset:
					color = ColorAdjuster.OffsetHue(color, entry.Index / 60000.0);
					break;
				case OptionKind2.Saturation:
					color = ColorAdjuster.SetSaturation(color, entry.Index / 100000.0);
					break;
				case OptionKind2.SaturationModulation:
					color = ColorAdjuster.MultiplySaturation(color, entry.Index / 100000.0);
					break;
				case OptionKind2.SaturationOffset:
					color = ColorAdjuster.OffsetSaturation(color, entry.Index / 100000.0);
					break;
				case OptionKind2.Luminance:
					color = ColorAdjuster.SetLightness(color, entry.Index / 100000.0);
					break;
				case OptionKind2.LuminanceModulation:
					color = ColorAdjuster.MultiplyLightness(color, entry.Index / 100000.0);
					break;
				case OptionKind2.LuminanceOffset:
					color = ColorAdjuster.OffsetLightness(color, entry.Index / 100000.0);
					break;
				case OptionKind2.Gamma:
					// This case and the four after it ignore Index.
					color = ColorAdjuster.EncodeGamma(color);
					break;
				case OptionKind2.InverseGamma:
					color = ColorAdjuster.DecodeGamma(color);
					break;
				case OptionKind2.Complement:
					color = ColorAdjuster.InvertHue(color);
					break;
				case OptionKind2.Grayscale:
					color = ColorAdjuster.ToGrayscale(color);
					break;
				case OptionKind2.Inverse:
					color = ColorAdjuster.InvertLinear(color);
					break;
				}
				// Kinds with no case leave the color unchanged.
				num++;
			}
		}
		// Without applyAll, only the Tint value is used, and it is 0 when no Tint entry exists.
		int num3 = GetValue(OptionKind2.Tint);
		return ColorAdjuster.AdjustHslLightness(color, num3 / 100000.0);
	}

	/// <summary>
	/// Appends copies of the other list's kind and value pairs and keeps the existing entries.
	/// </summary>
	internal void CopyEntriesFrom(EntryList4 other)
	{
		for (int i = 0; i < other.Count; i++)
		{
			CacheSlot entry = other[i];
			CreateEntry(entry.Source, entry.Index);
		}
	}

	/// <summary>
	/// Checks each own value against the other list's first value of that kind, then compares
	/// counts. For example, {Tint:1} against {Tint:1, Alpha:2} passes the loop but fails on count.
	/// </summary>
	internal bool HasSameEntries(EntryList4 other)
	{
		for (int i = 0; i < Count; i++)
		{
			CacheSlot entry = this[i];
			if (entry.Index != other.GetValue(entry.Source))
			{
				return false;
			}
		}
		if (Count != other.Count)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the stored slot itself, so setting its Index changes the list. Returns null when the
	/// kind is absent.
	/// </summary>
	internal CacheSlot FindEntry(OptionKind2 kind)
	{
		for (int i = 0; i < Count; i++)
		{
			CacheSlot result = this[i];
			if (result.Source == kind)
			{
				return result;
			}
		}
		return null;
	}
}
