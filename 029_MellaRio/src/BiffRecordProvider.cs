// Delegate held by no folder: the callback a drawing (Escher) container is given to fetch the BIFF records that follow
// it in the stream (RecordContainer and ObjectDataContainer invoke it; the record factory RecordRegistry passes it on).
using MellaRio.Core.Parser.Biff_Records;

internal delegate BiffRecordRaw[] BiffRecordProvider();
