/*
 * Wraps a long with a presence flag; default instances have no value, so Value throws while
 * GetValueOrDefault substitutes.
 */
using System;

internal struct OptionalLong
{

	private readonly bool haveValue;
	internal long value;

	public OptionalLong(long value)
	{
		this.value = value;
		this.haveValue = true;
	}

	public bool HasValue
	{
		get { return haveValue; }
	}

	public long Value
	{
		get
		{
			if (!HasValue)
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
			return value;
		}
	}

	/// <summary>
	/// Skips the presence check; a default instance gives 0.
	/// </summary>
	public long RawValue()
	{
		return value;
	}

	public long GetValueOrDefault(long defaultValue)
	{
		return HasValue ? value : defaultValue;
	}

	public override bool Equals(object other)
	{
		if (!HasValue)
			return other == null;
		if (other == null)
			return false;
		// Matches only a boxed long with the same value; an empty instance equals only null.
		return value.Equals(other);
	}

	public override int GetHashCode()
	{
		if (!HasValue)
			return 0;
		return value.GetHashCode();
	}

	public override string ToString()
	{
		if (!HasValue)
			return "";
		return value.ToString();
	}
}
