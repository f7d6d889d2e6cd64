/*
 * Builds a Guid-kind PropertyItem2 for a named-property entry, taking the GUID bytes from the
 * storage stream named after the entry's offset field.
 */
using System;
using System.IO;
using System.Xml.Serialization;

internal class GuidPropertyWriter : NamedPropertyReader
{
    protected override PropertyItem2 ReadNamedPropertyEntry(CompoundStorage storage, EncodingOptions options, byte[] entry)
    {
        Guid ncid;
        base.ReadNamedPropertyEntry(storage, options, entry);
        ncid = Guid.Empty;
        long addrType = NamedPropertyReader.ReadOffsetField(entry);
        string stream1Name = SubstorageNames.BuildSubstgName(addrType);
        System.IO.MemoryStream stream1 = storage.GetStream(stream1Name);
        if (stream1 != null)
        {
            // The Guid constructor needs exactly 16 bytes; a missing stream leaves Guid.Empty.
            byte[] bGuid = new byte[stream1.Length];
            stream1.Read(bGuid, 0, (int) stream1.Length);
            ncid = new Guid(bGuid);
            // Rewinding lets the next reader start at the beginning.
            stream1.Position = 0;
        }
        // Shifting right by 0x10 keeps the bits above the low 16, so 0x00251234 gives 0x25.
        return new PropertyItem2((int) (addrType >> 0x10), StatusCode2.Guid, NamedPropertyReader.ReadKindField(entry), ncid);
    }
}
