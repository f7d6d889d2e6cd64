/*
 * Keeps a record's option properties in an ordered list and converts them to and from the record
 * body. In that body every option has a 6-byte header, and the data of complex options follows
 * after all the headers, in the same order. The list can be edited directly, by replacing the
 * option with a given id, or by sorted insertion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordType(MsoRecords.msofbtOPT)]
[CLSCompliant(false)]
internal class MsoOptRecord : MsoRecordBase, ICloneable, IOptionContainer
{
    public MsoOptRecord(MsoRecordBase parent)
        : base(parent)
    {
        options = new List<OptionProperty>();
    }

    public MsoOptRecord(MsoRecordBase parent, byte[] arr, int iOffset)
        : base(parent, arr, iOffset)
    {
        options = new List<OptionProperty>();
    }

    #region #Serialization

    /// <summary>
    /// Parses the body from iStream. Headers are read until their total equals m_iLength minus the
    /// complex sizes seen so far, so a length of 20 holding one simple option and one complex
    /// option of value 8 stops at position 12 after two headers.
    /// </summary>
    public override void WriteContent(Stream iStream)
    {
        OptionProperty fo;
        int position = 0;
        int left = m_iLength;

        while (position < left)
        {
            fo = new OptionProperty(iStream);
            AddOption(fo);

            if (fo.GetIsComplex())
            {
                left -= (int)fo.GetValue();
            }

            position += OptionProperty.GetFixedSize();
        }

        // This second pass runs in list order because complex data comes after the last header;
        // non-complex options read nothing here.
        for (int i = 0; i < options.Count; i++)
        {
            fo = options[i];
            fo.ReadFromStream(iStream);
        }
    }

    /// <summary>
    /// Counts the ids that exceed every earlier id, starting at 1 when the first id is above zero,
    /// and passes the count to dtf; ids 4, 127, 100, 191 give 3.
    /// </summary>
    public override void WriteContent(Stream iStream, int arrayIndex, List<int> index, List<List<BiffRecordRaw>> objRecords)
    {
        if (dte() == 0)
        {
            this.dsx = 51;
        }

        int count = options.Count;

        if (count > 0)
        {
            int maxId = (int)options[0].GetOptionId();
            int instance = maxId > 0 ? 1 : 0;
            int firstId = maxId;

            for (int i = 1; i < count; i++)
            {
                OptionProperty option = options[i];

                if ((int)option.GetOptionId() > maxId)
                {
                    maxId = (int)option.GetOptionId();
                    instance++;
                }
            }

            // When the first id is 4 or less, and the ids are not all rising or the last id is
            // above 1000, the count drops by one only if it is above 10 and the last id is above
            // 100.
            if (firstId <= 4)
            {
                int lastId = (int)options[count - 1].GetOptionId();

                if (lastId > 1000 || instance != count)
                {
                    if (instance > 10 && lastId > 100)
                    {
                        instance--;
                    }
                }
            }

            dtf(instance);
        }

        // The length is rebuilt as 6 bytes per option plus each complex data length, so it matches
        // the bytes written even after the list was edited.
        m_iLength = 0;

        for (int i = 0; i < count; i++)
        {
            byte[] data = options[i].ToBytes();
            iStream.Write(data, 0, data.Length);
            m_iLength += data.Length;
        }

        for (int i = 0; i < count; i++)
        {
            byte[] data = options[i].GetComplexData();

            if (data != null)
            {
                iStream.Write(data, 0, data.Length);
                m_iLength += data.Length;
            }
        }
    }

    #endregion #Serialization

    public override object Clone()
    {
        return CloneImpl();
    }

    /// <summary>
    /// Takes the base clone first, then sets its options from ArrayCloner.qxt over this list.
    /// </summary>
    protected override object CloneImpl()
    {
        MsoOptRecord record = (MsoOptRecord)base.CloneImpl();
        record.options = ArrayCloner.qxt<OptionProperty>(options);
        return record;
    }

    /// <summary>
    /// List.ToArray gives a new array, so resizing it leaves the record alone, but its elements are
    /// the same objects.
    /// </summary>
    public OptionProperty[] Options
    {
        get { return options.ToArray(); }
    }

    public OptionProperty this[int index]
    {
        get
        {
            if (index < 0 || index >= options.Count)
                throw new ArgumentOutOfRangeException("index", "Index is out of range.");

            return options[index];
        }
    }

    /// <summary>
    /// Returns the live list, so edits through it change this record and are written next time.
    /// </summary>
    public IList<OptionProperty> GetOptionList()
    {
        return options;
    }

    public void AddOption(OptionProperty option)
    {
        options.Add(option);
    }

    public void AddRange(ICollection collection)
    {
        foreach (OptionProperty option in collection)
            AddOption(option);
    }

    /// <summary>
    /// Replaces the first option with the same id, or appends one when GetOptionIndex reports a
    /// miss as Count; ascending order is not kept.
    /// </summary>
    public void SetOption(OptionProperty option)
    {
        int index = IndexOf(option);

        if (index == options.Count)
            options.Add(option);
        else
            options[index] = option;
    }

    /// <summary>
    /// Keeps ids ascending if they already are: it stops at the first id not below the new one,
    /// replacing when the ids are equal, so inserting 150 into 4, 127, 191 lands before 191.
    /// </summary>
    public void InsertOption(OptionProperty option)
    {
        int count = options.Count;
        int i;

        for (i = 0; i < count; i++)
        {
            if (options[i].GetOptionId() >= option.GetOptionId())
            {
                break;
            }
        }

        if ((i < count) && (options[i].GetOptionId() == option.GetOptionId()))
        {
            options[i] = option;
        }
        else
        {
            options.Insert(i, option);
        }
    }

    private int IndexOf(OptionProperty option)
    {
        return GetOptionIndex(option.GetOptionId());
    }

    /// <summary>
    /// Removes only the first match and does nothing when no id matches.
    /// </summary>
    public void RemoveOption(int optionId)
    {
        for (int i = 0; i < options.Count; i++)
        {
            if ((int)options[i].GetOptionId() == optionId)
            {
                options.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Returns Count rather than -1 when no option has the id.
    /// </summary>
    public int GetOptionIndex(MsoOptions value)
    {
        for (int i = 0; i < options.Count; i++)
        {
            if (options[i].GetOptionId() == value)
                return i;
        }

        return options.Count;
    }

    /// <summary>
    /// One option: a 16-bit word with a 14-bit id, a bid flag in bit 14 and a complex flag in bit
    /// 15, then a 32-bit value that for complex options is the byte length of complexData.
    /// </summary>
    internal class OptionProperty : ICloneable
    {
        #region Properties

        public MsoOptions GetOptionId()
        {
            return (MsoOptions)optionId;
        }

        public void SetOptionId(MsoOptions value)
        {
            optionId = (ushort)value;
        }

        public bool GetIsBid()
        {
            return isBid;
        }

        public void SetIsBid(bool value)
        {
            isBid = value;
        }

        public bool GetIsComplex()
        {
            return isComplex;
        }

        public void SetIsComplex(bool value)
        {
            isComplex = value;
        }

        public uint GetValue()
        {
            return value;
        }

        public void SetValue(uint value)
        {
            this.value = value;
        }

        public int GetValueAsInt()
        {
            return (int)value;
        }

        public void SetValueAsInt(int value)
        {
            this.value = (uint)value;
        }

        public byte[] GetComplexData()
        {
            return complexData;
        }

        public void SetComplexData(byte[] value)
        {
            complexData = value;
        }

        public static int GetFixedSize()
        {
            return 6;
        }

        #endregion

        #region Constructors

        public OptionProperty()
        {
        }

        /// <summary>
        /// Decodes the 6-byte header and advances offset past it; any complex data is read later by
        /// ReadFromBytes.
        /// </summary>
        public OptionProperty(byte[] arr, ref int offset)
        {
            ushort opid = BitConverter.ToUInt16(arr, offset);
            optionId = (ushort)(opid & 0x3FFF);
            isBid = ((opid & 0x4000) != 0);
            isComplex = ((opid & 0x8000) != 0);

            offset += 2;
            value = BitConverter.ToUInt32(arr, offset);
            offset += sizeof(uint);
        }

        public OptionProperty(Stream stream)
        {
            ushort opid = MsoRecordBase.ReadUInt16(stream);
            optionId = (ushort)(opid & 0x3FFF);
            isBid = ((opid & 0x4000) != 0);
            isComplex = ((opid & 0x8000) != 0);

            value = MsoRecordBase.dtl(stream);
        }

        #endregion Constructors

        #region Methods

        public void ReadFromBytes(byte[] arr, ref int offset)
        {
            if (GetIsComplex())
            {
                // Comparing the uint size with the int remainder widens both to long, so sizes
                // above int.MaxValue are rejected rather than wrapped.
                if (offset < 0 || GetValue() > arr.Length - offset)
                    throw new ArgumentOutOfRangeException("offset", "Complex data exceeds the available data.");

                complexData = new byte[GetValue()];
                Array.Copy(arr, offset, complexData, 0, (int)GetValue());
                offset += (int)GetValue();
            }
        }

        public void ReadFromStream(Stream stream)
        {
            if (GetIsComplex())
            {
                uint size = GetValue();

                // Sizes above int.MaxValue are refused before the cast, and on seekable streams so
                // is any size beyond the bytes left.
                if (size > int.MaxValue || (stream.CanSeek && size > stream.Length - stream.Position))
                    throw new EndOfStreamException("Complex data exceeds the available data.");

                int length = (int)size;
                complexData = new byte[length];
                stream.Read(complexData, 0, length);
            }
        }

        public byte[] ToBytes()
        {
            byte[] retValue = new byte[GetFixedSize()];
            // Masking to 14 bits keeps an id from SetOptionId out of the flag bits; id 0x0104 with
            // the complex flag becomes 0x8104.
            ushort opid = (ushort)(optionId & 0x3fff);
            if (isBid) opid += 0x4000;
            if (isComplex) opid += 0x8000;

            BitConverter.GetBytes(opid).CopyTo(retValue, 0);
            BitConverter.GetBytes(value).CopyTo(retValue, 2);
            return retValue;
        }

        public object Clone()
        {
            OptionProperty clone;
            // MemberwiseClone shares the array reference, so complexData is set again from
            // ArrayCloner.qxt when present.
            clone = (OptionProperty)MemberwiseClone();
            if (complexData != null)
            {
                clone.complexData = ArrayCloner.qxt(complexData);
            }

            return clone;
        }

        #endregion Methods

        #region Fields

        ushort optionId;
        bool isBid;
        bool isComplex;
        uint value;
        byte[] complexData;

        #endregion Fields
    }

    #region Fields

    List<OptionProperty> options;

    #endregion Fields
}
