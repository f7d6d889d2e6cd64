/*
 * Translates between three numeric format codes (BuiltinFormat, Session and FileFormat2) and file
 * extensions, and builds the ConfigBase handler object for a chosen code. CreateHandler can infer
 * a BuiltinFormat from a file name through GetExtensionKind. GetExtensionKind and ResolveFormat
 * both lowercase an extension, look it up in a LookupTables dictionary, and map the stored index
 * to a code through a switch. Most conversions use byte.MaxValue (255) as the result for an
 * unknown input, while ToDisplayName and ExtensionKindToName return null instead. The methods keep
 * no state of their own and can be called in any order.
 */
using System;
using System.IO;

internal partial class FormatResolver
{
  /// <summary>
  /// Each listed kind maps to the Session with the same number, except kind 0, which maps to 6. Any
  /// unlisted kind, such as 12 or 255, returns the caller's fallback.
  /// </summary>
  internal static Session MapKindToFormat(BuiltinFormat kind, Session fallback)
  {
    switch (kind)
    {
      case 0:
        return (Session) 6;
      case (BuiltinFormat) 1:
        return (Session) 1;
      case (BuiltinFormat) 5:
        return (Session) 5;
      case (BuiltinFormat) 6:
        return (Session) 6;
      case (BuiltinFormat) 7:
        return (Session) 7;
      case (BuiltinFormat) 8:
        return (Session) 8;
      case (BuiltinFormat) 9:
        return (Session) 9;
      case (BuiltinFormat) 11:
        return (Session) 11;
      case (BuiltinFormat) 13:
        return (Session) 13;
      case (BuiltinFormat) 14:
        return (Session) 14;
      case (BuiltinFormat) 15:
        return (Session) 15;
      case (BuiltinFormat) 16:
        return (Session) 16;
      case (BuiltinFormat) 17:
        return (Session) 17;
      default:
        return fallback;
    }
  }

  internal static ConfigBase CreateHandler(string fileName, BuiltinFormat format, ConfigBase settings)
  {
    string extension;
    if (format == 0 && fileName != null && (extension = Path.GetExtension(fileName)) != null)
      format = FormatResolver.GetExtensionKind(extension);
    // Both 0 (when no file name was given) and the 255 sentinel fall back to the wrapper
    // constructed without a format code.
    if (format == 0 || (int) format == 255)
      return new ExportSettingsWrapper(settings);
    switch (format)
    {
      case (BuiltinFormat) 1:
      case (BuiltinFormat) 11:
        // Kinds 1 and 11 share CsvOptions, which receives the kind so it can tell them apart.
        return new CsvOptions(format, settings);
      case (BuiltinFormat) 5:
        return new ConfigurableRecord(settings);
      case (BuiltinFormat) 6:
      case (BuiltinFormat) 7:
      case (BuiltinFormat) 8:
      case (BuiltinFormat) 9:
        return new ExportSettingsWrapper(format, settings);
      case (BuiltinFormat) 14:
        return new ExtendedRecord(settings);
      case (BuiltinFormat) 15:
        return new ToggleOptions(settings);
      case (BuiltinFormat) 16:
        return new EmptyRecord(settings);
      case (BuiltinFormat) 30:
        return new DefaultConfig();
      // Kinds that GetExtensionKind can produce but this switch does not list, such as 12, 13, 17
      // and 20, end up here.
      default:
        return new ExportSettingsWrapper(settings);
    }
  }

  /// <summary>
  /// Unlike GetExtensionKind, no leading dot is added before the lookup. Only the lowercasing is
  /// applied, so the caller's spelling must match the keys in LookupTable063 apart from case. A
  /// null extension, a missing key or an index outside 0 to 17 leaves the fallback in place.
  /// </summary>
  internal static Session ResolveFormat(string extension, Session fallback)
  {
    Session format = fallback;
    string key1;
    int num;
    if (extension != null && LookupTables.LookupTable063.TryGetValue(key1 = extension.ToLower(), out num))
    {
      switch (num)
      {
        // Several table indices collapse onto one code: indices 0 and 1 both give 5, and indices 8
        // and 9 both give 17.
        case 0:
          format = (Session) 5;
          break;
        case 1:
          format = (Session) 5;
          break;
        case 2:
          format = (Session) 6;
          break;
        case 3:
          format = (Session) 7;
          break;
        case 4:
          format = (Session) 15;
          break;
        case 5:
          format = (Session) 8;
          break;
        case 6:
          format = (Session) 16;
          break;
        case 7:
          format = (Session) 9;
          break;
        case 8:
          format = (Session) 17;
          break;
        case 9:
          format = (Session) 17;
          break;
        case 10:
          format = (Session) 11;
          break;
        case 11:
          format = (Session) 1;
          break;
        case 12:
          format = (Session) 13;
          break;
        case 13:
          format = (Session) 14;
          break;
        case 14:
          format = (Session) 20;
          break;
        case 15:
          format = (Session) 21;
          break;
        case 16:
          format = (Session) 28;
          break;
        case 17:
          format = (Session) 30;
          break;
      }
    }
    return format;
  }

