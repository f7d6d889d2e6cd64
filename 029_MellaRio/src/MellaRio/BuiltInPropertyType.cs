/*
 * Document property kinds, with the summary members taking their numbers from PIDSI and the extra
 * members numbered from 1000 upward.
 */
using Spire.CompoundFile.XLS.Native;

namespace MellaRio
{
    public enum BuiltInPropertyType
    {
        /// <summary>
        /// Each summary member equals its PIDSI value, so a cast to PIDSI gives the property ID
        /// directly, for example Title is 2.
        /// </summary>
        Title       = PIDSI.Title,
        Subject     = PIDSI.Subject,
        Author      = PIDSI.Author,
        Keywords    = PIDSI.Keywords,
        Comments    = PIDSI.Comments,
        Template    = PIDSI.Template,
        LastAuthor  = PIDSI.LastAuthor,
        RevisionNumber  = PIDSI.Revnumber,
        EditTime    = PIDSI.EditTime,
        LastPrinted = PIDSI.LastPrinted,
        CreationDate    = PIDSI.Create_dtm,
        LastSaveDate    = PIDSI.LastSave_dtm,
        PageCount   = PIDSI.Pagecount,
        WordCount   = PIDSI.Wordcount,
        CharCount   = PIDSI.Charcount,
        Thumbnail   = PIDSI.Thumbnail,
        ApplicationName = PIDSI.Appname,
        Security    = PIDSI.Doc_security,

        // Special properties.
        Category = 0x3E8,
        /// <summary>
        /// Category is 0x3E8 (1000), far above the highest summary ID 0x13, so the following
        /// members count up from 1001 to 1014 for LinksDirty without a clash.
        /// </summary>
        PresentationTarget,
        ByteCount,
        LineCount,
        ParagraphCount,
        SlideCount,
        NoteCount,
        HiddenCount,
        MultimediaClipCount,
        ScaleCrop,
        HeadingPair,
        DocParts,
        Manager,
        Company,
        LinksDirty
    }
}
