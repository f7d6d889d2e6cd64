namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// Enumeration describing state of the text as superscript, subscript or regular.
    /// </summary>
    internal enum SuperscriptStateEnum
    {
        /// <summary>
        /// Subscript is 0, so an unset field reads as Subscript, not Regular.
        /// </summary>
        Subscript, Superscript, Regular
    }
}
