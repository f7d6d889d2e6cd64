/*
 * Describes the 0xF003 container with one ValueStore template, built afresh on each call. The
 * template is used both to check incoming data and to build the outgoing header, and children are
 * read through ObjectFactory.
 */
using System;
using System.IO;

internal class ResourceRecord2 : ContainerRecord4
{
    public static ValueStore CreateContainer()
    {
        ValueStore store;
        store = new ValueStore();
        store.ReplaceExtraShort(15);
        store.ReplaceShort(0);
        store.ReplaceInt(0xF003);
        return store;
    }

    protected override void ReadBody(BinaryReader reader)
    {
        // Data that does not match the template aborts the read with an exception.
        if (ValueStore.ReadAndMatch(CreateContainer(), reader) == false)
        {
            throw new Exception("用于ExtSST的记录数据不是一个ExtSST类型的");
        }
    }

    protected override DrawingRecordHeader CreateHeader()
    {
        ValueStore store;
        store = CreateContainer();
        DrawingRecordHeader header;
        header = store.BuildValueRecord();
        return header;
    }

    protected override SerializableBase CreateChild()
    {
        return new ObjectFactory();
    }
}
