/*
 * Builds a tree of paragraph, table and section nodes from a document, then writes nested
 * ElementContainer2 groups that describe it. BuildTree walks text positions in order, using
 * TableExtractor for table runs and TextFieldConverter for other text. At each boundary taken from
 * document.agvm().akoi(), it attaches section properties to the most recent node and appends the
 * node to a fresh StructureWriter root. WriteRoot and WriteEntries build their groups afterwards,
 * and WriteSectionStyles reads property objects through root.yge(), so root must be set by
 * BuildTree or SetRoot before those calls. A static counter hands out ids shared by every
 * instance.
 */
using System;
using System.Windows.Forms;
/// <summary>
/// Derives from PropertyBase; the shown members hold the root tree, a wrapping flag and the id
/// counter, and add no overrides.
/// </summary>
internal class TagTreeBuilder : PropertyBase
{
#region Private members
/// <summary>
/// Null after construction. BuildTree replaces it with a new StructureWriter and discards any
/// earlier tree. CreateChildren and the writing methods dereference it without a null check.
/// </summary>
StructureWriter root;
/// <summary>
/// Chooses between the two branches of CreateChildren.
/// </summary>
bool isWrapped = false;
/// <summary>
/// Static, so one sequence serves all instances; AllocateId post-increments it.
/// </summary>
static int nextId = 1;
#endregion
#region 属性
public StructureWriter GetRoot()
{
return root;
}
/// <summary>
/// Lets a caller supply a tree directly. A later BuildTree call overwrites it.
/// </summary>
public void SetRoot(StructureWriter value)
{
root = value;
}
public bool GetIsWrapped()
{
return isWrapped;
}
public void SetIsWrapped(bool value)
{
isWrapped = value;
}
#endregion
/// <summary>
/// Always a new zero-length array; no children are reported through this method.
/// </summary>
public ChildNode[] GetChildNodes()
{
return new ChildNode[0];
}
/// <summary>
/// When isWrapped is set, the result comes from root's own method. Otherwise a single item is built
/// around root. In both branches root must be non-null.
/// </summary>
public NamedActionItem[] CreateChildren()
{
int stringKey = 4;
// The conversion to 1 or 0 and back to bool yields isWrapped itself, so the test is a plain check
// of the flag.
if ((Convert.ToBoolean(isWrapped?1:0) == true))
{
return root.__n6b86b273ff34fce19d6b804e();
}
else
{
// The item gets root through its constructor; Action and Tag are then set from the same key-4
// string call.
NamedActionItem item = new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", stringKey), root);
item.Action = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
item.Tag = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
return new NamedActionItem[] { item };
}
}
/// <summary>
/// Replaces root with a freshly built tree for the given document and options. The converter and
/// the table extractor share one document, and the extractor uses the converter as its style sheet,
/// so both read positions from the same text.
/// </summary>
public void BuildTree(DocumentContext2 document, LayoutOptions options)
{
TextFieldConverter converter = new TextFieldConverter();
converter.Styles = options;
TableExtractor tableExtractor = new TableExtractor();
converter.Document = document;
tableExtractor.SetDocument(document);
tableExtractor.SetStyleSheet(converter);
this.root = new StructureWriter();
int position = 0;
int sectionIndex = 1;
// sectionIndex starts at 1, so akoi()[1] is the first boundary used. sectionEnd sits 3 positions
// before it. Example: if akoi()[1] is 100, sectionEnd is 97.
long sectionStart = document.agvm().akoi()[sectionIndex];
long sectionEnd = sectionStart - 3;
// acnv is read again on every pass, so the bound follows the document's current value.
while (position < document.agvj().yli().acnv)
{
// Stops when exactly 3 positions remain. Example: with acnv 50, the loop ends once position
// reaches 47, and no node is built for positions 47 to 49.
if (document.agvj().yli().acnv - position == 3)
{
break;
}
// The section step runs only when position equals sectionEnd exactly; a position that jumps past
// it does not trigger this branch.
if (position == sectionEnd)
{
SectionPropertyLoader section = new SectionPropertyLoader();
NumberTree numberTree = document.agvm();
// Subtracting 1 from sectionStart gives the index passed to akoj, except when sectionStart is 0,
// where 0 is passed so the index cannot go negative.
ItemList2 sectionItems = numberTree.akoj(sectionStart == 0 ? 0 : sectionStart - 1);
section.ApplySectionProperties(document, sectionItems);
ParagraphBlock lastParagraph;
// The properties go to the last node already in root, read through an as-cast to ParagraphBlock.
if (this.root.ygd().Count > 0)
{
lastParagraph = this.root.ygd()[this.root.ygd().Count - 1] as ParagraphBlock;
}
else
{
// When root is still empty, a paragraph with a property decoder and a TableRow style is created to
// carry the section. Its text runs from position up to sectionEnd, and the return value of
// ScanTextRange is not used here.
lastParagraph = new ParagraphBlock();
lastParagraph.Properties = new ParagraphPropertyDecoder();
lastParagraph.Properties.TableRow = new HtmlStyle();
this.root.yge(lastParagraph);
converter.ScanTextRange(lastParagraph, position, sectionEnd, false);
}
lastParagraph.Properties.ParagraphFrame = section;
// The pre-increment inside the indexer moves to the next boundary and reads it in one step.
// Continuing the example, sectionIndex becomes 2 and sectionEnd becomes akoi()[2] minus 3.
sectionStart = document.agvm().akoi()[sectionIndex = sectionIndex + 1];
sectionEnd = sectionStart - 3;
// Skips 4 positions past the boundary. In the example, position goes from 97 to 101.
position = position + 4;
}
// The entry group at the current position decides whether the next run is read as a table or as
// text.
EntryGroup entryGroup = document.agvk().__n5feceb66ffc86f38d952786c(position);
TableExtractor.SprmState state = new TableExtractor.SprmState(entryGroup);
if (state.InTable)
{
AttributeNode table = new AttributeNode();
// WriteTableRows fills the table node and returns the position after the rows it consumed. That
// position becomes the loop's next starting point.
position = tableExtractor.WriteTableRows(table, position, 1);
this.root.yge(table);
}
else
{
ParagraphBlock paragraph = new ParagraphBlock();
this.root.yge(paragraph);
// ScanTextRange is limited by sectionEnd and returns the position where scanning stopped, which
// drives the next iteration.
position = converter.ScanTextRange(paragraph, position, sectionEnd, false);
}
}
// A final SectionPropertyLoader is appended after the loop, so root ends with a section node after
// its last content node.
this.root.yge(new SectionPropertyLoader());
// The properties come from akoj at the value stored in the second-to-last akoi() entry, used
// without the minus-one adjustment applied above. Example: with five entries, akoi()[3] is passed
// as is.
this.root.yge().ApplySectionProperties(document, document.agvm().akoj(document.agvm().akoi()[document.agvm().akoi().Count - 2]));
}
/// <summary>
/// Writes four groups under parent, all labels built from key-18 strings around level. The first
/// three groups share one shape: a label entry, tab and numbering output, a base container, a
/// two-entry container and a three-entry container. Each property writer runs only when its getter
/// on root.yge() is non-null. The fourth group refers back to the other labels.
/// </summary>
private void WriteSectionStyles(ElementContainer2 parent, RenderContext context, int level)
{
int stringKey = 18;
string firstLabel = LanvoDex.Actions.PdfNamedAction.b("", stringKey) + level + LanvoDex.Actions.PdfNamedAction.b("", stringKey);
string secondLabel = LanvoDex.Actions.PdfNamedAction.b("", stringKey) + level + LanvoDex.Actions.PdfNamedAction.b("", stringKey);
string thirdLabel = LanvoDex.Actions.PdfNamedAction.b("", stringKey) + level + LanvoDex.Actions.PdfNamedAction.b("", stringKey);
string fourthLabel = LanvoDex.Actions.PdfNamedAction.b("", stringKey) + level + LanvoDex.Actions.PdfNamedAction.b("", stringKey);

ElementContainer2 firstGroup = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
parent.AddParser(ElementContainer2.Parser(firstGroup));
firstGroup.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), firstLabel));
if (this.root.yge().GetTabs() != null)
{
this.root.yge().GetTabs().aogl(firstGroup, context);
}
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(firstGroup, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}
ElementContainer2 firstBase = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
firstGroup.AddParser(ElementContainer2.Parser(firstBase));
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(firstBase, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}
if (this.root.yge().GetColumns() != null)
{
// The first group passes a key-18 string to agpe; the second and third groups pass an empty string
// at the same point.
this.root.yge().GetColumns().agpe(firstBase, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey));
}
if (this.root.yge().GetLines() != null)
{
this.root.yge().GetLines().aohi(firstBase, context);
}
if (this.root.yge().GetVerticalAlignment() != null)
{
this.root.yge().GetVerticalAlignment().__n5feceb66ffc86f38d952786c(firstBase, context);
}
ElementContainer2 firstPair = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
firstGroup.AddParser(ElementContainer2.Parser(firstPair));
firstPair.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
firstPair.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(firstPair, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}
ElementContainer2 firstTriple = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
firstGroup.AddParser(ElementContainer2.Parser(firstTriple));
firstTriple.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
firstTriple.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
firstTriple.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(firstTriple, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}