  /// <summary>
  /// Null or empty input returns 255. A missing dot is added first, so "PNG" and ".png" are looked
  /// up with the same key. Indices 0 to 18 map to kinds, and any key not in LookupTable064 also
  /// returns 255.
  /// </summary>
  public static BuiltinFormat GetExtensionKind(string extension)
  {
    string key1;
    int num;
    if (string.IsNullOrEmpty(extension))
      return (BuiltinFormat) byte.MaxValue;
    if (extension[0] != '.')
      extension = "." + extension;
    if (extension != null && LookupTables.LookupTable064.TryGetValue(key1 = extension.ToLower(), out num))
    {
      switch (num)
      {
        case 0:
          return (BuiltinFormat) 5;
        case 1:
          return (BuiltinFormat) 5;
        case 2:
          return (BuiltinFormat) 6;
        case 3:
          return (BuiltinFormat) 7;
        case 4:
          return (BuiltinFormat) 15;
        case 5:
          return (BuiltinFormat) 8;
        case 6:
          return (BuiltinFormat) 16;
        case 7:
          return (BuiltinFormat) 9;
        // Indices 8 and 9 give kind 12, which CreateHandler does not list, so it reaches that
        // method's default case.
        case 8:
          return (BuiltinFormat) 12;
        case 9:
          return (BuiltinFormat) 12;
        case 10:
          return (BuiltinFormat) 17;
        case 11:
          return (BuiltinFormat) 17;
        case 12:
          return (BuiltinFormat) 11;
        case 13:
          return (BuiltinFormat) 1;
        case 14:
          return (BuiltinFormat) 13;
        case 15:
          return (BuiltinFormat) 14;
        case 16:
          return (BuiltinFormat) 14;
        case 17:
          return (BuiltinFormat) 20;
        case 18:
          return (BuiltinFormat) 30;
      }
    }
    return (BuiltinFormat) byte.MaxValue;
  }

  /// <summary>
  /// The list here is hard-coded and does not consult either lookup table. The extension is
  /// lowercased and given a dot if missing, so "TIF" becomes ".tif" and returns true.
  /// </summary>
  public static bool IsSupportedExtension(string extension)
  {
    if (string.IsNullOrEmpty(extension))
      return false;
    if (extension[0] != '.')
      extension = '.'.ToString() + extension.ToLower();
    else
      extension = extension.ToLower();
    return extension == ".bmp" || extension == ".tiff" || extension == ".tif" || extension == ".gif";
  }

  /// <summary>
  /// Returns an extension with its leading dot for the listed codes. Codes 12, 13 and any unlisted
  /// value return null, so callers must handle a null result.
  /// </summary>
  public static string ToDisplayName(FileFormat2 format)
  {
    switch (format)
    {
      case (FileFormat2) 1:
        return ".gif";
      case (FileFormat2) 5:
        return ".tiff";
      case (FileFormat2) 6:
        return ".png";
      case (FileFormat2) 11:
        return ".jpeg";
      case (FileFormat2) 13:
      case (FileFormat2) 12:
        return null;
      case (FileFormat2) 14:
        return ".jpeg";
      case (FileFormat2) 15:
        return ".emf";
      case (FileFormat2) 16:
        return ".wmf";
      default:
        return null;
    }
  }

  /// <summary>
  /// Listed values keep their number. Codes 12, 13 and unknown values become the 255 sentinel. Code
  /// 0 stays 0, which CreateHandler treats as a request to infer the kind from the file name.
  /// </summary>
  public static BuiltinFormat ToExtensionKind(FileFormat2 format)
  {
    switch (format)
    {
      case 0:
        return 0;
      case (FileFormat2) 1:
        return (BuiltinFormat) 1;
      case (FileFormat2) 5:
        return (BuiltinFormat) 5;
      case (FileFormat2) 6:
        return (BuiltinFormat) 6;
      case (FileFormat2) 11:
        return (BuiltinFormat) 11;
      case (FileFormat2) 12:
      case (FileFormat2) 13:
        return (BuiltinFormat) byte.MaxValue;
      case (FileFormat2) 14:
        return (BuiltinFormat) 14;
      case (FileFormat2) 15:
        return (BuiltinFormat) 15;
      case (FileFormat2) 16:
        return (BuiltinFormat) 16;
      default:
        return (BuiltinFormat) byte.MaxValue;
    }
  }

