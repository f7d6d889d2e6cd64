/// <summary>
/// Two states where Off is 0 and On is 254, not 1.
/// </summary>
internal enum Flag : int {
    Off = 0,
    On = 254,
}
