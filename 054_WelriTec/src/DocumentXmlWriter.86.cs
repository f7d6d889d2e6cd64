internal partial class DocumentXmlWriter : System.IDisposable {
    /// <summary>
    /// Maps a texture style to the name string written for it, each branch taking its result from
    /// ClipboardData.b with the arguments shown. Any value not listed, including a number cast to
    /// the enum that has no named member, goes to the default branch, so the method never throws
    /// for an unexpected style.
    /// </summary>
    private string GetTextureStyleName(WelriTec.TextureStyle A_0) {
        switch (A_0) {
        case WelriTec.TextureStyle.TextureSolid:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture10Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture20Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture25Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture30Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture40Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture50Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture60Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture70Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture75Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture80Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture90Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureDarkHorizontal:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureDarkVertical:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureDarkDiagonalDown:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureDarkDiagonalUp:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureDarkCross:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureDarkDiagonalCross:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureHorizontal:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureVertical:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureDiagonalDown:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureDiagonalUp:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureCross:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.TextureDiagonalCross:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        // Stacked labels fall through to one return, so these two styles always produce the same
        // name; the same holds for the other stacked pairs further down.
        case WelriTec.TextureStyle.Texture2Pt5Percent:
        case WelriTec.TextureStyle.Texture7Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture12Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture15Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture17Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture27Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture32Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture35Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture37Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture42Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture45Percent:
        case WelriTec.TextureStyle.Texture47Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture52Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture55Percent:
        case WelriTec.TextureStyle.Texture57Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture62Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture65Percent:
        case WelriTec.TextureStyle.Texture67Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture72Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture77Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture82Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture85Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture87Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture92Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        case WelriTec.TextureStyle.Texture95Percent:
        case WelriTec.TextureStyle.Texture97Pt5Percent:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        default:
            return Spire.CompoundFile.Doc.ClipboardData.b("getGewGeZt", 8);
        }
    }
    /// <summary>
    /// Returns a reader on the given stream, moved past any XML declaration, so the caller's first
    /// look at NodeType is already the first real node. The stream must be seekable, because
    /// setting Position on a stream that cannot seek throws NotSupportedException. The reader is
    /// not disposed here; the caller owns it.
    /// </summary>
    private System.Xml.XmlReader CreateXmlReader(System.IO.Stream A_0)
    {
        // Rewinding lets a stream that was just written, or was read before, be parsed from its
        // first byte.
        A_0.Position = 0L;
        System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(A_0);
        // The first Read leaves the reader's initial state; on an empty stream it returns false
        // and NodeType becomes None, so the loop below does not run.
        xmlReader.Read();
        // The loop stops on the first node that is not a declaration, and also at end of input,
        // where NodeType is None.
        while (xmlReader.NodeType == System.Xml.XmlNodeType.XmlDeclaration)
        {
            xmlReader.Read();
        }
        return xmlReader;
    }
    /// <summary>
    /// Pre-increments the field and returns the new value, so with the counter at 0 the first call
    /// returns 1.
    /// </summary>
    private int NextRevision()
    {
        return this.revisionCounter = this.revisionCounter + 1;
    }
    /// <summary>
    /// After this, the next NextIdString call numbers from 1 again, so ids handed out before the
    /// reset can repeat afterward.
    /// </summary>
    private void ResetIdCounter()
    {
        this.idCounter = 0;
    }
    /// <summary>
    /// Increments the counter first and then formats it, so after ResetIdCounter the first id is
    /// built from 1, the second from 2, and so on.
    /// </summary>
    private string NextIdString()
    {
        string format = Spire.CompoundFile.Doc.ClipboardData.b("EGeBeegewZ", 2);
        int num = this.idCounter + 1;
        this.idCounter = num;
        return string.Format(format, num);
    }
    /// <summary>
    /// Default settings are used, and CloseOutput is false by default, so disposing the writer
    /// flushes it but leaves the stream open for the caller.
    /// </summary>
    private System.Xml.XmlWriter CreateXmlWriter(System.IO.Stream A_0)
    {
        System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
        System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(A_0, xmlWriterSettings);
        // The processing instruction is written before anything else, so it comes ahead of the
        // root element the caller writes next.
        xmlWriter.WriteProcessingInstruction(Spire.CompoundFile.Doc.ClipboardData.b("EGeBeegewZZ", 9), Spire.CompoundFile.Doc.ClipboardData.b("DGeGgegewZ", 9));
        return xmlWriter;
    }
    /// <summary>
    /// Returns true when key 2 has a value on this format. That check runs first, so a format with
    /// no owning document can still report true. Otherwise the result is false when there is no
    /// document or the document carries GrammarSpellingData. In every remaining case it is decided
    /// by HasKey(0).
    /// </summary>
    private bool HasCharacterStyleOverride(WelriTec.Formatting.CharacterFormat A_0)
    {
        if (A_0.HasValue(2))
        {
            return true;
        }
        if (A_0.Document == null)
        {
            return false;
        }
        if (A_0.Document.GrammarSpellingData != null)
        {
            return false;
        }
        return A_0.HasKey(0);
    }
    /// <summary>
    /// Computes the list number for a list format. It starts from the 0-based position of the style
    /// named CustomStyleName in the document's list styles; if no style matches, the position
    /// equals the style count, and if the condition below is false it stays 0. Example with three
    /// styles and a match at index 1: a null LFOStyleName returns 2; a new LFOStyleName seeds
    /// nextListId to 4 and returns 4; the same name again returns 4; a different name returns 5.
    /// </summary>
    private int GetListOverrideId(WelriTec.Formatting.ListFormat A_0)
    {
        int num = 0;
        if (A_0.LFOStyleName == string.Empty || A_0.CurrentListStyle.Name != string.Empty)
        {
            foreach (WelriTec.Documents.ListStyle listStyle in A_0.Document.ListStyles)
            {
                if (listStyle.Name == A_0.CustomStyleName)
                {
                    break;
                }
                num++;
            }
        }
        // With no override name, the 0-based position becomes a 1-based list number.
        if (A_0.LFOStyleName == null)
        {
            num++;
            return num;
        }
        // Zero means not yet seeded. Override ids start just past the 1-based style numbers so the
        // two ranges do not collide. Once set, it is not recomputed here.
        if (this.nextListId == 0)
        {
            this.nextListId = A_0.Document.ListStyles.Count + 1;
        }
        // The outer key is the 0-based style position, not the 1-based number returned above.
        if (this.mvx().ContainsKey(num))
        {
            System.Collections.Generic.Dictionary<int, string> overrides = this.mvx()[num];
            bool found = false;
            // Linear search over the ids already given to this style; the first id whose name
            // matches is reused, so one override name keeps a single id per style.
            foreach (int key in overrides.Keys)
            {
                if (overrides[key] == A_0.LFOStyleName)
                {
                    num = key;
                    found = true;
                    break;
                }
            }
            if (found)
            {
                return num;
            }
        }
        // No existing id for this name under this style, so a new one is allocated.
        num = this.RegisterListStyle(num, A_0.LFOStyleName);
        return num;
    }
    /// <summary>
    /// Records the name under the next free id for the given outer key, creating the inner
    /// dictionary when the key is first seen. The counter advances on every registration, whatever
    /// the outer key, so ids are not reused across styles. Dictionary.Add throws ArgumentException
    /// if that id is already present in the inner dictionary.
    /// </summary>
    private int RegisterListStyle(int A_0, string A_1)
    {
        if (!this.mvx().ContainsKey(A_0))
        {
            this.mvx().Add(A_0, new System.Collections.Generic.Dictionary<int, string>());
        }
        this.mvx()[A_0].Add(this.nextListId, A_1);
        int result = this.nextListId;
        this.nextListId++;
        return result;
    }
    /// <summary>
    /// Writes a wrapper element on the shared xmlWriter with up to two child elements, each holding
    /// one integer as an attribute. A value of -1 means the child is left out. The A_1 child is
    /// written before the A_0 child, which is the reverse of the parameter order. When both are -1
    /// an empty wrapper is still written. The caller must have the writer at a point where an
    /// element may start.
    /// </summary>
    private void WriteListLevelElement(int A_0, int A_1)
    {
        this.xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("EGGeeegewZB", 2), Spire.CompoundFile.Doc.ClipboardData.b("cGGeGegewZR", 2));
        if (A_1 != -1)
        {
            this.xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("BGreGegewZK", 2), Spire.CompoundFile.Doc.ClipboardData.b("ZRgeGegewZR", 2));
            this.xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("BGreeegewZ", 2), Spire.CompoundFile.Doc.ClipboardData.b("ZRgeeegewZy", 2), Spire.CompoundFile.Doc.ClipboardData.b("ZycegegewZ", 2), A_1.ToString());
            this.xmlWriter.WriteEndElement();
        }
        if (A_0 != -1)
        {
            this.xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("GGBeGegewZK", 2), Spire.CompoundFile.Doc.ClipboardData.b("GBGeGegewZR", 2));
            this.xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("GGBegegewZB", 2), Spire.CompoundFile.Doc.ClipboardData.b("GBGegegewZK", 2), Spire.CompoundFile.Doc.ClipboardData.b("GGZegegewZ", 2), A_0.ToString());
            this.xmlWriter.WriteEndElement();
        }
        this.xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Maps a tab justification to its name string, taken from ClipboardData.b; values not listed
    /// fall to the default branch instead of throwing.
    /// </summary>
    private string GetTabJustificationName(WelriTec.Documents.TabJustification A_0)
    {
        switch (A_0)
        {
        case WelriTec.Documents.TabJustification.Left:
            return Spire.CompoundFile.Doc.ClipboardData.b("uwewwBZ", 9);
        case WelriTec.Documents.TabJustification.Centered:
            return Spire.CompoundFile.Doc.ClipboardData.b("uwewwBZ", 9);
        case WelriTec.Documents.TabJustification.Right:
            return Spire.CompoundFile.Doc.ClipboardData.b("uwewwBZ", 9);
        case WelriTec.Documents.TabJustification.Decimal:
            return Spire.CompoundFile.Doc.ClipboardData.b("uwewwBZ", 9);
        case WelriTec.Documents.TabJustification.Bar:
            return Spire.CompoundFile.Doc.ClipboardData.b("uwewwBZ", 9);
        case WelriTec.Documents.TabJustification.List:
            return Spire.CompoundFile.Doc.ClipboardData.b("uwewwBZ", 9);
        default:
            return Spire.CompoundFile.Doc.ClipboardData.b("uwewwBZ", 9);
        }
    }
}
