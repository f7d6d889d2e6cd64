using System;
using MellaRio.Core.Parser.Biff_Records;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class FieldLayoutAttribute : Attribute, IComparable
{
	/// <summary>
	/// Gets the position.
	/// </summary>
	/// <value>The position.</value>
	public int Offset
	{
		get
		{
			return m_offset_pos;
		}
	}
	/// <summary>
	/// Gets the length.
	/// </summary>
	/// <value>The length.</value>
	public int Length
	{
		get
		{
			return m_length;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is signed.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance is signed; otherwise, <c>false</c>.
	/// </value>
	public bool IsSigned
	{
		get
		{
			return m_bUnknown;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is bit.
	/// </summary>
	/// <value><c>true</c> if this instance is bit; otherwise, <c>false</c>.</value>
	public bool IsBit
	{
		get
		{
			return bit_Flag;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is string.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance is string; otherwise, <c>false</c>.
	/// </value>
	public bool IsString
	{
		get
		{
			return _IsString;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is string16 bit.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance is string16 bit; otherwise, <c>false</c>.
	/// </value>
	public bool IsString16Bit
	{
		get
		{
			return _IsString16Bit;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is OEM string.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance is OEM string; otherwise, <c>false</c>.
	/// </value>
	public bool IsOemString
	{
		get
		{
			return _IsOEMString;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is OEM STRING16 bit.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance is OEM STRING16 bit; otherwise, <c>false</c>.
	/// </value>
	public bool IsOemString16Bit
	{
		get
		{
			return _IsOemString16Bit;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is float.
	/// </summary>
	/// <value><c>true</c> if this instance is float; otherwise, <c>false</c>.</value>
	public bool IsFloat
	{
		get
		{
			return is_float;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="FieldLayoutAttribute"/> class.
	/// </summary>
	public FieldLayoutAttribute(int pos_, int length_, bool unknown, TFieldType type)
	{
		this.m_offset_pos = pos_;
		this.m_length = length_;
		this.m_bUnknown = unknown;
		this.bit_Flag = type == TFieldType.Bit;
		this._IsString = type == TFieldType.String;
		this._IsString16Bit = type == TFieldType.String16Bit;
		this._IsOEMString = type == TFieldType.OEMString;
		this._IsOemString16Bit = type == TFieldType.OEMString16Bit;
		this.is_float = type == TFieldType.Float;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="FieldLayoutAttribute"/> class.
	/// </summary>
	/// <param name="pos">The pos.</param>
	/// <param name="length">The length.</param>
	/// <param name="unknown">if set to <c>true</c> [unknown].</param>
	public FieldLayoutAttribute(int pos, int length, bool unknown) : this(pos, length, unknown, TFieldType.Integer)
	{
	}


	/// <summary>
	/// Initializes a new instance of the <see cref="FieldLayoutAttribute"/> class.
	/// </summary>
	/// <param name="pos">The pos.</param>
	/// <param name="length">The length.</param>
	/// <param name="type">The type.</param>
	public FieldLayoutAttribute(int pos, int length, TFieldType type) : this(pos, length, false, type)
	{
	}


	/// <summary>
	/// Initializes a new instance of the <see cref="FieldLayoutAttribute"/> class.
	/// </summary>
	/// <param name="pos">The pos.</param>
	/// <param name="type">The type.</param>
	public FieldLayoutAttribute(int pos, TFieldType type) : this(pos, 0, false, type)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="FieldLayoutAttribute"/> class.
	/// </summary>
	/// <param name="pos_">The pos_.</param>
	/// <param name="length_">The length_.</param>
	public FieldLayoutAttribute(int pos_, int length_) : this(pos_, length_, false)
	{

	}

	public int CompareTo(object obj)
	{
		SortKeyComparer pComparer = new SortKeyComparer();
		FieldLayoutAttribute pArray = obj as FieldLayoutAttribute;
		return (pComparer.Compare(this, pArray));
	}

	#region Base properties
	private int m_offset_pos;
	private int m_length;
	private bool m_bUnknown;
	private bool bit_Flag, _IsString, is_float, _IsString16Bit, _IsOEMString, _IsOemString16Bit;
	#endregion
}
