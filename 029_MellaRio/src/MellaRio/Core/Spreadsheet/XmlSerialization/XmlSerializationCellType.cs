namespace MellaRio.Core.Spreadsheet.XmlSerialization
{
    ///<summary>
    /// Represents the cell type in the worksheet.
    ///</summary>
    public enum XmlSerializationCellType
    {
        ///<summary>
        /// For the cells that contain number
        ///</summary>
        Number,
        ///<summary>
        /// For the cells that contain date time
        /// </summary>
        DateTime,
        ///<summary>
        /// For the cells that contain boolean
        /// </summary>
         Boolean,
        ///<summary>
        /// For the cells that contain string
        ///</summary>
        String,
        ///<summary>
        /// For the cells that contain error
        /// </summary>
        Error
    }
}
