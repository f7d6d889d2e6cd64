// Written from its callers (session 25 WT119, for the RTF writer RtfExporter.4: the division a paragraph's DivId names,
// twin RtfWriter method_26; the docx writer DocxPackageWriter.44 GetDivs): the HTML divisions (w:divs) of the web
// settings. Their reader (WebSettingsReader) is out of the build, so the list stays empty until it is in.
using System.Collections.Generic;

internal partial class WebSettings
{
	private readonly List<BorderBox> divisions = new List<BorderBox>();

	// The top-level divisions (DocxPackageWriter.44 writes them as w:divs).
	internal List<BorderBox> GetDivs()
	{
		return this.divisions;
	}

	/// <summary>
	/// The division with the id <paramref name="divId" />, searched through the nested divisions too; null when none.
	/// </summary>
	internal BorderBox nff(int divId)
	{
		return FindDivision(this.divisions, divId);
	}

	private static BorderBox FindDivision(List<BorderBox> list, int divId)
	{
		foreach (BorderBox division in list)
		{
			if (division.GetId() == divId)
			{
				return division;
			}
			BorderBox found = FindDivision(division.GetChildren(), divId);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
