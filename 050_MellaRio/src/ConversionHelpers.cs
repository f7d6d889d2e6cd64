/*
 * Helpers used during conversion. ApplyLicense asks LicenseManager for the license of the Workbook
 * type and, when that license's type qualifies, passes it to the PdfDocument. The other members
 * cast sequences lazily, build a regular-style Font through FontSettings, and test whether text is
 * blank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.License;
using LanvoDex;
using MellaRio;

internal static class ConversionHelpers
{
    internal static void ApplyLicense(Workbook workbook, PdfDocument document)
    {
        // A null workbook returns at once, and the document is left untouched.
        if (workbook == null)
        {
            return;
        }

        // Any exception during the lookup or the hand-off is swallowed, so a failure leaves the
        // document without a license instead of throwing.
        try
        {
            System.ComponentModel.License license = null;
            System.ComponentModel.LicenseManager.IsValid(typeof(Workbook), workbook, out license);
            LicenseType licenseType = spr3986.__n5feceb66ffc86f38d952786c(license);
            // Only a license type with the bit of value 2 set goes on. For any other type, the
            // method returns and the document receives nothing.
            if (((int)licenseType & 2) != 2)
            {
                return;
            }

            InternalLicense internalLicense = new InternalLicense();
            internalLicense.License = (LicenseInfo)(object)license;
            internalLicense.LicenseType = licenseType;
            internalLicense.ProductName = "Spire.Common" + "ç" + "";
            internalLicense.AssemblyList = new string[1] { "Spire.Common" + "ç" + "" };
            document.__n5feceb66ffc86f38d952786c(internalLicense);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The cast is deferred and happens per item during iteration, so a bad element throws
    /// InvalidCastException when it is reached, not when this is called.
    /// </summary>
    internal static IEnumerable<T> CastEnumerable<T>(IEnumerable source)
    {
        foreach (object item in source)
        {
            yield return (T)item;
        }
    }

    internal static IEnumerable<T> WrapEnumerable<T>(object input)
    {
        yield return (T)input;
    }

    internal static Font CreateFont(string name, float size)
    {
        return new FontSettings
        {
            FontName = name,
            Size = size,
            Style = FontStyle.Regular
        }.ToFont();
    }

    /// <summary>
    /// Null or empty input returns true and leaves text unchanged. Otherwise text is overwritten
    /// with its trimmed form even when it is not blank; for example, "  ab " becomes "ab" and the
    /// method returns false.
    /// </summary>
    internal static bool IsBlankText(ref string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }

        text = text.Trim();
        return text.Length == 0;
    }
}
