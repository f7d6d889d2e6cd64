namespace LanvoDex.General.Paper.Css.Model
{
    enum SpeakHeader
    {
        /// <summary>
        /// Speak header information once while speaking a table, that is, before the
        /// first cell.
        /// </summary>
        Once,
        /// <summary>
        /// Speak header information before every cell for which it applies. In
        /// tables, this may cause the header information to be spoken many times.
        /// </summary>
        Always
    }
}
