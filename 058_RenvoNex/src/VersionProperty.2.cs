/*
 * Holds a VERSION property as a minimum and a maximum version string. Text is parsed and rebuilt
 * in the form "min;max" or just "max". DefaultVersion is a shared instance with a maximum of "2.0"
 * and no minimum.
 */
using System;
using System.Text;

internal class VersionProperty : CalendarProperty2
{
	public static readonly VersionProperty DefaultVersion;

	private string minVersion;

	private string maxVersion;

	public VersionProperty()
		: base("VERSION")
	{
	}

	public VersionProperty(OptionList parameters, string value)
		: base("VERSION", parameters)
	{
		// Splits at the first semicolon, so "1.0;2.0" gives min "1.0" and max "2.0"; without one,
		// the whole text becomes the maximum.
		if (value.IndexOf(';') >= 0)
		{
			minVersion = value.Substring(0, value.IndexOf(';'));
			maxVersion = value.Substring(value.IndexOf(';') + 1);
		}
		else
		{
			maxVersion = value;
		}
	}

	public VersionProperty(string minVersion, string maxVersion)
		: base("VERSION")
	{
		this.minVersion = minVersion;
		this.maxVersion = maxVersion;
	}

	public VersionProperty(OptionList parameters, string minVersion, string maxVersion)
		: base("VERSION", parameters)
	{
		this.minVersion = minVersion;
		this.maxVersion = maxVersion;
	}

	public string MaxVersion()
	{
		return maxVersion;
	}

	public void MaxVersion(string maxVersion)
	{
		this.maxVersion = maxVersion;
	}

	public string MinVersion()
	{
		return minVersion;
	}

	public void MinVersion(string minVersion)
	{
		this.minVersion = minVersion;
	}

	protected internal override void SetValue(string value)
	{
		// Uses the same split as the parsing constructor, but a value with no semicolon leaves any
		// existing minimum unchanged.
		if (value.IndexOf(';') >= 0)
		{
			minVersion = value.Substring(0, value.IndexOf(';'));
			maxVersion = value.Substring(value.IndexOf(';') + 1);
		}
		else
		{
			maxVersion = value;
		}
	}

	protected internal override string GetValue()
	{
		StringBuilder buf = new StringBuilder();
		if (MinVersion() != null)
		{
			buf.Append(MinVersion());
			// The separator is written only when both parts exist, so a minimum alone gives "1.0"
			// and a maximum alone gives "2.0".
			if (MaxVersion() != null)
			{
				buf.Append(';');
			}
		}
		if (MaxVersion() != null)
		{
			buf.Append(MaxVersion());
		}
		return buf.ToString();
	}

	static VersionProperty()
	{
		DefaultVersion = new VersionProperty(new OptionList(true), "2.0");
	}
}
