/*
 * Inline content control inside a paragraph, exposing its content, its properties and the
 * character format of its break.
 */
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

internal interface IStructureDocumentTagInline : IParagraphBase
{
    SDTInlineContent Content();
    SDTProperties Properties();

    CharacterFormat BreakCharacterFormat { get; }
}
