/*
 * Names the document properties in two blocks, one for the summary set and one for the document
 * summary set.
 */
namespace Spire.CompoundFile.XLS {
    internal enum BuiltInProperty
    {
        /// <summary>
        /// Title starts at 2 and the following names count up implicitly, so Security ends at 19
        /// (0x13), the Summary Information property ids.
        /// </summary>
        Title = 0x2,
        Subject,
        Author,
        Keywords,
        Comments,
        Template,
        LastAuthor,
        RevisionNumber,
        EditTime,
        LastPrinted,
        CreationDate,
        LastSaveDate,
        PageCount,
        WordCount,
        CharCount,
        Thumbnail,
        ApplicationName,
        Security,

        /// <summary>
        /// The document summary names run 1000 to 1014 in PIDDSI order, each 998 above its PIDDSI
        /// code: Category 1000 pairs with 0x02, and LinksDirty 1014 with 0x10.
        /// </summary>
        Category = 1000,
        PresentationTarget = 1001,
        ByteCount = 1002,
        LineCount = 1003,
        ParagraphCount = 1004,
        SlideCount = 1005,
        NoteCount = 1006,
        HiddenCount = 1007,
        MultimediaClipCount = 1008,
        ScaleCrop = 1009,
        HeadingPair = 1010,
        DocParts = 1011,
        Manager = 1012,
        Company = 1013,
        LinksDirty = 1014,
    }
}
