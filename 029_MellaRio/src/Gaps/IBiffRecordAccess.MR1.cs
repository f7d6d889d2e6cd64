// Interface held by no folder: the mark BiffRecordBuffer (the row record storage) carries in its base list; its only
// member, a subrecord length the storage does not support, is implemented in BiffRecordBuffer.10.cs, which is not
// built, and nothing calls it.
internal interface IBiffRecordAccess
{
}
