/*
 * Builds URL prefixes from the current request and readable labels from PDF file paths.
 */
using System;
using System.IO;
using System.Web;
internal class UrlHelper
{
	/// <summary>
	/// Needs a current HttpContext. For localhost, Authority is used so a non-default port is kept;
	/// other hosts drop the port.
	/// </summary>
	internal static string GetRequestBase()
	{
		string text = HttpContext.Current.Request.Url.Host;
		if (text.Equals("localhost"))
		{
			text = HttpContext.Current.Request.Url.Authority;
		}
		return HttpContext.Current.Request.Url.Scheme + "://" + text;
	}

	/// <summary>
	/// For example, a path ending in "report.pdf" gives "report"; null or empty input gives an
	/// empty string.
	/// </summary>
	internal static string GetDisplayName(string source)
	{
		string text = string.Empty;

		if (!string.IsNullOrEmpty(source))
		{
			text = Path.GetFileName(source);
			if (text.Contains(".pdf"))
			{
				text = text.Substring(0, text.Length - ".pdf".Length);
			}
		}
		return text;
	}


	/// <summary>
	/// For example, "report.pdf" with zoom 1.5 contains "pdf", so the last three characters are cut
	/// to give "report.", and the result is "report._z150_".
	/// </summary>
	internal static string FormatFileLabel(string fileName, float zoom)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return string.Empty;
		}
		string name = Path.GetFileName(fileName);
		if (name.Contains("pdf"))
		{
			name = name.Substring(0, name.Length - "pdf".Length);
		}
		string[] parts = new string[]
		{
			name,
			"_z",
			zoom * 100f+"",
			"_"
		};
		return string.Concat(parts);
	}
}
