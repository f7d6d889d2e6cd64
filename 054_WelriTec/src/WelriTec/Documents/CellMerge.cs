namespace WelriTec.Documents
{
    /// <summary>
    /// Represents cell merge state.
    /// </summary>
    public enum CellMerge
    {
        /// <summary>
        /// The cell is not part of a vertical merge. 
        /// </summary>
        None,
        /// <summary>
        /// The cell is the first cell to be merged in a vertically merged range of cells. 
        /// </summary>
        Start,
        /// <summary>
        ///  The cell is part of a previously initiated vertical merge operation. 
        /// </summary>
        Continue
    }
}
