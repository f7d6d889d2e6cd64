/*
 * Static helpers: one copies a workbook's license onto a PDF document, two lazily cast values into
 * typed sequences, one builds a Regular font by name and size, and one trims a string in place and
 * tests whether it is empty.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using Spire.License;

internal static class WorkbookUtilities
{
    /// <summary>
    /// Returns without action when the sender is null, when the resolved type lacks the Forever
    /// bits, or when any step throws. Otherwise it fills an InternalLicense and hands it to doc.
    /// </summary>
    internal static void CheckLicense(Workbook sender, LanvoDex.PdfDocument doc)
    {
        System.ComponentModel.License license;
        LicenseType type;
        InternalLicense license2;
        string[] strArr;
        if (sender == null)
        {
            return;
        }
        try
        {
            license = null;
            System.ComponentModel.LicenseManager.IsValid(typeof(Workbook), sender, out license);
            type = LicenseResolver.__n5feceb66ffc86f38d952786c(license);
            // Every bit of Forever must be set. A type that shares only some of those bits still
            // returns early.
            if ((type & LicenseType.Forever) != LicenseType.Forever)
            {
                return;
            }
            license2 = new InternalLicense();
            license2.License = (LicenseInfo) license;
            license2.LicenseType = type;
            license2.ProductName = MellaRio.Converter.SheetFinishedEventHandler.b("", 9);
            strArr = new string[] { MellaRio.Converter.SheetFinishedEventHandler.b("", 9) };
            license2.AssemblyList = strArr;
            doc.__n5feceb66ffc86f38d952786c(license2);
        }
        catch (Exception)
        {
            return;
        }
    }

    /// <summary>
    /// The cast runs lazily on each MoveNext. An item of the wrong type throws InvalidCastException
    /// only when enumeration reaches it.
    /// </summary>
    internal static IEnumerable<T> CastNonGeneric<T>(IEnumerable source)
    {
        foreach (object item in source)
        {
            yield return (T) item;
        }
    }

    /// <summary>
    /// Yields a one-element sequence. The cast is deferred until the sequence is enumerated.
    /// </summary>
    internal static IEnumerable<T> CastObject<T>(object input)
    {
        yield return (T) input;
    }

    /// <summary>
    /// No underline or character set is set, so FontSettings.CreateFont may swap Regular for the
    /// family's first available bold or italic face.
    /// </summary>
    internal static Font CreateFont(string name, float size)
    {
        FontSettings settings = new FontSettings();
        settings.FontName(name);
        settings.Size(size);
        settings.Style(FontStyle.Regular);
        return settings.CreateFont();
    }

    /// <summary>
    /// Null or "" returns true and leaves value as it was. Otherwise value is replaced by its
    /// trimmed form. For example, "  a " becomes "a" and returns false, and "   " becomes "" and
    /// returns true.
    /// </summary>
    internal static bool TrimIsEmpty(ref string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return true;
        }
        value = value.Trim();
        return (value.Length == 0);
    }
}
