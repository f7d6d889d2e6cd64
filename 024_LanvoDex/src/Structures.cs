/*
 * Declares plain value types that carry cell, color, size, drawing, parsing and raster data, plus
 * two delegate shapes and two structs laid out for COM interop. Because these are structs,
 * assignment copies the fields. Fields that hold references, such as object, arrays and strings,
 * are still shared between the copies.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using LanvoDex.Native;

/// <summary>
/// Copying a GridCell copies Row and Column but shares the object held in Content.
/// </summary>
internal struct GridCell
{
    public int Row;
    public int Column;
    public object Content;
}

/// <summary>
/// The uint fields are not CLS-compliant, and this attribute marks the struct accordingly.
/// </summary>
[CLSCompliant(false)]
internal struct NativeRect
{
    [MarshalAs(UnmanagedType.U4)]
    public uint Flags;
    public IntPtr Handle;
    /// <summary>
    /// UnmanagedType.Bool marshals this field as a 4-byte Win32 BOOL rather than a 1-byte value.
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)]
    public bool IsValid;
}

internal struct ColorBytes
{
    public byte Red;
    public byte Green;
    public byte Blue;
    public byte Alpha;
}

internal delegate void RowCallback(int row, int column, RowData data, object state);

internal struct Size2I
{
    public int Width;
    public int Height;
}

internal struct DrawState
{
    public PointConverter Converter;
    public int OffsetX;
    public int OffsetY;
    public int Level;
    public RectangleConverter RectConverter;
    public int Options;
}

/// <summary>
/// Nothing in the struct keeps Count equal to Entries.Length.
/// </summary>
internal struct TableHeader2
{
    public ushort Version;
    public ushort Format;
    public ushort Count;
    public GlyphEntry[] Entries;
}

[CLSCompliant(false)]
internal struct ComDataObjectInfo
{
    [MarshalAs(UnmanagedType.U4)]
    public uint Size;
    /// <summary>
    /// LPWStr marshals each string as a pointer to a null-terminated UTF-16 buffer.
    /// </summary>
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Name;
    [MarshalAs(UnmanagedType.Struct)]
    public STGMEDIUM Medium;
    [MarshalAs(UnmanagedType.U4)]
    public uint Flags;
    [MarshalAs(UnmanagedType.U4)]
    public uint Format;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Description;
    [MarshalAs(UnmanagedType.U4)]
    public uint Aspect;
    [MarshalAs(UnmanagedType.U4)]
    public uint Tymed;
    [MarshalAs(UnmanagedType.U4)]
    public uint Reserved1;
    [MarshalAs(UnmanagedType.U4)]
    public uint Reserved2;
    [MarshalAs(UnmanagedType.Struct)]
    public NativeRect Target;
    public Guid Identifier;
    /// <summary>
    /// UnmanagedType.IUnknown marshals Owner as a COM interface pointer.
    /// </summary>
    [MarshalAs(UnmanagedType.IUnknown)]
    public object Owner;
    [MarshalAs(UnmanagedType.U4)]
    public uint Reserved3;
}

/// <summary>
/// A default ColorChannels has every channel set to 0.
/// </summary>
internal struct ColorChannels
{
    public byte Red;
    public byte Green;
    public byte Blue;
    public byte Alpha;
    public byte Cyan;
    public byte Magenta;
    public byte Yellow;
    public byte Black;
    public byte Gray;
    public byte Spot;
}

internal delegate int ReadCallback(GlyphDescriptor descriptor, ulong offset, char[] buffer);

internal struct ParseState
{
    public Handler Source;
    public ParseCursor Cursor;
    public CompareCallback Buffer;
    public Callback4 Options;
    public int Depth;
    public long Position;
}

internal struct RasterState2
{
    public RectangleConverter Converter;
    public int X;
    public int Y;
    public int Width;
    public int Height;
    public RASTER_CODE RasterCode;
    public int ClipLeft;
    public int ClipTop;
    public AffineMatrix Matrix;
    public int ClipRight;
    public int ClipBottom;
    public int Stride;
    public int BitsPerPixel;
    public int Depth;
    public uint Color;
}
