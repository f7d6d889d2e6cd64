/*
 * Builds hashtables whose string keys compare without regard to case.
 */
using System.Collections;
using System.Collections.Specialized;

internal class HashtableFactory
{
  private HashtableFactory()
  {
  }
  public static IDictionary CreateCaseInsensitiveTable() => CollectionsUtil.CreateCaseInsensitiveHashtable();
}
