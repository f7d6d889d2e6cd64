using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
internal partial class PropertyCollection : BinaryIoHelper, ICollection
{
    private List<WordSprm> sprms = new List<WordSprm>();

    internal PropertyCollection()
    {
    }

    internal PropertyCollection(byte[] array) : base(array)
    {
    }

    internal PropertyCollection(byte[] array, int start) : base(array, start)
    {
    }

    internal PropertyCollection(byte[] array, int start, int length)
        : base(array, start, length)
    {
    }

    internal PropertyCollection(Stream stream, int length) :
        base(stream, length)
    {
    }

    internal void RemoveById(int id)
    {
        WordSprm data = this[id];
        while (data != null)
        {
            sprms.Remove(data);
            data = this[id];
        }
    }

    internal override void WriteRange(byte[] data, int offset, int count)
    {
        if (data == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        if (offset < 0)
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        if (count < 0)
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        if (offset + count > data.Length)
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 13));

        ClearEntries();
        int start = offset;
        while (count - (offset - start) > 1)
        {
            WordSprm sprm = new WordSprm();
            offset = sprm.ReadFromBuffer(data, offset);
            if (IsSupportedSprm(sprm))
            {
                sprms.Add(sprm);
            }
        }
    }

    private bool IsSupportedSprm(WordSprm sprm)
    {
        return IsCharacterSprm(sprm)
            || IsParagraphSprm(sprm)
            || IsTableSprm(sprm)
            || IsSectionSprm(sprm)
            || IsPictureSprm(sprm);
    }

    private bool IsCharacterSprm(WordSprm sprm)
    {
        switch (sprm.GetRawValue())
        {
            case 2048:
                {
                    byte value = sprm.GetOperandByte();
                    if (value != 0 && value != 1 && value != 128 && value != 129)
                    {
                        sprm.SetOperandByte(0);
                    }
                    return true;
                }
            case 2049: case 2050: case 2054: case 2058: case 2065: case 2072:
            case 2101: case 2102: case 2103: case 2104: case 2105: case 2106: case 2107: case 2108:
            case 2132: case 2133: case 2134: case 2136: case 2138: case 2140: case 2141:
            case 2152: case 2165: case 2166: case 2178:
            case 10329: case 10351: case 10361: case 10764:
            case 10803: case 10804: case 10814: case 10818: case 10824: case 10835:
            case 10883: case 10886: case 10896:
            case 18436: case 18439: case 18501: case 18507: case 18510: case 18514:
            case 18527: case 18531: case 18534: case 18535: case 18541: case 18542:
            case 18547: case 18548: case 18568: case 18992:
            case 19011: case 19023: case 19024: case 19025: case 19038: case 19040: case 19041:
            case 26629: case 26645: case 26646: case 26647: case 26724: case 26725: case 26736:
            case 26743: case 26759: case 27139: case 27145: case 34880:
            case 51226: case 51761: case 51783: case 51799: case 51810:
            case 51825: case 51826: case 51830: case 51832: case 51845: case 51849:
                return true;
            default:
                return false;
        }
    }

    private bool IsParagraphSprm(WordSprm sprm)
    {
        switch (sprm.GetRawValue())
        {
            case 9219: case 9221: case 9222: case 9223: case 9228: case 9238: case 9239: case 9251:
            case 9258: case 9264: case 9265: case 9267: case 9268: case 9269: case 9270: case 9271: case 9272:
            case 9281: case 9283: case 9287: case 9288: case 9291: case 9292:
            case 9306: case 9307: case 9308: case 9313: case 9314: case 9325: case 9328: case 9329:
            case 9730: case 9738: case 9755: case 9792: case 9828:
            case 17451: case 17452: case 17453: case 17465: case 17466:
            case 17493: case 17494: case 17495: case 17496: case 17497:
            case 17920: case 17931: case 17936: case 18015:
            case 25618: case 25636: case 25637: case 25638: case 25639: case 25640:
            case 25701: case 25703: case 25707: case 26153: case 26182: case 26185: case 26186:
            case 33806: case 33807: case 33809: case 33816: case 33817: case 33818: case 33838: case 33839:
            case 33885: case 33886: case 33888: case 42003: case 42004:
            case 50689: case 50701: case 50709: case 50757:
            case 50765: case 50766: case 50767: case 50768: case 50769: case 50770: case 50771:
            case 50790: case 50793: case 50796: case 50799:
                return true;
            default:
                return false;
        }
    }

    private bool IsTableSprm(WordSprm sprm)
    {
        switch (sprm.GetRawValue())
        {
            case 13315: case 13316: case 13413: case 13414: case 13436: case 13437: case 13448: case 13449:
            case 13837: case 13845: case 13849: case 13928:
            case 21504: case 21642: case 22027: case 22050: case 22052: case 22053: case 22074: case 22116:
            case 29706: case 29801: case 29817: case 30241: case 30243: case 30249:
            case 37895: case 37902: case 37903: case 37904: case 37905: case 37918: case 37919:
            case 38401: case 38402: case 54399:
            case 54789: case 54792: case 54793: case 54796: case 54802: case 54803: case 54806:
            case 54810: case 54811: case 54812: case 54813: case 54816:
            case 54827: case 54828: case 54829: case 54830: case 54831:
            case 54834: case 54835: case 54836: case 54837: case 54841: case 54846: case 54850:
            case 54880: case 54882: case 54887: case 54890: case 54896: case 54897: case 54898:
            case 54912: case 54913: case 54914: case 54915: case 54916: case 54917: case 54918: case 54919:
            case 62996: case 62999: case 63000: case 63030: case 63073:
                return true;
            default:
                return false;
        }
    }

    private bool IsSectionSprm(WordSprm sprm)
    {
        switch (sprm.GetRawValue())
        {
            case 12288: case 12289: case 12293: case 12294: case 12297: case 12298:
            case 12302: case 12305: case 12306: case 12307: case 12313: case 12314: case 12317:
            case 12347: case 12348: case 12350: case 12840: case 12842: case 12857:
            case 20487: case 20488: case 20491: case 20501: case 20507: case 20508: case 20518:
            case 20530: case 20531: case 20543: case 20544: case 20545: case 20546:
            case 21039: case 28715: case 28716: case 28717: case 28718: case 28720: case 28730: case 28740:
            case 36876: case 36886: case 36899: case 36900: case 36913:
            case 45079: case 45080: case 45087: case 45088: case 45089: case 45090: case 45093:
            case 53812: case 53813: case 53814: case 53815: case 53827: case 61955: case 61956:
                return true;
            default:
                return false;
        }
    }

    private bool IsPictureSprm(WordSprm sprm)
    {
        switch (sprm.GetRawValue())
        {
            case 27650: case 27651: case 27652: case 27653:
            case 52744: case 52745: case 52746: case 52747:
                return true;
            default:
                return false;
        }
    }

    internal override int CopyToBuffer(byte[] data, int offset)
    {
        int size = ComputeSize();
        if (size == 0)
            return 0;
        if (data == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        if (offset < 0)
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        if (offset + size > data.Length)
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));

        int len = 0;
        int count = sprms.Count;
        for (int i = 0; i < count; i++)
        {
            int num = sprms[i].WriteTo(data, offset);
            len += num;
            offset += num;
        }
        return len;
    }

    internal int Save(BinaryWriter writer, Stream stream, int length)
    {
        if (length == 0)
            return 0;
        if (writer == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 13));

        int position = 0;
        int count = sprms.Count;
        for (int i = 0; i < count; i++)
        {
            WordSprm data = sprms[i];
            if (data.GetOperandBytes() != null)
            {
                int num = data.WriteTo(writer, stream);
                position += num;
            }
        }
        return position;
    }

    internal int Save(BinaryWriter writer, Stream stream)
    {
        long start = stream.Position;
        if (ToList().Count == 0)
            return 0;
        if (writer == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 7));

        int count = sprms.Count;
        for (int i = 0; i < count; i++)
        {
            sprms[i].WriteTo(writer, stream);
        }
        return (int)(stream.Position - start);
    }

    internal void ClearEntries()
    {
        sprms.Clear();
    }

    internal void Add(WordSprm clip)
    {
        sprms.Add(clip);
    }

    internal void Insert(WordSprm clip, int index)
    {
        sprms.Insert(index, clip);
    }

    internal void Insert(PropertyCollection collection, int index)
    {
        sprms.InsertRange(index, collection.ToList());
    }

    internal bool GetBoolOrDefault(int id, bool defaultValue)
    {
        WordSprm data = this[id];
        if (data != null)
        {
            return data.IsOperandTrue();
        }
        return defaultValue;
    }

    internal byte GetByteOrDefault(int id, byte defaultValue)
    {
        WordSprm clip = FindEntry(id);
        if (clip != null)
        {
            return clip.GetOperandByte();
        }
        return defaultValue;
    }

    internal byte GetByte(int id, byte defaultValue, ref bool bo)
    {
        WordSprm clip = FindEntry(id);
        if (clip != null)
        {
            bo = false;
            return clip.GetOperandByte();
        }
        bo = true;
        return defaultValue;
    }

    internal bool HasEntry(int id)
    {
        WordSprm data = this[id];
        if (data == null)
            return false;
        return true;
    }

    internal ushort GetUShortOrDefault(int id, ushort defaultValue)
    {
        WordSprm clip = FindEntry(id);
        if (clip != null)
        {
            return clip.GetOperandUInt16();
        }
        return defaultValue;
    }

    internal short GetShortOrDefault(int id, short defaultValue)
    {
        WordSprm data = FindEntry(id);
        if (data != null)
        {
            return data.GetOperandInt16();
        }
        return defaultValue;
    }

    internal int GetInt32OrDefault(int id, int defaultValue)
    {
        WordSprm data = FindEntry(id);
        if (data != null)
        {
            return data.GetOperandInt32();
        }
        return defaultValue;
    }

    internal uint GetUInt(int id, uint defaultValue)
    {
        WordSprm data = FindEntry(id);
        if (data != null)
        {
            return data.GetOperandUInt32();
        }
        return defaultValue;
    }

    internal byte[] GetBytes(int id)
    {
        WordSprm Clip = FindEntry(id);
        if (Clip != null)
        {
            return Clip.GetOperandBytes();
        }
        return null;
    }

    internal void SetBool(int id, bool value)
    {
        GetOrCreate(id).SetOperandBool(value);
    }

    internal void SetByte(int id, byte value)
    {
        GetOrCreate(id).SetOperandByte(value);
    }

    internal void SetUShort(int id, ushort value)
    {
        GetOrCreate(id).SetOperandUInt16(value);
    }

    internal void SetShort(int id, short value)
    {
        GetOrCreate(id).SetOperandInt16(value);
    }

    internal void SetInt(int id, int value)
    {
        GetOrCreate(id).SetOperandInt32(value);
    }

    internal void SetUInt32(int id, uint value)
    {
        GetOrCreate(id).SetOperandUInt32(value);
    }

    internal void SetByteArray(int id, byte[] value)
    {
        GetOrCreate(id).SetOperandBytes(value);
    }

    internal TableLayout GetCursor()
    {
        return new TableLayout(this);
    }

