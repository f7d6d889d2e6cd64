/*
 * Static helpers that forward a workbook's license to a PDF document, build a regular-style font
 * through FontSettings, trim text to test for emptiness, and expose a single object or a
 * non-generic sequence as a typed sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;

internal static class ExcelHelpers {
  /// <summary>
  /// Returns with nothing applied when workbook is null, when the license type lacks the 2 flag, or
  /// when any step throws, since every exception is swallowed.
  /// </summary>
  internal static void ApplyLicense(MellaRio.Workbook workbook, LanvoDex.PdfDocument document) {
    if (workbook == null)
      return;

    try {
      System.ComponentModel.License license = null;
      System.ComponentModel.LicenseManager.IsValid(
        typeof(MellaRio.Workbook),
        workbook,
        out license
        );
      Spire.License.LicenseType licenseType = spr4153.__n5feceb66ffc86f38d952786c(license);

      // Bitwise test on the license type: a value of 3 has the 2 bit and continues, while 1
      // returns here.
      if (((int)licenseType & 2) != 2)
        return;

      document.__n5feceb66ffc86f38d952786c(
        new Spire.License.InternalLicense() {
          License = (Spire.License.LicenseInfo)license,
          LicenseType = licenseType,
          ProductName = "",
          AssemblyList = new string[] { "" },
        }
      );
    } catch (Exception) {
      return;
    }
  }

  internal static Font CreateFont(string fontName, float size) {
    FontSettings settings = new FontSettings();
    settings.FontName = fontName;
    settings.Size = size;
    settings.Style = FontStyle.Regular;
    return settings.CreateFont();
  }

  /// <summary>
  /// Trims in place through the ref parameter; null or empty returns true without assigning, and "
  /// " becomes "" and returns true.
  /// </summary>
  internal static bool TrimIsEmpty(ref string text) {
    if (string.IsNullOrEmpty(text))
      return true;
    text = text.Trim();
    return text.Length == 0;
  }

  internal static IEnumerable<T0> SingleToEnumerable<T0>(object source) {
    // The cast runs only when the sequence is enumerated, so a wrong type throws then rather than
    // at the call.
    yield return (T0)source;
  }

  internal static IEnumerable<T0> CastToEnumerable<T0>(System.Collections.IEnumerable source) {
    // Each item is cast to T0 as it is reached, so a mismatched item throws InvalidCastException
    // partway through enumeration.
    foreach (T0 item in source)
      yield return item;
  }
}
