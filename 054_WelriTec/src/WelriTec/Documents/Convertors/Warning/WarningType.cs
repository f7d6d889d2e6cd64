using System;

using System.Resources;
using System.Runtime.Versioning;

namespace WelriTec.Documents.Convertors.Warning
{
    /// <summary>
    /// Defines the source of a warning.
    /// </summary>
    internal enum WarningSource
    {
        Unknown = 0,
        Layout = 1,
        DrawingML = 2,
        OfficeMath = 3,
        Shapes = 4,
        Metafile = 5,
        Valbemex = 6,
        Xps = 7,
        Pdf = 8,
        Image = 9,
        OOML = 10,
        Doc = 11,
        Text = 12,
        Rtf = 13,
        WordML = 14,
        NML = 15,
        OpenDocument = 16,
        Html = 17,
        Validator = 18,
        Xaml = 19
    }

    /// <summary>
    /// Defines the type of the WarningEventArgs.
    /// </summary>
    [Flags]
    internal enum WarningType
    {
        /// <summary>
        /// Masking for DataLoss enum.
        /// </summary>
        DataLossCategory = 0x000000FF, // 11111111
        
        /// <summary>
        /// Shape of type generic cannot be saved.
        /// </summary>
        DataLoss = 1<<0, // 00000001

        /// <summary>
        /// Masking for MajorFormattingLoss enum.
        /// </summary>
        MajorFormattingLossCategory = 0x0000FF00,

        /// <summary>
        /// Layout of target document may not contain MajorFormatting.
        /// </summary>
        MajorFormattingLoss = 1<<8,

        /// <summary>
        /// Masking for MinorFormattingLoss enum.
        /// </summary>
        MinorFormattingLossCategory = 0x00FF0000,

        /// <summary>
        /// Layout of target document may not contain MinorFormatting.
        /// </summary>
        MinorFormattingLoss = 1<<16,

        /// <summary>
        /// Font not found.
        /// </summary>
        FontSubstitution = 1<<17,

        /// <summary>
        /// Masking for UnexpectedContent enum.
        /// </summary>
        UnexpectedContentCategory = 0x0F000000,

        /// <summary>
        /// Found unexpected content in the shape.
        /// </summary>
        UnexpectedContent = 1<<24
    }
}
