internal interface IRowCursor
{
    /// <summary>
    /// NextTrack and Entries are plain methods with no SpecialName.
    /// </summary>
    Track NextTrack();
    Cell Entries();
}
