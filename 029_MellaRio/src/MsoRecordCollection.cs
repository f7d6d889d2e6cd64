using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Table of drawing options.
/// </summary>
[MsoRecordsAttribute(MsoRecords.msofbtOPT)]
[CLSCompliant(false)]
internal class OptionTable : EscherRecord, ICloneable, IOptionContainer
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="OptionTable"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    public OptionTable(EscherRecord parent):base(parent)
    {
            fPropTable = new List<OptionEntry>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OptionTable"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="preFetchedHeader">The pre fetched header.</param>
    /// <param name="startPosition">The start position.</param>
    public OptionTable(EscherRecord parent, byte[] preFetchedHeader, int startPosition):base(parent, preFetchedHeader, startPosition)
    { fPropTable = new List<OptionEntry>();}
    #endregion

    #region Overrides
    #region FromStream
    /// <summary>
    /// Fills object from stream
    /// </summary>
    /// <param name="stream">Stream to get source data from</param>
    public override void WriteContent(Stream stream)
    {
        OptionEntry tmp;
        for (int index = 0, maxCount = m_iLength; index < maxCount; index += OptionEntry.HeaderSize)
        {
            tmp = new OptionEntry(stream);
            AddEntry(tmp);

            if (tmp.IsComplex)
                maxCount -= (int)tmp.Value;
        }
        for (int index = 0, count = fPropTable.Count; index < count; ++index)
        {
            tmp = fPropTable[index];
            tmp.ReadFromStream(stream);
        }
    }
    #endregion

    #region Write
    /// <summary>
    /// Writes the option entries and their complex data to the stream
    /// </summary>
    /// <param name="stream">Stream to write data to</param>
    /// <param name="offset">Offset where this record inside other bytestream</param>
    /// <param name="sizes">Sizes.</param>
    /// <param name="list_of_records">List_of_records.</param>
    public override void WriteContent(Stream stream, int offset, List<int> sizes, List<List<BiffRecordRaw>> list_of_records)
    {
        //update record properties
        if (Instance == 0)
            VersionAndInstance = 51;

        int count = fPropTable.Count;
        if (count > 0)
        {
            int lastId = (int)fPropTable[0].Id;
            int instance = lastId > 0 ? 1 : 0;
            int firstId = lastId;
            for (int index = 1; index < count; index++)
            {
                OptionEntry entry = fPropTable[index];
                if ((int)entry.Id > lastId)
                {
                    lastId = (int)entry.Id;
                    instance++;
                }
            }
            if (firstId <= 4)
            {
                int finalId = (int)fPropTable[fPropTable.Count - 1].Id;
                if ((finalId > 1000 || instance != fPropTable.Count) && instance > 10 && finalId > 100)
                    instance--;
            }
            Instance = instance;
        }

        m_iLength = 0;
        //write all option headers
        for (int index = 0; index < count; index++)
        {
            byte[] data = fPropTable[index].Serialized;
            int i_Length = data.Length;
            stream.Write(data, 0, i_Length);
            m_iLength += i_Length;
        }
        //write complex data
        for (int index = 0; index < count; index++)
        {
            byte[] data = fPropTable[index].Data;
            if (data != null)
            {
                int i_Length = data.Length;
                stream.Write(data, 0, i_Length);
                m_iLength += i_Length;
            }
        }
    }
    #endregion

    #region Clone
    /// <summary>
    /// Clones object
    /// </summary>
    /// <returns>Cloned object as OptionTable</returns>
    public override object Clone()
    {
        return CloneImpl();
    }

    /// <summary>
    /// Clones object
    /// </summary>
    /// <returns>Cloned object as OptionTable</returns>
    protected override object CloneImpl()
    {
        OptionTable res = (OptionTable)base.CloneImpl();
        res.fPropTable = ArrayCloner.CloneList<OptionEntry>(fPropTable);

        return res;
    }
    #endregion
    #endregion

    #region Entries
    /// <summary>
    /// Entries as array
    /// </summary>
    [CLSCompliant(false)]
    public OptionEntry[] EntryArray
    {
        get { return fPropTable.ToArray(); }
    }
    /// <summary>
    /// Entries indexer
    /// </summary>
    /// <param name="property_index">Entry index</param>
    /// <returns>Entry by index</returns>
    [CLSCompliant(false)]
    public OptionEntry this[int property_index]
    {
        get
        {
            if (property_index < fPropTable.Count && property_index >= 0)
                return fPropTable[property_index];
            else
                throw new ArgumentOutOfRangeException("index", "index");
        }
    }
    /// <summary>
    /// Gets the entries.
    /// </summary>
    /// <value>The entries.</value>
    [CLSCompliant(false)]
    public IList<OptionEntry> Entries
    {
        get
        {
            return fPropTable;
        }
    }
    #endregion

    /// <summary>
    /// Adds object to end of collection
    /// </summary>
    /// <param name="obj">Entry to add</param>
    public void AddEntry(OptionEntry obj)
    {
        fPropTable.Add(obj);
    }

    /// <summary>
    /// Copies elements of given collection to internal container
    /// </summary>
    /// <param name="collection">Collection to get elements from</param>
    public void AddRange(ICollection collection)
    {
        foreach (OptionEntry iter in collection)
            AddEntry(iter);
    }

    /// <summary>
    /// Substitutes entry in table
    /// </summary>
    /// <param name="Prop">Entry to substitute.</param>
    public void SetEntry(OptionEntry Prop)
    {
        int countTmp = IndexOf(Prop);
        if (countTmp == fPropTable.Count)
        {
            fPropTable.Add(Prop);
        }
        else
        {
            fPropTable[countTmp] = Prop;
        }
    }

    /// <summary>
    /// Inserts element keeping the table sorted by id
    /// </summary>
    /// <param name="obj">New item</param>
    public void InsertSorted(OptionEntry obj)
    {
        //maintain the sorted list
        int indexTmp = 0, maxCountTmp = fPropTable.Count;
        MsoOptions propertyId = obj.Id;
        while (indexTmp < maxCountTmp && (int)fPropTable[indexTmp].Id < (int)propertyId)
            indexTmp++;

        if (indexTmp >= maxCountTmp)
            fPropTable.Add(obj);
        else if (fPropTable[indexTmp].Id != propertyId)
            fPropTable.Insert(indexTmp, obj);
        else
            fPropTable[indexTmp] = obj;
    }

    private int IndexOf(OptionEntry item)
    {
        return IndexOf(item.Id);
    }

    /// <summary>
    /// Removes MSO option
    /// </summary>
    /// <param name="option">Option to remove</param>
    public void RemoveMsoOption(int option)
    {
        int index = 0, count = fPropTable.Count;
        while (index < count)
        {
            if ((int)fPropTable[index].Id == option)
            {
                fPropTable.RemoveAt(index);
                return;
            }
            index++;
        }
    }

    /// <summary>
    /// Gets index by propertyId
    /// </summary>
    /// <returns>Index</returns>
    public int IndexOf(MsoOptions property)
    {
        int indexTmp = 0, maxCountTmp = fPropTable.Count;
        while (indexTmp < maxCountTmp)
        {
            if (fPropTable[indexTmp].Id == property)
                return indexTmp;

            indexTmp++;
        }
        return indexTmp;
    }

    #region Fields
    private List<OptionEntry> fPropTable;
    #endregion

    #region OptionEntry structure
    internal class OptionEntry : ICloneable
    {
        #region Fields
        private ushort m_iPropertyId;
        private bool m_fBlipInMem;
        private bool m_fBIDCombo;
        private uint m_iValue;
        private byte[] m_data;
        #endregion

        #region Property Id
        /// <summary>
        /// Gets the property id.
        /// </summary>
        /// <value>The property id.</value>
        public MsoOptions Id
        {
            get { return (MsoOptions)m_iPropertyId; }
            set { m_iPropertyId = (ushort)value; }
        }
        #endregion

        #region Property HasBlipId
        /// <summary>
        /// Gets or sets a value indicating whether the value is a blip id.
        /// </summary>
        public bool HasBlipId
        {
            get { return m_fBlipInMem; }
            set { m_fBlipInMem = value; }
        }
        #endregion

        #region Property IsComplex
        /// <summary>
        /// Gets or sets a value indicating whether the entry has complex data.
        /// </summary>
        public bool IsComplex
        {
            get { return m_fBIDCombo; }
            set { m_fBIDCombo = value; }
        }
        #endregion

        #region Property Value
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public uint Value
        {
            get { return m_iValue;}
            set { m_iValue = value; }
        }

        /// <summary>
        /// Value as int32
        /// </summary>
        public int IntValue
        {
            get { return (int)m_iValue; }
            set { m_iValue = (uint)value; }
        }
        #endregion
        /// <summary>
        /// Complex data
        /// </summary>
        [CLSCompliant(false)]
        public byte[] Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        /// <summary>
        /// Entry header as bytes
        /// </summary>
        public byte[] Serialized
        {
            get
            {
                byte[] result = new byte[HeaderSize];
                ushort tmpId = (ushort)(m_iPropertyId & (~(3 << 14)));
                if (m_fBlipInMem)
                    tmpId += (1 << 14);
                if (m_fBIDCombo)
                    tmpId += (1 << 15);
                BitConverter.GetBytes(tmpId).CopyTo(result, 0);
                BitConverter.GetBytes(m_iValue).CopyTo(result, 2);
                return result;
            }
        }

        /// <summary>
        /// returns size of that structure
        /// </summary>
        public static int HeaderSize
        {
            get { return 6; }
        }

        #region Constructors

        /// <summary>
        /// init with default values
        /// </summary>
        public OptionEntry()
        {

        }

        /// <summary>
        /// init With passed values
        /// </summary>
        /// <param name="array">array to build object from</param>
        /// <param name="offset">offset inside the array</param>
        public OptionEntry(byte[] array, ref int offset)
        {
            ushort tmpId = BitConverter.ToUInt16(array, offset);
            m_iPropertyId = (ushort)(tmpId & (~(3 << 14)));

            m_fBlipInMem = ((tmpId & (1 << 14)) != 0);
            m_fBIDCombo = ((tmpId & (1 << 15)) != 0);
            offset += 2;

            m_iValue = BitConverter.ToUInt32(array, offset);
            offset += 4;
        }

        /// <summary>
        /// init from stream
        /// </summary>
        /// <param name="stream">stream to get source data from</param>
        public OptionEntry(Stream stream)
        {
            ushort tmp_val = EscherRecord.ReadUInt16(stream);
            m_iPropertyId = (ushort)(tmp_val & (~(3 << 14)));
            m_fBlipInMem = ((tmp_val & (1 << 14)) != 0);
            m_fBIDCombo = ((tmp_val & (1 << 15)) != 0);
            
            m_iValue = EscherRecord.ReadUInt32(stream);
        }
        #endregion

        #region Methods
        /// <summary>
        /// reads complex data from array
        /// </summary>
        /// <param name="array"></param>
        /// <param name="offset"></param>
        public void ReadFromBuffer(byte[] array, ref int offset)
        {
            if (IsComplex)
            {
                if (offset < 0 || offset > array.Length || Value > (uint)(array.Length - offset))
                    throw new ArgumentOutOfRangeException("array", "Complex data size exceeds the available data.");
                this.m_data = new byte[Value];
                Array.Copy(array, offset, this.m_data, 0, (int)this.Value);
                offset += (int)Value;
            }
        }

        /// <summary>
        /// reads complex data from stream
        /// </summary>
        /// <param name="stream"></param>
        public void ReadFromStream(Stream stream)
        {
            if (IsComplex)
            {
                if (Value > int.MaxValue || (stream.CanSeek && Value > stream.Length - stream.Position))
                    throw new ArgumentOutOfRangeException("stream", "Complex data size exceeds the available data.");
                int size = (int)Value;
                this.m_data = new byte[size];
                stream.Read(m_data, 0, size);
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            OptionEntry res = (OptionEntry)MemberwiseClone();
            if (m_data != null)
                res.m_data = ArrayCloner.CloneByteArray(m_data);
            return res;
        }

        #endregion
    }


    #endregion
}

#region DrawingGroupContainer
/// <summary>
/// Type DrawingGroupContainer
/// </summary>
[MsoRecordsAttribute(MsoRecords.msofbtDggContainer)]
[CLSCompliant(false)]
internal class DrawingGroupContainer : RecordContainer2
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DrawingGroupContainer"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    public DrawingGroupContainer(EscherRecord parent) : base(parent)
    {
        Version = 15;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DrawingGroupContainer"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="preFetchedHeader">The pre fetched header.</param>
    /// <param name="startPosition">The start position.</param>
    public DrawingGroupContainer(EscherRecord parent, byte[] preFetchedHeader, int startPosition)
        : base(parent, preFetchedHeader, startPosition)
    {
    }

    /// <summary>
    /// Init with full info
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="preFetchedHeader"></param>
    /// <param name="startPosition"></param>
    /// <param name="provider"></param>
    public DrawingGroupContainer(EscherRecord parent, byte[] preFetchedHeader, int startPosition, BiffRecordProvider provider)
        : base(parent, preFetchedHeader, startPosition, provider)
    { }
}
#endregion
