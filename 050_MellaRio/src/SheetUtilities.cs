/*
 * Static helpers that pass a license found for a workbook on to a PdfDocument, lazily cast a
 * sequence or a single object to a typed sequence, build a regular font from a name and size, and
 * trim a string while reporting whether it ends up empty.
 */
using Spire.License;
using LanvoDex;
using MellaRio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

internal static class SheetUtilities
{
    internal static void RegisterLicense(Workbook workbook, PdfDocument pdfDocument)
    {
        // A null workbook returns at once. A null pdfDocument fails only inside the try, where the
        // exception is swallowed.
        if (workbook == null)
        {
            return;
        }

        try
        {
            System.ComponentModel.License license = null;
            LicenseManager.IsValid(typeof(Workbook), workbook, out license);
            LicenseType licenseType = LicenseValidator.GetLicenseType(license);
            // Only license types with the bit of value 2 set are passed on; any exception from
            // validation or the cast is swallowed.
            if (((int)licenseType & 2) == 2)
            {
                InternalLicense internalLicense = new InternalLicense();
                internalLicense.License = (LicenseInfo)license;
                internalLicense.LicenseType = licenseType;
                internalLicense.ProductName = "";
                internalLicense.AssemblyList = new string[] { "" };
                pdfDocument.SetInternalLicense(internalLicense);
            }
        }
        catch (Exception)
        {
        }
    }

    internal static IEnumerable<T> CastFromEnumerable<T>(IEnumerable source)
    {
        foreach (object item in source)
        {
            // Each cast runs as the result is enumerated, so a wrong-typed item throws at that
            // point rather than when the method is called.
            yield return (T)item;
        }
    }

    internal static IEnumerable<T> CastFromObject<T>(object source)
    {
        // Yields exactly one element.
        yield return (T)source;
    }

    internal static Font CreateFont(string fontName, float size)
    {
        FontSettings settings = new FontSettings();
        settings.FontName = fontName;
        settings.Size = size;
        settings.Style = FontStyle.Regular;
        // Asking for Regular lets BuildFont fall back to bold or italic when the family has no
        // regular face.
        return settings.BuildFont();
    }

    internal static bool TrimAndCheckEmpty(ref string value)
    {
        // Null or empty returns true and leaves value as it is. Otherwise value is trimmed: "  ab
        // " becomes "ab" and returns false, and all-whitespace becomes empty and returns true.
        if (string.IsNullOrEmpty(value))
        {
            return true;
        }

        value = value.Trim();
        return value.Length == 0;
    }
}
