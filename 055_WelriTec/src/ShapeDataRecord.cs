/*
 * Fixed 20-byte record holding a 16-bit width and height, followed by four corner BorderSprm
 * values of four bytes each. ReadFrom and WriteTo walk the buffer in the same order, so the byte
 * layout comes from their sequence of steps rather than from the field declarations.
 */
using System;

using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;



[StructLayout(LayoutKind.Sequential)]
[CLSCompliant(false)]
class ShapeDataRecord : BinaryRecordBase
{
	 /// <summary>
	 /// 2 + 2 + 4 × 4 = 20. This must change along with any field added to ReadFrom and WriteTo.
	 /// </summary>
	 const int TAG_O_LENGTH = 20;
	private ushort _width;
	private ushort _height;
	[MarshalAs(UnmanagedType.Struct)]
	private BorderSprm _topLeft;
	[MarshalAs(UnmanagedType.Struct)]
	private BorderSprm _topRight;
	[MarshalAs(UnmanagedType.Struct)]
	private BorderSprm _bottomLeft;
	[MarshalAs(UnmanagedType.Struct)]
	private BorderSprm _bottomRight;
	
    [SpecialName]
    override internal int GetRecordSize() { return TAG_O_LENGTH; }
	
    [SpecialName]
    internal ushort GetWidth(){ return _width;}
	
    [SpecialName]
    internal void SetWidth(ushort A_0){ _width = A_0;}
    
    [SpecialName]
    internal ushort GetHeight() { return _height; }
    
    [SpecialName]
    internal void SetHeight(ushort A_0) { _height = A_0; }
    
    [SpecialName]
    internal BorderSprm GetTopLeft(){ return _topLeft;}
	
    [SpecialName]
    internal void SetTopLeft(BorderSprm A_0){ _topLeft = A_0;}
    
    [SpecialName]
    internal BorderSprm GetTopRight(){ return _topRight;}
	
    [SpecialName]
    internal void SetTopRight(BorderSprm A_0){ _topRight = A_0;}
    
    [SpecialName]
    internal BorderSprm GetBottomLeft(){ return _bottomLeft;}
	
    [SpecialName]
    internal void SetBottomLeft(BorderSprm A_0){ _bottomLeft = A_0;}
    
    [SpecialName]
    internal BorderSprm GetBottomRight(){ return _bottomRight;}
	
    [SpecialName]
    internal void SetBottomRight(BorderSprm A_0){ _bottomRight = A_0;}
    
	internal override void ReadFrom(byte[] buffer, int offset)
	{
		 // The UInt16 helpers advance offset through ref, but BorderSprm.ReadFrom takes offset by
		 // value, so offset is moved by hand after each border.
		 _width = BinaryRecordBase.ReadUInt16(buffer, ref offset);
		_height = BinaryRecordBase.ReadUInt16(buffer, ref offset);
		_topLeft.ReadFrom(buffer, offset);
		offset += 4;
		_topRight.ReadFrom(buffer, offset);
		offset += 4;
		this._bottomLeft.ReadFrom(buffer, offset);
		offset += 4;
		this._bottomRight.ReadFrom(buffer, offset);
		offset += 4;
	}
	
	internal override int WriteTo(byte[] buffer, int offset)
	{
		BinaryRecordBase.WriteUInt16(buffer, ref offset, _width);
		BinaryRecordBase.WriteUInt16(buffer, ref offset, _height);
		_topLeft.WriteTo(buffer, offset);
		offset += 4;
		_topRight.WriteTo(buffer, offset);
		offset += 4;
		this._bottomLeft.WriteTo(buffer, offset);
		offset += 4;
		this._bottomRight.WriteTo(buffer, offset);
		offset += 4;
		// Returns the fixed length as the number of bytes written, whatever offset was passed in.
		return TAG_O_LENGTH;
	}
	public ShapeDataRecord()
	:base()
	{
			// All four borders are created up front, so each one has a value before ReadFrom or
			// WriteTo touches it.
			_topLeft = new BorderSprm();
			_topRight = new BorderSprm();
			this._bottomLeft = new BorderSprm();
			this._bottomRight = new BorderSprm();
	}
};
