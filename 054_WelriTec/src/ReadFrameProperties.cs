internal partial class sprἱ : System.IDisposable {
    /// <summary>
    /// Copies frame layout attributes from the reader's current element onto A_1 in a fixed order:
    /// horizontal anchor, X offset, vertical anchor, Y offset, wrap mode, then the two distances
    /// from text. Each attribute is optional, and one that is absent, empty or not a known keyword
    /// leaves its property unchanged, so values set earlier on A_1 survive.
    /// </summary>
    private void ReadFrameProperties(System.Xml.XmlReader A_0, WelriTec.Formatting.ParagraphFormat A_1) {
        string attribute_raw = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 13), namespaceUris[WelriTec.BookmarkStart.b("", 13)]);
        if (!string.IsNullOrEmpty(attribute_raw)) {
            if (attribute_raw == WelriTec.BookmarkStart.b("", 13)) {
                // The first matching keyword wins; a value equal to none of the six leaves
                // FrameHorizontalPosition untouched.
                A_1.FrameHorizontalPosition = WelriTec.HorizontalPosition.Right;
            } else if (attribute_raw == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameHorizontalPosition = WelriTec.HorizontalPosition.Center;
            } else if (attribute_raw == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameHorizontalPosition = WelriTec.HorizontalPosition.Inside;
            } else if (attribute_raw == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameHorizontalPosition = WelriTec.HorizontalPosition.Outside;
            } else if (attribute_raw == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameHorizontalPosition = WelriTec.HorizontalPosition.Left;
            } else if (attribute_raw == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameHorizontalPosition = WelriTec.HorizontalPosition.None;
            }
        }
        string attribute_raw2 = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 13), namespaceUris[WelriTec.BookmarkStart.b("", 13)]);
        if (!string.IsNullOrEmpty(attribute_raw2)) {
            // ParseMeasure's result is narrowed to short, so the offset has to fit the Int16 range
            // of -32768 to 32767 to arrive intact.
            A_1.FrameX = (short)ParseMeasure(attribute_raw2);
        }
        string attribute_raw3 = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 13), namespaceUris[WelriTec.BookmarkStart.b("", 13)]);
        if (!string.IsNullOrEmpty(attribute_raw3)) {
            // The keyword table is built on first use and kept in KeywordTables.TokenTable099, so
            // later calls skip construction and do one hash lookup instead of a comparison chain.
            if (KeywordTables.TokenTable099 == null) {
                // Capacity 7 matches the seven entries added below; Add throws ArgumentException
                // on a repeated key, so the seven keywords must be distinct.
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(7);
                table.Add(WelriTec.BookmarkStart.b("", 13), 0);
                table.Add(WelriTec.BookmarkStart.b("", 13), 1);
                table.Add(WelriTec.BookmarkStart.b("", 13), 2);
                table.Add(WelriTec.BookmarkStart.b("", 13), 3);
                table.Add(WelriTec.BookmarkStart.b("", 13), 4);
                table.Add(WelriTec.BookmarkStart.b("", 13), 5);
                table.Add(WelriTec.BookmarkStart.b("", 13), 6);
                KeywordTables.TokenTable099 = table;
            }
            int value;
            // An unknown keyword makes TryGetValue return false, and FrameVerticalPosition is left
            // as it was.
            if (KeywordTables.TokenTable099.TryGetValue(attribute_raw3, out value)) {
                // Each index 0 to 6 stored in the table maps to one VerticalPosition; for example,
                // a keyword stored with 2 sets Center.
                switch (value) {
                    case 0:
                        A_1.FrameVerticalPosition = WelriTec.VerticalPosition.Top;
                        break;
                    case 1:
                        A_1.FrameVerticalPosition = WelriTec.VerticalPosition.Bottom;
                        break;
                    case 2:
                        A_1.FrameVerticalPosition = WelriTec.VerticalPosition.Center;
                        break;
                    case 3:
                        A_1.FrameVerticalPosition = WelriTec.VerticalPosition.Inside;
                        break;
                    case 4:
                        A_1.FrameVerticalPosition = WelriTec.VerticalPosition.Outside;
                        break;
                    case 5:
                        A_1.FrameVerticalPosition = WelriTec.VerticalPosition.Inline;
                        break;
                    case 6:
                        A_1.FrameVerticalPosition = WelriTec.VerticalPosition.None;
                        break;
                }
            }
        }
        string attribute_raw4 = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 13), namespaceUris[WelriTec.BookmarkStart.b("", 13)]);
        if (!string.IsNullOrEmpty(attribute_raw4)) {
            // FrameY is set independently of the vertical anchor read above; neither needs the
            // other to be present.
            A_1.FrameY = (short)ParseMeasure(attribute_raw4);
        }
        string attribute_raw5 = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 13), namespaceUris[WelriTec.BookmarkStart.b("", 13)]);
        // Only null is skipped for the wrap attribute; an empty string still runs through the
        // comparisons and changes FrameWrapType only if it equals one of the keywords.
        if (attribute_raw5 != null) {
            if (attribute_raw5 == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameWrapType = WelriTec.FrameTextWrap.Around;
            } else if (attribute_raw5 == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameWrapType = WelriTec.FrameTextWrap.None;
            } else if (attribute_raw5 == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameWrapType = WelriTec.FrameTextWrap.NotBeside;
            } else if (attribute_raw5 == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameWrapType = WelriTec.FrameTextWrap.Through;
            } else if (attribute_raw5 == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameWrapType = WelriTec.FrameTextWrap.Tight;
            } else if (attribute_raw5 == WelriTec.BookmarkStart.b("", 13)) {
                A_1.FrameWrapType = WelriTec.FrameTextWrap.Auto;
            }
        }
        string attribute_raw6 = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 13), namespaceUris[WelriTec.BookmarkStart.b("", 13)]);
        if (!string.IsNullOrEmpty(attribute_raw6)) {
            // The two distances from text go through the same ParseMeasure call and short
            // narrowing as FrameX and FrameY.
            A_1.FrameHorizontalDistanceFromText = (short)ParseMeasure(attribute_raw6);
        }
        string attribute_raw7 = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 13), namespaceUris[WelriTec.BookmarkStart.b("", 13)]);
        if (!string.IsNullOrEmpty(attribute_raw7)) {
            A_1.FrameVerticalDistanceFromText = (short)ParseMeasure(attribute_raw7);
        }
    }
}
