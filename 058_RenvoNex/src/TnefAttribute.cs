using System;
using System.IO;

using RenvoNex.Implementation.Messages;

/// <summary>
///     Represents an attribute of the TNEF stream.
/// </summary>
internal sealed class TnefAttribute
{
	#region Constants and Fields

	private const int checksumModulus = 65536;

	private TNEFAttributeId id;
	private byte[] idData;
	private int idDataLen;
	private ushort idDataLenCrc;
	private TNEFAttributeLevel idLvl;

	#endregion

	#region Constructors

	/// <summary>
	///     Initializes a new instance of the <see cref="TnefAttribute" />
	///     class by reading in an attribute from a BinaryReader.
	/// </summary>
	/// <param name="reader">
	///     The reader with which to read in the attribute.
	/// </param>
	public TnefAttribute(BinaryReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}

		this.idLvl = (TNEFAttributeLevel) reader.ReadByte();
		this.id = (TNEFAttributeId) reader.ReadUInt32();
		this.idDataLen = reader.ReadInt32();
		this.idData = reader.ReadBytes(this.idDataLen);
		this.idDataLenCrc = reader.ReadUInt16();
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="TnefAttribute" />
	///     class.
	/// </summary>
	/// <param name="attributeId">The type of attribute.</param>
	/// <param name="attributeLevel">
	///     Indicates at which level the attribute is defined.
	/// </param>
	/// <param name="attrData">
	///     Information associated with the attribute.
	/// </param>
	public TnefAttribute(TNEFAttributeId attributeId,
	                     TNEFAttributeLevel attributeLevel, byte[] attrData)
	{
		if (attrData == null)
		{
			throw new ArgumentNullException("data");
		}

		this.id = attributeId;
		this.idLvl = attributeLevel;

		this.SetAttributeData(attrData);
	}

	#endregion

	#region Instance Methods

	/// <summary>
	///     Gets the attribute identifier.
	/// </summary>
	public TNEFAttributeId AttributeId()
	{
		return this.id;
	}

	/// <summary>
	///     Gets the attribute data.
	/// </summary>
	public byte[] AttributeData()
	{
		return (this.idData);
	}

	/// <summary>
	///     Gets the attribute level.
	/// </summary>
	public TNEFAttributeLevel AttributeLevel()
	{
		return this.idLvl;
	}

	/// <summary>
	///     Sets the attribute data.
	/// </summary>
	/// <param name="attrData">The new attribute data.</param>
	public void SetAttributeData(byte[] attrData)
	{
		if (attrData == null)
		{
			throw new ArgumentNullException("attrData");
		}

		this.idData = attrData;
		this.idDataLen = attrData.Length;
		uint sum = 0;
		foreach (byte b in attrData)
		{
			unchecked { sum += b; }
		}
		this.idDataLenCrc = (ushort) (sum % checksumModulus);
	}

	/// <summary>
	///     Serializes the TNEF attribute.
	/// </summary>
	/// <param name="writer">
	///     The writer for the serialized data.
	/// </param>
	public void WriteAttribute(BinaryWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}

		writer.Write((byte) this.idLvl);
		writer.Write((uint) this.id);
		writer.Write(this.idDataLen);
		writer.Write(this.idData);
		writer.Write(this.idDataLenCrc);
	}

	#endregion
}
