using System;

partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Writes one root element with three attributes and four child elements directly to xmlWriter;
    /// it does not start or end the XML document or flush, so the writer must already be in a state
    /// that accepts an element.
    /// </summary>
    private void WriteCompactDocument()
    {
        // Every lookup in this method receives this same value, 0, and it never changes;
        // WriteFullDocument uses 12 instead.
        int n = 0;

        // This three-string overload takes prefix, local name and namespace, so the root gets an
        // explicit prefix, while the children below use the two-string overload (local name,
        // namespace).
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        // All three root attributes must come before the first child element; once a child is
        // started, XmlWriter no longer accepts attributes on the root and throws
        // InvalidOperationException.
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        // The first two children each carry one attribute and are closed straight away with no
        // content.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();
        // These two children get no attributes or content, so WriteEndElement emits each in the
        // short self-closing form.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();
        // Closes the root opened at the top, leaving the writer back at the depth it had on entry.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes a larger tree than WriteCompactDocument: the same root shape and leading children,
    /// plus three empty children and a nested container holding a further level.
    /// </summary>
    private void WriteFullDocument()
    {
        // Evaluates to 12 and is passed unchanged to every lookup in this method.
        int n = 15 - 3;

        // The root is opened with prefix, local name and namespace, and its three attributes
        // follow before any child.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));

        // The first two children carry one attribute each and hold no content.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();

        // Three empty children in a row, each written as a self-closing element.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();

        // Opens a container element that stays open until the second-to-last WriteEndElement; its
        // children are one leaf and one further container.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        // A leaf with two attributes, closed at once.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();
        // Opens an inner container whose three children each carry two attributes and no content.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n), WelriTec.BookmarkStart.b(string.Empty, n));
        xmlWriter.WriteEndElement();
        // Closes the inner container opened before the three two-attribute leaves.
        xmlWriter.WriteEndElement();

        // Closes the outer container; the order of these last two calls must match the nesting, or
        // elements would close under the wrong parent.
        xmlWriter.WriteEndElement();
        // Closes the root, returning the writer to the depth it had on entry.
        xmlWriter.WriteEndElement();
    }
}
