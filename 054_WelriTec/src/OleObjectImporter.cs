/*
 * Reads an embedded object from a package being imported and either rebuilds its content as a tree
 * of containers or, when its part is missing, falls back to linking the shape's image. The
 * constructor reads the root path from the writer's current tokenizer and looks up the object's
 * part; the reader it creates there is what lets the other entry points do their work.
 * ImportOleShape copies up to three related parts into a new PackageArchive and writes matching
 * entries for them. AttachOleContent drives a recursive descent (ParseChildren) that turns tokens
 * into nested CommentContainer nodes, using slot counters and category tables to decide where each
 * child goes. It attaches the result to the target only if the parse marked it as having content.
 */
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Holds per-object import state; one instance serves one object, since the root path and reader
/// are fixed in the constructor.
/// </summary>
internal class OleObjectImporter
{
    /// <summary>
    /// Source of the target document, the part reader, the revision map and the current tokenizer.
    /// </summary>
    private readonly DocumentWriter writer;

    /// <summary>
    /// Stays null when the constructor cannot find the object's part; ImportOleShape and
    /// AttachOleContent test it first and take their fallback or early-return path.
    /// </summary>
    private readonly StreamContentReader reader;

    /// <summary>
    /// Set by ParseChildren during one AttachOleContent run; AttachOleContent resets it before each
    /// parse because the field outlives a single call.
    /// </summary>
    private bool hasContent;

    /// <summary>
    /// Root path read once by FindRootPath with slashes trimmed from both ends; null if the
    /// tokenizer had no matching entry.
    /// </summary>
    private string rootPath;

    internal OleObjectImporter(DocumentWriter writer)
    {
        this.writer = writer;
        // FindRootPath must run first because the part key on the next line is built from the root
        // path.
        this.rootPath = this.FindRootPath();
        string a = string.Format(BookmarkStart.b("", 11), this.rootPath, BookmarkStart.b("", 11));
        DocumentPart3 part = writer.Reader().krw(a);
        // With no part, the tokenizer's jgn is called and reader is left null, which switches the
        // instance to its fallback behaviour.
        if (part == null)
        {
            this.writer.CurrentTokenizer().jgn();
            return;
        }
        this.reader = new StreamContentReader(part.dhc());
    }

    /// <summary>
    /// Marks the shape as an embedded object and, when the part was found, packs the related parts
    /// into a new archive; without a reader it only links the shape's image and returns.
    /// </summary>
    internal void ImportOleShape(DocumentWriter writer, DocumentObject owner, ShapeObject shape)
    {
        if (this.reader == null)
        {
            shape.SetShapeType(ShapeType.OleObject);
            ShapeImageLinker.LinkShapeImage(writer, owner, shape);
            return;
        }
        // The revision map is keyed by a string built from the root path, and its value is cast to
        // string, so a non-string entry there would throw InvalidCastException.
        string text = (string)writer.RevisionMap()[string.Format(BookmarkStart.b("", 1), this.rootPath)];
        // A sentinel value means there is nothing to package, and the method returns before
        // touching the shape.
        if (text == BookmarkStart.b("", 1))
        {
            return;
        }
        DocEnumConverter.ResolveText(text);
        shape.SetShapeType(ShapeType.OleObject);
        PackageArchive archive = new PackageArchive();
        // C# evaluates arguments left to right, so all three AddPartRelation calls have finished
        // adding their parts before AppendPartEntries runs, and each bool it receives says whether
        // that part was found and copied.
        this.AppendPartEntries(archive, text, this.AddPartRelation(writer, archive, BookmarkStart.b("", 1)), this.AddPartRelation(writer, archive, BookmarkStart.b("", 1)), this.AddPartRelation(writer, archive, BookmarkStart.b("", 1)));
        MemoryStream stream = new MemoryStream();
        archive.krv(stream, text);
    }

