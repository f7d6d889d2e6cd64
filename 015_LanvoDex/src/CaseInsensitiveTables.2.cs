/// <summary>
/// Hands out case-insensitive Hashtable instances from the framework's CollectionsUtil factory, and
/// the class itself cannot be instantiated.
/// </summary>
internal class CaseInsensitiveTables
{
  private CaseInsensitiveTables()
  {
  }

  public static System.Collections.IDictionary CreateCaseInsensitiveTable()
  {
    return System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
  }
}
