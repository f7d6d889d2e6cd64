/*
 * Turns a font description into a System.Drawing Font, preferring fonts already installed on the
 * machine. Installed families are cached once, by exact family name, in a shared table that every
 * lookup reads. When the described family is not in that table, the supplied loader gets one
 * chance to produce a family. Otherwise, or when that fails, the font is built by name. If
 * building by name throws, the code falls back through a chain of families and picks the closest
 * style the chosen family actually supports.
 */
using System.Drawing;
using System.Drawing.Text;
using System;
using System.Collections;

internal class FontResolver
{
  private static readonly Hashtable families;
  private FontResolver()
  {
  }
  public static Font ResolveFont(FontDescriptor2 descriptor, FontLoader loader)
  {
    // The base style comes from zag(); when zaj() is true the Italic bit is flipped, so an already
    // italic style becomes upright.
    FontStyle style = descriptor.zag();
    if (descriptor.zaj())
      style ^= FontStyle.Italic;
    if (!IsInstalled(descriptor))
    {
      // Any exception from the loader, or a null family, is ignored and control drops to the
      // by-name path below.
      try
      {
        FontFamily family = loader.__n5feceb66ffc86f38d952786c(descriptor);
        if (family != null)
          return new Font(family, descriptor.zal(), GetAvailableStyle(family, style), GraphicsUnit.Point);
      }
      catch (Exception)
      {
      }
    }
    return CreateFontOrFallback(descriptor.zak(), descriptor.zal(), style);
  }
  public static Font CreateFontOrFallback(string name, float size, FontStyle style)
  {
    Font font;
    try
    {
      font = new Font(name, size, style, GraphicsUnit.Point);
    }
    catch (Exception)
    {
      FontFamily family = GetFamilyOrDefault(name);
      FontStyle availableStyle = GetAvailableStyle(family, style);
      // A size of zero is raised to 1 only on this fallback path; the first attempt uses the size
      // unchanged.
      if (size == 0f)
        size = 1f;
      font = new Font(family.Name, size, availableStyle, GraphicsUnit.Point);
    }
    return font;
  }
  private static FontFamily GetFamilyOrDefault(string name)
  {
    // The family is searched under the requested name, then under the literal key string, then as
    // whichever cached family enumerates first.
    FontFamily family = FindFamily(name);
    if (family == null)
      family = FindFamily("DEFAULT_FONT_NAME");
    if (family == null)
      family = GetFirstFamily();
    if (family == null)
      throw new InvalidOperationException("You must specify a valid default font.");
    return family;
  }
  private static FontStyle GetAvailableStyle(FontFamily family, FontStyle style)
  {
    if (family.IsStyleAvailable(style))
      return style;
    // Single Bold or Italic escalates to Bold|Italic, and Bold|Italic degrades to Italic, then
    // Bold. Any other style, such as one with Underline, goes straight to the fixed order below.
    // For example, Bold requested on a family with only Regular and Bold|Italic returns
    // Bold|Italic.
    switch (style)
    {
      case FontStyle.Bold:
      case FontStyle.Italic:
        if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
          return FontStyle.Bold | FontStyle.Italic;
        break;
      case FontStyle.Bold | FontStyle.Italic:
        if (family.IsStyleAvailable(FontStyle.Italic))
          return FontStyle.Italic;
        if (family.IsStyleAvailable(FontStyle.Bold))
          return FontStyle.Bold;
        break;
    }
    if (family.IsStyleAvailable(FontStyle.Regular))
      return FontStyle.Regular;
    if (family.IsStyleAvailable(FontStyle.Bold))
      return FontStyle.Bold;
    if (family.IsStyleAvailable(FontStyle.Italic))
      return FontStyle.Italic;
    if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
      return FontStyle.Bold | FontStyle.Italic;
    throw new InvalidOperationException("Invalid font family...");
  }
  private static FontFamily FindFamily(string name) => (FontFamily) families[name];
  private static FontFamily GetFirstFamily()
  {
    // Hashtable order is unspecified, so which family is returned is not defined.
    foreach (FontFamily family in families.Values)
      return family;
    return null;
  }
  private static bool IsInstalled(FontDescriptor2 descriptor) => families.ContainsKey(descriptor.zae().wxe());

  static FontResolver()
  {
    families = new Hashtable();
    // Keys are case-sensitive family names; a repeated name keeps the last family seen.
    foreach (FontFamily family in new InstalledFontCollection().Families)
      families[family.Name] = family;
  }
}
