using System;
using System.Collections.Generic;
using System.IO;

using WelriTec.Core.Escher;

/// <summary>
/// Represents a shape position record.
/// Contains a sequence of property IDs followed by property values.
/// </summary>
/// <seealso cref="EscherRecord" />
internal class ShapePosition : EscherRecord
{
    private const ushort ShapeIdPropertyId = 447;
    private const ushort LeftPropertyId = 911;
    private const ushort TopPropertyId = 912;
    private const ushort RightPropertyId = 913;
    private const ushort BottomPropertyId = 914;
    private const ushort FlagsPropertyId = 959;
    private const ushort HeightPropertyId = 1343;
    private const uint DisabledFlags = 0x80000000u;

    private uint left;
    private uint top;
    private uint right;
    private uint bottom;
    private uint flags;
    private byte[] data;
    private uint shapeId;
    private uint height;

    #region Properties
    /// <summary>
    /// Gets or sets the position of the left edge of the shape's bounding box.
    /// </summary>
    /// <value>
    /// The position of the left edge.
    /// </value>
    public uint Left
    {
        get
        {
            return this.left;
        }

        set
        {
            this.left = value;
        }
    }

    /// <summary>
    /// Gets or sets the position of the top edge of the shape's bounding box.
    /// </summary>
    /// <value>
    /// The position of the top edge.
    /// </value>
    public uint Top
    {
        get
        {
            return this.top;
        }

        set
        {
            this.top = value;
        }
    }

    /// <summary>
    /// Gets or sets the position of the right edge of the shape's bounding box.
    /// </summary>
    /// <value>
    /// The position of the right edge.
    /// </value>
    public uint Right
    {
        get
        {
            return this.right;
        }

        set
        {
            this.right = value;
        }
    }

    /// <summary>
    /// Gets or sets the position of the bottom edge of the shape's bounding box.
    /// </summary>
    /// <value>
    /// The position of the bottom edge.
    /// </value>
    public uint Bottom
    {
        get
        {
            return this.bottom;
        }

        set
        {
            this.bottom = value;
        }
    }

    /// <summary>
    /// Gets or sets the flags.
    /// </summary>
    /// <value>
    /// The flags.
    /// </value>
    public uint Flags
    {
        get
        {
            return this.flags;
        }

        set
        {
            this.flags = value;
        }
    }

    /// <summary>
    /// Gets or sets the raw property data of the record.
    /// </summary>
    /// <value>
    /// The raw property data.
    /// </value>
    public byte[] Data
    {
        get
        {
            return this.data;
        }

        set
        {
            this.data = value;
        }
    }

    /// <summary>
    /// Gets or sets the shape id.
    /// </summary>
    /// <value>
    /// The shape id.
    /// </value>
    public uint ShapeId
    {
        get
        {
            return this.shapeId;
        }

        set
        {
            this.shapeId = value;
        }
    }

