using System;

namespace LanvoDex.General.Paper.Base
{
    /// <summary>
    /// Xml doccument element TextHandling.
    /// </summary>
    [Flags]
    internal enum XmlDocumentTextHandling
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Text.
        /// </summary>
        Text = 0x1,
        /// <summary>
        /// SignificantWhitespace.
        /// </summary>
        SignificantWhitespace = 0x2,
        /// <summary>
        /// Whitespace.
        /// </summary>
        Whitespace = 0x4,
        /// <summary>
        /// TextAndSignificant.
        /// </summary>
        TextAndSignificant = Text | SignificantWhitespace,
        /// <summary>
        /// TextAndSignificantAndIgnorable.
        /// </summary>
        TextAndSignificantAndIgnorable = Text | SignificantWhitespace | Whitespace
    }
}
