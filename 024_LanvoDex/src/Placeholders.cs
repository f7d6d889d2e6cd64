/*
 * Supplies one shared sentinel object standing for null values, and wraps dictionaries in a
 * DictionaryAdapter view.
 */
using System.Collections;

internal class Placeholders
{
  private static readonly object nullValue;

  private Placeholders()
  {
  }

  public static DictionaryView Wrap(IDictionary dictionary)
  {
    return (DictionaryView) new DictionaryAdapter(dictionary);
  }

  internal static object ValueOrSentinel(object value)
  {
    // Every null maps to the single instance made in the static constructor, so it can be
    // recognised by reference.
    return value != null ? value : Placeholders.nullValue;
  }

  static Placeholders()
  {
    Placeholders.nullValue = new object();
  }
}
