/// <summary>
/// Shares one 256-byte table, built once by the static constructor, in which each entry equals its
/// own index.
/// </summary>
internal class IdentityTable : LookupBase
{
  public static byte[] Values;

  public virtual byte[] GetTable()
  {
      return Values;
  }

  static IdentityTable()
  {
      Values = new byte[256];
      for (int index = 0; index <= 255; index++)
      {
          Values[index] = (byte)index;
      }
  }
}
