using WelriTec.Documents;
using WelriTec.Formatting;
using System;

namespace WelriTec
{
    /// <summary>
    /// Receives document content as a sequence of calls. The paired members (sections, headers and
    /// footers, shape objects, bookmarks, tables) are meant to be called in matching begin and end
    /// pairs.
    /// </summary>
    internal interface TextOutput
    {
        void Start();

        void Finish(bool A_0);

        void StartSection(SectionProperties A_0);

        void Remove();

        void Reset();

        void EndSection();

        void StartHeaderFooter(HeaderFooterType A_0);

        void Begin();

        void SetDirection(Direction A_0);

        void EndHeaderFooter();

        void Close();

        void WriteParagraph(ParagraphFormat A_0, CharacterFormat A_1);

        void WriteText(string A_0, CharacterFormat A_1);

        void WriteChar(char A_0, CharacterFormat A_1);

        void WriteFormField(FormFieldData A_0, CharacterFormat A_1);

        void StartField(CharacterFormat A_0, FieldType A_1);

#if WELRITEC_TEXTOUTPUT_EMBEDDEDOBJECT_UNUSED // implemented and called by nothing built; EmbeddedObjectInfo is declared nowhere and settled by no twin
        void WriteEmbeddedObject(CharacterFormat A_0, EmbeddedObjectInfo A_1);
#endif

        void WriteFieldMark(CharacterFormat A_0, bool A_1, bool A_2);

        void WriteShape(Fields.Shape.ShapeBase A_0);

        void StartShapeObject(global::ShapeObject A_0);

        void EndShapeObject(global::ShapeObject A_0);

        /// <summary>
        /// The bookmark is opened under a name and closed by the same string in EndBookmark, so the
        /// two names must match exactly.
        /// </summary>
        void StartBookmark(string A_0, int A_1);

        void EndBookmark(string A_0);

        void StartFootnote(FootnoteType A_0, bool A_1, string A_2, CharacterFormat A_3);

        void Commit();

        void StartComment(int A_0, string A_1, string A_2, DateTime A_3, CharacterFormat A_4);

        void Rollback();

        /// <summary>
        /// StartTable and EndTable both take an int, which lets nested tables be opened and closed
        /// by that value.
        /// </summary>
        void StartTable(int A_0);

        void EndTable(int A_0);

        void Validate();

        void Measure();

        void Layout();

        void WriteRowFormat(RowFormat A_0);

        void EndRow();

        void Update();

        void Refresh();

        FieldType GetFieldType();

        void WriteShading(ShadingState A_0, CharacterFormat A_1);
    }
}
