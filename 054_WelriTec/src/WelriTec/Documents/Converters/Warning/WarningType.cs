using System;

namespace WelriTec.Documents.Converters.Warning
{
    /// <summary>
    /// The possible warning types of the converted document.
    /// </summary>
    [Flags]
    internal enum WarningType
    {
        /// <summary>
        /// The category of the possible data loss values.
        /// </summary>
        DataLossCategory					= 0x000000FF,
        /// <summary>
        /// Possible data was lost in the conversion.
        /// </summary>
        DataLoss							= 0x00000001,

        /// <summary>
        /// The category of the possible major formatting loss values.
        /// </summary>
        MajorFormattingLossCategory			= 0x0000FF00,
        /// <summary>
        /// The converted document has a major formatting loss than the original document. 
        /// For example: a border, shading or shape is lost.
        /// </summary>
        MajorFormattingLoss					= 0x00000100,

        /// <summary>
        /// The category of the possible minor formatting loss values.
        /// </summary>
        MinorFormattingLossCategory			= 0x00FF0000,
        /// <summary>
        /// The converted document has a minor formatting loss than the original document. 
        /// For example: a paragraph mark is lost.
        /// </summary>
        MinorFormattingLoss					= 0x00010000,
        /// <summary>
        /// The converted document has a font substitution against the original document.
        /// </summary>
        FontSubstitution					= 0x00020000,

        /// <summary>
        /// The category of the possible unexpected content values.
        /// </summary>
        UnexpectedContentCategory			= 0x0F000000,
        /// <summary>
        /// The converted document has some unexpected content in the some formatting. 
        /// For example: the unsupported list numbering string.
        /// </summary>
        UnexpectedContent					= 0x01000000
    }
}
