/*
 * Structured output contract where document, group, element and path Begin calls have matching End
 * calls, and BeginPage ends with FinishPage. Content goes in between as attributes, rectangles,
 * containers, text and glyphs.
 */
using System.Drawing;

internal interface IDocumentWriter
{
    void BeginDocument();

    void EndDocument();

    void WriteAttribute(string name, string value);

    void BeginPage();

    void WriteContainer(FormatContainer container, float scale, int index);

    int FinishPage();

    void BeginGroup();

    void EndGroup();

    void WriteRectangle(float x, float y, float width, float height);

    void BeginElement(AttributeCollection attributes);

    void EndElement();

    void BeginPath();

    void EndPath();

    void WriteAttributes(AttributeCollection attributes);

    void Flush();

    void Close();

    void Reset();

    void WriteText(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int flags);

    /// <summary>
    /// Glyph overloads take either a font name, size and style flags, or a ScaledFont.
    /// </summary>
    void WriteGlyphs(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int flags);

    void WriteGlyphs(string text, ScaledFont metrics, Color color, int flags);
}
