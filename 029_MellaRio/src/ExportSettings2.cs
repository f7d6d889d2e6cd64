/*
 * Holds export options: a base year defaulting to 2000, an enabled flag defaulting to true, a
 * text-measurer host, and a culture.
 */
using System.Globalization;

internal class ExportSettings2
{
	private int baseYear = 2000;

	private bool isEnabled = true;

	private ITextMeasurer host;

	private CultureInfo culture;

	public int BaseYear
	{
		get
		{
			return baseYear;
		}
		set
		{
			baseYear = value;
		}
	}

	public ITextMeasurer Host
	{
		get
		{
			return host;
		}
		set
		{
			host = value;
		}
	}

	public CultureInfo Culture
	{
		get
		{
			// An unset culture resolves to the current culture on first read and is then cached,
			// so later changes to the current culture are not seen.
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			return culture;
		}
		set
		{
			culture = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
}
