/*
 * Groups fixed numeric values used for zip records. The private constructor stops the class from
 * being instantiated, so callers only read its constants.
 */
using System;

[CLSCompliant(false)]
internal sealed class ZipFormat
{
  public const int LocalHeaderSignature = 67324752;
  public const int VersionNeeded = 4;
  public const int BufferSize = 4096 /*0x1000*/;
  public const short VersionMadeBy = 20;
  public const short Zip64VersionNeeded = 45;
  public const int DeflateMaxFlag = 2;
  public const int DataDescriptorFlag = 4;
  public const int CentralDirectorySignature = 33639248;
  public const int EndOfCentralDirectorySignature = 101010256;
  public const uint Zip64Sentinel = 4294967295;
  public const int DataDescriptorSize = 12;

  private ZipFormat()
  {
  }
}
