/*
 * Container record for the Office Drawing blip store. The parent-only constructor seeds new
 * instances through ery(15) and esa(1). The other two constructors parse an existing record from a
 * byte array at a position. Writing refreshes esa, then hands off to the base writer etp.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[System.CLSCompliant(false)]
[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtBstoreContainer)]
internal class BlipStoreContainer : ContainerRecordBase
{
	public BlipStoreContainer(MsoRecordBase parent) : base(parent)
	{
		this.ery(15);
		this.esa(1);
	}

	public BlipStoreContainer(MsoRecordBase parent, byte[] data, int position) : base(parent, data, position)
	{
	}

	public BlipStoreContainer(MsoRecordBase parent, byte[] data, int position, BlipOptions options) : base(parent, data, position, options)
	{
	}

	public override void WriteRecords(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		// esa is recomputed from the current length of etq right before writing, so the written
		// value follows the contents at write time rather than the value set at construction.
		this.esa(this.etq().Length);
		base.etp(stream, offset, breaks, records);
	}
}
