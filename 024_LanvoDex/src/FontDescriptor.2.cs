/*
 * Holds a font's size, face name, weight, style and rendering options in one value type whose
 * fields marshal in declaration order.
 */
using System;
using System.Runtime.InteropServices;
struct FontDescriptor
{
  public int Kind;
  public uint Flags;
  public uint Offset;
  public int Width;
  public int Height;
  public int Size;
  public byte Charset;
  public byte Pitch;
  /// <summary>
  /// Marshals inline as a fixed block of 32 characters, so FaceName should hold 32 elements.
  /// </summary>
  [MarshalAs (UnmanagedType.ByValArray, SizeConst=32)]
  public char[] FaceName;
  public short Style;
  public short Weight;
  public int Underline;
  public uint Strikeout;
  public uint Escapement;
  public short Orientation;
  public short Family;
  public byte Quality;
  public byte Precision;
  public byte Clip;
  public byte Italic;
}
