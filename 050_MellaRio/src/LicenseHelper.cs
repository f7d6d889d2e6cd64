/*
 * Groups small helpers: passing a workbook's license on to a PDF document, lazily casting
 * sequences, building a regular-style font, and testing for blank strings while trimming the
 * argument in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Spire.License;
using LanvoDex;
using MellaRio;

internal static class LicenseHelper
{
	internal static void ValidateLicense(Workbook workbook, PdfDocument pdfDocument)
	{
		if (workbook == null)
		{
			return;
		}
		try
		{
			System.ComponentModel.License license = null;
			LicenseManager.IsValid(typeof(Workbook), workbook, out license);
			LicenseType licenseType;
			// Only a license whose resolved type includes the Standard flag is passed on, and any
			// exception raised here is swallowed.
			if (((licenseType = LicenseTypeResolver.GetLicenseType(license)) & LicenseType.Standard) == LicenseType.Standard)
			{
				pdfDocument.SetLicense(new InternalLicense
				{
					License = (LicenseInfo)license,
					LicenseType = licenseType,
					ProductName = "Windows_Xls_To_Html",
					AssemblyList = new string[]
					{
						"Windows_Xls_To_Html"
					}
				});
				return;
			}
		}
		catch (Exception)
		{
		}
	}

	internal static IEnumerable<T0> ToTypedSequence<T0>(IEnumerable source)
	{
		foreach (object item in source)
		{
			T0 t = (T0)item;
			yield return t;
		}
		yield break;
	}

	internal static IEnumerable<T0> ToObjectSequence<T0>(object value)
	{
		yield return (T0)value;
		yield break;
	}

	internal static Font CreateFont(string fontName, float size)
	{
		return new FontBuilder
		{
			FontName = fontName,
			Size = size,
			Style = FontStyle.Regular
		}.Build();
	}

	internal static bool IsBlank(ref string text)
	{
		// A non-empty input is replaced by its trimmed form, so " a " comes back as "a" and the
		// method returns false.
		return string.IsNullOrEmpty(text) || (text = text.Trim()).Length == 0;
	}
}
