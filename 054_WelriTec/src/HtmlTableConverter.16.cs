internal partial class HtmlTableConverter : ConverterBase, System.IDisposable
{
    /// <summary>
    /// Scans a style string for list-style-type and sets A_1 to the matching list pattern,
    /// resetting A_2 and A_3 to empty on each match; other properties are skipped, and when
    /// list-style-type appears more than once the last occurrence decides.
    /// </summary>
    private void ParseListPattern(string A_0, ref WelriTec.Documents.ListPatternType A_1, ref string A_2, ref string A_3)
    {
        string x = A_0;
        char[] delimiter = { ';', ':' };
        // Splitting on both ';' and ':' yields alternating name and value tokens, so
        // "list-style-type: upper-alpha; color: red" gives four tokens paired as (0,1) and (2,3);
        // a value that itself contains ':' or ';' shifts every later pair.
        string[] strArray = x.Split(delimiter);
        int index = 0;
        int length = strArray.Length;
        // Stopping at length - 1 keeps index + 1 in range; with an odd token count the last token
        // is never read, and input without any delimiter runs no iterations.
        while (index < length - 1)
        {
            // Lower-casing and trimming lets " Upper-Alpha" match the key upper-alpha.
            string a = strArray[index].ToLower().Trim();
            string b = strArray[index + 1].ToLower().Trim();
            if (a == "list-style-type")
            {
                A_2 = string.Empty;
                A_3 = string.Empty;
                // The map lives in the shared LookupTables and is built only by a call that finds
                // it null; later calls from any instance reuse it.
                if (LookupTables.ListStyleTypeMap == null)
                {
                    System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(20);
                    dictionary.Add("disc", 0);
                    dictionary.Add("circle", 1);
                    dictionary.Add("square", 2);
                    dictionary.Add("decimal", 3);
                    dictionary.Add("decimal-leading-zero", 4);
                    dictionary.Add("lower-alpha", 5);
                    dictionary.Add("lower-greek", 6);
                    dictionary.Add("lower-latin", 7);
                    dictionary.Add("upper-alpha", 8);
                    dictionary.Add("upper-latin", 9);
                    dictionary.Add("lower-roman", 10);
                    dictionary.Add("upper-roman", 11);
                    dictionary.Add("hebrew", 12);
                    dictionary.Add("armenian", 13);
                    dictionary.Add("georgian", 14);
                    dictionary.Add("cjk-ideographic", 15);
                    dictionary.Add("hiragana", 16);
                    dictionary.Add("hiragana-iroha", 17);
                    dictionary.Add("katakana", 18);
                    dictionary.Add("katakana-iroha", 19);
                    LookupTables.ListStyleTypeMap = dictionary;
                }
                int num3;
                // A value missing from the map becomes -1 and so takes the default branch.
                if (!LookupTables.ListStyleTypeMap.TryGetValue(b, out num3))
                {
                    num3 = -1;
                }
                // Worked case: "upper-alpha" maps to 8, which sets UpLetter; several numbers share
                // one pattern, and 19 ("katakana-iroha") has no case of its own, so it reaches the
                // default Bullet branch.
                switch (num3)
                {
                    case 0:
                        A_1 = WelriTec.Documents.ListPatternType.Bullet;
                        A_2 = "";
                        A_3 = "";
                        break;

                    case 1:
                        A_1 = WelriTec.Documents.ListPatternType.Bullet;
                        A_2 = "";
                        A_3 = "";
                        break;

                    case 2:
                        A_1 = WelriTec.Documents.ListPatternType.Arabic;
                        break;

                    case 3:
                        A_1 = WelriTec.Documents.ListPatternType.LeadingZero;
                        break;

                    case 4:
                        A_1 = WelriTec.Documents.ListPatternType.LowRoman;
                        break;

                    case 5:
                        A_1 = WelriTec.Documents.ListPatternType.UpRoman;
                        break;

                    case 6:
                    case 7:
                        A_1 = WelriTec.Documents.ListPatternType.LowLetter;
                        break;

                    case 8:
                    case 9:
                        A_1 = WelriTec.Documents.ListPatternType.UpLetter;
                        break;

                    case 10:
                        A_1 = WelriTec.Documents.ListPatternType.LowLetter;
                        A_2 = "";
                        A_3 = "";
                        break;

                    case 11:
                        A_1 = WelriTec.Documents.ListPatternType.Hebrew1;
                        break;

                    case 12:
                    case 13:
                        A_1 = WelriTec.Documents.ListPatternType.Arabic;
                        break;

                    case 14:
                        A_1 = WelriTec.Documents.ListPatternType.IdeographDigital;
                        break;

                    case 15:
                        A_1 = WelriTec.Documents.ListPatternType.Arabic;
                        break;

                    case 16:
                        A_1 = WelriTec.Documents.ListPatternType.AiueoFullWidth;
                        break;

                    case 17:
                        A_1 = WelriTec.Documents.ListPatternType.Arabic;
                        break;

                    case 18:
                        A_1 = WelriTec.Documents.ListPatternType.IrohaFullWidth;
                        break;

                    // Unrecognised values, including -1, give Bullet with empty A_2 and A_3.
                    default:
                        A_1 = WelriTec.Documents.ListPatternType.Bullet;
                        A_2 = "";
                        A_3 = "";
                        break;
                }
            }
            // Advances by one whole name/value pair.
            index += 2;
        }
    }

    /// <summary>
    /// Turns the first character of A_0 into a one-based letter position, or, when A_1 equals the
    /// tested literal, hands A_0 to ParseIndexText instead.
    /// </summary>
    private int GetAlphabeticIndex(string A_0, string A_1)
    {
        if ((A_1 == "") || (A_1 == ""))
        {
            return this.ParseIndexText(A_0);
        }
        // Only the first character is read, and an empty A_0 throws IndexOutOfRangeException here.
        byte ch = (byte)A_0.ToCharArray()[0];
        if ((ch >= 'A') && (ch <= 'Z'))
        {
            // '@' is the character just before 'A', so 'A' gives 1 and 'C' gives 3.
            return (ch - '@');
        }
        if ((ch < 'a') || (ch > 'z'))
        {
            // Anything outside both letter ranges, such as '5', yields 1.
            return 1;
        }
        // '`' precedes 'a', so 'c' gives 3, the same as 'C'.
        return (ch - '`');
    }

    /// <summary>
    /// Returns true when every sibling after A_0 is named "table", and also when A_0 has no next
    /// sibling; the first differently named sibling, including a text node whose Name is "#text",
    /// gives false.
    /// </summary>
    private bool HasMatchingNextSibling(System.Xml.XmlNode A_0)
    {
        while (A_0.NextSibling != null)
        {
            if (A_0.NextSibling.Name != "table")
            {
                return false;
            }
            A_0 = A_0.NextSibling;
        }
        return true;
    }

    /// <summary>
    /// Walks backwards and returns false at the first preceding sibling not named "table"; the
    /// second alternative of the test also needs that sibling to be a table, so only the sibling's
    /// name decides, and a node with no previous sibling gives true.
    /// </summary>
    private bool HasMatchingPreviousSibling(System.Xml.XmlNode A_0)
    {
        while (A_0.PreviousSibling != null)
        {
            if (!((A_0.PreviousSibling.Name == "table") || ((A_0.Name == "table") && (A_0.PreviousSibling.Name == "table"))))
            {
                return false;
            }
            A_0 = A_0.PreviousSibling;
        }
        return true;
    }

    /// <summary>
    /// Returns false only when both the parent and the grandparent are TABLE or TD, compared
    /// case-insensitively; a parent td under a table gives false, a parent td under a tr gives
    /// true, and a node without a parent gives true.
    /// </summary>
    private bool IsNotNestedInTable(System.Xml.XmlNode A_0)
    {
        if (A_0.ParentNode == null)
        {
            return true;
        }
        if ((A_0.ParentNode.Name.ToUpper() == "TABLE") || (A_0.ParentNode.Name.ToUpper() == "TD"))
        {
            if ((A_0.ParentNode.ParentNode != null) && ((A_0.ParentNode.ParentNode.Name.ToUpper() == "TABLE") || (A_0.ParentNode.ParentNode.Name.ToUpper() == "TD")))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Climbs from the parent and reports whether a table ancestor is reached before any td: table
    /// first gives true, td first gives false, and meeting a non-element node such as the owning
    /// document, or running out of parents, gives false.
    /// </summary>
    private bool IsWithinAncestorElement(System.Xml.XmlNode A_0)
    {
        System.Xml.XmlNode parentNode = A_0.ParentNode;
        while (parentNode != null)
        {
            if (parentNode.NodeType != System.Xml.XmlNodeType.Element)
            {
                return false;
            }
            if (parentNode.Name.ToLower() == "table")
            {
                return true;
            }
            if (parentNode.Name.ToLower() == "td")
            {
                return false;
            }
            parentNode = parentNode.ParentNode;
        }
        return false;
    }

    /// <summary>
    /// Starts a document table for an HTML table node: it imports an outer table that is open with
    /// no cell open, builds the inherited style for an outermost table, creates and formats the
    /// table, pushes it with its node, grid, row states and a new style level onto the converter's
    /// stacks, then processes the children and imports the result with ImportTableNode; the stacks
    /// are pushed here and not popped.
    /// </summary>
    private void ConvertTableElement(System.Xml.XmlNode A_0)
    {
        HtmlTableConverter.CssPropertyReader item;
        HtmlTableConverter.BorderFormat ret;
        HtmlTableConverter.CellStyleContext ret2;
        WelriTec.Table table;
        // This branch runs when the new table is met while an outer table is open but none of its
        // cells is.
        if ((this.tableStack.Count > 0) && (this.cellStack.Count == 0))
        {
            if (this.rowStack.Count > 0)
            {
                // A row without cells is dropped together with its row state so the outer table
                // gets no empty row; a row with cells is finished instead.
                if (this.rowStack.Peek().Cells.Count == 0)
                {
                    this.rowStates.Pop();
                    this.tableStack.Peek().Rows.Remove(this.rowStack.Peek());
                    this.rowStack.Pop();
                }
                else
                {
                    this.FinishTableRow(this.rowStack.Peek(), this.tableStack.Peek());
                }
            }
            // The outer table built so far is imported before the nested one is started.
            this.ImportTableNode(this.nodeStack.Peek(), this.gridStack.Peek(), this.tableStack.Peek());
        }
        // The current attribute list is saved on its stack and cleared below, so the new table
        // starts without it.
        if (this.attributeList != null)
        {
            this.attributeListStack.Push(this.attributeList);
        }
        // Only an outermost table records an element style, built from a copy of the active style
        // or a fresh reader.
        if (this.tableStack.Count == 0)
        {
            if (this.activeStyle != null)
            {
                item = this.activeStyle.Copy();
            }
            else
            {
                item = new HtmlTableConverter.CssPropertyReader();
            }
            // Inside a table ancestor the back colour (key 7) comes from the context entry beneath
            // the top; the top is popped and pushed back, so the stack ends unchanged.
            if (this.IsWithinAncestorElement(A_0))
            {
                if (this.contextStack.Count > 1)
                {
                    HtmlTableConverter.CssPropertyReader av3 = this.contextStack.Pop();
                    if (this.contextStack.Peek().HasKey(7))
                    {
                        item.SetBackColor(this.contextStack.Peek().GetBackColor());
                    }
                    this.contextStack.Push(av3);
                }
            }
            else if ((this.contextStack.Count > 0) && (this.contextStack.Peek() != null) && this.contextStack.Peek().HasKey(7))
            {
                item.SetBackColor(this.contextStack.Peek().GetBackColor());
            }
            if (this.GetLevelStyle().HasKey(12))
            {
                item.SetLeftIndent(this.GetLevelStyle().GetLeftIndent());
            }
            if (this.GetLevelStyle().HasKey(1))
            {
                item.SetTextProperties(this.GetLevelStyle().GetTextProperties());
            }
            this.elementStack.Push(item);
        }
        this.attributeList = null;
        ret = new HtmlTableConverter.BorderFormat(null);
        ret2 = new HtmlTableConverter.CellStyleContext();
        // The span dictionary is one instance held both by ret2 and on the import state's span
        // stack, so spans stored through either are seen by both.
        ret2.SetSpans(new System.Collections.Generic.Dictionary<int, System.Collections.ArrayList>());
        this.importState.GetSpanStack().Push(ret2.GetSpans());
        table = new WelriTec.Table(this.bodyRegions.Document, false);
        if (this.GetCurrentDiv() != null)
        {
            table.TableFormat.DivId = this.GetCurrentDiv().GetId();
        }
        // When the last body item is already a table, a paragraph with a hidden break mark is
        // added first, so the new table does not directly follow it.
        if ((this.bodyRegions.Count > 0) && (this.bodyRegions.LastItem.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table))
        {
            WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(this.bodyRegions.Document);
            paragraph.BreakCharacterFormat.Hidden = true;
            this.bodyRegions.Add(paragraph);
        }
        this.tableStack.Push(table);
        this.nodeStack.Push(A_0);
        table.TableFormat.IsAutoResized = true;
        // A new style level is opened, and borders plus keys 10 and 25 are cleared so they are not
        // carried over from the enclosing level.
        this.PushLevel();
        this.GetLevelStyle().RemoveKey(10);
        this.GetLevelStyle().Borders = new HtmlTableConverter.BorderFormat(null);
        this.GetLevelStyle().RemoveKey(25);
        // Back colour, indent and alignment are copied to the table only when no td element
        // precedes the node; Center and Right map across, and any other alignment becomes Left.
        if (this.IsFirstElementChild(A_0))
        {
            table.TableFormat.BackColor = this.GetLevelStyle().GetBackColor();
            table.TableFormat.LeftIndent = this.GetLevelStyle().GetLeftIndent();
            WelriTec.Documents.HorizontalAlignment hAlign = this.GetLevelStyle().GetAlignment();
            switch (hAlign)
            {
                case WelriTec.Documents.HorizontalAlignment.Center:
                    table.TableFormat.HorizontalAlignment = WelriTec.Documents.RowAlignment.Center;
                    break;

                case WelriTec.Documents.HorizontalAlignment.Right:
                    table.TableFormat.HorizontalAlignment = WelriTec.Documents.RowAlignment.Right;
                    break;

                default:
                    table.TableFormat.HorizontalAlignment = WelriTec.Documents.RowAlignment.Left;
                    break;
            }
        }
        // Keys 12, 14, 11 and 13 are removed after the table-level values are read, so the style
        // passed to the children no longer holds them.
        this.GetLevelStyle().RemoveKey(12);
        this.GetLevelStyle().RemoveKey(14);
        this.GetLevelStyle().RemoveKey(11);
        this.GetLevelStyle().RemoveKey(13);
        this.ApplyCellAttributes(A_0, ret2, ret);
        // The previous current style is kept on the context stack and replaced by a copy of the
        // new level style.
        this.contextStack.Push(this.currentStyle);
        this.currentStyle = this.GetLevelStyle().Copy();
        // Two row-state entries are pushed: the table's border format ret first, then a fresh
        // empty one on top of it.
        this.rowStates.Push(ret);
        this.rowStates.Push(new HtmlTableConverter.BorderFormat(null));
        this.gridStack.Push(ret2);
        // Children are processed while this table, node and grid are on top of the stacks, and
        // only afterwards is the table imported.
        this.ProcessNodes(A_0.ChildNodes);
        this.ImportTableNode(A_0, ret2, table);
    }

    /// <summary>
    /// Returns false as soon as any earlier sibling is a td element and true otherwise, whatever
    /// other siblings precede the node; a node with no previous sibling gives true.
    /// </summary>
    private bool IsFirstElementChild(System.Xml.XmlNode A_0)
    {
        bool flag = true;
        System.Xml.XmlNode previousSibling = A_0.PreviousSibling;
        while (previousSibling != null)
        {
            if ((previousSibling.NodeType == System.Xml.XmlNodeType.Element) && (previousSibling.LocalName == "td"))
            {
                flag = false;
                break;
            }
            previousSibling = previousSibling.PreviousSibling;
        }
        return flag;
    }
}
