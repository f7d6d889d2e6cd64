internal partial class Core_SerializationLogic_toWord : System.IDisposable
{
    private void WriteBackgroundPart()
    {
        // Receives the whole XML body in memory; once the root element is closed and flushed, it
        // is handed to the package as one entry.
        System.IO.MemoryStream bgSettingsStyleSheetThemesNumberingXML;
        // Every element name, attribute name, value and package entry name in this method passes
        // through StringVsCharArrayOperations with this same integer; the other two methods use 6
        // and 5 instead.
        int _thisInsideNecessaryToCore = 15;

        // Starts with a capacity of 5000 bytes, which the stream grows past if the background and
        // sections need more room.
        bgSettingsStyleSheetThemesNumberingXML = new System.IO.MemoryStream(5000);
        // Replaces the shared xmlWriter field, so WriteBackground and WriteSections further down
        // write into this stream; they must not run before this assignment.
        xmlWriter = CreateWriter(bgSettingsStyleSheetThemesNumberingXML);
        // Opens the root element with three strings taken from shared constants 9, 10 and 12, used
        // as prefix, local name and namespace; constant 11 is skipped here because it names the
        // package entry at the end.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(9), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(10), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(12), _thisInsideNecessaryToCore));
        // Sixteen attributes follow, each built from three consecutive constants, running 13 to
        // 60, as prefix, local name and value. The namespace argument is null, so the writer
        // resolves it from the prefix. Because they are written right after the start tag and
        // before any child content, they all land on the root element.
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(13), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(14), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(15), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(16), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(17), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(18), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(19), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(20), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(21), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(22), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(23), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(24), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(25), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(26), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(27), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(28), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(29), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(30), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(31), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(32), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(33), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(34), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(35), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(36), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(37), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(38), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(39), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(40), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(41), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(42), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(43), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(44), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(45), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(46), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(47), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(48), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(49), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(50), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(51), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(52), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(53), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(54), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(55), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(56), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(57), _thisInsideNecessaryToCore));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(58), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(59), _thisInsideNecessaryToCore), null, WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(60), _thisInsideNecessaryToCore));
        // Writes the document background inside the root, through the xmlWriter field set above,
        // before the sections, so it comes first among the root's children.
        WriteBackground(document.Background);
        // Writes every section into the same root element; this and WriteBackground must each
        // close the elements they open, or the end-element call below would close one of theirs
        // instead of the root.
        WriteSections();
        // Closes the root element opened at the start of the method.
        xmlWriter.WriteEndElement();
        // Pushes anything still buffered in the writer into the memory stream; without this the
        // package entry could be missing the tail of the XML.
        xmlWriter.Flush();

        // Stores the stream under the name from constant 11, passing false and the Archive file
        // attribute, the same arguments the other two methods pass.
        archive.AddFileToPackage(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(11), _thisInsideNecessaryToCore), bgSettingsStyleSheetThemesNumberingXML, false, System.IO.FileAttributes.Archive);
    }

    /// <summary>
    /// Builds a second small XML part the same way as the method above: a fresh memory stream and
    /// writer, one root element holding a single custom property, then a flush and an archive
    /// entry.
    /// </summary>
    private void WriteRootPart()
    {
        System.IO.MemoryStream fontWebExternalXML;
        // Key passed with constants 0 to 4 in this method; it differs from the 15 used above.
        int _thisInsideNecessaryToCore = 6;

        // Uses the default capacity, unlike the 5000-byte stream above.
        fontWebExternalXML = new System.IO.MemoryStream();
        // Again replaces the shared xmlWriter field, so WriteCustomProperty writes through the
        // writer for this stream.
        xmlWriter = CreateWriter(fontWebExternalXML);
        // This root element has two strings only, local name and namespace from constants 1 and 2,
        // and no prefix or attributes.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(1), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(2), _thisInsideNecessaryToCore));
        // Adds one property inside the root, passing the stream, an id from one call to
        // NextFormattedId, and the strings from constants 3 and 4.
        WriteCustomProperty(fontWebExternalXML, NextFormattedId(), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(3), _thisInsideNecessaryToCore), WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(4), _thisInsideNecessaryToCore));
        xmlWriter.WriteEndElement();
        // Flushes before the stream is handed over, for the same reason as in the background part.
        xmlWriter.Flush();

        // The entry name comes from constant 0, with the same false and Archive arguments as the
        // other entries.
        archive.AddFileToPackage(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(0), _thisInsideNecessaryToCore), fontWebExternalXML, false, System.IO.FileAttributes.Archive);
    }

    /// <summary>
    /// Copies an existing VBA project into the package as its own entry, without building any XML.
    /// </summary>
    private void WriteVbaProjectPart()
    {
        // The only use here is to turn constant 5 into the entry name.
        int _thisInsideNecessaryToCore = 5;

        // Passes document.VbaProject directly as the content, so this part's bytes are whatever
        // that object holds and no xmlWriter is created or used.
        archive.AddFileToPackage(WelriTec.BookmarkStart.StringVsCharArrayOperations(WordCodecUtility.SharedCSVsCriticalConstants(5), _thisInsideNecessaryToCore), document.VbaProject, false, System.IO.FileAttributes.Archive);
    }
}
