/*
 * Helpers for row style lookup and for converting table style options.
 */
using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal class TableStyleHelper
{
  private TableStyleHelper()
  {
  }

  /// <summary>
  /// Starts at the row's style and follows ᜊ up the chain. Returns true at the first style whose ᜋ
  /// or ᜉ set holds the key.
  /// </summary>
  internal static bool HasRowOverride(Document document, RowFormat rowFormat, int key)
  {
    DocumentDefaults style = (DocumentDefaults) (object) document.Styles.ᜀ(rowFormat.Istd, false);
    while (style != null)
    {
      if (style.ᜋ().HasKey(key) || style.ᜉ().HasKey(key))
        return true;
      style = style.ᜊ();
    }
    return false;
  }

  internal static int ToFlagValue(TableStyleOptions options)
  {
    // XOR with 1536 (512 + 1024) flips two bits. Applying it twice restores the value, so
    // FromFlagValue undoes ToFlagValue.
    return (int) options ^ 1536;
  }

  internal static TableStyleOptions FromFlagValue(int value)
  {
    return (TableStyleOptions) (value ^ 1536);
  }
}
