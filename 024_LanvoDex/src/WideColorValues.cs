/*
 * Stores up to eight 16-bit colour channels.
 */
using System;
/// <summary>
/// The ushort fields are not CLS-compliant.
/// </summary>
[CLSCompliant(false)]
struct WideColorValues
{
  public ushort Channel1;
  public ushort Channel2;
  public ushort Channel3;
  public ushort Channel4;
  public ushort Channel5;
  public ushort Channel6;
  public ushort Channel7;
  public ushort Channel8;
}