  /// <summary>
  /// Unlisted kinds, including 0, 17, 20, 30 and the 255 sentinel, return null rather than an
  /// extension.
  /// </summary>
  public static string ExtensionKindToName(BuiltinFormat kind)
  {
    switch (kind)
    {
      case (BuiltinFormat) 1:
        return ".gif";
      case (BuiltinFormat) 5:
        return ".tiff";
      case (BuiltinFormat) 6:
        return ".png";
      case (BuiltinFormat) 7:
        return ".emf";
      case (BuiltinFormat) 8:
        return ".dng";
      case (BuiltinFormat) 9:
        return ".emf";
      case (BuiltinFormat) 11:
        return ".ico";
      case (BuiltinFormat) 12:
        return ".jpeg";
      case (BuiltinFormat) 13:
        return ".webp";
      case (BuiltinFormat) 14:
        return ".exif";
      case (BuiltinFormat) 15:
        return ".wmf";
      case (BuiltinFormat) 16:
        return ".utif";
      default:
        return null;
    }
  }

  /// <summary>
  /// Kinds 6 through 9 all collapse to FileFormat2 6, so a round trip is lossy. For example, kind 8
  /// becomes 6 here and stays 6 through ToExtensionKind. Kinds 12, 13 and any other unlisted value
  /// become 255.
  /// </summary>
  public static FileFormat2 ToFormatCode(BuiltinFormat kind)
  {
    switch (kind)
    {
      case 0:
        return 0;
      case (BuiltinFormat) 1:
        return (FileFormat2) 1;
      case (BuiltinFormat) 5:
        return (FileFormat2) 5;
      case (BuiltinFormat) 6:
        return (FileFormat2) 6;
      case (BuiltinFormat) 7:
        return (FileFormat2) 6;
      case (BuiltinFormat) 8:
        return (FileFormat2) 6;
      case (BuiltinFormat) 9:
        return (FileFormat2) 6;
      case (BuiltinFormat) 11:
        return (FileFormat2) 11;
      case (BuiltinFormat) 14:
        return (FileFormat2) 14;
      case (BuiltinFormat) 15:
        return (FileFormat2) 15;
      case (BuiltinFormat) 16:
        return (FileFormat2) 16;
      default:
        return (FileFormat2) byte.MaxValue;
    }
  }

  /// <summary>
  /// This is the Session-keyed counterpart of CreateHandler's switch. Sessions 2 to 5 share
  /// ConfigurableRecord, and 10 and 15 share ToggleOptions. Unlisted sessions such as 13, 14, 17 or
  /// 20 get a wrapper fixed to kind 6, unlike CreateHandler's default wrapper with no format. For
  /// example, MapKindToFormat(0, x) gives Session 6, which also yields the kind-6 wrapper here.
  /// </summary>
  internal static ConfigBase CreateHandlerForFormat(Session format, ConfigBase settings)
  {
    switch (format)
    {
      case (Session) 1:
        return new CsvOptions((BuiltinFormat) 1, settings);
      case (Session) 2:
      case (Session) 3:
      case (Session) 4:
      case (Session) 5:
        return new ConfigurableRecord(settings);
      case (Session) 6:
        return new ExportSettingsWrapper((BuiltinFormat) 6, settings);
      case (Session) 7:
        return new ExportSettingsWrapper((BuiltinFormat) 7, settings);
      case (Session) 8:
        return new ExportSettingsWrapper((BuiltinFormat) 8, settings);
      case (Session) 9:
        return new ExportSettingsWrapper((BuiltinFormat) 9, settings);
      case (Session) 10:
      case (Session) 15:
        return new ToggleOptions(settings);
      case (Session) 11:
        return new CsvOptions((BuiltinFormat) 11, settings);
      case (Session) 16:
        return new EmptyRecord(settings);
      case (Session) 30:
        return new DefaultConfig(settings);
      default:
        return new ExportSettingsWrapper((BuiltinFormat) 6, settings);
    }
  }
}
