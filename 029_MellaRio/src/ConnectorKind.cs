internal enum ConnectorKind : int
{
    /// <summary>
    /// This enum has seven codes, 0 to 6.
    /// </summary>
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6
}