    /// <summary>
    /// Gets or sets the height.
    /// </summary>
    /// <value>
    /// The height.
    /// </value>
    public uint Height
    {
        get
        {
            return this.height;
        }

        set
        {
            this.height = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the shape is enabled.
    /// </summary>
    /// <value>
    /// <c>true</c> if the shape is enabled; otherwise, <c>false</c>.
    /// </value>
    internal bool IsEnabled
    {
        get
        {
            if (this.flags == DisabledFlags)
            {
                return false;
            }

            return true;
        }

        set
        {
            if (!value)
            {
                this.flags = DisabledFlags;
                return;
            }

            this.flags = UInt32.MaxValue;
        }
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapePosition"/> class.
    /// </summary>
    internal ShapePosition()
        : base(MSOFBT.msofbtShapePosition, 3)
    {
        this.left = UInt32.MaxValue;
        this.top = UInt32.MaxValue;
        this.right = UInt32.MaxValue;
        this.bottom = UInt32.MaxValue;
        this.shapeId = UInt32.MaxValue;
        this.height = UInt32.MaxValue;
        this.flags = UInt32.MaxValue;
    }

    /// <summary>
    /// Reads the shape properties from specified stream.
    /// </summary>
    /// <param name="stream">The stream to be read from.</param>
    protected override void ReadPayload(Stream stream)
    {
        // Keep a copy of the raw property data.
        int remainingBytes = this.x().g();

        if (remainingBytes < 0 || remainingBytes > stream.Length - stream.Position)
        {
            throw new InvalidDataException("The shape position record length exceeds the available data.");
        }

        this.data = new byte[remainingBytes];
        int savePos = (int)stream.Position;
        stream.Read(this.data, 0, this.data.Length);
        stream.Position = savePos;

        remainingBytes = this.x().g();

        while (remainingBytes >= 6)
        {
            ushort propertyId = BinaryIO.f(stream);
            uint propertyValue = BinaryIO.d(stream);

            remainingBytes -= 6;

            switch (propertyId)
            {
                case ShapeIdPropertyId:
                    this.shapeId = propertyValue;
                    break;

                case LeftPropertyId:
                    this.left = propertyValue;
                    break;

                case TopPropertyId:
                    this.top = propertyValue;
                    break;

                case RightPropertyId:
                    this.right = propertyValue;
                    break;

                case BottomPropertyId:
                    this.bottom = propertyValue;
                    break;

                case FlagsPropertyId:
                    this.flags = propertyValue;
                    break;

                case HeightPropertyId:
                    this.height = propertyValue;
                    break;

                default:
                    // Skip other properties.
                    break;
            }
        }

        if (remainingBytes > 0)
        {
            stream.Position += remainingBytes;
        }
    }

    /// <summary>
    /// Writes a complex structure to a specified stream.
    /// </summary>
    /// <param name="stream">The stream to write to.</param>
    protected override void WritePayload(Stream stream)
    {
        if (this.data != null)
        {
            this.UpdateData();

            stream.Write(this.data, 0, this.data.Length);

            this.x().c(3);
            return;
        }

        this.x().b(0);

        this.WriteProperty(stream, ShapeIdPropertyId, this.shapeId);
        this.WriteProperty(stream, LeftPropertyId, this.left);
        this.WriteProperty(stream, TopPropertyId, this.top);
        this.WriteProperty(stream, RightPropertyId, this.right);
        this.WriteProperty(stream, BottomPropertyId, this.bottom);
        this.WriteProperty(stream, FlagsPropertyId, this.flags);
        this.WriteProperty(stream, HeightPropertyId, this.height);
    }

    /// <summary>
    /// Updates the raw property data with the values that have been set.
    /// </summary>
    private void UpdateData()
    {
        int bytesWritten = 0;
        int index = 0;
        int remainingBytes = this.data.Length;

        while (remainingBytes >= 6)
        {
            ushort idWithFlags = BitConverter.ToUInt16(this.data, index);
            index += 2;

            uint value = BitConverter.ToUInt32(this.data, index);
            index += 4;

            remainingBytes -= 6;

            switch (idWithFlags)
            {
                case ShapeIdPropertyId:
                    if (this.shapeId != UInt32.MaxValue)
                    {
                        value = this.shapeId;
                    }

                    break;

                case LeftPropertyId:
                    if (this.left != UInt32.MaxValue)
                    {
                        value = this.left;
                    }

                    break;

                case TopPropertyId:
                    if (this.top != UInt32.MaxValue)
                    {
                        value = this.top;
                    }

                    break;

                case RightPropertyId:
                    if (this.right != UInt32.MaxValue)
                    {
                        value = this.right;
                    }

                    break;

                case BottomPropertyId:
                    if (this.bottom != UInt32.MaxValue)
                    {
                        value = this.bottom;
                    }

                    break;

                case FlagsPropertyId:
                    if (this.flags != UInt32.MaxValue)
                    {
                        value = this.flags;
                    }

                    break;

                case HeightPropertyId:
                    if (this.height != UInt32.MaxValue)
                    {
                        value = this.height;
                    }

                    break;
            }

            BinaryIO.a(this.data, idWithFlags, ref bytesWritten);
            BinaryIO.a(this.data, value, ref bytesWritten);
        }
    }

    /// <summary>
    /// Clones this instance of the Escher record.
    /// </summary>
    /// <returns>
    /// New cloned instance of this Escher record.
    /// </returns>
    internal override EscherRecord Clone()
    {
        ShapePosition clone = (ShapePosition)this.MemberwiseClone();

        if (this.data != null)
        {
            clone.data = new byte[this.data.Length];
            this.data.CopyTo(clone.data, 0);
        }

        return clone;
    }

    /// <summary>
    /// Clears any references from this instances.
    /// </summary>
    internal override void ResetData()
    {
        base.ResetData();

        this.data = null;
    }

    /// <summary>
    /// Writes a property to a specified stream.
    /// </summary>
    /// <param name="stream">The stream to write to.</param>
    /// <param name="propId">The property id.</param>
    /// <param name="propertyValue">The property value.</param>
    private void WriteProperty(Stream stream, ushort propId, uint propertyValue)
    {
        if (propertyValue != UInt32.MaxValue)
        {
            BinaryIO.a(stream, propId);
            BinaryIO.a(stream, propertyValue);
            RecordHeader record = this.x();
            record.b(record.c() + 1);
        }
    }
}
