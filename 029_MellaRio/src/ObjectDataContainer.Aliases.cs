using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

// The list of BIFF records that follow the client-data record, which ObjectDataContainer reads, fills and clones but does
// not declare (its twin ClientDataRecord keeps the same list in a field of its own).
internal partial class ObjectDataContainer
{
    private List<BiffRecordRaw> anmm;
}
