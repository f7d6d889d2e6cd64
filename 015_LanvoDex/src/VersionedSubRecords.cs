/*
 * Wraps a SubRecordList behind a single version byte that must equal 1. Reading rejects any other
 * byte with an exception, and writing emits the byte before the list.
 */
using System.IO;
using System;
using LanvoDex.Actions;

internal class VersionedSubRecords : RecordBase2
{
    SubRecordList subRecords = new SubRecordList();
    const byte FormatVersion = 1;

    internal SubRecordList SubRecords
    {
        get
        {
            return this.subRecords;
        }
        set
        {
            this.subRecords = value;
        }
    }

    protected override void ReadBody(BinaryReader reader)
    {
        int key = 9;
        byte b = reader.ReadByte();
        if (FormatVersion != b)
        {
            string message = PdfNamedAction.DecodeString("⃩ᰩऑᡫᣜሥᗪ㎳ࢣ㑳ℳ歌繆ᕌ჉ᭌؔߐɑ㗹ᝪ㾋⒌ᄫࡽө߱κؿ儺㈬㕫ᅿڙᬮᆡ摫Ộ୮ൾ܈ࢽ䙤῕šᇒ", key);
            throw new Exception(message);
        }
        this.SubRecords.Load(reader);
    }
    protected override void WriteBody(BinaryWriter writer)
    {
        int key = 14;
        // The setter accepts null, so writing checks for it before emitting anything.
        if (null == this.SubRecords)
        {
            string message = PdfNamedAction.DecodeString("⃩ᰩऑᡫᣜሥᗪ㎳ࢣ㑳ℳ歌繆ᕌ჉幌ڋ߈ῡɉ䒸⏗㘶潑㕌ᅐڟᭌᅏࡼ䯫ؿږ೩⺽್⹍敁᎙ġ", key);
            throw new Exception(message);
        }
        writer.Write(FormatVersion);
        this.SubRecords.Save(writer);
    }

    /// <summary>
    /// Checks the version byte, which stays consumed when it matches and true is returned.
    /// Otherwise the stream is moved back one byte, which needs a seekable stream.
    /// </summary>
    public bool TryReadVersion(BinaryReader reader)
    {
        if (FormatVersion != reader.ReadByte())
        {
            reader.BaseStream.Position -= 1;
            return false;
        }
        return true;
    }
}