ElementContainer2 secondGroup = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
parent.AddParser(ElementContainer2.Parser(secondGroup));
secondGroup.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), secondLabel));
if (this.root.yge().GetTabs() != null)
{
this.root.yge().GetTabs().aogl(secondGroup, context);
}
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(secondGroup, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}
ElementContainer2 secondBase = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
secondGroup.AddParser(ElementContainer2.Parser(secondBase));
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(secondBase, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}
if (this.root.yge().GetColumns() != null)
{
this.root.yge().GetColumns().agpe(secondBase, context, "");
}
if (this.root.yge().GetLines() != null)
{
this.root.yge().GetLines().aohi(secondBase, context);
}
if (this.root.yge().GetVerticalAlignment() != null)
{
this.root.yge().GetVerticalAlignment().__n5feceb66ffc86f38d952786c(secondBase, context);
}
ElementContainer2 secondPair = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
secondGroup.AddParser(ElementContainer2.Parser(secondPair));
secondPair.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
secondPair.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(secondPair, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}
ElementContainer2 secondTriple = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
secondGroup.AddParser(ElementContainer2.Parser(secondTriple));
secondTriple.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
secondTriple.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
secondTriple.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(secondTriple, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}

ElementContainer2 thirdGroup = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
parent.AddParser(ElementContainer2.Parser(thirdGroup));
thirdGroup.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), thirdLabel));
if (this.root.yge().GetTabs() != null)
{
this.root.yge().GetTabs().aogl(thirdGroup, context);
}
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(thirdGroup, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}
ElementContainer2 thirdBase = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
thirdGroup.AddParser(ElementContainer2.Parser(thirdBase));
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(thirdBase, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}
if (this.root.yge().GetColumns() != null)
{
this.root.yge().GetColumns().agpe(thirdBase, context, "");
}
if (this.root.yge().GetLines() != null)
{
this.root.yge().GetLines().aohi(thirdBase, context);
}
if (this.root.yge().GetVerticalAlignment() != null)
{
this.root.yge().GetVerticalAlignment().__n5feceb66ffc86f38d952786c(thirdBase, context);
}
ElementContainer2 thirdPair = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
thirdGroup.AddParser(ElementContainer2.Parser(thirdPair));
thirdPair.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
thirdPair.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(thirdPair, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}
ElementContainer2 thirdTriple = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
thirdGroup.AddParser(ElementContainer2.Parser(thirdTriple));
thirdTriple.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
thirdTriple.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
thirdTriple.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
if (this.root.yge().GetNumbering() != null)
{
this.root.yge().GetNumbering().aeoe(thirdTriple, context, LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.root.yge());
}

