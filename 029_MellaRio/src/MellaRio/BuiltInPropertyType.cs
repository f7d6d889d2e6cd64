using Spire.CompoundFile.XLS.Native;

namespace MellaRio
{
    /// <summary>
    /// Summary-information members take their IDs from PIDSI, so they match the stored property
    /// IDs.
    /// </summary>
    public enum BuiltInPropertyType
    {
        Title       = (int)PIDSI.Title,
        Subject     = (int)PIDSI.Subject,
        Author      = (int)PIDSI.Author,
        Keywords    = (int)PIDSI.Keywords,
        Comments    = (int)PIDSI.Comments,
        Template    = (int)PIDSI.Template,
        LastAuthor  = (int)PIDSI.LastAuthor,
        RevisionNumber  = (int)PIDSI.Revnumber,
        EditTime    = (int)PIDSI.EditTime,
        LastPrinted = (int)PIDSI.LastPrinted,
        CreationDate    = (int)PIDSI.Create_dtm,
        LastSaveDate    = (int)PIDSI.LastSave_dtm,
        PageCount   = (int)PIDSI.Pagecount,
        WordCount   = (int)PIDSI.Wordcount,
        CharCount   = (int)PIDSI.Charcount,
        Thumbnail   = (int)PIDSI.Thumbnail,
        ApplicationName = (int)PIDSI.Appname,
        Security    = (int)PIDSI.Doc_security,

        // Special properties.
        Category = 0x3E8,
        /// <summary>
        /// Implicit values follow Category (1000), from PresentationTarget at 1001 to LinksDirty at
        /// 1014. Inserting a member shifts every later value.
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
