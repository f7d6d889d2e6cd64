internal enum LayoutKind : int
{
    Layout0 = 0,

    Layout1 = 1,

    Layout2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    man = 3,
    Sequential = 4
}
