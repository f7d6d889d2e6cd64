/*
 * Null-checking pass-throughs built on SourceBase. Each Require method throws
 * ArgumentNullException on null and otherwise returns the same reference it was given. The two
 * string methods check for null first, then hand the text to PdfString.adly to get bytes.
 */
using LanvoDex;
using LanvoDex.Annotations;

internal class ByteSourceGuards : SourceBase
{
  public ByteSourceGuards()
  {
  }

  /// <summary>
  /// Both SpecialName members return constants, so every instance reports an empty filter name and
  /// no compression.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public string FilterName()
  {
    return string.Empty;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public CompressionType DefaultCompression()
  {
    return CompressionType.None;
  }

  public byte[] RequireBytes(byte[] A_0)
  {
    if (A_0 == null)
      throw new System.ArgumentNullException(Pdf3DActivation.b("", 12));
    return A_0;
  }

  public System.IO.Stream RequireStream(System.IO.Stream A_0)
  {
    if (A_0 == null)
      throw new System.ArgumentNullException(Pdf3DActivation.b("", 5));
    return A_0;
  }

  public byte[] ToBytes(string A_0)
  {
    if (A_0 == null)
      throw new System.ArgumentNullException(Pdf3DActivation.b("", 13));
    // ToSourceBytes differs from this method only in the message argument used for the exception.
    return PdfString.adly(A_0);
  }

  public byte[] ToSourceBytes(string A_0)
  {
    if (A_0 == null)
      throw new System.ArgumentNullException(Pdf3DActivation.b("", 14));
    return PdfString.adly(A_0);
  }

  public byte[] RequireSourceBytes(byte[] A_0)
  {
    if (A_0 == null)
      throw new System.ArgumentNullException(Pdf3DActivation.b("", 9));
    return A_0;
  }

  public System.IO.Stream RequireSourceStream(System.IO.Stream A_0)
  {
    if (A_0 == null)
      throw new System.ArgumentNullException(Pdf3DActivation.b("", 0));
    return A_0;
  }
}