    /// <summary>
    /// Looks up a part at a path formed from RootPath() and name; if it exists, copies it into the
    /// archive under the same name and returns true, otherwise leaves the archive unchanged and
    /// returns false.
    /// </summary>
    internal bool AddPartRelation(DocumentWriter writer, PackageArchive archive, string name)
    {
        DocumentPart3 part = writer.Reader().krv().qrt(string.Format(BookmarkStart.b("", 15), this.RootPath(), name));
        if (part != null)
        {
            archive.krv().Add(new DocumentPart3(name, part.dhc()));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds one markup part made of a style block, then a leading entry that carries target, then
    /// one entry for each flag that is true, then a closing entry, and adds it to the archive. With
    /// all three flags false it holds exactly two entries.
    /// </summary>
    internal void AppendPartEntries(PackageArchive archive, string target, bool hasFirstPart, bool hasSecondPart, bool hasThirdPart)
    {
        DocumentPart3 part = new DocumentPart3(BookmarkStart.b("", 19));
        MarkupWriter2 markup = new MarkupWriter2(part, true);
        markup.WriteStyleBlock();
        object[] array = new object[4];
        array[0] = BookmarkStart.b("", 19);
        // target is the only caller-supplied value written into the entries; every other slot is a
        // fixed string.
        array[1] = target;
        array[2] = BookmarkStart.b("", 19);
        array[3] = BookmarkStart.b("", 19);
        markup.WriteProperties(BookmarkStart.b("", 19), array);
        if (hasFirstPart)
        {
            object[] array2 = new object[4];
            array2[0] = BookmarkStart.b("", 19);
            array2[1] = BookmarkStart.b("", 19);
            array2[2] = BookmarkStart.b("", 19);
            array2[3] = BookmarkStart.b("", 19);
            markup.WriteProperties(BookmarkStart.b("", 19), array2);
        }
        if (hasSecondPart)
        {
            object[] array3 = new object[4];
            array3[0] = BookmarkStart.b("", 19);
            array3[1] = BookmarkStart.b("", 19);
            array3[2] = BookmarkStart.b("", 19);
            array3[3] = BookmarkStart.b("", 19);
            markup.WriteProperties(BookmarkStart.b("", 19), array3);
        }
        if (hasThirdPart)
        {
            object[] array4 = new object[4];
            array4[0] = BookmarkStart.b("", 19);
            array4[1] = BookmarkStart.b("", 19);
            array4[2] = BookmarkStart.b("", 19);
            array4[3] = BookmarkStart.b("", 19);
            markup.WriteProperties(BookmarkStart.b("", 19), array4);
        }
        object[] array5 = new object[4];
        array5[0] = BookmarkStart.b("", 19);
        array5[1] = BookmarkStart.b("", 19);
        array5[2] = BookmarkStart.b("", 19);
        array5[3] = BookmarkStart.b("", 19);
        markup.WriteProperties(BookmarkStart.b("", 19), array5);
        // jgz is called after the last WriteProperties and before the part is added to the
        // archive.
        markup.jgz();
        archive.krv().Add(part);
    }

    /// <summary>
    /// Parses the object's token stream into a tree under a fresh root and, only if the parse set
    /// hasContent, wraps that root in a filter container and appends it to target.
    /// </summary>
    internal void AttachOleContent(DocumentObject target)
    {
        if (this.reader == null)
        {
            return;
        }
        CommentContainer root = new CommentContainer(this.writer.TargetDocument(), new LinkProperty());
        this.hasContent = false;
        // The first token read from the reader becomes the end tag of the outermost level, so the
        // parse of that level stops where the reader's jgl reports that tag.
        this.ParseChildren(root, this.reader.jgd());
        // An empty or unmarked parse attaches nothing, so target is not changed.
        if (!this.hasContent)
        {
            return;
        }
        CommentContainer filter = new CommentContainer(this.writer.TargetDocument(), new OfficeMathFilter());
        filter.aot(root);
        target.aot(filter);
    }

    /// <summary>
    /// Recursive descent for one level: it keeps reading tokens until reader.jgl(endTag) returns
    /// false, builds a node for each known token, parses that node's own children with the token as
    /// their end tag, and then places the node through AppendChild. scriptIndex counts the child
    /// slots already filled at this level, and pendingKind carries a kind from one token to a later
    /// script container.
    /// </summary>
    private void ParseChildren(CommentContainer parent, string endTag)
    {
        int scriptIndex = 0;
        // -1 marks that no kind is waiting; cases 4, 5 and 6 set it, and case 17 uses it and
        // resets it.
        AttributeKind pendingKind = (AttributeKind)(-1);
        while (this.reader.jgl(endTag))
        {
            // The check runs on every loop pass of any level whose end tag equals this string, so
            // content found at any depth marks the whole parse.
            if (endTag == BookmarkStart.b("", 8))
            {
                this.hasContent = true;
            }
            string token = this.reader.jgd();
            // A null token is skipped by moving the reader on with jgl() rather than ending the
            // level.
            if (token == null)
            {
                this.reader.jgl();
                continue;
            }
            // The token table is built lazily on first use and kept in a static field, so every
            // instance and every later call shares it; it maps 21 tokens to the case numbers used
            // below.
            if (LookupTables.ahnh == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(21);
                table.Add(BookmarkStart.b("", 8), 0);
                table.Add(BookmarkStart.b("", 8), 1);
                table.Add(BookmarkStart.b("", 8), 2);
                table.Add(BookmarkStart.b("", 8), 3);
                table.Add(BookmarkStart.b("", 8), 4);
                table.Add(BookmarkStart.b("", 8), 5);
                table.Add(BookmarkStart.b("", 8), 6);
                table.Add(BookmarkStart.b("", 8), 7);
                table.Add(BookmarkStart.b("", 8), 8);
                table.Add(BookmarkStart.b("", 8), 9);
                table.Add(BookmarkStart.b("", 8), 10);
                table.Add(BookmarkStart.b("", 8), 11);
                table.Add(BookmarkStart.b("", 8), 12);
                table.Add(BookmarkStart.b("", 8), 13);
                table.Add(BookmarkStart.b("", 8), 14);
                table.Add(BookmarkStart.b("", 8), 15);
                table.Add(BookmarkStart.b("", 8), 16);
                table.Add(BookmarkStart.b("", 8), 17);
                table.Add(BookmarkStart.b("", 8), 18);
                table.Add(BookmarkStart.b("", 8), 19);
                table.Add(BookmarkStart.b("", 8), 20);
                LookupTables.ahnh = table;
            }
            int index;
            if (!LookupTables.ahnh.TryGetValue(token, out index))
            {
                // Unknown tokens are skipped the same way as null ones, so unrecognised markup
                // does not stop the parse.
                this.reader.jgl();
                continue;
            }
            CommentContainer node;
            switch (index)
            {
                case 0:
                    // Case 0 hands the rest of this level to a nested call with the same parent
                    // and end tag and then returns, so the outer loop does not also read those
                    // tokens.
                    this.ParseChildren(parent, endTag);
                    return;
                case 1:
                    node = new CommentContainer(this.writer.TargetDocument(), new HyperlinkProperty());
                    this.ReadDelimiterAttributes(node);
                    break;
                case 2:
                    node = new CommentContainer(this.writer.TargetDocument(), new ParagraphProperty());
                    this.ReadAlignment(node);
                    break;
                case 3:
                    node = new CommentContainer(this.writer.TargetDocument(), new ImageProperty());
                    break;
                case 4:
                    pendingKind = (AttributeKind)0;
                    node = new CommentContainer(this.writer.TargetDocument(), new FontProperty());
                    break;
                case 5:
                case 6:
                    // Tokens 5 and 6 share a node type and differ only in the kind left waiting:
                    // one token gives kind 0, the other gives kind 1.
                    pendingKind = token == BookmarkStart.b("", 8) ? (AttributeKind)0 : (AttributeKind)1;
                    node = new CommentContainer(this.writer.TargetDocument(), new ColorProperty());
                    break;
                case 7:
                    node = new CommentContainer(this.writer.TargetDocument(), new TextProperty());
                    break;
                case 8:
                    node = new CommentContainer(this.writer.TargetDocument(), new ContainerProperty());
                    break;
                case 9:
                    node = this.CreateGroupNode();
                    break;
                case 10:
                    node = this.CreateHiddenNode();
                    break;
                case 11:
                    node = new CommentContainer(this.writer.TargetDocument(), new ListProperty());
                    break;
                case 12:
                    node = new CommentContainer(this.writer.TargetDocument(), new TypedNode((AttributeCategory)8));
                    break;
                case 13:
                    node = new CommentContainer(this.writer.TargetDocument(), new SpacingProperty());
                    break;
                case 14:
                case 15:
                    node = new CommentContainer(this.writer.TargetDocument(), this.CreateStyleProperty(token));
                    break;
                case 16:
                    node = new CommentContainer(this.writer.TargetDocument(), new TableProperty());
                    this.ReadTableFlags(node);
                    break;
                case 17:
                    // The slot index is used and then incremented here, and the waiting kind is
                    // cleared after one use, so a kind applies to exactly one script container.
                    node = this.CreateScriptContainer(parent, endTag, scriptIndex++, pendingKind);
                    pendingKind = (AttributeKind)(-1);
                    break;
                case 18:
                case 19:
                case 20:
                    // Symbols are placed directly by ReadSymbol, which returns the updated slot
                    // count; continue skips the shared recursion and append below.
                    scriptIndex = this.ReadSymbol(parent, endTag, scriptIndex);
                    continue;
                default:
                    this.reader.jgl();
                    continue;
            }
            // CreateScriptContainer returns null when it has already parsed into parent itself, so
            // nothing is parsed or appended a second time.
            if (node != null)
            {
                this.ParseChildren(node, token);
                // The child is placed only after its own subtree is fully parsed, so AppendChild
                // and the helpers it calls can inspect its children.
                scriptIndex = this.AppendChild(parent, endTag, (DocumentObject)node, token, scriptIndex);
            }
        }
    }

    /// <summary>
    /// Places child into parent and returns the updated slot count. When parent's property is not a
    /// TypedNode and either its __n79... flag is set or IsScriptBase holds, child goes into a
    /// script node: a new one while the slot table for endTag still has free slots or the last
    /// child cannot be extended, otherwise the last child. Other children are appended directly,
    /// unless IsOperatorToken turns a single character into an attribute of parent.
    /// </summary>
    private int AppendChild(CommentContainer parent, string endTag, DocumentObject child, string childTag, int scriptIndex)
    {
        CommentContainer lastNode = parent.LastChild as CommentContainer;
        bool isScriptCandidate = childTag != BookmarkStart.b("", 13);
        if (isScriptCandidate && !(parent.jfv() is TypedNode)
            && (parent.jfv().__n7902699be42c8a8e46fbbb45() || IsScriptBase(child, lastNode)))
        {
            CommentContainer target;
            // Example: if endTag's table entry gives 2 slots, the first two children each get a
            // new script node (indices 0 and 1); from the third child on, scriptIndex is 2, and
            // the child joins the last script node only if CanExtendScript holds.
            if (!CanExtendScript(parent.jfv().__n5feceb66ffc86f38d952786c(), lastNode) || scriptIndex < GetScriptSlotCount(endTag))
            {
                target = this.CreateScriptNode(parent, scriptIndex++);
                parent.aot(target);
            }
            else
            {
                target = (CommentContainer)parent.LastChild;
            }
            target.aot(child);
            return scriptIndex;
        }
        // On this path child is cast to TextRange, so it must be a text run; a container that
        // reaches this point would throw InvalidCastException.
        string text = ((TextRange)child).Text;
        if (IsOperatorToken(parent, endTag, text))
        {
            // A one-character operator is stored as attribute 15280 of the parent instead of
            // becoming a child, and it still uses up one slot.
            parent.jfv().SetAttr(15280, (object)text[0]);
            return scriptIndex + 1;
        }
        parent.aot(child);
        return scriptIndex;
    }

    /// <summary>
    /// True only when endTag matches one of the listed tags, parent's category is 15, text is
    /// exactly one character and parent already has exactly one child.
    /// </summary>
    private static bool IsOperatorToken(CommentContainer parent, string endTag, string text)
    {
        if (endTag != BookmarkStart.b("", 12) && endTag != BookmarkStart.b("", 12))
        {
            return false;
        }
        if (parent.jfv().__n5feceb66ffc86f38d952786c() != (AttributeCategory)15)
        {
            return false;
        }
        if (text.Length != 1)
        {
            return false;
        }
        return parent.ChildObjects.Count == 1;
    }

    /// <summary>
    /// True when the last child is a category-13 container with exactly one child and the new child
    /// is a text run or a category-8 container; no last container gives false.
    /// </summary>
    private static bool IsScriptBase(DocumentObject child, CommentContainer lastNode)
    {
        CommentContainer childNode = child as CommentContainer;
        if (lastNode == null)
        {
            return false;
        }
        if (lastNode.ChildObjects.Count != 1)
        {
            return false;
        }
        if (lastNode.jfv().__n5feceb66ffc86f38d952786c() != (AttributeCategory)13)
        {
            return false;
        }
        if (child is TextRange)
        {
            return true;
        }
        if (childNode == null)
        {
            return false;
        }
        return childNode.jfv().__n5feceb66ffc86f38d952786c() == (AttributeCategory)8;
    }

    /// <summary>
    /// Categories 22, 4, 27, 29 and 28 allow extending whenever a last container exists; category
    /// 23 allows it only when that container's property is a TypedNode not of category 7; every
    /// other category gives false.
    /// </summary>
    private static bool CanExtendScript(AttributeCategory category, CommentContainer lastNode)
    {
        if (lastNode == null)
        {
            return false;
        }
        if (category == (AttributeCategory)22 || category == (AttributeCategory)4 || category == (AttributeCategory)27
            || category == (AttributeCategory)29 || category == (AttributeCategory)28)
        {
            return true;
        }
        if (category != (AttributeCategory)23)
        {
            return false;
        }
        if (!(lastNode.jfv() is TypedNode))
        {
            return false;
        }
        return lastNode.jfv().__n5feceb66ffc86f38d952786c() != (AttributeCategory)7;
    }

    /// <summary>
    /// Builds a container whose HiddenRunProperty has its __n5f... flag set to true before the
    /// container is created.
    /// </summary>
    private CommentContainer CreateHiddenNode()
    {
        HiddenRunProperty property = new HiddenRunProperty();
        property.__n5feceb66ffc86f38d952786c(true);
        return new CommentContainer(this.writer.TargetDocument(), property);
    }

    /// <summary>
    /// Returns an outer container with attribute 15540 set to true and a category-7 node already
    /// inside it, so children parsed later come after that inner node.
    /// </summary>
    private CommentContainer CreateGroupNode()
    {
        CommentContainer container = new CommentContainer(this.writer.TargetDocument(), new ContainerProperty());
        CommentContainer inner = new CommentContainer(this.writer.TargetDocument(), new TypedNode((AttributeCategory)7));
        container.jfv().SetAttr(15540, (object)true);
        container.aot(inner);
        return container;
    }

    /// <summary>
    /// Returns how many slots a level with this end tag gets: 2 for table entries 0 to 6, 1 for
    /// entries 7 and 8, and 0 for entries 9 to 12, for unknown tags and for null. The table is
    /// built lazily and shared in a static field, like the token table.
    /// </summary>
    private static int GetScriptSlotCount(string tag)
    {
        if (tag == null)
        {
            return 0;
        }
        if (LookupTables.ahni == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(13);
            table.Add(BookmarkStart.b("", 11), 0);
            table.Add(BookmarkStart.b("", 11), 1);
            table.Add(BookmarkStart.b("", 11), 2);
            table.Add(BookmarkStart.b("", 11), 3);
            table.Add(BookmarkStart.b("", 11), 4);
            table.Add(BookmarkStart.b("", 11), 5);
            table.Add(BookmarkStart.b("", 11), 6);
            table.Add(BookmarkStart.b("", 11), 7);
            table.Add(BookmarkStart.b("", 11), 8);
            table.Add(BookmarkStart.b("", 11), 9);
            table.Add(BookmarkStart.b("", 11), 10);
            table.Add(BookmarkStart.b("", 11), 11);
            table.Add(BookmarkStart.b("", 11), 12);
            LookupTables.ahni = table;
        }
        int index;
        if (!LookupTables.ahni.TryGetValue(tag, out index))
        {
            return 0;
        }
        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                return 2;
            case 7:
            case 8:
                return 1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reads one symbol with jgp. When it is a single character, endTag is one of two tags and
    /// parent's category is 2 or 15, the symbol is stored as attribute 15040 or 15280 on parent and
    /// uses up a slot. Any other symbol becomes a text run placed by AppendChild.
    /// </summary>
    private int ReadSymbol(CommentContainer parent, string endTag, int scriptIndex)
    {
        string symbol = this.reader.jgp();
        if (symbol.Length == 1 && (endTag == BookmarkStart.b("", 10) || endTag == BookmarkStart.b("", 10)))
        {
            if (parent.jfv().__n5feceb66ffc86f38d952786c() == (AttributeCategory)2)
            {
                parent.jfv().SetAttr(15040, (object)symbol[0]);
                return scriptIndex + 1;
            }
            if (parent.jfv().__n5feceb66ffc86f38d952786c() == (AttributeCategory)15)
            {
                parent.jfv().SetAttr(15280, (object)symbol[0]);
                return scriptIndex + 1;
            }
        }
        // The child tag passed to AppendChild is read with jgd after jgp, so the order of the two
        // reader calls matters.
        scriptIndex = this.AppendChild(parent, endTag, this.CreateTextRange(symbol), this.reader.jgd(), scriptIndex);
        return scriptIndex;
    }

    private TextRange CreateTextRange(string text)
    {
        // Each symbol run gets its own CharacterFormat with a fixed font name, bound to the target
        // document.
        CharacterFormat format = new CharacterFormat((IDocument)this.writer.TargetDocument());
        format.FontName = BookmarkStart.b("", 19);
        return new TextRange((IDocument)this.writer.TargetDocument(), text, format);
    }

    /// <summary>
    /// Chooses the category of a new script node from parent's category and the slot index, falling
    /// back to 8. For example, parent 10 gives 12 at index 0 and 11 after that; parents 26 and 28
    /// give 8, 24 and 25 for indices 0, 1 and 2; parent 19 gets a list node at any index.
    /// </summary>
    private CommentContainer CreateScriptNode(CommentContainer parent, int index)
    {
        AttributeCategory category = (AttributeCategory)8;
        AttributeCategory parentCategory = parent.jfv().__n5feceb66ffc86f38d952786c();
        switch (parentCategory)
        {
            case (AttributeCategory)10:
                category = index == 0 ? (AttributeCategory)12 : (AttributeCategory)11;
                break;
            case (AttributeCategory)17:
            case (AttributeCategory)18:
                if (index == 1)
                {
                    category = (AttributeCategory)16;
                }
                break;
            case (AttributeCategory)19:
                return new CommentContainer(this.writer.TargetDocument(), new ListProperty());
            case (AttributeCategory)23:
                if (index == 1)
                {
                    category = (AttributeCategory)7;
                }
                break;
            case (AttributeCategory)26:
            case (AttributeCategory)28:
                if (index == 1)
                {
                    category = (AttributeCategory)24;
                }
                else if (index == 2)
                {
                    category = (AttributeCategory)25;
                }
                break;
            case (AttributeCategory)27:
                if (index == 1)
                {
                    category = (AttributeCategory)24;
                }
                break;
            case (AttributeCategory)29:
                if (index == 1)
                {
                    category = (AttributeCategory)25;
                }
                break;
        }
        return new CommentContainer(this.writer.TargetDocument(), new TypedNode(category));
    }

    /// <summary>
    /// Uses the same category mapping as CreateScriptNode and adds cases 6, 13 and 15. Parents of
    /// any category outside the switch are not given a child node: the token's content is parsed
    /// straight into parent and null is returned so ParseChildren appends nothing.
    /// </summary>
    private CommentContainer CreateScriptContainer(CommentContainer parent, string tag, int index, AttributeKind kind)
    {
        AttributeCategory category = (AttributeCategory)8;
        AttributeCategory parentCategory = parent.jfv().__n5feceb66ffc86f38d952786c();
        switch (parentCategory)
        {
            case (AttributeCategory)6:
                break;
            case (AttributeCategory)10:
                category = index == 0 ? (AttributeCategory)12 : (AttributeCategory)11;
                break;
            case (AttributeCategory)13:
                if (index == 0)
                {
                    category = (AttributeCategory)14;
                }
                break;
            // Under a category-15 parent the slot index and tag decide which of attributes 15290
            // and 15300 are removed from parent; these are the keys CreateStyleProperty sets on a
            // CharacterStyle2. The new node keeps category 8.
            case (AttributeCategory)15:
                if (index == 0)
                {
                    if (tag == BookmarkStart.b("", 15))
                    {
                        parent.jfv().Remove(15290);
                        parent.jfv().Remove(15300);
                    }
                }
                else if (index == 1)
                {
                    if (tag == BookmarkStart.b("", 15))
                    {
                        parent.jfv().Remove(15300);
                    }
                    if (tag == BookmarkStart.b("", 15))
                    {
                        parent.jfv().Remove(15290);
                    }
                }
                break;
            case (AttributeCategory)17:
            case (AttributeCategory)18:
                if (index == 1)
                {
                    category = (AttributeCategory)16;
                }
                break;
            case (AttributeCategory)23:
                if (index == 1)
                {
                    category = (AttributeCategory)7;
                }
                break;
            case (AttributeCategory)26:
            case (AttributeCategory)28:
                if (index == 1)
                {
                    category = (AttributeCategory)24;
                }
                else if (index == 2)
                {
                    category = (AttributeCategory)25;
                }
                break;
            case (AttributeCategory)27:
                if (index == 1)
                {
                    category = (AttributeCategory)24;
                }
                break;
            case (AttributeCategory)29:
                if (index == 1)
                {
                    category = (AttributeCategory)25;
                }
                break;
            default:
                // If the preceding sibling can be absorbed, AbsorbScriptBase has already parsed
                // the content; otherwise the content is parsed into parent up to the fixed end tag
                // and then split at a function-application marker, if there is one.
                if (!this.AbsorbScriptBase(parent, kind))
                {
                    this.ParseChildren(parent, BookmarkStart.b("", 15));
                    this.SplitAtOperator(parent);
                }
                return null;
        }
        return new CommentContainer(this.writer.TargetDocument(), new TypedNode(category));
    }

    /// <summary>
    /// Finds the first U+2061 (function application) child; if there is none the container is left
    /// unchanged. Otherwise the children from one position before it to the end are replaced by a
    /// single sequence node. Example: [a, b, U+2061, c, d] gives position 2 and becomes [a,
    /// sequence(head [b], body [c, d])].
    /// </summary>
    private void SplitAtOperator(CommentContainer container)
    {
        int position = FindOperatorIndex(container);
        if (position < 0)
        {
            return;
        }
        CommentContainer sequence = this.CreateSequence(container, position);
        RemoveTrailingChildren(container, position);
        container.aot(sequence);
    }

    private CommentContainer CreateSequence(CommentContainer container, int position)
    {
        // The sequence always has exactly two children, a category-14 head and a category-8 body,
        // even when one of them ends up empty.
        CommentContainer sequence = new CommentContainer(this.writer.TargetDocument(), new SequenceNode());
        CommentContainer head = new CommentContainer(this.writer.TargetDocument(), new TypedNode((AttributeCategory)14));
        CommentContainer body = new CommentContainer(this.writer.TargetDocument(), new TypedNode((AttributeCategory)8));
        sequence.aot(head);
        sequence.aot(body);
        bool pastOperator = false;
        // Every child in the range is cast to TextRange; the marker itself is dropped, earlier
        // items are cloned into the head and later ones into the body.
        for (int i = position - 1; i < container.ChildObjects.Count; i++)
        {
            DocumentObject item = container.ChildObjects[i];
            string text = ((TextRange)item).Text;
            if (text.Length == 1 && text[0] == '\u2061')
            {
                pastOperator = true;
            }
            else if (pastOperator)
            {
                // Clones are added because the originals are removed from the container right
                // after this.
                body.aot(item.Clone());
            }
            else
            {
                head.aot(item.Clone());
            }
        }
        return sequence;
    }

    /// <summary>
    /// Removes indices from the end down to position - 1, working backwards so the indices that
    /// remain are not shifted during the loop.
    /// </summary>
    private static void RemoveTrailingChildren(CommentContainer container, int position)
    {
        for (int i = container.ChildObjects.Count - 1; i >= position - 1; i--)
        {
            container.ChildObjects.RemoveAt(i);
        }
    }

    /// <summary>
    /// Returns the index of the first one-character child equal to U+2061, or -1; every child must
    /// be a TextRange for the cast to succeed.
    /// </summary>
    private static int FindOperatorIndex(CommentContainer container)
    {
        for (int i = 0; i < container.ChildObjects.Count; i++)
        {
            string text = ((TextRange)container.ChildObjects[i]).Text;
            if (text.Length == 1 && text[0] == '\u2061')
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Turns a preceding container into a field when it is category 28 with exactly 3 children, or
    /// category 17, 18 or 27 with exactly 2. It then parses the following content into that field
    /// and returns true; in every other case it changes nothing and returns false.
    /// </summary>
    private bool AbsorbScriptBase(CommentContainer container, AttributeKind kind)
    {
        if (container.LastChild == null)
        {
            return false;
        }
        CommentContainer last = container.LastChild as CommentContainer;
        if (last == null)
        {
            return false;
        }
        bool hasThreeParts = last.jfv().__n5feceb66ffc86f38d952786c() == (AttributeCategory)28 && last.ChildObjects.Count == 3;
        bool hasTwoParts = false;
        if (last.jfv().__n5feceb66ffc86f38d952786c() == (AttributeCategory)17
            || last.jfv().__n5feceb66ffc86f38d952786c() == (AttributeCategory)18
            || last.jfv().__n5feceb66ffc86f38d952786c() == (AttributeCategory)27)
        {
            hasTwoParts = last.ChildObjects.Count == 2;
        }
        if (!hasThreeParts && !hasTwoParts)
        {
            return false;
        }
        // The field is appended to the container before it is filled, so it takes the last
        // container's place at the end of the children.
        CommentContainer field = new CommentContainer(this.writer.TargetDocument(), new FieldProperty());
        container.aot(field);
        // The first child of the last container is cast to TextRange; when StringHelper.nns
        // accepts its text, the first character is stored as attribute 15045.
        string text = ((TextRange)last.ChildObjects[0]).Text;
        if (StringHelper.nns(text))
        {
            field.jfv().SetAttr(15045, (object)text[0]);
        }
        field.jfv().SetAttr(15510, (object)kind);
        if (hasThreeParts)
        {
            // In the three-part form, children 1 and 2 are cloned into the field as they are.
            field.aot(last.ChildObjects[1].Clone());
            field.aot(last.ChildObjects[2].Clone());
        }
        else
        {
            // In the two-part form, attribute 15530 is set and the children of child 1 are cloned
            // into one category-24 node, so the field keeps the same layout of a scripts node
            // followed by content.
            field.jfv().SetAttr(15530, (object)true);
            CommentContainer scripts = new CommentContainer(this.writer.TargetDocument(), new TypedNode((AttributeCategory)24));
            foreach (DocumentObject item in last.ChildObjects[1].ChildObjects)
            {
                scripts.aot(item.Clone());
            }
            field.aot(scripts);
        }
        // aph is called on the last container only after all the clones it needs have been taken.
        last.aph();
        CommentContainer content = new CommentContainer(this.writer.TargetDocument(), new TypedNode((AttributeCategory)8));
        // The content that follows is parsed up to the fixed end tag into a category-8 node, which
        // becomes the field's final child.
        this.ParseChildren(content, BookmarkStart.b("", 15));
        field.aot(content);
        return true;
    }

    /// <summary>
    /// Scans the reader with jgo. If one of two names has the matching value, it returns a
    /// CharacterStyle2 with attributes 15290 and 15300 set; if a name matches and tag is the symbol
    /// tag, it returns a CharacterSymbol. If the scan ends without a match, it returns
    /// EmptyProperty for one tag and DefaultProperty for any other.
    /// </summary>
    private AttributeBase CreateStyleProperty(string tag)
    {
        while (this.reader.jgo())
        {
            if (this.reader.jgd() == BookmarkStart.b("", 4) || this.reader.jgd() == BookmarkStart.b("", 4))
            {
                if (this.reader.jgf() == BookmarkStart.b("", 4))
                {
                    AttributeBase style = new CharacterStyle2();
                    style.SetAttr(15290, (object)(Alignment3)0);
                    style.SetAttr(15300, (object)(SpacingKind)1);
                    return style;
                }
                if (tag == BookmarkStart.b("", 4))
                {
                    return new CharacterSymbol();
                }
            }
        }
        if (tag == BookmarkStart.b("", 4))
        {
            return new EmptyProperty();
        }
        return new DefaultProperty();
    }

    /// <summary>
    /// For one name, attribute 15460 is set to Unchanged when the string from jgf converts to 0.0
    /// through UnitConverter3.nth; for the other, it is set to Center when that string equals a
    /// fixed value. Other names and other values leave the attribute unset.
    /// </summary>
    private void ReadAlignment(CommentContainer node)
    {
        while (this.reader.jgo())
        {
            string name = this.reader.jgd();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 3))
            {
                if (UnitConverter3.nth(this.reader.jgf()) == 0.0)
                {
                    node.jfv().SetAttr(15460, (object)ShapeKindValue.Unchanged);
                }
            }
            else if (name == BookmarkStart.b("", 3))
            {
                if (this.reader.jgf() == BookmarkStart.b("", 3))
                {
                    node.jfv().SetAttr(15460, (object)ShapeKindValue.Center);
                }
            }
        }
    }

    private void ReadTableFlags(CommentContainer node)
    {
        while (this.reader.jgo())
        {
            // The flag is computed before the name is checked: it is true only when the string
            // from jgf is exactly three characters long and starts with '0'.
            bool flag = this.reader.jgf().Length == 3 && this.reader.jgf()[0] == '0';
            string name = this.reader.jgd();
            if (name == null)
            {
                continue;
            }
            // Each of the three names writes that flag to its own key (15450, 15330 or 15340);
            // other names are ignored.
            if (name == BookmarkStart.b("", 17))
            {
                node.jfv().SetAttr(15450, (object)flag);
            }
            else if (name == BookmarkStart.b("", 17))
            {
                node.jfv().SetAttr(15330, (object)flag);
            }
            else if (name == BookmarkStart.b("", 17))
            {
                node.jfv().SetAttr(15340, (object)flag);
            }
        }
    }

    /// <summary>
    /// Maps three names to the character keys 15180, 15190 and 15200, each set through
    /// SetCharAttribute.
    /// </summary>
    private void ReadDelimiterAttributes(CommentContainer node)
    {
        while (this.reader.jgo())
        {
            string name = this.reader.jgd();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 3))
            {
                this.SetCharAttribute(node, 15180);
            }
            else if (name == BookmarkStart.b("", 3))
            {
                this.SetCharAttribute(node, 15190);
            }
            else if (name == BookmarkStart.b("", 3))
            {
                this.SetCharAttribute(node, 15200);
            }
        }
    }

    /// <summary>
    /// A one-character string stores that character and an empty string stores '\0'; strings of any
    /// other length leave the key unset.
    /// </summary>
    private void SetCharAttribute(CommentContainer node, int key)
    {
        if (this.reader.jgf().Length == 1)
        {
            node.jfv().SetAttr(key, (object)this.reader.jgf()[0]);
        }
        if (this.reader.jgf() == "")
        {
            node.jfv().SetAttr(key, (object)'\0');
        }
    }

    /// <summary>
    /// Scans the current tokenizer for a single name. At the first match it removes every
    /// occurrence of a fixed substring from the string returned by jgf and trims '/' from both
    /// ends, so for example "/x/y/" becomes "x/y". It returns null when no entry matches.
    /// </summary>
    private string FindRootPath()
    {
        StreamContentReader tokenizer = this.writer.CurrentTokenizer();
        while (tokenizer.jgo())
        {
            if (tokenizer.jgd() == BookmarkStart.b("", 7))
            {
                string text = tokenizer.jgf().Replace(BookmarkStart.b("", 7), "");
                char[] trimChars = new char[1] { '/' };
                return text.Trim(trimChars);
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the stored root path, which AddPartRelation uses to build the paths of related
    /// parts; it is null when FindRootPath found no entry.
    /// </summary>
    internal string RootPath()
    {
        return this.rootPath;
    }
}