#if WELRITEC_DOC_WRITER_UNUSED // called only by the ParagraphProperties2.Outline setter, which only the out .doc writer (ChunkWriter) sets
    internal void SetCursor(TableLayout cursor)
    {
        cursor.WriteSprms(this);
    }
#endif

    internal PropertyCollection Clone()
    {
        PropertyCollection table = new PropertyCollection();
        int num = sprms.Count;
        for (int i = 0; i < num; i++)
        {
            WordSprm prop = GetAt(i).Clone();
            if (prop != null)
            {
                table.Add(prop);
            }
        }
        return table;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal List<WordSprm> ToList()
    {
        return sprms;
    }

    internal WordSprm this[int id]
    {
        get
        {
            int len = sprms.Count;
            for (int i = 0; i < len; i++)
            {
                WordSprm p = GetAt(i);
                if (p.GetRawValue() == id)
                {
                    return p;
                }
            }
            return null;
        }
    }

    int ICollection.Count
    {
        get
        {
            return sprms.Count;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int ComputeSize()
    {
        int num = 0;
        int count = sprms.Count;
        for (int i = 0; i < count; i++)
        {
            num += GetAt(i).GetSize();
        }
        return num;
    }

    bool ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }

    public void CopyTo(System.Array array, int index)
    {
    }

    object ICollection.SyncRoot
    {
        get
        {
            return null;
        }
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return new Enumerator2(this);
    }

    private WordSprm GetOrCreate(int id)
    {
        WordSprm a = this[id];
        if (a == null)
        {
            a = new WordSprm(id);
            Add(a);
        }
        return a;
    }

    internal WordSprm GetAt(int index)
    {
        if (index < 0 || index >= sprms.Count)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        }
        return sprms[index];
    }

    internal bool ContainsKey(int id)
    {
        foreach (WordSprm p in sprms)
        {
            if (p.GetRawValue() == id)
                return true;
        }
        return false;
    }

    internal WordSprm FindEntry(int id)
    {
        WordSprm found = this[id];
        if (HasEntry(50751) || HasEntry(50799)
            || HasEntry(51799) || HasEntry(51849)
            || HasEntry(21039) || HasEntry(53799)
            || HasEntry(29708) || HasEntry(54887))
        {
            for (int i = sprms.Count - 1; i >= 0; i--)
            {
                if (sprms[i].GetRawValue() == id)
                {
                    return sprms[i];
                }
            }
        }
        return found;
    }

    private class Enumerator2 : System.Collections.IEnumerator
    {
        private PropertyCollection collection;
        private int index = -1;

        internal Enumerator2(PropertyCollection clip)
        {
            if (clip == null)
            {
                throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            }
            collection = clip;
        }

        public void Reset()
        {
            index = -1;
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                if (index >= 0 && index < ((ICollection)collection).Count)
                {
                    return collection.GetAt(index);
                }
                return null;
            }
        }

        public bool MoveNext()
        {
            index++;
            if (index < 0)
            {
                return false;
            }
            return index < ((ICollection)collection).Count;
        }
    }
}
