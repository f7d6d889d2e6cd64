internal class ByteConverter
{
  public static byte[] ConvertBytes(byte[] data)
  {
    return Md5Hash.ComputeHash(data);
  }
}
