/*
 * Reads a multi-valued named property back from compound storage. The header's offset field packs
 * the property id in its high bits and the value type in its low 16 bits. The base stream's length
 * divided by the type's size gives the element count. Each element is then read from its own
 * indexed stream and decoded with the masked type.
 */
using System.Collections;

internal class ChunkReader : RenvoNex.NamedPropertyReader
{
    protected override PropertyItem2 ReadNamedPropertyEntry(CompoundStorage storage, EncodingOptions options, byte[] headerBytes)
    {
        ArrayList valueObjects = null;
        int index;
        System.IO.MemoryStream valueStream;

        base.ReadNamedPropertyEntry(storage, options, headerBytes);
        long valueStreamKey = RenvoNex.NamedPropertyReader.ReadOffsetField(headerBytes);
        StatusCode2 valueType = (StatusCode2)(int)(valueStreamKey & 0xFFFFL);
        string baseStreamName = SubstorageNames.BuildSubstgName(valueStreamKey);
        System.IO.MemoryStream baseStream = storage.GetStream(baseStreamName);

        long elementCount = 0;
        if (null != baseStream)
        {
            elementCount = baseStream.Length / PropertyTypeHelper.GetPropertySize(valueType);
        }
        valueObjects = new ArrayList();

        for (index = 0; index < elementCount; index++)
        {
            string streamName = SubstorageNames.BuildSubstgNameWithIndex(valueStreamKey, index);

            valueStream = storage.GetStream(streamName);

            // Missing element streams are skipped, so the list can hold fewer values than
            // elementCount.
            if (null == valueStream)
                continue;

            byte[] bytes = new byte[valueStream.Length];
            valueStream.Read(bytes, 0, (int)valueStream.Length);
            valueObjects.Add(RenvoNex.NamedPropertyReader.ReadTypedValue(bytes, 0, PropertyTypeHelper.MaskPropertyType(valueType), options));

            // Rewinds the stream so a later read of it starts at the beginning.
            valueStream.Position = 0;
        }
        return new PropertyItem2((int)(valueStreamKey >> 16), valueType, RenvoNex.NamedPropertyReader.ReadKindField(headerBytes), valueObjects);
    }
}
