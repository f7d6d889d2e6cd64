/// <summary>
/// Returns HashDigest.ComputeHash applied to the given bytes.
/// </summary>
internal class ByteConverter
{
  public static byte[] ConvertBytes(byte[] data)
  {
    return HashDigest.ComputeHash(data);
  }
}
