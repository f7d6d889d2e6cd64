internal partial class CharacterFormatReader : global::System.IDisposable
{
    /// <summary>
    /// Reads one anchor element and its children into the picture, turning numeric attributes into
    /// sizes, wrap distances and positions. It skips ahead to the first element node, checks its
    /// local name, and returns with nothing changed if the element is empty. Otherwise it walks the
    /// children until the reader comes back to a node with the anchor's own local name or reaches
    /// EOF. It hands each known child to a numbered case.
    /// </summary>
    private void ReadAnchorPicture(global::System.Xml.XmlReader A_0, global::WelriTec.Fields.DocPicture A_1)
    {
        while (A_0.NodeType != global::System.Xml.XmlNodeType.Element)
        {
            A_0.Read();
        }
        // A wrong element name is rejected with an XmlException whose message joins the expected
        // name to the name found.
        if (A_0.LocalName != WelriTec.BookmarkStart.b("", 19))
        {
            throw new global::System.Xml.XmlException(string.Concat(WelriTec.BookmarkStart.b("", 19), A_0.LocalName));
        }
        // A self-closing anchor has no children, so the reader is left on the element itself for
        // the caller to move past.
        if (A_0.IsEmptyElement)
        {
            return;
        }
        string text = A_0.LocalName;
        bool flag = false;
        // Divisor for every length attribute in this method. For example, 25400 becomes 2 and 6350
        // becomes 0.5.
        float num = 12700f;
        A_0.Read();
        SkipWhitespace(A_0);
        // Aspect locking is cleared before the children are read, so it ends up true only if case
        // 11 turns it back on.
        A_1.LockAspectRatio = false;
        // The loop stops at the first node whose local name equals the anchor's name, which is
        // normally its end tag. If the document is cut short, the EOF check stops it instead.
        while (A_0.LocalName != text)
        {
            if (A_0.EOF)
            {
                break;
            }
            flag = false;
            // Text, whitespace and end tags of inner elements are stepped over one node at a time.
            if (A_0.NodeType != global::System.Xml.XmlNodeType.Element)
            {
                A_0.Read();
            }
            else
            {
                string text3 = A_0.LocalName;
                if (text3 != null)
                {
                    // The name-to-case table is built once, on the first call, and then shared
                    // through LookupTables by all later calls. Dictionary.Add throws if two keys
                    // are equal, so each of the 15 names must be distinct.
                    if (LookupTables.AnchorElementIndex == null)
                    {
                        global::System.Collections.Generic.Dictionary<string, int> dictionary = new global::System.Collections.Generic.Dictionary<string, int>(15);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 0);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 1);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 2);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 3);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 4);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 5);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 6);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 7);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 8);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 9);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 10);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 11);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 12);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 13);
                        dictionary.Add(WelriTec.BookmarkStart.b("", 19), 14);
                        LookupTables.AnchorElementIndex = dictionary;
                    }
                    int num5;
                    // Child elements whose names are not in the table are ignored. The reader
                    // still advances past them at the Read below.
                    if (LookupTables.AnchorElementIndex.TryGetValue(text3, out num5))
                    {
                        string attribute;
                        switch (num5)
                        {
                            // Each of the four effect extents is set only when its attribute is
                            // present and non-empty; otherwise the picture keeps its earlier
                            // value.
                            case 0:
                                {
                                    string left = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                    string top = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                    string right = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                    string bottom = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                    if (!string.IsNullOrEmpty(left))
                                    {
                                        A_1.EffectExtentLeft = float.Parse(left, global::System.Globalization.CultureInfo.InvariantCulture) / num;
                                    }
                                    if (!string.IsNullOrEmpty(top))
                                    {
                                        A_1.EffectExtentTop = float.Parse(top, global::System.Globalization.CultureInfo.InvariantCulture) / num;
                                    }
                                    if (!string.IsNullOrEmpty(right))
                                    {
                                        A_1.EffectExtentRight = float.Parse(right, global::System.Globalization.CultureInfo.InvariantCulture) / num;
                                    }
                                    if (!string.IsNullOrEmpty(bottom))
                                    {
                                        A_1.EffectExtentBottom = float.Parse(bottom, global::System.Globalization.CultureInfo.InvariantCulture) / num;
                                    }
                                    break;
                                }
                            // The width and height attributes are handled the same way. If the
                            // shape has no stored size key, or the current size is infinite or
                            // NaN, the parsed value becomes the size. Otherwise it is turned into
                            // a percentage scale of the current size.
                            case 1:
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (attribute != null)
                                {
                                    if (!A_1.ShapePr.HasKey(4131) || float.IsNegativeInfinity(A_1.Width) || float.IsPositiveInfinity(A_1.Width) || float.IsNaN(A_1.Width))
                                    {
                                        A_1.Width = float.Parse(attribute, global::System.Globalization.CultureInfo.InvariantCulture) / num;
                                    }
                                    else
                                    {
                                        // Example: an attribute of 254000 gives 20. With a current
                                        // width of 10, the scale is 20 * 100 / 10 = 200.
                                        A_1.SetWidthScale(float.Parse(attribute, global::System.Globalization.CultureInfo.InvariantCulture) / num * 100f / A_1.Width);
                                    }
                                }
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (attribute != null)
                                {
                                    if (!A_1.ShapePr.HasKey(4132) || float.IsNegativeInfinity(A_1.Height) || float.IsPositiveInfinity(A_1.Height) || float.IsNaN(A_1.Height))
                                    {
                                        A_1.Height = float.Parse(attribute, global::System.Globalization.CultureInfo.InvariantCulture) / num;
                                    }
                                    else
                                    {
                                        A_1.SetHeightScale(float.Parse(attribute, global::System.Globalization.CultureInfo.InvariantCulture) / num * 100f / A_1.Height);
                                    }
                                }
                                break;
                            case 2:
                                // Cases 2 and 3 pass the reader to the position readers, which
                                // read the horizontal and vertical placement from this element.
                                ReadPictureHorizontalPosition(A_0, A_1);
                                break;
                            case 3:
                                ReadPictureVerticalPosition(A_0, A_1);
                                break;
                            case 4:
                                A_1.Title = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                A_1.AlternativeText = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                break;
                            case 5:
                                // Cases 5 to 8 call InvertOrderIndex before setting the wrap
                                // style. Cases 5 to 7 then read the wrap attributes with
                                // ParseTextWrapping.
                                InvertOrderIndex(A_1);
                                A_1.TextWrappingStyle = global::WelriTec.Documents.TextWrappingStyle.Square;
                                ParseTextWrapping(A_0, A_1);
                                break;
                            case 6:
                                {
                                    InvertOrderIndex(A_1);
                                    A_1.TextWrappingStyle = global::WelriTec.Documents.TextWrappingStyle.Tight;
                                    ParseTextWrapping(A_0, A_1);
                                    // The wrap element is copied into a memory stream so its
                                    // coordinate pairs can be parsed apart from the main reader.
                                    global::System.IO.MemoryStream memoryStream = ReadNodeToStream(A_0);
                                    try
                                    {
                                        // The flag starts true and can be changed by
                                        // ReadAnchorPairs through the ref argument. Whatever value
                                        // it ends with is stored as IsEditWrapPolygonPoint.
                                        bool wrapPolygon = true;
                                        A_1.WrapPolygon = ReadAnchorPairs(memoryStream, ref wrapPolygon);
                                        A_1.IsEditWrapPolygonPoint = wrapPolygon;
                                    }
                                    finally
                                    {
                                        // The stream is disposed in the finally block, so it is
                                        // released even when parsing the pairs throws.
                                        if (memoryStream != null)
                                        {
                                            ((global::System.IDisposable)memoryStream).Dispose();
                                        }
                                    }
                                    break;
                                }
                            case 7:
                                {
                                    InvertOrderIndex(A_1);
                                    A_1.TextWrappingStyle = global::WelriTec.Documents.TextWrappingStyle.Through;
                                    ParseTextWrapping(A_0, A_1);
                                    // Same steps as case 6, but the wrap style is Through instead
                                    // of Tight.
                                    global::System.IO.MemoryStream memoryStream2 = ReadNodeToStream(A_0);
                                    try
                                    {
                                        bool wrapPolygon = true;
                                        A_1.WrapPolygon = ReadAnchorPairs(memoryStream2, ref wrapPolygon);
                                        A_1.IsEditWrapPolygonPoint = wrapPolygon;
                                    }
                                    finally
                                    {
                                        if (memoryStream2 != null)
                                        {
                                            ((global::System.IDisposable)memoryStream2).Dispose();
                                        }
                                    }
                                    break;
                                }
                            case 8:
                                InvertOrderIndex(A_1);
                                A_1.TextWrappingStyle = global::WelriTec.Documents.TextWrappingStyle.TopAndBottom;
                                break;
                            case 9:
                                // The choice depends on IsUnderText as it stands now. That flag is
                                // set by case 10, so it counts only if that element came earlier
                                // in the document.
                                if (!A_1.IsUnderText)
                                {
                                    A_1.TextWrappingStyle = global::WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                                }
                                else
                                {
                                    A_1.TextWrappingStyle = global::WelriTec.Documents.TextWrappingStyle.Behind;
                                }
                                break;
                            case 10:
                                // An element with no attributes leaves all wrap distances and
                                // flags unchanged.
                                if (A_0.AttributeCount == 0)
                                {
                                    break;
                                }
                                // Each wrap distance is divided by 12700. For example, 114300
                                // gives 9 and 0 gives 0.
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (!string.IsNullOrEmpty(attribute))
                                {
                                    // Unlike the other cases, this parse passes no culture
                                    // argument.
                                    A_1.WrapDistanceTop = (float)(float.Parse(attribute) / 12700f);
                                }
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (!string.IsNullOrEmpty(attribute))
                                {
                                    A_1.WrapDistanceBottom = (float)(float.Parse(attribute) / 12700f);
                                }
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (!string.IsNullOrEmpty(attribute))
                                {
                                    A_1.WrapDistanceLeft = (float)(float.Parse(attribute) / 12700f);
                                }
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (!string.IsNullOrEmpty(attribute))
                                {
                                    A_1.WrapDistanceRight = (float)(float.Parse(attribute) / 12700f);
                                }
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (!string.IsNullOrEmpty(attribute))
                                {
                                    // The flag is true when the value equals either of two
                                    // accepted strings. Any other non-empty value sets it to
                                    // false.
                                    A_1.IsUnderText = (attribute == WelriTec.BookmarkStart.b("", 19) || attribute == WelriTec.BookmarkStart.b("", 19));
                                }
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (!string.IsNullOrEmpty(attribute))
                                {
                                    // int.Parse throws FormatException for a value that is not an
                                    // integer, and that ends the whole anchor read.
                                    A_1.OrderIndex = int.Parse(attribute);
                                }
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (!string.IsNullOrEmpty(attribute))
                                {
                                    // LayoutInCell and AllowOverlap use the same two-string check
                                    // as IsUnderText.
                                    A_1.LayoutInCell = (attribute == WelriTec.BookmarkStart.b("", 19) || attribute == WelriTec.BookmarkStart.b("", 19));
                                }
                                attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
                                if (!string.IsNullOrEmpty(attribute))
                                {
                                    A_1.AllowOverlap = (attribute == WelriTec.BookmarkStart.b("", 19) || attribute == WelriTec.BookmarkStart.b("", 19));
                                }
                                break;
                            case 11:
                                // Cases 11 to 13 hand the element to helpers that set aspect
                                // locking and the relative width and height.
                                ParseLockAspectRatio(A_0, A_1);
                                break;
                            case 12:
                                ParseRelativeWidth(A_0, A_1);
                                break;
                            case 13:
                                ParseRelativeHeight(A_0, A_1);
                                break;
                            case 14:
                                // Starts the chain of nested readers that ends in
                                // ParsePreferRelative.
                                ReadPictureChildren(A_0, A_1);
                                break;
                        }
                    }
                }
                // The flag is never set to true here, so the reader always moves on by one node
                // after each child element has been handled.
                if (!flag)
                {
                    A_0.Read();
                }
            }
            // Whitespace is skipped before the loop checks the name again, so the loop test sees
            // the next real node.
            SkipWhitespace(A_0);
        }
    }

    /// <summary>
    /// Checks that the reader is on the expected element and throws an XmlException naming it if
    /// not. It then scans the element's children and passes the one element with the matching name
    /// to ReadPictureWrapSection.
    /// </summary>
    private void ReadPictureChildren(global::System.Xml.XmlReader A_0, global::WelriTec.Fields.DocPicture A_1)
    {
        if (A_0.LocalName != WelriTec.BookmarkStart.b("", 5))
        {
            throw new global::System.Xml.XmlException(WelriTec.BookmarkStart.b("", 5));
        }
        // On an empty element nothing is read, and the reader stays on the element for the
        // caller's Read.
        if (A_0.IsEmptyElement)
        {
            return;
        }
        string text = A_0.LocalName;
        bool flag = false;
        A_0.Read();
        SkipWhitespace(A_0);
        // The loop ends at the first node that has this element's local name, or at EOF.
        while (A_0.LocalName != text)
        {
            if (A_0.EOF)
            {
                break;
            }
            flag = false;
            if (A_0.NodeType != global::System.Xml.XmlNodeType.Element)
            {
                A_0.Read();
            }
            else
            {
                string text3 = A_0.LocalName;
                // Only one child name is acted on; the reader steps past all other elements.
                if (text3 != null && text3 == WelriTec.BookmarkStart.b("", 5))
                {
                    ReadPictureWrapSection(A_0, A_1);
                }
                // The reader always advances one node after an element, whether or not it was the
                // matching one.
                if (!flag)
                {
                    A_0.Read();
                }
            }
            SkipWhitespace(A_0);
        }
    }

    /// <summary>
    /// Has the same layout as ReadPictureChildren one level deeper. It checks its own element name
    /// and walks the children until the matching end name or EOF. The one recognised child is
    /// passed to ReadWrapPolygonSection.
    /// </summary>
    private void ReadPictureWrapSection(global::System.Xml.XmlReader A_0, global::WelriTec.Fields.DocPicture A_1)
    {
        if (A_0.LocalName != WelriTec.BookmarkStart.b("", 15))
        {
            throw new global::System.Xml.XmlException(WelriTec.BookmarkStart.b("", 15));
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        string text = A_0.LocalName;
        bool flag = false;
        A_0.Read();
        SkipWhitespace(A_0);
        while (A_0.LocalName != text)
        {
            if (A_0.EOF)
            {
                break;
            }
            flag = false;
            // Nodes that are not elements are stepped over without being looked at.
            if (A_0.NodeType != global::System.Xml.XmlNodeType.Element)
            {
                A_0.Read();
            }
            else
            {
                string text3 = A_0.LocalName;
                // All other child elements are skipped by the Read below.
                if (text3 != null && text3 == WelriTec.BookmarkStart.b("", 15))
                {
                    ReadWrapPolygonSection(A_0, A_1);
                }
                if (!flag)
                {
                    A_0.Read();
                }
            }
            SkipWhitespace(A_0);
        }
    }

    /// <summary>
    /// The last level of the chain. It checks its own element name and then passes each matching
    /// child to ParsePreferRelative, which sets values on the picture.
    /// </summary>
    private void ReadWrapPolygonSection(global::System.Xml.XmlReader A_0, global::WelriTec.Fields.DocPicture A_1)
    {
        if (A_0.LocalName != WelriTec.BookmarkStart.b("", 10))
        {
            throw new global::System.Xml.XmlException(WelriTec.BookmarkStart.b("", 10));
        }
        // An empty element adds nothing to the picture and leaves the reader where it is.
        if (A_0.IsEmptyElement)
        {
            return;
        }
        string text = A_0.LocalName;
        bool flag = false;
        A_0.Read();
        SkipWhitespace(A_0);
        // It stops at the node with this element's local name, or at EOF, the same rule the other
        // readers use.
        while (A_0.LocalName != text)
        {
            if (A_0.EOF)
            {
                break;
            }
            flag = false;
            if (A_0.NodeType != global::System.Xml.XmlNodeType.Element)
            {
                A_0.Read();
            }
            else
            {
                string text3 = A_0.LocalName;
                // A matching child can appear more than once. Each one is passed to
                // ParsePreferRelative in document order.
                if (text3 != null && text3 == WelriTec.BookmarkStart.b("", 10))
                {
                    ParsePreferRelative(A_0, A_1);
                }
                if (!flag)
                {
                    A_0.Read();
                }
            }
            // Skipping whitespace here lets the loop test compare the name of the next real node.
            SkipWhitespace(A_0);
        }
    }
}
