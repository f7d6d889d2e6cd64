/*
 * Two-byte-packed 34-byte layout: eight words at offsets 0 to 14, two doubles at 16 and 24, and a
 * final word at 32.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 2)]
struct PageSetupRecord
{
    public UInt16 PaperSize;
    public UInt16 Scale;
    public UInt16 PageStart;
    public UInt16 FitWidth;
    public UInt16 FitHeight;
    public UInt16 Options;
    public UInt16 HorizontalResolution;
    public UInt16 VerticalResolution;
    public double HeaderMargin;
    public double FooterMargin;
    public UInt16 Copies;
}
