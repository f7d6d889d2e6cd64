/*
 * Helpers for the PDF conversion. ValidateLicense reads the workbook's license and, for an
 * evaluation license, applies it to the PDF document. Other helpers turn untyped sequences or
 * single objects into typed sequences, build fonts through FontSettings, and trim strings and test
 * them for emptiness.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using MellaRio;
using LanvoDex;

internal static class LicenseHelper
{
    #region license相关方法
    internal static void ValidateLicense(Workbook book, LanvoDex.PdfDocument doc)
    {
        if (book != null)
        {
            // Any failure leaves the document unchanged, because the exception is swallowed.
            try
            {
                System.ComponentModel.License license = null;
                // The boolean result is ignored; only the license returned through out is used.
                System.ComponentModel.LicenseManager.IsValid(typeof(MellaRio.Workbook), book, out license);
                Spire.License.LicenseType type = LicenseConverter.ToLicenseType(license);
                // Bit test: the evaluation flag counts even when other flags are also set.
                if ((type & Spire.License.LicenseType.Evaluation) == Spire.License.LicenseType.Evaluation)
                {
                    doc.ApplyInternalLicense(new Spire.License.InternalLicense()
                    {
                        License = license as Spire.License.LicenseInfo,
                        LicenseType = type,
                        ProductName = "Xls2Pdf",
                        AssemblyList = new string[] { "Xls2Pdf" }
                    });
                }
            }
            catch (Exception)
            {
            }
        }
    }
    #endregion

    #region 迭代方法

    internal static IEnumerable<T> WrapEnumerable<T>(IEnumerable enumerable)
    {
        // Each element is cast lazily, so a wrong type throws only when that element is
        // enumerated.
        foreach (T t in enumerable)
        {
            yield return t;
        }
    }

    internal static IEnumerable<T> WrapObject<T>(object enumerator)
    {
        // Yields a one-element sequence holding the cast object.
        yield return (T)enumerator;
    }

    #endregion

    internal static Font CreateFont(string fontName, float fontSize)
    {
        FontSettings wrapper = new FontSettings();
        wrapper.FontName = fontName;
        wrapper.Size = fontSize;
        // Regular lets ToFont fall back to Bold or Italic for families without a regular face.
        wrapper.Style = System.Drawing.FontStyle.Regular;

        return wrapper.ToFont();
    }

    internal static bool TrimIsEmpty(ref string s)
    {
        // Null or "" returns true and leaves s as it is.
        if (string.IsNullOrEmpty(s))
        {
            return true;
        }
        else
        {
            // The trimmed value is written back through ref; for example, "  " becomes "" and the
            // method returns true.
            s = s.Trim();
            return s.Length == 0;
        }
    }
}
