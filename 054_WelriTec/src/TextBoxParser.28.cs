internal partial class TextBoxParser : System.IDisposable
{
    /// <summary>
    /// Classifies an XML part in one pass over its elements. Some elements return a format at once:
    /// cases 0, 1, 9 and 10; case 6 after a marker element; and case 11 with an identifier after a
    /// declaration. Other elements only set flags or store attribute values. Once the reader is
    /// exhausted, those stored values are tested in a fixed order, the first rule that matches
    /// wins, and Unknown is the fallback.
    /// </summary>
    private ExportFormat ReadPart(System.IO.MemoryStream A_0)
    {
        System.Xml.XmlReader reader;
        string name = null;
        string kind = null;
        string version = null;
        string relationshipId = null;
        string target = null;
        bool hasRelationship = false;
        bool hasMarker = false;
        bool hasDeclaration = false;
        bool isTemplate = false;
        string identifier;
        string elementName;
        int index;
        reader = DocumentIoHelpers.CreateXmlReader(A_0);
        // If the reader's current local name is not the expected one, the part is rejected with an
        // XmlException instead of being classified as Unknown.
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 18) && reader.LocalName != WelriTec.BookmarkStart.b("", 18))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 18));
        }
        while (reader.Read())
        {
            // Only element nodes are looked up; text, end tags and other node types are skipped.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                continue;
            }
            elementName = reader.LocalName;
            if (elementName == null)
            {
                continue;
            }
            // The element-name table is built only while the field is null and is then reused by
            // later calls; its values are the case numbers of the switch below.
            if (LookupTables.PartElementIndices == null)
            {
                LookupTables.PartElementIndices = new System.Collections.Generic.Dictionary<string, int>(12)
                {
                    { WelriTec.BookmarkStart.b("", 18), 0},
                    { WelriTec.BookmarkStart.b("", 18), 1},
                    { WelriTec.BookmarkStart.b("", 18), 2},
                    { WelriTec.BookmarkStart.b("", 18), 3},
                    { WelriTec.BookmarkStart.b("", 18), 4},
                    { WelriTec.BookmarkStart.b("", 18), 5},
                    { WelriTec.BookmarkStart.b("", 18), 6},
                    { WelriTec.BookmarkStart.b("", 18), 7},
                    { WelriTec.BookmarkStart.b("", 18), 8},
                    { WelriTec.BookmarkStart.b("", 18), 9},
                    { WelriTec.BookmarkStart.b("", 18), 10},
                    { WelriTec.BookmarkStart.b("", 18), 11},
                };
            }
            // Elements whose names are not in the table are ignored and do not affect the result.
            if (LookupTables.PartElementIndices.TryGetValue(elementName, out index))
            {
                switch (index)
                {
                    case 0:
                        {
                            return ExportFormat.Html;
                        }

                    case 1:
                        {
                            return ExportFormat.Odt;
                        }

                    // Stores two attributes for the final name and kind tests and marks that a
                    // declaration was seen, which case 11 depends on.
                    case 2:
                        {
                            kind = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                            name = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                            hasDeclaration = true;
                            continue;
                        }

                    case 3:
                        {
                            isTemplate = true;
                            continue;
                        }

                    // Either of these two elements sets the marker flag. That flag lets a later
                    // case 6 element return Xml and rules out both Docx tests that require no
                    // marker.
                    case 4:
                    case 5:
                        {
                            hasMarker = true;
                            continue;
                        }

                    // Document order matters here: this element returns Xml only if a marker
                    // element came before it, and otherwise it is ignored.
                    case 6:
                        {
                            if (hasMarker)
                            {
                                return ExportFormat.Xml;
                            }
                            continue;
                        }

                    case 7:
                        {
                            version = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                            continue;
                        }

                    case 8:
                        {
                            hasRelationship = true;
                            relationshipId = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
                            target = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
                            continue;
                        }

                    case 9:
                    case 10:
                        {
                            return ExportFormat.Unknown;
                        }

                    // The identifier decides the result only when a declaration element appeared
                    // earlier; otherwise scanning continues.
                    case 11:
                        {
                            identifier = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
                            if (!string.IsNullOrEmpty(identifier) && hasDeclaration)
                            {
                                return ExportFormat.Unknown;
                            }
                            continue;
                        }
                }
            }
        }
        // The name prefix tests run before all other rules. The first prefix yields Dotx only when
        // a template element was seen; the next two prefix tests both yield Docm.
        if (!string.IsNullOrEmpty(name))
        {
            if (name.StartsWith(WelriTec.BookmarkStart.b("", 18)) && isTemplate)
            {
                return ExportFormat.Dotx;
            }
            if (name.StartsWith(WelriTec.BookmarkStart.b("", 18)) && !isTemplate)
            {
                return ExportFormat.Docm;
            }
            if (name.StartsWith(WelriTec.BookmarkStart.b("", 18)))
            {
                return ExportFormat.Docm;
            }
        }
        if (hasMarker && kind == WelriTec.BookmarkStart.b("", 18))
        {
            return ExportFormat.Xml;
        }
        // This Docx rule needs both stored attributes to match, a relationship element and no
        // marker; the same input with a marker element no longer qualifies here.
        if (version != null && kind != null
            && version == WelriTec.BookmarkStart.b("", 18)
            && kind == WelriTec.BookmarkStart.b("", 18)
            && hasRelationship && !hasMarker)
        {
            return ExportFormat.Docx;
        }
        // When the version attribute was never read, a matching kind is enough, provided no marker
        // was seen.
        if (version == null && kind == WelriTec.BookmarkStart.b("", 18) && !hasMarker)
        {
            return ExportFormat.Docx;
        }
        // A non-empty relationship target, or a relationship id that is a key of EntryTable,
        // yields Docx whatever the marker flag is.
        if (target != null && target != string.Empty)
        {
            return ExportFormat.Docx;
        }
        if (relationshipId != null && EntryTable.ContainsKey(relationshipId))
        {
            return ExportFormat.Docx;
        }
        return ExportFormat.Unknown;
    }

    /// <summary>
    /// Collects the regex matches and pairs them in order: tokens 0 and 1 form the first pair,
    /// tokens 2 and 3 the second, and so on, each passed through PathParser.ParseToken. With five
    /// matches two pairs are built and the fifth is dropped; fewer than two matches returns null,
    /// not an empty array.
    /// </summary>
    private AttributePair[] ParsePairs(string A_0)
    {
        AttributePair[] pairs = null;
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("", 12));
        System.Text.RegularExpressions.MatchCollection matches = regex.Matches(A_0);
        string[] tokens = new string[matches.Count];
        for (int i = 0; i < matches.Count; i++)
        {
            tokens[i] = matches[i].Value;
        }
        pairs = new AttributePair[tokens.Length / 2];
        for (int j = 0; j < tokens.Length / 2; j++)
        {
            pairs[j] = new AttributePair(PathParser.ParseToken(tokens[2 * j]), PathParser.ParseToken(tokens[2 * j + 1]));
        }
        if (pairs.Length != 0)
        {
            return pairs;
        }
        return null;
    }

    /// <summary>
    /// Empty segments are skipped, so "1,,2," gives [1, 2]. NumberStyles.Integer allows surrounding
    /// whitespace and a sign, and a non-numeric segment makes int.Parse throw FormatException.
    /// </summary>
    private System.Collections.Generic.List<int> ParseIntList(string A_0)
    {
        System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
        string[] parts = A_0.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            if (string.IsNullOrEmpty(part))
            {
                continue;
            }
            int value = int.Parse(part, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
            result.Add(value);
        }
        return result;
    }

    /// <summary>
    /// Advances the reader until it reaches an element with local name A_1 in the namespace stored
    /// under key A_2 in namespaceUris, returning true with the reader on that element, or false at
    /// the end of input. MoveToContent followed by Read means the node the reader starts on is
    /// never itself tested.
    /// </summary>
    private bool SeekElement(System.Xml.XmlReader A_0, string A_1, string A_2)
    {
        A_0.MoveToContent();
        while (A_0.Read())
        {
            // The prefix is lowercased before it is compared, so A_2 only matches when passed in
            // lower case. MoveToContent then returns the reader from any attribute to its element
            // before the element test runs.
            if (A_0.AttributeCount > 0 && A_0.Prefix.ToLower() == A_2)
            {
                ReadNamespaceAttributes(A_0);
                A_0.MoveToContent();
            }
            if (A_0.NodeType != System.Xml.XmlNodeType.Element)
            {
                continue;
            }
            if (A_0.LocalName == A_1 && A_0.NamespaceURI == namespaceUris[A_2])
            {
                return true;
            }
        }
        return false;
    }
}
