/*
 * Stores four non-negative float margins. The constructors, SetAll and SetMargins all go through
 * Assign, which checks all four values before writing any field and raises no event. Each property
 * setter checks one side, stores it, then raises Changed with that side and value. Equality
 * compares each side exactly; the hash mixes the truncated sides.
 */
using System;
using System.ComponentModel;
using GaldeVik.WebUI;

[TypeConverter(typeof(PaddingConverter))]
internal class Margins
{
	/// <summary>
	/// Carries which side changed and its new value to Changed handlers.
	/// </summary>
	internal class MarginsChangedEventArgs : EventArgs
	{
		internal enum MarginSide
		{
			Left,
			Top,
			Right,
			Bottom
		}

		private MarginSide side;

		private float newValue;

		internal MarginSide Side
		{
			get
			{
				return side;
			}
		}

		internal float Value
		{
			get
			{
				return newValue;
			}
		}

		internal MarginsChangedEventArgs(MarginSide side, float value)
		{
			this.side = side;
			newValue = value;
		}
	}

	internal delegate void MarginsChangedEventHandler(object sender, MarginsChangedEventArgs e);

	private float bottom;

	private float left;

	private float top;

	private float right;

	internal event MarginsChangedEventHandler Changed;

	internal Margins()
		: this(0f, 0f, 0f, 0f)
	{
	}

	internal Margins(float left, float top, float right, float bottom)
	{
		Assign(left, top, right, bottom);
	}

	public void SetAll(float value)
	{
		Assign(value, value, value, value);
	}

	public void SetMargins(float left, float top, float right, float bottom)
	{
		Assign(left, top, right, bottom);
	}

	/// <summary>
	/// A negative fourth value throws before left is written, so a failed call leaves every old
	/// margin in place.
	/// </summary>
	private void Assign(float left, float top, float right, float bottom)
	{
		CheckNonNegative(left, BarCodeHtmlHelper.DecodeString("", 0));
		CheckNonNegative(top, BarCodeHtmlHelper.DecodeString("", 0));
		CheckNonNegative(right, BarCodeHtmlHelper.DecodeString("", 0));
		CheckNonNegative(bottom, BarCodeHtmlHelper.DecodeString("", 0));
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	/// <summary>
	/// Zero passes; NaN also passes, since any comparison with NaN is false.
	/// </summary>
	private void CheckNonNegative(float value, string name)
	{
		if (value < 0f)
		{
			throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", 14));
		}
	}

	public override bool Equals(object obj)
	{
		if (obj == this)
		{
			return true;
		}
		if (!(obj is Margins))
		{
			return false;
		}
		Margins other = (Margins)obj;
		if (other.left != left)
		{
			return false;
		}
		if (other.top != top)
		{
			return false;
		}
		if (other.right != right)
		{
			return false;
		}
		return other.bottom == bottom;
	}

	public override int GetHashCode()
	{
		// Casting truncates the fraction, so 1.2 and 1.7 hash alike; that still agrees with
		// Equals, since equal margins give equal hashes.
		uint l = (uint)left;
		uint t = (uint)top;
		uint r = (uint)right;
		uint b = (uint)bottom;
		// Rotating top, right and bottom by 13, 26 and 7 bits keeps equal sides from cancelling:
		// all four at 1 give 1^8192^67108864^128 = 67117185.
		return (int)(l ^ (t << 13 | t >> 19) ^ (r << 26 | r >> 6) ^ (b << 7 | b >> 25));
	}

	public override string ToString()
	{
		// Places the same decoded separator before, between and after the four values, in left,
		// top, right, bottom order.
		return string.Concat(new string[9]
		{
			BarCodeHtmlHelper.DecodeString("", 6),
			Left.ToString(),
			BarCodeHtmlHelper.DecodeString("", 6),
			Top.ToString(),
			BarCodeHtmlHelper.DecodeString("", 6),
			Right.ToString(),
			BarCodeHtmlHelper.DecodeString("", 6),
			Bottom.ToString(),
			BarCodeHtmlHelper.DecodeString("", 6)
		});
	}

	public float Bottom
	{
		get
		{
			return bottom;
		}
		set
		{
			CheckNonNegative(value, BarCodeHtmlHelper.DecodeString("", 13));
			bottom = value;
			OnChanged(MarginsChangedEventArgs.MarginSide.Bottom, value);
		}
	}

	public float Left
	{
		get
		{
			return left;
		}
		set
		{
			CheckNonNegative(value, BarCodeHtmlHelper.DecodeString("", 14));
			left = value;
			OnChanged(MarginsChangedEventArgs.MarginSide.Left, value);
		}
	}

	public float Top
	{
		get
		{
			return top;
		}
		set
		{
			CheckNonNegative(value, BarCodeHtmlHelper.DecodeString("", 18));
			top = value;
			OnChanged(MarginsChangedEventArgs.MarginSide.Top, value);
		}
	}

	public float Right
	{
		get
		{
			return right;
		}
		set
		{
			CheckNonNegative(value, BarCodeHtmlHelper.DecodeString("", 13));
			right = value;
			OnChanged(MarginsChangedEventArgs.MarginSide.Right, value);
		}
	}

	private void OnChanged(MarginsChangedEventArgs.MarginSide side, float value)
	{
		MarginsChangedEventArgs e = new MarginsChangedEventArgs(side, value);
		// Without subscribers the event is null, so this check keeps the setter from throwing.
		if (Changed != null)
		{
			Changed(this, e);
		}
	}
}
