/*
 * Builds one Worksheet3 from a spreadsheet XML stream by walking an XmlTextReader forward once,
 * with each private method handling one element and its subtree. ReadWorksheet first checks the
 * root element and its namespace through ReadRoot, then sends each child element by local name to
 * a handler, and each handler may pass nested children to deeper handlers. Every handler starts on
 * its element's start tag and must leave the reader just past that element's end, so the calling
 * loop never stops on a half-read subtree. All handlers write into the worksheet field that
 * ReadWorksheet creates, so ReadWorksheet must run before any of them. Attribute names are turned
 * into switch cases through static dictionaries on FunctionTable, built on first use and then
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Collections;
using System.Security.Permissions;
internal partial class WorksheetXmlReader
    {
        /// <summary>
        /// Supplies Host, which ReadStyle uses to resolve the second half of a style's ooj pair
        /// after the first half is parsed.
        /// </summary>
        private SheetRegistry registry;
        /// <summary>
        /// Its gjt member supplies the value passed to the new Worksheet3 and the object that
        /// registers the worksheet in ReadWorksheet.
        /// </summary>
        private ReaderContext context;
        /// <summary>
        /// Holds the root namespace after interning in the reader's NameTable, so child elements
        /// can be matched with object.ReferenceEquals instead of string comparison; it is null
        /// until ReadRoot has run.
        /// </summary>
        private string namespaceUri;
        /// <summary>
        /// Sheet name from the constructor; the only shown use is copying it into CellEntry4.nis in
        /// ReadCellEntry.
        /// </summary>
        private string sheetName;
        /// <summary>
        /// The worksheet being filled. ReadWorksheet creates it, and every other Read method writes
        /// into it, so those methods must not be called before ReadWorksheet.
        /// </summary>
        private Worksheet3 worksheet;
        private CellStyle2 style;
        private AxisKind2 axisKind;
        /// <summary>
        /// Only stores its arguments; no reading happens until ReadWorksheet is called with a
        /// reader.
        /// </summary>
        internal WorksheetXmlReader(SheetRegistry registry, ReaderContext context, string sheetName)
        {
            this.registry = registry;
            this.context = context;
            this.sheetName = sheetName;
            this.axisKind = default(AxisKind2);
        }
        /// <summary>
        /// Reads one whole worksheet document. The reader may be before the root; ReadRoot moves it
        /// onto the root. On return the reader is on the root's closing tag, because the loop ends
        /// on EndElement without consuming it, or on the root itself when the root is empty.
        /// </summary>
        internal void ReadWorksheet(XmlTextReader reader)
        {
            // A new Worksheet3 replaces any earlier one, so one instance reads a single sheet per
            // call and all later handlers write into this object.
            this.worksheet = new Worksheet3(this.context.gjt.jqx);
            // enp is set before any parsing and set again at the end, so it holds true when the
            // method returns whatever the child handlers assigned to it meanwhile.
            this.worksheet.enp = true;
            // The worksheet is registered before its content is read, so it stays registered even
            // if a later handler throws part way through the document.
            this.context.gjt.jss().rln(this.worksheet);
            // Must come first: it moves to the root, rejects unsupported namespaces or root names
            // by throwing, and interns namespaceUri, which later ReferenceEquals checks depend on.
            this.ReadRoot(reader);
            // An empty root has no attributes handled here and no children, so the worksheet keeps
            // only the two settings made above.
            if (reader.IsEmptyElement)
            {
                return;
            }
            // The root itself can carry sheet-wide attributes. ReadSheetAttributes returns with
            // the reader moved back onto the root element, so the Read below steps into the root's
            // children.
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
            {
                this.ReadSheetAttributes(reader);
            }
            // Steps off the root start tag into its first child node; from here the loop runs
            // until it meets the root's end tag.
            reader.Read();
            // Each branch's handler consumes its whole element, so after every pass the reader is
            // on the next sibling or on the root's closing tag, which ends the loop.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Skips whitespace, comments and processing instructions so the name and node-type
                // tests below see real content.
                reader.MoveToContent();
                // The branches are tested top to bottom and the first one whose name and Element
                // type match handles the node; the node-type test also keeps end tags and text
                // with a matching name from reaching a handler.
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadStyles(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadDimensions(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadSettingsElement(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadColumnSets(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadExtensionElement(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadRowSets(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadGroupList(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadItemList(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadFlags(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadEntryCursors(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadCollectionList(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadNamedItems(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadEntryCollection(reader);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadInnerContent(reader);
                }
                else
                {
                    // Skip on an unknown element jumps past its whole subtree; on a text or other
                    // non-element node it moves to the next node, so unknown content is ignored
                    // and the loop still advances.
                    reader.Skip();
                }
            }
            // Sets enp to true again after all children are read, as described at the start of the
            // method.
            this.worksheet.enp = true;
        }
        /// <summary>
        /// Stores an integer attribute and the raw inner markup of the element on the worksheet. An
        /// empty element is skipped and leaves both values unchanged.
        /// </summary>
        private void ReadInnerContent(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // GetAttribute gives null when the attribute is absent; that null goes straight to
            // CellTokenMapper.ParseInt32.
            this.worksheet.eop = CellTokenMapper.ParseInt32(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)));
            // ReadInnerXml returns the children as one markup string and moves the reader past the
            // element's end tag, which is why no ReadEndElement follows.
            this.worksheet.eoo = reader.ReadInnerXml();
        }
        /// <summary>
        /// Applies the root's attributes to the worksheet. Several properties first get a default
        /// and then keep it unless an attribute with a particular value overrides it. The reader is
        /// left on the element so the caller can go on to the children.
        /// </summary>
        private void ReadSheetAttributes(XmlTextReader reader)
        {
            // Records whether the attribute for case 9 appeared at all; when it did not, eqz is
            // cleared once the loop ends.
            bool flag = false;
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // Defaults applied before any attribute: enz true, eqm false, erk true, eoa true, enx
            // 1. Cases 15, 3, 32, 29 and 26 below can override them.
            this.worksheet.enz = true;
            this.worksheet.eqm(false);
            this.worksheet.erk(true);
            this.worksheet.eoa = true;
            // For example, a root without the case 26 attribute ends with enx equal to 1; one
            // whose case 26 value parses to 3 ends with enx equal to 3.
            this.worksheet.enx = 1;
            if (reader.HasAttributes)
            {
                // Unlike the other attribute loops in this class, this one does not filter by
                // namespace, so any attribute whose local name is in the table is applied,
                // whatever its prefix.
                while (reader.MoveToNextAttribute())
                {
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    // The name-to-case table is built on first use and cached on FunctionTable, so
                    // later worksheets reuse it without rebuilding. Its values must match the case
                    // labels of the switch below.
                    if (FunctionTable.azbp == null)
                    {
                        // Dictionary.Add throws on a duplicate key, so every name added here must
                        // be distinct; the initial capacity of 44 matches the 44 entries, numbered
                        // 0 to 43.
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(44);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 0);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 1);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 2);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 3);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 4);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 5);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 6);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 7);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 8);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 9);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 10);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 11);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 12);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 13);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 14);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 15);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 16);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 17);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 18);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 19);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 20);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 21);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 22);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 23);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 24);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 25);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 26);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 27);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 28);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 29);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 30);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 31);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 32);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 33);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 34);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 35);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 36);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 37);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 38);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 39);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 40);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 41);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 42);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 43);
                        FunctionTable.azbp = dictionary;
                    }
                    int index;
                    // Attributes not in the table are passed over without error, so unknown
                    // attributes never stop the load.
                    if (!FunctionTable.azbp.TryGetValue(localName, out index))
                    {
                        continue;
                    }
                    // Each case handles one attribute. Later attributes in document order
                    // overwrite earlier ones that target the same property, and no case reads any
                    // other attribute's result except case 20's null check.
                    switch (index)
                    {
                        case 0:
                            this.worksheet.emz.kac = reader.Value;
                            break;
                        case 1:
                            // The attribute text is parsed by CellTokenMapper.ParseInt32 and
                            // stored as eos.
                            this.worksheet.eos = CellTokenMapper.ParseInt32(reader.Value);
                            break;
                        case 2:
                            // This pattern, used by many cases below, acts only when the value
                            // equals one particular text; any other value leaves the property at
                            // its default or its earlier value.
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.enq = true;
                            }
                            break;
                        case 3:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.eqm(true);
                            }
                            break;
                        case 4:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.esr(true);
                            }
                            break;
                        case 5:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.epz(false);
                            }
                            break;
                        case 6:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.eqn(false);
                            }
                            break;
                        case 7:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.ept(true);
                            }
                            break;
                        case 8:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.epn(BorderMode.Thin);
                            }
                            break;
                        case 9:
                            // The flag is set as soon as the attribute is present, even when its
                            // value does not switch eqz on, which stops the eqz(false) fallback
                            // after the loop.
                            flag = true;
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.eqz(true);
                            }
                            break;
                        case 10:
                            // Cases 10, 11, 13, 14, 33 and 34 assign in both branches, so the
                            // attribute's presence always decides the property; a non-matching
                            // value counts as false, not as "keep default".
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.ere(true);
                            }
                            else
                            {
                                this.worksheet.ere(false);
                            }
                            break;
                        case 11:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.eqw(true);
                            }
                            else
                            {
                                this.worksheet.eqw(false);
                            }
                            break;
                        case 12:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.erg(false);
                            }
                            break;
                        case 13:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.epm(true);
                            }
                            else
                            {
                                this.worksheet.epm(false);
                            }
                            break;
                        case 14:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.eqg(true);
                            }
                            else
                            {
                                this.worksheet.eqg(false);
                            }
                            break;
                        case 15:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                // Clears the enz default set above, but only for the matching
                                // value.
                                this.worksheet.enz = false;
                            }
                            break;
                        case 16:
                            this.worksheet.eqt(reader.Value);
                            break;
                        case 17:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.eqv(true);
                            }
                            break;
                        case 18:
                            this.worksheet.eqx(reader.Value);
                            break;
                        case 19:
                            this.worksheet.emz.kad = reader.Value;
                            break;
                        case 20:
                            // end may be null, in which case this attribute is dropped without
                            // creating anything.
                            if (this.worksheet.end != null)
                            {
                                this.worksheet.end.ajic = reader.Value;
                            }
                            break;
                        case 21:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.enr = true;
                            }
                            break;
                        case 22:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.ens = true;
                            }
                            break;
                        case 23:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.epy(true);
                            }
                            break;
                        case 24:
                            // ent records that this attribute appeared, so a parsed value of 0 can
                            // be told apart from an absent attribute; case 25 does the same with
                            // env and enw.
                            this.worksheet.ent = true;
                            this.worksheet.enu = CellTokenMapper.ParseInt32(reader.Value);
                            break;
                        case 25:
                            this.worksheet.env = true;
                            this.worksheet.enw = CellTokenMapper.ParseInt32(reader.Value);
                            break;
                        case 26:
                            // Overrides the enx default of 1 set before the loop.
                            this.worksheet.enx = CellTokenMapper.ParseInt32(reader.Value);
                            break;
                        case 27:
                            this.worksheet.epq(reader.Value);
                            break;
                        case 28:
                            this.worksheet.eqp(reader.Value);
                            break;
                        case 29:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.eoa = false;
                            }
                            break;
                        case 30:
                            // The number is turned into a BorderMode through
                            // CellTokenMapper.FromFormatCode before it is applied; case 8 sets
                            // BorderMode.Thin directly through the same method.
                            this.worksheet.epn(CellTokenMapper.FromFormatCode(CellTokenMapper.ParseInt32(reader.Value)));
                            break;
                        case 31:
                            this.worksheet.erp(CellTokenMapper.ParseInt32(reader.Value));
                            break;
                        case 32:
                            // Reversed mapping: the matching value turns erk off and any other
                            // value turns it on, so with this attribute present the default of
                            // true survives only for non-matching values.
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.erk(false);
                            }
                            else
                            {
                                this.worksheet.erk(true);
                            }
                            break;
                        case 33:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.erm(true);
                            }
                            else
                            {
                                this.worksheet.erm(false);
                            }
                            break;
                        case 34:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                this.worksheet.eqk(true);
                            }
                            else
                            {
                                this.worksheet.eqk(false);
                            }
                            break;
                        case 35:
                            this.worksheet.eqf(reader.Value);
                            break;
                        case 36:
                            // Cases 36 to 43 turn the value into a bool with
                            // CellTokenMapper.MatchesKeyword. eok, set by case 43, can later be
                            // overwritten by ReadStyleDetail.
                            this.worksheet.ers(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 37:
                            this.worksheet.erv(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 38:
                            this.worksheet.epr(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 39:
                            this.worksheet.erz(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 40:
                            this.worksheet.era(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 41:
                            this.worksheet.esc(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 42:
                            this.worksheet.eoj = CellTokenMapper.MatchesKeyword(reader.Value);
                            break;
                        case 43:
                            this.worksheet.eok = CellTokenMapper.MatchesKeyword(reader.Value);
                            break;
                    }
                }
                // Returns from the last attribute to the element node, because the caller then
                // calls Read to step into the children.
                reader.MoveToElement();
            }
            // Without the case 9 attribute, eqz is always set to false, whatever was set before.
            if (!flag)
            {
                this.worksheet.eqz(false);
            }
        }
        /// <summary>
        /// Reads the sheet's used area and three row or column offsets from attributes, then skips
        /// the element including any children.
        /// </summary>
        private void ReadDimensions(XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    // The area text is split by CellTokenMapper.ParseArea into start and end row
                    // and column, stored as enh, enj, eni and enk.
                    if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                    {
                        CellRange7 range = CellTokenMapper.ParseArea(reader.Value);
                        this.worksheet.enh = range.StartRow;
                        this.worksheet.enj = range.EndRow;
                        this.worksheet.eni = range.StartColumn;
                        this.worksheet.enk = range.EndColumn;
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                    {
                        // Offsets are added to enh as it stands when this attribute is reached, so
                        // they use the parsed area only if the area attribute comes earlier in
                        // document order. For example, start row 5 and value 3 give enl = 8.
                        this.worksheet.enl = CellTokenMapper.ParseInt32(reader.Value) + this.worksheet.enh;
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                    {
                        this.worksheet.enm = CellTokenMapper.ParseInt32(reader.Value) + this.worksheet.enh;
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                    {
                        // This offset is counted from the end row enj, not the start row. For
                        // example, end row 20 and value 2 give enn = 22.
                        this.worksheet.enn = CellTokenMapper.ParseInt32(reader.Value) + this.worksheet.enj;
                    }
                }
                reader.MoveToElement();
            }
            // Skip consumes the element and any children, which meets the caller's rule that the
            // reader ends past this element.
            reader.Skip();
        }
        /// <summary>
        /// Builds one CellStyle2 for each matching child through ReadStyle; other children are
        /// skipped.
        /// </summary>
        private void ReadStyles(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadStyle(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            // Consumes the end tag so the caller's loop continues at the next sibling.
            reader.ReadEndElement();
        }
        /// <summary>
        /// Rebuilds the worksheet's column-set list. Each matching child adds an int array: slot 0
        /// holds the count carried over from the previous set, slot 1 the fill pattern, slot 2 the
        /// total number of entries, slot 3 bit flags, and slots 4 onward one value per item.
        /// </summary>
        private void ReadColumnSets(XmlTextReader reader)
        {
            ArrayList sets = new ArrayList();
            // The list is attached before the empty-element check, so even an empty element
            // replaces any earlier list with an empty one.
            this.worksheet.enf = sets;
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && reader.NodeType == XmlNodeType.Element)
                {
                    // The array has 4 header slots plus one slot per item as reported by
                    // epz().anwf(); for example 3 items give length 7 with item slots 4 to 6.
                    int length = 4 + this.worksheet.epz().anwf();
                    int[] values = new int[length];
                    // Item slots start at 32767 in column sets; the pattern check below can reset
                    // them to 0. Row sets have no such step and start at 0.
                    for (int i = 4; i < length; i++)
                    {
                        values[i] = 32767;
                    }
                    // The array is added to the list before it is filled, so the copy step below
                    // finds it as the last element and has to look one further back for the
                    // previous set.
                    sets.Add(values);
                    // Bit 4096 marks the set as belonging to the axis that eqc() reports; column
                    // sets test for Category, row sets for Series.
                    if (this.worksheet.eqc() != null && this.worksheet.eqc().oos == AxisKind2.Category)
                    {
                        values[3] |= 4096;
                    }
                    string level = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (level != null)
                    {
                        // The level is shifted left by one, which keeps bit 0 free for the flag
                        // set below. For example, level 3 adds 6 to slot 3.
                        values[3] |= CellTokenMapper.ParseInt32(level) << 1;
                    }
                    string pattern = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (pattern != null)
                    {
                        // Slot 1 holds the pattern converted by
                        // CellTokenMapper.FillPatternFromName; the comparisons after it only
                        // adjust the flags and item slots.
                        values[1] = (int)CellTokenMapper.FillPatternFromName(pattern);
                        if (pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                        {
                            // 2560 is 2048 plus 512. Bit 0 is added as well when eqd().anwh() is
                            // greater than 1.
                            values[3] |= 2560;
                            if (this.worksheet.eqd().anwh() > 1)
                            {
                                values[3] |= 1;
                            }
                        }
                        else if (pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                        {
                            // Plain assignment: it clears every bit set earlier in slot 3,
                            // including 4096 and the level, and leaves only 8192.
                            values[3] = 8192;
                        }
                        else if (pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                        {
                            // Adds only bit 512, keeping the axis and level bits.
                            values[3] |= 512;
                        }
                        // For every pattern but one, the 32767 starting values are replaced by 0;
                        // this runs only when a pattern attribute exists.
                        if (pattern != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                        {
                            for (int i = 4; i < length; i++)
                            {
                                values[i] = 0;
                            }
                        }
                    }
                    string countText = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    int count = 0;
                    if (countText != null)
                    {
                        count = CellTokenMapper.ParseInt32(countText);
                    }
                    // A missing count attribute counts as 0, so no values are carried over and
                    // index children are written from slot 4.
                    values[0] = count;
                    if (count > 0)
                    {
                        ArrayList existing = this.worksheet.enf;
                        int total = existing.Count;
                        int[] previous;
                        // The current array is already last in the list, so total - 2 is the set
                        // before it. When this is the first set, total - 1 is the array itself and
                        // the copy below changes nothing.
                        if (total > 1)
                        {
                            previous = (int[])existing[total - 2];
                        }
                        else
                        {
                            previous = (int[])existing[total - 1];
                        }
                        for (int i = 0; i < count; i++)
                        {
                            // Copies the first count item values from the previous set. For
                            // example, count 2 copies previous[4] and previous[5] into values[4]
                            // and values[5]. The previous array must have at least count item
                            // slots.
                            values[4 + i] = previous[4 + i];
                        }
                    }
                    // Child entries are written after the carried-over values; ReadIndexValues
                    // gets the start offset from slot 0, which was just set to count.
                    this.ReadIndexValues(reader, values, count);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Reads a set's child entries into its item slots after the carried-over ones and records
        /// the total in slot 2. The array must have enough item slots for the carried values plus
        /// the children, or the writes go out of range.
        /// </summary>
        private void ReadIndexValues(XmlTextReader reader, int[] values, int count)
        {
            int position = 4;
            int readCount = 0;
            // The offset is the carried-over count from slot 0, so the first child lands at slot 4
            // + offset.
            int offset = values[0];
            // An empty element returns before slot 2 is set, so it keeps its earlier value, which
            // is 0 for arrays built by the callers.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Only elements in the root namespace and with the expected name count. The
                // reference comparison works because namespaceUri was interned in the same
                // NameTable the reader uses for its names.
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                {
                    readCount++;
                    if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) == null)
                    {
                        // A child without the value attribute still takes a slot and is counted,
                        // with value 0, so later children keep their positions.
                        values[position + offset] = 0;
                    }
                    else
                    {
                        values[position + offset] = CellTokenMapper.ParseInt32(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)));
                    }
                    position++;
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            // Total entries in the set. For example, 2 carried-over values plus 3 children give
            // values[2] = 5, with the children in slots 6, 7 and 8.
            values[2] = readCount + offset;
        }
        /// <summary>
        /// Same as ReadColumnSets but for rows. It fills worksheet.eng, sizes arrays from
        /// epy().anwf(), tests for the Series axis, and does not start item slots at 32767.
        /// </summary>
        private void ReadRowSets(XmlTextReader reader)
        {
            ArrayList sets = new ArrayList();
            this.worksheet.eng = sets;
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) && reader.NodeType == XmlNodeType.Element)
                {
                    // 4 header slots plus one per item from epy().anwf(), set out the same way as
                    // in column sets.
                    int length = 4 + this.worksheet.epy().anwf();
                    // New int arrays are zero-filled, so item slots with no copied or read value
                    // stay 0.
                    int[] values = new int[length];
                    sets.Add(values);
                    // Bit 4096 here marks the Series axis, where column sets test for Category.
                    if (this.worksheet.eqc() != null && this.worksheet.eqc().oos == AxisKind2.Series)
                    {
                        values[3] |= 4096;
                    }
                    string level = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    if (level != null)
                    {
                        values[3] |= CellTokenMapper.ParseInt32(level) << 1;
                    }
                    string pattern = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    if (pattern != null)
                    {
                        values[1] = (int)CellTokenMapper.FillPatternFromName(pattern);
                        if (pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                        {
                            values[3] |= 2560;
                            if (this.worksheet.eqd().anwh() > 1)
                            {
                                values[3] |= 1;
                            }
                        }
                        else if (pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                        {
                            values[3] = 8192;
                        }
                        else if (pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                        {
                            values[3] |= 512;
                        }
                        if (pattern != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                        {
                            for (int i = 4; i < length; i++)
                            {
                                values[i] = 0;
                            }
                        }
                    }
                    string countText = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    int count = 0;
                    if (countText != null)
                    {
                        count = CellTokenMapper.ParseInt32(countText);
                    }
                    values[0] = count;
                    if (count > 0)
                    {
                        // Carries values from the previous row set into this one, just as
                        // ReadColumnSets does.
                        ArrayList existing = this.worksheet.eng;
                        int total = existing.Count;
                        int[] previous;
                        if (total > 1)
                        {
                            previous = (int[])existing[total - 2];
                        }
                        else
                        {
                            previous = (int[])existing[total - 1];
                        }
                        for (int i = 0; i < count; i++)
                        {
                            values[4 + i] = previous[4 + i];
                        }
                    }
                    // Writes child entries after the carried-over ones and sets slot 2, as for
                    // column sets.
                    this.ReadIndexValues(reader, values, count);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Writes the value attribute of each matching child into consecutive slots from 4. Unlike
        /// ReadIndexValues it ignores the carried-over offset, does not count entries, and never
        /// writes slot 2.
        /// </summary>
        private void ReadIndexList(XmlTextReader reader, int[] values)
        {
            int position = 4;
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                {
                    // Children without the attribute take no slot, so the following values move up
                    // to close the gap.
                    if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) != null)
                    {
                        values[position] = CellTokenMapper.ParseInt32(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)));
                        position++;
                    }
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each matching child to ReadItem, skips others, then consumes the end tag.
        /// </summary>
        private void ReadItemList(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadItem(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each matching child to ReadGroup, skips others, then consumes the end tag.
        /// </summary>
        private void ReadGroupList(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadGroup(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Applies attributes of a flags element to the worksheet and then skips the element, so
        /// any children are ignored.
        /// </summary>
        private void ReadFlags(XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    // Only attributes with no namespace are used, so prefixed attributes and
                    // namespace declarations are passed over.
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        // This attribute goes to the string overload of ept; the other five are
                        // turned into bools by CellTokenMapper.MatchesKeyword.
                        this.worksheet.ept(reader.Value);
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        this.worksheet.eso(CellTokenMapper.MatchesKeyword(reader.Value));
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        this.worksheet.ern(CellTokenMapper.MatchesKeyword(reader.Value));
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        this.worksheet.erp(CellTokenMapper.MatchesKeyword(reader.Value));
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        this.worksheet.epp(CellTokenMapper.MatchesKeyword(reader.Value));
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        this.worksheet.epq(CellTokenMapper.MatchesKeyword(reader.Value));
                    }
                }
                reader.MoveToElement();
            }
            // The whole element is consumed here, after MoveToElement has returned the reader to
            // it from the attributes.
            reader.Skip();
        }
        /// <summary>
        /// Creates a CellStyle2, registers it with the style collection from eqd(), applies its
        /// attributes, then reads up to three kinds of child element that add values, border groups
        /// and details to the same style.
        /// </summary>
        private void ReadStyle(XmlTextReader reader)
        {
            // The style is created with eqd() as parent and sized with eqd().anwf(), the
            // collection's item count, before any of its own attributes are read.
            CellStyle2 cellStyle = new CellStyle2(this.worksheet.eqd());
            cellStyle.opi(this.worksheet.eqd().anwf());
            cellStyle.oor = this.worksheet;
            // opm, opp, opv and oqb start true; cases 2, 3, 4 and 6 below can set them to false.
            cellStyle.opm(true);
            cellStyle.opp(true);
            cellStyle.opv(true);
            cellStyle.oqb(true);
            // The style is added to the collection before its attributes and children are parsed,
            // so it stays in the collection even if later parsing throws.
            this.worksheet.eqd().anwj(cellStyle);
            bool flag = false;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    // A separate cached table from the one in ReadSheetAttributes. Its 25 entries
                    // map to cases 0 to 24 and must stay distinct, because Dictionary.Add throws
                    // on a duplicate key.
                    if (FunctionTable.azbr == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(25);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 0);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 1);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 2);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 3);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 4);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 5);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 6);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 7);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 8);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 9);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 10);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 11);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 12);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 13);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 14);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 15);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 16);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 17);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 18);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 19);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 20);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 21);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 22);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 23);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 24);
                        FunctionTable.azbr = dictionary;
                    }
                    int index;
                    if (!FunctionTable.azbr.TryGetValue(localName, out index))
                    {
                        continue;
                    }
                    switch (index)
                    {
                        // Picks the axis kind from three possible values; any other value keeps
                        // the kind the constructor set.
                        case 0:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.oos = AxisKind2.Category;
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.oos = AxisKind2.Series;
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.oos = AxisKind2.Data;
                            }
                            break;
                        case 1:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.opa = true;
                            }
                            break;
                        case 2:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.opm(true);
                            }
                            else
                            {
                                cellStyle.opm(false);
                            }
                            break;
                        case 3:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.opp(true);
                            }
                            else
                            {
                                cellStyle.opp(false);
                            }
                            break;
                        case 4:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.opv(true);
                            }
                            else
                            {
                                cellStyle.opv(false);
                            }
                            break;
                        case 5:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                // Depends on attributes already handled: opp() and oos are taken
                                // as they stand at this point, so the result can change with the
                                // order in which the case 3 and case 0 attributes appear.
                                if (!cellStyle.opp() || cellStyle.oos != AxisKind2.Date)
                                {
                                    cellStyle.ope(default(AddressMode), true);
                                }
                            }
                            break;
                        case 6:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.oqb(true);
                            }
                            else
                            {
                                cellStyle.oqb(false);
                            }
                            break;
                        case 7:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.opd(true);
                            }
                            else
                            {
                                cellStyle.opd(false);
                            }
                            break;
                        case 8:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.oqv(true);
                            }
                            else
                            {
                                cellStyle.oqv(false);
                            }
                            break;
                        case 9:
                            // The parsed number is cast to byte, so only its low 8 bits are kept;
                            // for example 300 becomes 44. This calls the byte overload of opm, not
                            // the bool one used by case 2.
                            cellStyle.opm((byte)CellTokenMapper.ParseInt32(reader.Value));
                            break;
                        case 10:
                            // Presence alone sets the flag and switches oqu on; the value then
                            // decides opw.
                            flag = true;
                            cellStyle.oqu(true);
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                            {
                                cellStyle.opw(true);
                            }
                            else
                            {
                                cellStyle.opw(false);
                            }
                            break;
                        case 11:
                            cellStyle.opy(CellTokenMapper.ParseInt32(reader.Value));
                            break;
                        case 12:
                            cellStyle.oot = CellTokenMapper.MatchesKeyword(reader.Value);
                            break;
                        case 13:
                            // ttr must be assigned first, because tts is resolved from it through
                            // registry.Host.
                            cellStyle.ooj.ttr = CellTokenMapper.ParseInt16(reader.Value);
                            cellStyle.ooj.tts = this.registry.Host.acym().rcx(cellStyle.ooj.ttr);
                            break;
                        case 14:
                            cellStyle.oqn(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 15:
                            cellStyle.oqr(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 16:
                            cellStyle.ope(reader.Value);
                            break;
                        case 17:
                            cellStyle.opz(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 18:
                            cellStyle.oqf(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 19:
                            cellStyle.oqk(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 20:
                            cellStyle.oqm(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 21:
                            cellStyle.oqh(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 22:
                            cellStyle.ope(CellTokenMapper.MatchesKeyword(reader.Value));
                            break;
                        case 23:
                            cellStyle.oou = CellTokenMapper.MatchesKeyword(reader.Value);
                            break;
                        case 24:
                            cellStyle.oov = CellTokenMapper.MatchesKeyword(reader.Value);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            // Without the case 10 attribute, both oqu and opw end true.
            if (!flag)
            {
                cellStyle.oqu(true);
                cellStyle.opw(true);
            }
            // The emptiness check comes after the attributes, because an empty style element can
            // still carry them.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            // Each child handler consumes its own element, so the loop moves forward until the
            // style's end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadStyleValues(reader, cellStyle);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadStyleBorderGroups(reader, cellStyle);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadStyleDetails(reader, cellStyle);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each child in the root namespace with the expected name to ReadNamedItem; all
        /// other nodes are skipped.
        /// </summary>
        private void ReadNamedItems(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                {
                    this.ReadNamedItem(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Stores an attribute as worksheet.eon, then reads children that can set eof, turn on eqt
        /// and assign eol and eom.
        /// </summary>
        private void ReadNamedItem(XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName != null && localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                    {
                        // If the attribute repeats across several named items, the last one read
                        // wins.
                        this.worksheet.eon = reader.Value;
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // This match checks only the name and not the namespace, unlike the parent loop.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                {
                    string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    if (value != null && value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
                    {
                        this.worksheet.eof = true;
                    }
                    value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    if (value != null && value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
                    {
                        this.worksheet.eqt(true);
                    }
                    // Both values are reassigned for each matching child, and become null when the
                    // attribute is absent, so the last child decides them.
                    this.worksheet.eol = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    this.worksheet.eom = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each child in the root namespace with the expected name to ReadStyleDetail.
        /// </summary>
        private void ReadStyleDetails(XmlTextReader reader, CellStyle2 cellStyle)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                {
                    this.ReadStyleDetail(reader, cellStyle);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Stores one attribute on the style, then reads three kinds of child: one can turn on opi,
        /// one sets a chart type, and one sets worksheet flags.
        /// </summary>
        private void ReadStyleDetail(XmlTextReader reader, CellStyle2 cellStyle)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName != null && localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                    {
                        // With several detail elements, the last one's attribute decides ooy.
                        cellStyle.ooy = reader.Value;
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Non-element nodes such as text are skipped first, so the name tests below see
                // only elements.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                {
                    string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                    if (value != null && value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                    {
                        // opi is turned on only for a matching value; otherwise it keeps its
                        // earlier state.
                        cellStyle.opi(true);
                    }
                    reader.Skip();
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                {
                    string chartType = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                    // The attribute may be absent, in which case null is passed to
                    // CellTokenMapper.ParseChartType unchanged.
                    cellStyle.ooo.aaum = CellTokenMapper.ParseChartType(chartType);
                    reader.Skip();
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                {
                    string value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                    if (value != null && value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                    {
                        this.worksheet.eof = true;
                    }
                    value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                    // eok is assigned in both branches, so this element overwrites the value
                    // ReadSheetAttributes may have set for case 43.
                    if (value != null && value.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                    {
                        this.worksheet.eok = true;
                    }
                    else
                    {
                        this.worksheet.eok = false;
                    }
                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each child in the root namespace with the expected name to ReadStyleBorderGroup.
        /// </summary>
        private void ReadStyleBorderGroups(XmlTextReader reader, CellStyle2 cellStyle)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
                {
                    this.ReadStyleBorderGroup(reader, cellStyle);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Builds a BorderSettings from attributes and hands its child elements to
        /// ReadStyleBorderItems.
        /// </summary>
        private void ReadStyleBorderGroup(XmlTextReader reader, CellStyle2 cellStyle)
        {
            BorderSettings settings = new BorderSettings();
            // The group is attached before parsing and replaces any earlier one, so with several
            // groups the style keeps only the last.
            cellStyle.ool = settings;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
                    {
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
                        {
                            settings.alsv(true);
                        }
                        else
                        {
                            settings.alsv(false);
                        }
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
                    {
                        // Parsed as Int16 and then cast to byte, keeping only the low 8 bits.
                        settings.alsl = (byte)CellTokenMapper.ParseInt16(reader.Value);
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
                {
                    // Only children in the root namespace with the expected name carry items; all
                    // other nodes are skipped.
                    this.ReadStyleBorderItems(reader, settings, cellStyle);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each matching child to ReadStyleBorderItem, with both the settings and the owning
        /// style.
        /// </summary>
        private void ReadStyleBorderItems(XmlTextReader reader, BorderSettings settings, CellStyle2 cellStyle)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadStyleBorderItem(reader, settings, cellStyle);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Builds a BorderSettings for a SheetWriter. Each call adds a new entry to writer.entries,
        /// so several borders are kept, where a style or a cursor holds only one.
        /// </summary>
        private void ReadWriterBorder(XmlTextReader reader, SheetWriter writer)
        {
            BorderSettings settings = new BorderSettings();
            // The entry is added before attributes are read, so it is present even when none of
            // them match.
            writer.entries.Add(settings);
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    // A separate cached table of 11 names mapped to cases 0 to 10; its keys must
                    // be distinct, because Dictionary.Add throws on a duplicate.
                    if (FunctionTable.azbs == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 0);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 1);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 2);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 3);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 4);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 5);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 6);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 7);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 8);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 9);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 10);
                        FunctionTable.azbs = dictionary;
                    }
                    int index;
                    if (!FunctionTable.azbs.TryGetValue(localName, out index))
                    {
                        continue;
                    }
                    switch (index)
                    {
                        case 0:
                            // Case 0 calls the bool overload of alsv and case 2 the byte overload;
                            // both go through alsv.
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsv(true);
                            }
                            else
                            {
                                settings.alsv(false);
                            }
                            break;
                        case 1:
                            settings.alsl = (byte)CellTokenMapper.ParseInt16(reader.Value);
                            break;
                        case 2:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                // Case 2 maps four value names to the bytes 2, 4, 1 and 8, each a
                                // single bit; any other value leaves alsv as it was.
                                settings.alsv((byte)2);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsv((byte)4);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsv((byte)1);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsv((byte)8);
                            }
                            break;
                        case 3:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsu = true;
                            }
                            else
                            {
                                settings.alsu = false;
                            }
                            break;
                        case 4:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsw(true);
                            }
                            else
                            {
                                settings.alsw(false);
                            }
                            break;
                        case 5:
                            settings.alsm = (byte)CellTokenMapper.ParseInt16(reader.Value);
                            break;
                        case 6:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.altb(true);
                            }
                            else
                            {
                                settings.altb(false);
                            }
                            break;
                        case 7:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsx(true);
                            }
                            else
                            {
                                settings.alsx(false);
                            }
                            break;
                        case 8:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsy(true);
                            }
                            else
                            {
                                settings.alsy(false);
                            }
                            break;
                        case 9:
                            // The area numbers are cast to byte, so values over 255 keep only
                            // their low 8 bits; for example a row of 260 becomes 4.
                            CellRange7 range = CellTokenMapper.ParseArea(reader.Value);
                            settings.alsq = (byte)range.StartRow;
                            settings.alsr = (byte)range.StartColumn;
                            settings.alss = (byte)range.EndRow;
                            settings.alst = (byte)range.EndColumn;
                            // Marks that an area was given, since zero coordinates alone would not
                            // show this.
                            settings.alsz(true);
                            break;
                        case 10:
                            // Maps seven value names to the bytes 6 down to 0 through the byte
                            // overload of alsx; case 7 uses the bool overload.
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsx((byte)6);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsx((byte)5);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsx((byte)4);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsx((byte)3);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsx((byte)2);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsx((byte)1);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                settings.alsx((byte)0);
                            }
                            break;
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                {
                    // Children in the root namespace with the expected name hold the border's
                    // items; all other nodes are skipped.
                    this.ReadBorderItems(reader, settings);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each matching child to ReadBorderItem; ReadWriterBorder and ReadCursorBorder both
        /// use it.
        /// </summary>
        private void ReadBorderItems(XmlTextReader reader, BorderSettings settings)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadBorderItem(reader, settings);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Parses the same attribute set as ReadWriterBorder, but stores the result on an
        /// EntryCursor instead of a writer.
        /// </summary>
        private void ReadCursorBorder(XmlTextReader reader, EntryCursor cursor)
        {
            BorderSettings settings = new BorderSettings();
            // Assigned, not added, so each later border child of the same cursor replaces the
            // earlier one.
            cursor.adao = settings;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    // Uses its own cached table, FunctionTable.azbt, separate from azbs used by
                    // ReadWriterBorder; its 11 keys must be distinct.
                    if (FunctionTable.azbt == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 0);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 1);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 2);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 3);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 4);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 5);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 6);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 7);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 8);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 9);
                        dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 10);
                        FunctionTable.azbt = dictionary;
                    }
                    int index;
                    if (!FunctionTable.azbt.TryGetValue(localName, out index))
                    {
                        continue;
                    }
                    switch (index)
                    {
                        case 0:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsv(true);
                            }
                            else
                            {
                                settings.alsv(false);
                            }
                            break;
                        case 1:
                            settings.alsl = (byte)CellTokenMapper.ParseInt16(reader.Value);
                            break;
                        case 2:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsv((byte)2);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsv((byte)4);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsv((byte)1);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsv((byte)8);
                            }
                            break;
                        case 3:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsu = true;
                            }
                            else
                            {
                                settings.alsu = false;
                            }
                            break;
                        case 4:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsw(true);
                            }
                            else
                            {
                                settings.alsw(false);
                            }
                            break;
                        case 5:
                            settings.alsm = (byte)CellTokenMapper.ParseInt16(reader.Value);
                            break;
                        case 6:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.altb(true);
                            }
                            else
                            {
                                settings.altb(false);
                            }
                            break;
                        case 7:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsx(true);
                            }
                            else
                            {
                                settings.alsx(false);
                            }
                            break;
                        case 8:
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsy(true);
                            }
                            else
                            {
                                settings.alsy(false);
                            }
                            break;
                        case 9:
                            CellRange7 range = CellTokenMapper.ParseArea(reader.Value);
                            settings.alsq = (byte)range.StartRow;
                            settings.alsr = (byte)range.StartColumn;
                            settings.alss = (byte)range.EndRow;
                            settings.alst = (byte)range.EndColumn;
                            settings.alsz(true);
                            break;
                        case 10:
                            // Here case 10 recognises only four value names, for the bytes 6 to 3;
                            // other values leave alsx unchanged.
                            if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsx((byte)6);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsx((byte)5);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsx((byte)4);
                            }
                            else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                            {
                                settings.alsx((byte)3);
                            }
                            break;
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                {
                    this.ReadBorderItems(reader, settings);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Handles each child in the root namespace with the expected name: without a given
        /// attribute it becomes a ValueCell; with it, its flags may be merged into the style.
        /// </summary>
        private void ReadStyleValues(XmlTextReader reader, CellStyle2 cellStyle)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                {
                    // The absence of this attribute decides the path: absent means a full value
                    // cell is read; present means only style flags are taken.
                    if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) == null)
                    {
                        this.ReadStyleValue(reader, cellStyle);
                    }
                    else
                    {
                        // For any value except one particular text, the value is parsed by
                        // CellTokenMapper.ParseFlags and passed to the style's ope.
                        if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                        {
                            cellStyle.ope(CellTokenMapper.ParseFlags(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))), true);
                        }
                        // This branch reads no further, so Skip consumes the element and its
                        // children.
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Adds a ValueCell to the style's opc() collection and sets its index, text, flags and
        /// style flags from attributes; child elements are ignored.
        /// </summary>
        private void ReadStyleValue(XmlTextReader reader, CellStyle2 cellStyle)
        {
            // The cell is created and added before its attributes are read, so an element without
            // attributes still adds a default cell.
            ValueCell cell = new ValueCell(cellStyle.opc());
            cellStyle.opc().ooe(cell);
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        cell.SetIndex(CellTokenMapper.ParseInt32(reader.Value));
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        cell.Text = reader.Value;
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                        {
                            cell.SetFlagOne(true);
                        }
                        else
                        {
                            cell.SetFlagOne(false);
                        }
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                        {
                            // Reversed flag: the matching value clears SetFlagTwo and any other
                            // value sets it.
                            cell.SetFlagTwo(false);
                        }
                        else
                        {
                            cell.SetFlagTwo(true);
                        }
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                        {
                            cell.SetFlagSixteen(true);
                        }
                        else
                        {
                            cell.SetFlagSixteen(false);
                        }
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                        {
                            cell.SetFlagEight(true);
                        }
                        else
                        {
                            cell.SetFlagEight(false);
                        }
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        // Like the path in ReadStyleValues, one particular value is excluded and
                        // any other is parsed into flags merged into the owning style.
                        if (reader.Value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                        {
                            cellStyle.ope(CellTokenMapper.ParseFlags(reader.Value), true);
                        }
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        cell.IsDirty = CellTokenMapper.MatchesKeyword(reader.Value);
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        cell.IsPinned = CellTokenMapper.MatchesKeyword(reader.Value);
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        cell.IsHidden = CellTokenMapper.MatchesKeyword(reader.Value);
                    }
                }
                reader.MoveToElement();
            }
            // Skip consumes the element and any children after MoveToElement has returned the
            // reader to it.
            reader.Skip();
        }
        /// <summary>
        /// Fills a CellEntry4 from two attributes and this reader's sheet name, then skips the
        /// element.
        /// </summary>
        private void ReadCellEntry(XmlTextReader reader)
        {
            CellEntry4 entry = new CellEntry4();
            entry.nit = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            entry.niu = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            entry.nis = this.sheetName;
            reader.Skip();
        }
        /// <summary>
        /// Sends each matching child to ReadEntryCursor; other nodes are skipped.
        /// </summary>
        private void ReadEntryCursors(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadEntryCursor(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Adds an EntryCursor to the worksheet's eox collection, sets two values from attributes,
        /// and lets child elements give it a border.
        /// </summary>
        private void ReadEntryCursor(XmlTextReader reader)
        {
            // The cursor is created with eox and added to it before its attributes are read.
            EntryCursor cursor = new EntryCursor(this.worksheet.eox);
            this.worksheet.eox.adas(cursor);
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                    {
                        // adam is set to 0 only for the matching value; any other value keeps the
                        // value the constructor set.
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                        {
                            cursor.adam = 0;
                        }
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                    {
                        cursor.adan = CellTokenMapper.ParseInt32(reader.Value);
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // Each matching child goes to ReadCursorBorder, which replaces the cursor's adao,
                // so the last one wins.
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadCursorBorder(reader, cursor);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each matching child to ReadCollectionItem, skips others, then consumes the end
        /// tag.
        /// </summary>
        private void ReadCollectionList(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadCollectionItem(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each child in the root namespace with the expected name to ReadCollectionEntry,
        /// which adds an entry to the worksheet's collection.
        /// </summary>
        private void ReadEntryCollection(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // erz() is called only after the empty check, so an empty element does not touch the
            // collection.
            EntryCollection7 collection = this.worksheet.erz();
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri) && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
                {
                    this.ReadCollectionEntry(reader, collection);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Adds a detached entry to the collection, reads its index and mode from attributes, then
        /// fills its border list from children.
        /// </summary>
        private void ReadCollectionEntry(XmlTextReader reader, EntryCollection7 collection)
        {
            // The returned position is used right away to fetch the new SheetWriter, which the
            // rest of the method fills.
            int position = collection.AddDetachedEntry();
            SheetWriter writer = collection[position];
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.NamespaceURI != "")
                    {
                        continue;
                    }
                    string localName = reader.LocalName;
                    if (localName == null)
                    {
                        continue;
                    }
                    if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                    {
                        writer.index = CellTokenMapper.ParseInt32(reader.Value);
                    }
                    else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
                    {
                        // The mode text is converted by ColorConverter2.emw.
                        writer.mode = ColorConverter2.emw(reader.Value);
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadWriterBorders(reader, writer);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Sends each matching child to ReadWriterBorder; each call adds one border to
        /// writer.entries.
        /// </summary>
        private void ReadWriterBorders(XmlTextReader reader, SheetWriter writer)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) && reader.NodeType == XmlNodeType.Element)
                {
                    this.ReadWriterBorder(reader, writer);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
        /// <summary>
        /// Moves to the root, checks its namespace and name, and records the interned namespace
        /// that the ReferenceEquals tests elsewhere depend on. It leaves the reader on the root
        /// start tag.
        /// </summary>
        private void ReadRoot(XmlTextReader reader)
        {
            // Only significant whitespace is reported, and MoveToContent skips it, so formatting
            // between elements does not reach the name checks.
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            reader.MoveToContent();
            string uri = reader.NamespaceURI;
            // A root namespace that CellTokenMapper.IsPresent rejects ends the load with an
            // UnsupportedFormat RecordException whose message ends with the namespace found.
            if (!CellTokenMapper.IsPresent(uri))
            {
                throw new RecordException(ErrorCode.UnsupportedFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + uri);
            }
            // A root that is not an element or has another local name throws ApplicationException,
            // before namespaceUri is set.
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            }
            XmlNameTable nameTable = reader.NameTable;
            // NameTable.Add returns the reader's own atomized instance of the string, so later
            // reader.NamespaceURI values for this namespace are the same object and
            // ReferenceEquals matches them.
            this.namespaceUri = nameTable.Add(uri);
        }
    }
