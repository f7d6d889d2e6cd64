/*
 * Helpers used by other code: copying workbook license data onto a PDF, lazily casting sequences,
 * building a regular-style font from a name and size, and trimming a string in place while testing
 * whether it is blank. The methods hold no shared state and can be called in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.License;
using LanvoDex;
using MellaRio;

internal static class ComponentUtilities
{
	internal static void ApplyLicense(Workbook workbook, LanvoDex.PdfDocument pdf)
	{
		if (workbook != null)
		{
			try
			{
				System.ComponentModel.License license = null;
				// The license found for the workbook's type drives all later steps. Any exception
				// in this block is swallowed, so the PDF is simply left without the attribute.
				System.ComponentModel.LicenseManager.IsValid(typeof(Workbook), workbook, out license);
				LicenseType type = LicenseHelper.GetLicenseType(license);
				// The attribute is attached only when bit value 2 of the license type is set; for
				// example, a type of 3 passes and 1 does not.
				if (((int)type & 2) == 2)
				{
					pdf.SetCustomAttribute(new InternalLicense
					{
						License = (LicenseInfo)license,
						LicenseType = type,
						ProductName = "QC4ly26Iel9bEwmALCsiPg==",
						AssemblyList = new string[] { "QC4ly26Iel9bEwmALCsiPg==" }
					});
				}
			}
			catch (Exception)
			{
			}
		}
	}

	internal static IEnumerable<T> CastSequence<T>(IEnumerable source)
	{
		foreach (object item in source)
		{
			// The cast runs during enumeration, so an element of the wrong type throws when that
			// item is reached, not when the method is called.
			T currentItem = (T)item;
			yield return currentItem;
		}
	}

	internal static IEnumerable<T> EnumerateSingle<T>(object item)
	{
		yield return (T)item;
	}

	internal static Font CreateFont(string fontName, float size)
	{
		FontSettings settings = new FontSettings();
		settings.FontName = fontName;
		settings.Size = size;
		settings.Style = FontStyle.Regular;
		return settings.ToFont();
	}

	internal static bool IsBlankAfterTrim(ref string value)
	{
		// Trimming happens only for a non-empty string, and the trimmed text is written back to
		// the caller. A null or empty value returns true unchanged.
		return string.IsNullOrEmpty(value) || (value = value.Trim()).Length == 0;
	}
}