ElementContainer2 fourthGroup = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
parent.AddParser(ElementContainer2.Parser(fourthGroup));
fourthGroup.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), fourthLabel));
// A title entry carrying firstLabel is added only when GetTitlePage is non-null and its aogp()
// returns true. The null check comes first, so aogp() is never called on null.
if (this.root.yge().GetTitlePage() != null && this.root.yge().GetTitlePage().aogp())
{
ElementContainer2 titleEntry = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
titleEntry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), firstLabel));
fourthGroup.AddParser(ElementContainer2.Parser(titleEntry));
}
// The reference list holds two references, one carrying secondLabel and one carrying thirdLabel.
// reference is reassigned for the second one after the first is added.
ElementContainer2 referenceList = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
fourthGroup.AddParser(ElementContainer2.Parser(referenceList));
ElementContainer2 reference = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
reference.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
reference.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), secondLabel));
referenceList.AddParser(ElementContainer2.Parser(reference));
reference = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
reference.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
reference.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", stringKey), thirdLabel));
referenceList.AddParser(ElementContainer2.Parser(reference));
}
/// <summary>
/// Always writes the section styles at level 1.
/// </summary>
private void WriteSections(ElementContainer2 parent, RenderContext context)
{
this.WriteSectionStyles(parent, context, 1);
}
/// <summary>
/// Always writes the document entries at level 1.
/// </summary>
internal void WriteEntries(ElementContainer2 parent, RenderContext context, WriteOptions options)
{
this.WriteDocumentEntries(parent, context, 1, options);
}
/// <summary>
/// Returns the current value and then increments it. The first call after type initialization
/// returns 1, the next returns 2, and so on for the whole process, not per instance.
/// </summary>
internal static int AllocateId()
{
return nextId++;
}
/// <summary>
/// Builds one document container under parent. It has a label built around level, a fresh id, six
/// groups of three entries each, a seventh group with one five-entry inner entry, and a structure
/// container. level is used only in the label.
/// </summary>
private void WriteDocumentEntries(ElementContainer2 parent, RenderContext context, int level, WriteOptions options)
{
string label = LanvoDex.Actions.PdfNamedAction.b("", 5) + level + LanvoDex.Actions.PdfNamedAction.b("", 5);
ElementContainer2 document = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
parent.AddParser(ElementContainer2.Parser(document));
document.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), label));
// idTarget is the same object as document, so the id entry is added to the document container.
ElementContainer2 idTarget = document;
string idKey = LanvoDex.Actions.PdfNamedAction.b("", 5);
// Each call draws a new id. Writing twice gives two different ids, for example 1 and then 2 in a
// fresh process.
int id = AllocateId();
idTarget.AddDrawing(new PdfEntry(idKey, id.ToString()));
document.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
ElementContainer2 group = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
group.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
document.AddParser(ElementContainer2.Parser(group));
ElementContainer2 entry = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
group.AddParser(ElementContainer2.Parser(entry));
group = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
group.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
document.AddParser(ElementContainer2.Parser(group));
entry = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
group.AddParser(ElementContainer2.Parser(entry));
group = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
group.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
document.AddParser(ElementContainer2.Parser(group));
entry = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
group.AddParser(ElementContainer2.Parser(entry));
group = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
group.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
document.AddParser(ElementContainer2.Parser(group));
entry = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
group.AddParser(ElementContainer2.Parser(entry));
group = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
group.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
document.AddParser(ElementContainer2.Parser(group));
entry = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
group.AddParser(ElementContainer2.Parser(entry));
group = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
group.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
document.AddParser(ElementContainer2.Parser(group));
entry = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
entry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
group.AddParser(ElementContainer2.Parser(entry));
group = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
group.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
document.AddParser(ElementContainer2.Parser(group));
ElementContainer2 innerGroup = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
group.AddParser(ElementContainer2.Parser(innerGroup));
ElementContainer2 innerEntry = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
innerGroup.AddParser(ElementContainer2.Parser(innerEntry));
innerEntry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
innerEntry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
innerEntry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
innerEntry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
innerEntry.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
ElementContainer2 structureContainer = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 5));
structureContainer.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
document.AddParser(ElementContainer2.Parser(structureContainer));
// The structure written here is the root reached through options.wbt(), not this instance's root,
// and depth starts at 0.
WriteStructure(structureContainer, context, options.wbt().root, 0, options);
}
/// <summary>
/// depth is not read; the container, context and options are passed straight to the structure's own
/// yge overload.
/// </summary>
private static void WriteStructure(ElementContainer2 container, RenderContext context, StructureWriter structure, int depth, WriteOptions options)
{
structure.yge(container, context, options);
}
/// <summary>
/// Wraps the section styles in one container built from a key-1 string. The container is added to
/// parent before it is filled.
/// </summary>
internal void WriteRoot(ElementContainer2 parent, RenderContext context)
{
ElementContainer2 rootContainer = new ElementContainer2(LanvoDex.Actions.PdfNamedAction.b("", 1));
parent.AddParser(ElementContainer2.Parser(rootContainer));
this.WriteSections(rootContainer, context);
}
/// <summary>
/// Sets the counter to 1 again, matching its initializer. The runtime runs this once, before the
/// type is first used.
/// </summary>
static TagTreeBuilder()
{
nextId = 1;
}
/// <summary>
/// root starts null and isWrapped keeps its false initializer, so a new instance needs BuildTree or
/// SetRoot before CreateChildren or any writing call.
/// </summary>
public TagTreeBuilder()
{
root = null;
}
}
