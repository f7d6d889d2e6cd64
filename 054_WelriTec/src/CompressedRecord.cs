/*
 * Holds a byte payload tagged with a 16-bit group index, and reads or writes it with either a
 * compact prefix that counts 2-byte units or a plain 16-bit byte count. The reading constructor
 * and the writer must agree on both prefix forms. ToHugeRecord can move payloads over 485 bytes to
 * a stream, leaving a small record that points at their offset.
 */
using System;
using System.IO;
using System.Text;
using WelriTec;

internal class CompressedRecord : DataRecord, IRecord
{
    #region Const Fields

    /// <summary>
    /// 485 bytes.
    /// </summary>
    private const int MaxLength = 485;

    #endregion

    #region Fields

    private int groupIndex;

    #endregion

    #region Constructors

    internal CompressedRecord()
    {
        /* Empty. */
    }

    internal CompressedRecord(BinaryReader A_0, bool A_1)
    {
        int num;
        int num2;
        if (!A_1)
        {
            num = A_0.ReadInt16();
        }
        else
        {
            // In the compact prefix, a nonzero first byte b means b*2-1 bytes, so 5 means 9 (2 for
            // the group index and 7 of payload). A zero byte means the next byte times two, so 0
            // then 4 means 8.
            num2 = A_0.ReadByte();
            if (num2 != 0)
            {
                num = num2 * 2 - 1;
            }
            else
            {
                num2 = A_0.ReadByte();
                num = num2 * 2;
            }
        }
        int num3 = 0;
        // A total of 2 or less leaves no payload, and the record falls back to ArrayComparer.ddh.
        if (num > 0)
        {
            groupIndex = A_0.ReadInt16();
            num3 = num - 2;
        }
        if (num3 > 0)
        {
            jse(A_0.ReadBytes(num3));
        }
        else
        {
            jse(ArrayComparer.ddh);
        }
    }

	internal CompressedRecord(int A_0, byte[] A_1)
    {
        groupIndex = A_0;
        jse(A_1);
    }

    #endregion

    #region Overrides

    public override int __n5feceb66ffc86f38d952786c()
    {
        return base.__nef2d127de37b942baad06145() ^ groupIndex;
    }

    #endregion

    #region Methods

    internal bool IsEqualTo(CompressedRecord A_0)
    {
        if (jsc(A_0))
        {
            return groupIndex == A_0.groupIndex;
        }
        return false;
    }

    internal void Append(DataRecord A_0)
    {
        byte[] array = new byte[jsd().Length + A_0.jsd().Length];
        jsd().CopyTo(array, 0);
        A_0.jsd().CopyTo(array, jsd().Length);
        jse(array);
    }

    #endregion

    #region Properties

    internal int GroupIndex()
    {
        return groupIndex;
    }

    #endregion

    #region Static Methods

    internal static DataRecord ReadRecord(BinaryReader A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 14));
        }
        A_0.BaseStream.Seek(A_1, SeekOrigin.Begin);
        int num = A_0.ReadInt16();
        DataRecord result = new DataRecord(A_0, num);
        return result;
    }

    internal static bool IsOversized(CompressedRecord A_0)
    {
        return A_0.jsd().Length > MaxLength;
    }

    internal static CompressedRecord ToHugeRecord(Stream A_0, CompressedRecord A_1)
    {
        // Writes a 16-bit length and then the payload at the stream's current position. It returns
        // a record with the same group index whose payload is only a PHugePapx property holding
        // that position.
        int num = (int)A_0.Position;
        BinaryWriter writer = new BinaryWriter(A_0, Encoding.Unicode);
        writer.Write((short)A_1.jsd().Length);
        writer.Write(A_1.jsd());
        MemoryStream memoryStream = new MemoryStream();
        RecordWriter recordWriter = new RecordWriter(memoryStream);
        recordWriter.hwf(PropertyId2.PHugePapx, num);
        return new CompressedRecord(A_1.GroupIndex(), memoryStream.ToArray());
    }

    public void __n5feceb66ffc86f38d952786c(BinaryWriter A_0, bool A_1)
    {
        if (A_1)
        {
            // When StringHelper.nnn holds, one unit byte (len+3)/2 is written, so 7 bytes gives 5,
            // which reads back as 9. Otherwise it writes a zero byte and then (len+2)/2, so 6
            // bytes gives 0,4, which reads back as 8.
            if (StringHelper.nnn(jsd().Length))
            {
                int num = (jsd().Length + 3) / 2;
                A_0.Write((byte)num);
            }
            else
            {
                A_0.Write((byte)0);
                int num = (jsd().Length + 2) / 2;
                A_0.Write((byte)num);
            }
        }
        else
        {
            int num = 2 + jsd().Length;
            A_0.Write((short)num);
        }
        A_0.Write((short)groupIndex);
        A_0.Write(jsd());
    }

    public int __n5feceb66ffc86f38d952786c(bool A_0)
    {
        int num;
        if (A_0)
        {
            num = 3 + jsd().Length;
            if (StringHelper.nnn(num))
            {
                num++;
            }
        }
        else
        {
            num = 4 + jsd().Length;
        }
        return num;
    }
    #endregion

}
