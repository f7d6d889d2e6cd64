/*
 * Container record tagged msofbtBstoreContainer, built on RecordContainer2. A new container starts
 * with Version 15 and Instance 1, while the parsing constructors leave both values to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;
using MellaRio.Core;

[MsoRecordsAttribute(MsoRecords.msofbtBstoreContainer), CLSCompliant(false)]
internal class BlipStoreContainer : RecordContainer2
{
    public BlipStoreContainer(EscherRecord parent) : base(parent)
    {
        this.Version = 15;
        this.Instance = 1;
    }

    public BlipStoreContainer(EscherRecord parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    public BlipStoreContainer(EscherRecord parent, byte[] data, int offset, BiffRecordProvider provider) : base(parent, data, offset, provider)
    {
    }

    public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        // Instance is refreshed from the current child count on each write, so three children give
        // Instance 3 whatever the constructor set.
        this.Instance = this.ToChildArray().Length;
        base.WriteContent(stream, offset, breaks, records);
    }
}
