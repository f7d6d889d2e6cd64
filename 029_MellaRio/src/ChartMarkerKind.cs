internal enum ChartMarkerKind : int
{
    /// <summary>
    /// This enum has eight codes, 0 to 7.
    /// </summary>
    Marker0 = 0,
    Marker1 = 1,
    Marker2 = 2,
    Marker3 = 3,
    Marker4 = 4,
    Marker5 = 5,
    Marker6 = 6,
    Marker7 = 7
}
