/*
 * Builds static lookup tables between ImageFormat values and their primary, secondary and tertiary
 * names, filled once by the static constructor from a fixed table. The secondary and tertiary
 * names also map back to a format, so a code string can be parsed to a format and a format can be
 * turned into any of its names. Nothing in the class adds to the tables after the static
 * constructor, so callers need no setup or call order.
 */
using WelriTec.Documents;

internal class CodeNameTables
{
	private static readonly IntSortedList primaryNames;

	private static readonly AttributeMap secondaryCodes;

	private static readonly AttributeMap tertiaryCodes;

	private static readonly IntSortedList secondaryNames;

	private static readonly IntSortedList tertiaryNames;

	static CodeNameTables()
	{
		primaryNames = new IntSortedList(50);
		secondaryCodes = new AttributeMap(false);
		tertiaryCodes = new AttributeMap(false);
		secondaryNames = new IntSortedList();
		tertiaryNames = new IntSortedList();
		// Rows of four items: format, primary name, secondary name, tertiary name. A null name
		// leaves that row out of the matching tables, and a repeated format such as the second
		// Pict row adds nothing because earlier rows win.
		object[] entries = new object[48]
		{
			ImageFormat.Bmp, "", "ListParagraph", "",
			ImageFormat.Bmp, "0", null, "",
			ImageFormat.Unknown, "1", "", "",
			ImageFormat.Jpeg, "5", "", "",
			ImageFormat.Pict, "4", "", "",
			ImageFormat.Pict, "4", null, "",
			ImageFormat.Emf, "2", "", "",
			ImageFormat.Png, "6", "", "",
			ImageFormat.Gif, "10", "", "",
			ImageFormat.Gif, "10", null, "",
			ImageFormat.Wmf, "3", "", "",
			ImageFormat.Tiff, "11", "", ""
		};
		RegisterEntries(entries);
	}

	/// <summary>
	/// Private so that only the static members are used.
	/// </summary>
	private CodeNameTables()
	{
	}

	/// <summary>
	/// Returns Unknown for a code that StringHelper.nns rejects or that has no registered format,
	/// and otherwise the format first registered under that secondary name.
	/// </summary>
	public static ImageFormat ParseSecondaryCode(string code)
	{
		if (!StringHelper.nns(code))
		{
			return ImageFormat.Unknown;
		}
		object format = secondaryCodes[code];
		if (format == null)
		{
			return ImageFormat.Unknown;
		}
		return (ImageFormat)format;
	}

	/// <summary>
	/// Same lookup against the tertiary table, but a rejected or unknown code falls back to None
	/// rather than Unknown.
	/// </summary>
	public static ImageFormat ParseTertiaryCode(string code)
	{
		if (!StringHelper.nns(code))
		{
			return ImageFormat.None;
		}
		if (code.StartsWith(""))
		{
			code = code.Substring(1);
		}
		object format = tertiaryCodes[code];
		if (format == null)
		{
			return ImageFormat.None;
		}
		return (ImageFormat)format;
	}

	public static string GetSecondaryName(ImageFormat format)
	{
		return (string)secondaryNames.GetItem((int)format);
	}

	public static string GetTertiaryName(ImageFormat format)
	{
		return (string)tertiaryNames.GetItem((int)format);
	}

	public static string GetPrimaryName(ImageFormat format)
	{
		return (string)primaryNames.GetItem((int)format);
	}

	/// <summary>
	/// Walks the array four items at a time, so its length must be a multiple of four. Each table
	/// keeps the first value added for a key, so for Bmp the first row's primary name is kept and
	/// the "0" of the second row is dropped.
	/// </summary>
	private static void RegisterEntries(params object[] entries)
	{
		for (int i = 0; i < entries.Length; i += 4)
		{
			ImageFormat format = (ImageFormat)entries[i];
			string primaryName = (string)entries[i + 1];
			string secondaryName = (string)entries[i + 2];
			string tertiaryName = (string)entries[i + 3];
			if (!primaryNames.ContainsKey((int)format))
			{
				primaryNames.Add((int)format, primaryName);
			}
			// A null secondary name skips both the format-to-name entry and the reverse code entry
			// for that row.
			if (secondaryName != null)
			{
				if (!secondaryNames.ContainsKey((int)format))
				{
					secondaryNames.Add((int)format, secondaryName);
				}
				if (!secondaryCodes.Contains(secondaryName))
				{
					secondaryCodes.Add(secondaryName, format);
				}
			}
			if (tertiaryName != null)
			{
				if (!tertiaryNames.ContainsKey((int)format))
				{
					tertiaryNames.Add((int)format, tertiaryName);
				}
				if (!tertiaryCodes.Contains(tertiaryName))
				{
					tertiaryCodes.Add(tertiaryName, format);
				}
			}
		}
	}
}
