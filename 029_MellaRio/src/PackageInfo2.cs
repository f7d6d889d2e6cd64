/// <summary>
/// Holds descriptive package strings, signed and encrypted flags and a raw byte payload, with no
/// behaviour.
/// </summary>
internal class PackageInfo2
{
  internal string Company;
  internal string Product;
  internal string Version;
  internal string Copyright;
  internal string Trademark;
  internal string Manufacturer;
  internal string WebUrl;
  internal bool IsSigned;
  internal bool IsEncrypted;
  internal byte[] Data;
}
