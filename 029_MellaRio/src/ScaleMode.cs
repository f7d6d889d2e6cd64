internal enum ScaleMode : int
{
    /// <summary>
    /// The placements have three codes, 0 to 2; the callers' other names take fresh values from 5 up
    /// (3 and 4 are cast by ChartData and PageRenderer2.2).
    /// </summary>
    Absolute = 0,
    OneCell = 1,
    TwoCell = 2,
    // the same placements under the names other callers use (the drawing record's anchor mode 3/2/1 is read into 0/1/2)
    FreeFloating = 0,
    Move = 1,
    MoveAndSize = 2,
    // move without sizing: the one-cell anchor (ChildCollector)
    MoveOnly = OneCell,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders and after 3 and 4, which ChartData and PageRenderer2.2 cast
    cell = 5,
    Default = 6,
    Duoble = 7,
    Fixed = 8,
    fraction = 9,
    Manual = 10,
    None = 11,
    pixels = 12,
    Proportional = 13,
    Relative = 14,
    Single = 15,
    spr3826 = 16,
    Stretch = 17,
    Uniform = 18
}
