/*
 * Holds printer and display settings such as orientation, paper size, copies, resolution and
 * colour mode in one value type whose fields marshal in declaration order.
 */
using System.Runtime.InteropServices;
struct PrinterSettingsData
{
  public int Fields;
  public uint Size;
  public short Orientation;
  public short PaperSize;
  public int PaperLength;
  public int PaperWidth;
  public int Scale;
  public short Copies;
  public short DefaultSource;
  /// <summary>
  /// Marshals inline as a fixed block of 32 integers, so Reserved should hold 32 elements.
  /// </summary>
  [MarshalAs (UnmanagedType.ByValArray, SizeConst=32)]
  public int[] Reserved;
  public int Quality;
  public int Color;
  public int Duplex;
  public short YResolution;
  public byte TrueTypeOption;
  public byte Collate;
  public short LogPixels;
  public short BitsPerPel;
  public short PelsWidth;
  public short PelsHeight;
  public short DisplayFlags;
  public short DisplayFrequency;
  public short IcmMethod;
  public short IcmIntent;
}
