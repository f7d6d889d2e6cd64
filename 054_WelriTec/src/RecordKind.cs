/// <summary>
/// Seven record kinds numbered in order from 0 to 6; Record0 is zero.
/// </summary>
internal enum RecordKind : int {
    Record0 = 0,
    Record1 = 1,
    Record2 = 2,
    Record3 = 3,
    Record4 = 4,
    Record5 = 5,
    Record6 = 6,
}
