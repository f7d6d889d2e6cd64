/// <summary>
/// Builds System.Drawing fonts for font requests, preferring families installed on the machine. A
/// static constructor reads the installed families once into a shared table keyed by name, and
/// every later lookup uses that table. CreateFontFromRequest adjusts the style first. If the
/// requested family is missing from the table, it asks the resolver for a family. Otherwise it
/// falls back to CreateFont, which retries with a substitute family and style when building the
/// font by name throws.
/// </summary>
internal class InstalledFontCache
{
  private static readonly System.Collections.Hashtable families;

  static InstalledFontCache()
  {
    families = new System.Collections.Hashtable();
    System.Drawing.FontFamily[] installed = new System.Drawing.Text.InstalledFontCollection().Families;
    foreach (System.Drawing.FontFamily fontFamily in installed)
    {
      // Hashtable keys are case-sensitive Name strings, and a later family with the same name
      // replaces the earlier one.
      families[fontFamily.Name] = fontFamily;
    }
  }

  private InstalledFontCache()
  {
  }

  public static System.Drawing.Font CreateFontFromRequest(FontMetrics metrics, FontResolver resolver)
  {
    System.Drawing.FontStyle fontStyle = metrics.Style();
    if (metrics.NeedsSkew())
    {
      // XOR flips the italic bit, so Bold becomes Bold|Italic and an already italic style loses
      // its italic.
      fontStyle ^= System.Drawing.FontStyle.Italic;
    }
    // The resolver is only consulted for families absent from the installed table.
    if (!IsInstalled(metrics))
    {
      try
      {
        System.Drawing.FontFamily fontFamily = resolver.__n5feceb66ffc86f38d952786c(metrics);
        if (fontFamily != null)
        {
          return new System.Drawing.Font(fontFamily, metrics.Size(), SelectAvailableStyle(fontFamily, fontStyle), System.Drawing.GraphicsUnit.Point);
        }
      }
      catch (System.Exception)
      {
      }
    }
    // Reached when the family is installed, when the resolver returns null, or when it throws,
    // whose exception is discarded.
    return CreateFont(metrics.FamilyName(), metrics.Size(), fontStyle);
  }

  public static System.Drawing.Font CreateFont(string familyName, float size, System.Drawing.FontStyle style)
  {
    System.Drawing.Font result;
    try
    {
      result = new System.Drawing.Font(familyName, size, style, System.Drawing.GraphicsUnit.Point);
    }
    catch (System.Exception)
    {
      // Building by name failed, so pick a substitute family and a style it supports.
      System.Drawing.FontFamily fontFamily = ResolveFamily(familyName);
      System.Drawing.FontStyle fontStyle = SelectAvailableStyle(fontFamily, style);
      result = new System.Drawing.Font(fontFamily.Name, size, fontStyle, System.Drawing.GraphicsUnit.Point);
    }
    return result;
  }

  /// <summary>
  /// Tries the exact name, then Arial, then any installed family, and throws only when the table is
  /// empty.
  /// </summary>
  private static System.Drawing.FontFamily ResolveFamily(string familyName)
  {
    System.Drawing.FontFamily fontFamily = FindFamily(familyName);
    if (fontFamily == null)
    {
      fontFamily = FindFamily("Arial");
      if (fontFamily == null)
      {
        // Hashtable enumeration order is unspecified, so which family is returned here is
        // arbitrary.
        fontFamily = GetFirstFamily();
        if (fontFamily == null)
        {
          throw new System.InvalidOperationException("Internal fonts facility error: non-installed default fonts");
        }
      }
    }
    return fontFamily;
  }

  /// <summary>
  /// Returns the requested style if the family supports it, otherwise the nearest one it has.
  /// Example: Bold on a family without Bold tries Bold|Italic, then Regular, Bold, Italic and
  /// Bold|Italic in turn. Styles carrying Underline or Strikeout miss every case and go straight to
  /// that list.
  /// </summary>
  private static System.Drawing.FontStyle SelectAvailableStyle(System.Drawing.FontFamily family, System.Drawing.FontStyle style)
  {
    if (family.IsStyleAvailable(style))
    {
      return style;
    }
    switch (style)
    {
      case System.Drawing.FontStyle.Bold:
      case System.Drawing.FontStyle.Italic:
        if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
        {
          return System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
        }
        break;
      case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic:
        if (family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
        {
          return System.Drawing.FontStyle.Italic;
        }
        if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
        {
          return System.Drawing.FontStyle.Bold;
        }
        break;
    }
    System.Drawing.FontStyle result;
    if (family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
    {
      result = System.Drawing.FontStyle.Regular;
    }
    else if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
    {
      result = System.Drawing.FontStyle.Bold;
    }
    else if (family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
    {
      result = System.Drawing.FontStyle.Italic;
    }
    else
    {
      // Throws when the family supports none of the four basic styles.
      if (!family.IsStyleAvailable(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
      {
        throw new System.InvalidOperationException("Internal AWT.FontFacility error: non-installed style family");
      }
      result = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
    }
    return result;
  }

  private static System.Drawing.FontFamily FindFamily(string familyName)
  {
    // The Hashtable indexer yields null for a missing key, which ResolveFamily relies on.
    return (System.Drawing.FontFamily)families[familyName];
  }

  private static System.Drawing.FontFamily GetFirstFamily()
  {
    System.Collections.IEnumerator enumerator = families.Values.GetEnumerator();
    try
    {
      if (enumerator.MoveNext())
      {
        return (System.Drawing.FontFamily)enumerator.Current;
      }
    }
    finally
    {
      (enumerator as System.IDisposable)?.Dispose();
    }
    return null;
  }

  private static bool IsInstalled(FontMetrics metrics)
  {
    return families.ContainsKey(metrics.Font().net());
  }
}
