internal enum ScaleMode : int
{
    /// <summary>
    /// This enum has three codes, 0 to 2.
    /// </summary>
    Absolute = 0,
    OneCell = 1,
    TwoCell = 2,
    // the same placements under the names other callers use (the drawing record's anchor mode 3/2/1 is read into 0/1/2)
    FreeFloating = 0,
    Move = 1,
    MoveAndSize = 2
}
