/*
 * Reads the workbook's XML styling data: the root element is checked and its extra attributes are
 * stored, then sheet elements are parsed into a cell collection that is registered with the
 * workbook, filled by child elements, reordered when needed, and linked to matching chunk groups.
 * Each method works on the forward-only XmlTextReader, starting on its element's start tag and
 * reading past the matching end tag.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Xml;
internal partial class StyleSheetReader4{
private void ReadRootElement(XmlTextReader reader)
{
// With whitespace nodes suppressed, MoveToContent lands directly on the root element, so the
// namespace and name checks below see the real root.
reader.WhitespaceHandling = WhitespaceHandling.None;
reader.MoveToContent();
string namespaceUri = reader.NamespaceURI;
if(!ValueConverter4.IsValidNamespace(namespaceUri)){
throw new FormulaException3(ErrorCode.Xml,"CellsColor"+namespaceUri);
}
if(reader.NodeType != XmlNodeType.Element || reader.LocalName != "CellsColor"){
throw new FormulaException3(ErrorCode.Xml,"CellsColor");
}
XmlNameTable nameTable = reader.NameTable;
mainNamespace = nameTable.Add(namespaceUri);
NamespaceUri = nameTable.Add("CellsColor");
if(!reader.HasAttributes){
return;
}
// Every attribute not matching the skipped name is copied into the workbook's ExtraAttributes as a
// name/value pair.
while(reader.MoveToNextAttribute()){
if(reader.Name == "CellsColor" || reader.Name == "CellsColor"){
continue;
}
workbook.Properties.ExtraAttributes.Add((object)new AttributePair(reader.Name,reader.Value));
}
// Returns the cursor from the last attribute to the element itself, so the caller resumes from the
// root start tag.
reader.MoveToElement();
}

internal void ReadSheetElements(XmlTextReader reader,bool isExtended)
{
if(reader.IsEmptyElement){
reader.Skip();
return;
}
CellCollection2 cells = new CellCollection2(workbook);
int collectionIndex = 0;
ArrayList rangeList = new ArrayList();
bool hasChildren = false;
string reference = reader.GetAttribute("ref","");
// In the extended form, ranges come from a child element's text and the collection is registered
// only if it already holds cells. Otherwise ranges come from the "text" attribute and the
// collection is registered before its children are read.
if(isExtended){
reader.Read();
while(reader.NodeType != XmlNodeType.EndElement){
reader.MoveToContent();
if(reader.NodeType != XmlNodeType.Element){
reader.Skip();
continue;
}
if(reader.LocalName == "CellsColor"){
bool found = this.ReadChildElements(reader,cells,true);
if(found){
hasChildren = true;
}
}
else if(reader.LocalName == "CellsColor"){
string text = reader.ReadString();
if(text != null && text.Length > 0){
ParseStyleItems(text,rangeList);
}
cells.ranges.AddRange((ICollection)rangeList);
if(reference != "CellsColor" && cells.CellCount > 0){
collectionIndex = workbook.GetCellCollections().Register(cells);
cells.Sheet = workbook.GetCellCollections();
}
}
else{
reader.Skip();
}
}
reader.ReadEndElement();
}
else{
string text = reader.GetAttribute("text","");
if(text != null && text.Length > 0){
ParseStyleItems(text,rangeList);
}
cells.ranges.AddRange((ICollection)rangeList);
if(reference != "CellsColor"){
collectionIndex = workbook.GetCellCollections().Register(cells);
cells.Sheet = workbook.GetCellCollections();
}
reader.Read();
while(reader.NodeType != XmlNodeType.EndElement){
reader.MoveToContent();
if(reader.NodeType != XmlNodeType.Element){
reader.Skip();
continue;
}
if(reader.LocalName == "CellsColor"){
bool found = this.ReadChildElements(reader,cells,false);
if(found){
hasChildren = true;
}
}
else{
reader.Skip();
}
}
}
reader.ReadEndElement();
// If no child element reported a cell, the collection registered above is removed again.
if(hasChildren){
if(HasUniformKeys(cells)){
SortAttributes(cells);
}
}
else{
workbook.GetCellCollections().RemoveAt(collectionIndex);
}
if(reference != "CellsColor"){
return;
}
if(workbook.Chunks == null || workbook.Chunks.Count <= 0){
return;
}
ChunkInfo chunk = null;
// The chunk is found by the first range's first row and column, or is chunk 0 when no range was
// parsed.
if(rangeList.Count > 0){
CellRange5 firstRange = (CellRange5)rangeList[0];
chunk = workbook.Chunks.GetChunk(firstRange.FirstRow,firstRange.FirstColumn);
}
else{
chunk = workbook.Chunks.GetChunk(0);
}
if(chunk == null){
return;
}
CellGroupList groups = chunk.GetGroups();
if(groups == null){
return;
}
for(int i = 0;i < groups.Count;i++){
CellEntry3 entry = groups.GetEntry(i);
// Each group whose StartOffset equals the first cell's offset receives this collection, flagged as
// filtered.
if(cells.CellCount > 0 && entry.StartOffset == cells.GetCell(0).Offset()){
entry.Cells = cells;
entry.Cells.IsFiltered = true;
}
}
}

/// <summary>
/// Returns true only for two or more cells where some cell's offset exceeds the lowest offset
/// before it. Offsets 5,3,4 give true because 4 &gt; 3. Offsets 5,3,1 give false.
/// </summary>
private bool HasUniformKeys(CellCollection2 cells)
{
if(cells.CellCount <= 1){
return false;
}
bool result = false;
int lowestOffset = cells.GetCell(0).Offset();
for(int i = 1;i < cells.CellCount;i++){
FormulaCell cell = cells.GetCell(i);
if(lowestOffset >= cell.Offset()){
lowestOffset = cell.Offset();
}
else{
result = true;
}
}
return result;
}

/// <summary>
/// Copies the cells into an array, sorts it with IndexedItemComparer, then rebuilds the cell list
/// in that order.
/// </summary>
private void SortAttributes(CellCollection2 cells)
{
int count = cells.CellCount;
FormulaCell[] array = new FormulaCell[cells.CellCount];
for(int i = 0;i < count;i++){
array[i] = cells.GetCell(i);
}
IComparer comparer = new IndexedItemComparer();
Array.Sort((Array)array,comparer);
cells.CellList().Clear();
for(int i = 0;i < count;i++){
cells.CellList().Add((object)array[i]);
}
}

private void ReadItemElement(XmlTextReader reader,FormulaCell cell)
{
reader.Read();
while(reader.NodeType != XmlNodeType.EndElement){
reader.MoveToContent();
if(reader.NodeType != XmlNodeType.Element){
reader.Skip();
continue;
}
// Only Display children are examined. Inside them, each Value element's text becomes the cell's
// name, and all other elements are skipped.
if(!(reader.LocalName == "Display")){
reader.Skip();
continue;
}
reader.Read();
while(reader.NodeType != XmlNodeType.EndElement){
reader.MoveToContent();
if(reader.NodeType != XmlNodeType.Element){
reader.Skip();
continue;
}
if(reader.LocalName == "Value"){
cell.Name(reader.ReadElementString());
}
else{
reader.Skip();
}
}
reader.ReadEndElement();
}
reader.ReadEndElement();
}
}
