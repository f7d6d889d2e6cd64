namespace LanvoDex.General.Paper.Font.PostScript.Objects
{
    /// <summary>
    /// PS object types.
    /// </summary>
    internal enum PSObjectTypeEnum : int
    {
        /// <summary>
        /// The values are fixed explicitly, so inserting a new member does not shift the existing
        /// ones.
        /// </summary>
        Name = 0,
        Int = 1,
        Real = 2,
    }
}
