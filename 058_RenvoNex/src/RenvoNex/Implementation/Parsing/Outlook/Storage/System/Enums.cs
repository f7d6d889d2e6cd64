using System;

namespace RenvoNex.Implementation.Parsing.Outlook.Storage.System
{
    /// <summary>
    /// Red = 0 is the default, so an unset entry reads as Red.
    /// </summary>
    internal enum DirEntryColor
    {
        Red = 0,
        Black = 1
    }
    
    /// <summary>
    /// Values 1 to 4 match STGTY. Invalid = 0 and Root = 5 sit at either end.
    /// </summary>
    internal enum DirEntryType
    {
        /// <summary>
        /// This directory entry is invalid.
        /// </summary>
        Invalid = 0x00,

        /// <summary>
        /// This directory entry is a storage object.
        /// </summary>
        Storage = 0x01,

        /// <summary>
        /// This directory entry is a stream object.
        /// </summary>
        Stream = 0x02,

        /// <summary>
        /// This directory entry is an ILockBytes object.
        /// </summary>
        LockBytes = 0x03,

        /// <summary>
        /// This directory entry is an IPropertyStorage object.
        /// </summary>
        Property = 0x04,

        /// <summary>
        /// This directory entry is the root storage object.
        /// </summary>
        Root = 0x05,

        // The names CompoundDocument, DirectoryEntry and MsgFileWriter use (as EntryKind).
        Empty = Invalid,
        STGTY_STORAGE = Storage,
        STGTY_STREAM = Stream,
        STGTY_ROOT = Root
    }
    
    /// <summary>
    /// Ids start at 2 and skip 0x11, 0x12 and 0x14.
    /// </summary>
    internal enum DocumentSummaryInfoProperty
    {
        Category = 0x00000002,
        PresentationTarget = 0x00000003,
        Bytes = 0x00000004,
        Lines = 0x00000005,
        Paragraphs = 0x00000006,
        Slides = 0x00000007,
        Notes = 0x00000008,
        HiddenSlides = 0x00000009,
        MultimediaClips = 0x0000000A,
        ScaleCrop = 0x0000000B,
        HeadingPairs = 0x0000000C,
        TitlesOfParts = 0x0000000D,
        Manager = 0x0000000E,
        Company = 0x0000000F,
        LinksUpToDate = 0x00000010,
        Undocumented13 = 0x00000013,
        CharactersWithSpaces = 0x00000015,
        Undocumented16 = 0x00000016,
        Version = 0x00000017,
        ExcelDigitalSignature = 0x00000018
    }
    
    /// <summary>
    /// Ids run from 2 to 0x13 with no gaps.
    /// </summary>
    internal enum SummaryInfoProperty
    {
        Title = 0x00000002,
        Subject = 0x00000003,
        Author = 0x00000004,
        Keywords = 0x00000005,
        Comments = 0x00000006,
        Template = 0x00000007,
        LastSavedBy = 0x00000008,
        RevisionNumber = 0x00000009,
        TotalEditingTime = 0x0000000A,
        LastPrinted = 0x0000000B,
        CreateTime = 0x0000000C,
        LastSavedTime = 0x0000000D,
        Pages = 0x0000000E,
        Words = 0x0000000F,
        Characters = 0x00000010,
        Thumbnail = 0x00000011,
        NameOfApplication = 0x00000012,
        Security = 0x00000013
    }
}
