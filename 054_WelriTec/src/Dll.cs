/*
 * Serializes an Escher blip store container and a binary-valued Escher property. The container
 * sets its header instance to a count just before writing. The property's Write emits only its
 * header fields, while ReadData and WriteData move the payload bytes in a separate step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Core.Escher;
using WelriTec.Core.Escher.Records;

internal class BlipStoreContainer : EscherContainerBase
{
    internal BlipStoreContainer(Document document)
        : base(MSOFBT.msofbtBstoreContainer, document)
    {
    }

    protected override void WriteBody(Stream stream)
    {
        // The instance is refreshed from hmy().Count on every write, so it reflects the count at
        // that moment.
        GetHeader().Instance = hmy().Count;
        base.WriteBody(stream);
    }
}
internal partial class BinaryBlip : EscherPropertyBase
{
    private int pet;
    private byte[] peu;

    internal byte[] Data
    {
        get
        {
            return peu;
        }
        set
        {
            peu = value;
        }
    }

    internal BinaryBlip(int type, bool flag, int length)
        : base(type, flag)
    {
        pet = length;
    }

    internal void ReadData(Stream stream)
    {

        // The buffer size comes from the length passed to the constructor, not from the stream.
        peu = new byte[pet];
        stream.Read(peu, 0, pet);
    }

    internal override void Write(Stream stream)
    {

        int num = Id();
        // Bit 0x4000 marks a blip id and 0x8000 is always set; for example, id 260 with IsBlipId
        // gives 0xC104.
        int num2 = num | (IsBlipId() ? 16384 : 0);
        num2 |= 32768;
        BinaryIoHelper.WriteInt16(stream, (short)num2);
        BinaryIoHelper.WriteInt32(stream, peu.Length);
    }

    internal void WriteData(Stream stream)
    {

        stream.Write(peu, 0, peu.Length);
    }

    internal override EscherPropertyBase Clone()
    {

        BinaryBlip clone = new BinaryBlip(Id(), IsBlipId(), pet);
        clone.peu = new byte[pet];
        peu.CopyTo(clone.peu, 0);
        return clone;
    }

}
