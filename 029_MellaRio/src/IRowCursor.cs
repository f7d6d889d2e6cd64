internal interface IRowCursor
{
    /// <summary>
    /// GetTrack and Entries are plain methods with no SpecialName.
    /// </summary>
    Track GetTrack();
    Cell Entries();
}
