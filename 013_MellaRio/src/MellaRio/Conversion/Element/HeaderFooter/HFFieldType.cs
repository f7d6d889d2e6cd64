namespace MellaRio.Conversion.Element.HeaderFooter
{
    enum HFFieldType
    {
        Text = 0,

        /// <summary>
        /// &P
        /// </summary>
        PageNumber,

        /// <summary>
        /// &N
        /// </summary>
        NumberOfPages,

        /// <summary>
        /// &D
        /// </summary>
        Date,

        /// <summary>
        /// &T
        /// </summary>
        Time,

        /// <summary>
        /// &Z
        /// </summary>
        FilePath,

        /// <summary>
        /// &F
        /// </summary>
        FileName,

        /// <summary>
        /// &A
        /// </summary>
        SheetName
    }
}
