internal partial class WordXmlImporter : System.IDisposable {
	/// <summary>
	/// Sets BufferedText before the conversion and clears it to empty afterwards, but only when the
	/// first attribute is non-empty. The bytes come from HexStringToBytes and can be null.
	/// BinaryEncoder2.lby runs on them only when a name attribute is present. They then go to
	/// A_1.jau as FieldSymbol content, together with the flag from IsKnownAttributeName.
	/// </summary>
	private void ReadBinaryElement(System.Xml.XmlReader A_0, FontInfo A_1, Alignment A_2)
	{
	    string bookmarkName = null;
	    string fontParent = null;
	    bool fixupSymbol = false;
	    byte[] symFld = null;
        string hexData = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 17), (string)attributeNames[WelriTec.BookmarkStart.b("", 17)]);
		if (!string.IsNullOrEmpty(hexData))
		{
			this.BufferedText = WelriTec.BookmarkStart.b("", 17);
		}
		bookmarkName = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 17), (string)attributeNames[WelriTec.BookmarkStart.b("", 17)]);
        fontParent = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 17), (string)attributeNames[WelriTec.BookmarkStart.b("", 17)]);
		if (!string.IsNullOrEmpty(fontParent))
		{
            bool flag = IsKnownAttributeName(fontParent);
			fixupSymbol = flag;
		}
		symFld = HexStringToBytes(hexData);
		if (!string.IsNullOrEmpty(bookmarkName))
		{
			BinaryEncoder2.lby(symFld, bookmarkName);
		}
		A_1.jau(symFld, ContentKind4.FieldSymbol, A_2, fixupSymbol);
		if (!string.IsNullOrEmpty(hexData))
		{
			this.BufferedText = string.Empty;
		}
	}
    /// <summary>
    /// Returns null when LookupValue yields null or empty. Otherwise the text goes through
    /// ExtractDefaultBytes.
    /// </summary>
    private byte[] HexStringToBytes(string A_0)
	{
		string text = this.LookupValue(A_0, false, false);
		if (!string.IsNullOrEmpty(text))
		{
			return this.ExtractDefaultBytes(text);
		}
		return null;
	}
	/// <summary>
	/// Writes one byte per two characters, in ascending order from A_2. For example, "0A1B" at
	/// offset 3 gives A_1[3]=0x0A and A_1[4]=0x1B. An odd-length string makes Substring throw, and
	/// A_1 must have room for Length/2 bytes.
	/// </summary>
	private void DecodeHexForward(string A_0, byte[] A_1, int A_2)
	{
		int num = 0;
		while (num < A_0.Length)
		{
			A_1[A_2++] = (byte)ParseHexByte(A_0.Substring(num, 2));
			num += 2;
		}
	}
	/// <summary>
	/// Starts at the last slot of the span and walks down, so the byte order is reversed. For
	/// example, "0A1B" at offset 3 gives A_2=3+2-1=4, so A_1[4]=0x0A and A_1[3]=0x1B.
	/// </summary>
	private void DecodeHexBackward(string A_0, byte[] A_1, int A_2)
	{
        A_2 = A_2 + A_0.Length / 2 - 1;
		int num = 0;
		while (num < A_0.Length)
		{
			A_1[A_2--] = (byte)ParseHexByte(A_0.Substring(num, 2));
			num += 2;
		}
	}
	private int ParseHexByte(string A_0)
	{
		// Uses the invariant culture, so parsing does not depend on the thread culture. HexNumber
		// does not accept a "0x" prefix, and a non-hex character throws FormatException.
		return int.Parse(A_0, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
	}
	private AlignmentKind3 ParseAlignmentKind2(string A_0)
	{
		// The first match in order wins. Null or any unmatched text maps to None.
		string text = A_0;
		if (text != null)
		{
            if (text == WelriTec.BookmarkStart.b("", 13))
            {
                return AlignmentKind3.Top;
            }
            if (text == WelriTec.BookmarkStart.b("", 13))
            {
                return AlignmentKind3.Left;
            }
            if (text == WelriTec.BookmarkStart.b("", 13))
            {
                return AlignmentKind3.Center;
            }
            if (text == WelriTec.BookmarkStart.b("", 13))
            {
                return AlignmentKind3.Right;
            }
            if (text == WelriTec.BookmarkStart.b("", 13))
            {
                return AlignmentKind3.Justify;
            }
		}
        return AlignmentKind3.None;
	}
	private WelriTec.Documents.FontPitch ParseFontPitch(string A_0)
	{
		// Null or unmatched text falls back to Default.
		string text = A_0;
		if (text != null)
		{
            if (text == WelriTec.BookmarkStart.b("", 2))
            {
                return WelriTec.Documents.FontPitch.Fixed;
            }
            if (text == WelriTec.BookmarkStart.b("", 2))
            {
                return WelriTec.Documents.FontPitch.Variable;
            }
		}
        return WelriTec.Documents.FontPitch.Default;
	}
	private void ReadAttributes2(System.Xml.XmlReader A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		for (int i = 0; i < A_0.AttributeCount; i++)
		{
			A_0.MoveToAttribute(i);
			// An attribute is recorded only while a namespace context is active. Without one, the
			// loop still visits every attribute but stores nothing.
			if (!string.IsNullOrEmpty(this.currentNamespace))
			{
                if (A_0.Prefix == WelriTec.BookmarkStart.b("", 18) || A_0.LocalName == WelriTec.BookmarkStart.b("", 18))
                {
                    this.document.DocxNameSpace.xik(this.currentNamespace, A_0.LocalName, A_0.Value);
                }
			}
		}
	}
	private void ReadDocument(System.IO.Stream A_0)
	{
		System.Xml.XmlReader xmlReader = XmlReaderFactory.cmi(A_0);
		if (xmlReader == null)
		{
			// A null reader means the stream could not be opened for XML, so parsing stops at
			// once.
			throw new System.Exception(WelriTec.BookmarkStart.b("", 3));
		}
		while (xmlReader.NodeType != System.Xml.XmlNodeType.Element)
		{
			xmlReader.Read();
		}
        if (xmlReader.LocalName != WelriTec.BookmarkStart.b("", 3))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 3) + xmlReader.LocalName);
        }
		// An empty root returns before EnterNamespace, so no PopNamespace is owed and no section
		// is added.
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		this.EnterNamespace(xmlReader, WelriTec.BookmarkStart.b("", 3));
		this.ShouldEmitBreak = this.HasIgnorableNamespaces(xmlReader);
		string localName = xmlReader.LocalName;
		// flag records that ReadBackground has already moved the reader, which avoids an extra
		// Read that would skip a node. flag2 makes sure only one section is added, before the
		// first body element.
		bool flag = false;
		bool flag2 = true;
		xmlReader.Read();
		this.SkipToElement(xmlReader);
		// The loop ends when it reaches the root's local name again or at EOF, so truncated input
		// cannot loop forever.
		while (xmlReader.LocalName != localName && !xmlReader.EOF)
		{
			flag = false;
			if (xmlReader.NodeType != System.Xml.XmlNodeType.Element)
			{
				xmlReader.Read();
			}
			else
			{
				string text = xmlReader.LocalName;
				if (text != null)
				{
					if (text == WelriTec.BookmarkStart.b("", 3))
					{
						this.ReadBackground(xmlReader);
						flag = true;
					}
					else if (text == WelriTec.BookmarkStart.b("", 3))
					{
						if (flag2)
						{
							this.document.AddSection();
							flag2 = false;
						}
						this.ReadDocumentElement(xmlReader, null);
					}
				}
				if (!flag)
				{
					xmlReader.Read();
				}
			}
			this.SkipToElement(xmlReader);
		}
		// Balances the EnterNamespace call above.
		this.PopNamespace();
	}
	private bool HasIgnorableNamespaces(System.Xml.XmlReader A_0)
	{
        // Registering the key first means the indexer below never returns null for the namespace
        // argument.
        if (!this.attributeNames.ContainsKey(WelriTec.BookmarkStart.b("", 10)))
        {
            this.attributeNames.Add(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
        }
		string text = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 10), (string)this.attributeNames[WelriTec.BookmarkStart.b("", 10)]);
		// A missing or empty attribute counts as true. Only one exact value gives false.
		if (string.IsNullOrEmpty(text))
		{
			return true;
		}
		if (text == WelriTec.BookmarkStart.b("", 10))
		{
			return false;
		}
        return true;
	}
}
