/*
 * Holds a width, a height and a resolution type as a small value object that compares by content.
 * The TypeConverter attribute lets designer and property-grid code convert it through
 * ResolutionSettingConverter. The property setters reject negative sizes, while the constructor
 * stores its arguments without that check.
 */
using System;
using System.ComponentModel;
using GaldeVik;
using GaldeVik.WebUI;

[TypeConverter(typeof(ResolutionSettingConverter))]
internal sealed class ResolutionSize
{
	private float width;
	private float height;
	private ResolutionType resolution;

	public float Width
	{
		get
		{
			return width;
		}
		set
		{
			this.ValidateNonNegative(value, BarCodeHtmlHelper.DecodeString("", 17));
			width = value;
		}
	}

	public float Height
	{
		get
		{
			return height;
		}
		set
		{
			this.ValidateNonNegative(value, BarCodeHtmlHelper.DecodeString("", 6));
			height = value;
		}
	}

	public ResolutionType Resolution
	{
		get
		{
			return resolution;
		}
		set
		{
			resolution = value;
		}
	}

	public ResolutionSize(float width, float height, ResolutionType resolution)
	{
		this.width = width;
		this.height = height;
		this.resolution = resolution;
	}

	/// <summary>
	/// The string array converts to object[], so the three values fill format positions 0 to 2; the
	/// numbers are formatted with the current culture.
	/// </summary>
	public string ToString3()
	{
		string[] obj = new string[3];
		float num = width;
		obj[0] = num.ToString();
		num = height;
		obj[1] = num.ToString();
		obj[2] = resolution.ToString();
		string[] args = obj;
		return string.Format(BarCodeHtmlHelper.DecodeString("", 13), args);
	}

	public override string ToString()
	{
		return ToString3();
	}

	/// <summary>
	/// Casting to object keeps the null checks from calling this operator again: two nulls are
	/// equal and one null is not, and widths and heights must match exactly, with no tolerance.
	/// </summary>
	public static bool operator ==(ResolutionSize left, ResolutionSize right)
	{
		if ((object)left == null)
		{
			return (object)right == null;
		}
		if ((object)right == null)
		{
			return false;
		}
		return left.Width == right.Width && left.Height == right.Height && left.Resolution == right.Resolution;
	}

	public static bool operator !=(ResolutionSize left, ResolutionSize right)
	{
		return !(left == right);
	}

	public override bool Equals(object obj)
	{
		if (obj is ResolutionSize)
		{
			ResolutionSize other = (ResolutionSize)obj;
			return this == other;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	/// <summary>
	/// Zero passes; only values below zero throw.
	/// </summary>
	private void ValidateNonNegative(float value, string name)
	{
		if (value < 0f)
		{
			throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", 17));
		}
	}
}
