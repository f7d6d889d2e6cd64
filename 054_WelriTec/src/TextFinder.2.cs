/*
 * Searches paragraphs, nested bodies, tables and inline content controls for a regular expression
 * and returns the hits as text selections. FindInParagraph matches a paragraph's own text, then
 * goes down into bodies gathered from its items and into inline tag content, stopping early when
 * only the first hit is wanted. FindInBody and FindInBodyRange walk body items in order and return
 * the first non-null result from a paragraph or a table. Each paragraph visited by
 * FindInParagraphRange is recorded in a per-thread list. FindAll matches against the joined text
 * of those recorded paragraphs, so a hit can cross paragraph boundaries, and CreateSelections maps
 * it back to ranges in each paragraph.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class TextFinder
{
 /// <summary>
 /// Each thread gets its own instance, created on first call, so the recorded paragraph list also
 /// lives per thread and persists between searches until FindAll clears it.
 /// </summary>
 [ThreadStatic] public static TextFinder Instance; public static TextFinder GetInstance()
{
if (Instance == null) {
Instance = new TextFinder();}
return Instance;}
/// <summary>
/// Paragraphs recorded by FindInParagraphRange, in visiting order, which FindAll relies on when it
/// joins their text.
/// </summary>
private List<Paragraph> paragraphs; internal List<Paragraph> GetParagraphs()
{
if (paragraphs == null) {
paragraphs = new List<Paragraph>();}
return paragraphs;}
public TextSelectionList FindInParagraph(Paragraph paragraph, Regex pattern, bool firstOnly)
{
TextSelectionList selections = new TextSelectionList();
string text = paragraph.Text; MatchCollection matches = pattern.Matches(text);
// Each match becomes a selection from Index to one past its last character; a match at 3 of length
// 4 gives 3 to 7.
if (matches.Count > 0) {
foreach (Match match in matches) {
int start = match.Index;
int end = match.Index + match.Length;
TextSelection selection = new TextSelection(paragraph, start, end);
 selection.cgs = selections;
selections.Add(selection);
if (firstOnly) {
break;}}}
// With firstOnly set, FindInParagraphItems returns at once if the paragraph's own text already
// produced a hit.
FindInParagraphItems(paragraph, pattern, firstOnly, selections);
return selections;}

private static void FindInParagraphItems(Paragraph paragraph, Regex pattern, bool firstOnly, TextSelectionList selections)
{
if (firstOnly && selections.Count > 0) {
return;}
foreach (ParagraphBase item in paragraph.Items) {
if (firstOnly && selections.Count > 0) {
return;}
List<Body> bodies = RegexHelper.CollectBodies(item);
if (bodies.Count > 0) {
foreach (Body body in bodies) {
// aio yields one selection or null; the break leaves this item's bodies after the first hit, and
// the check at the top of the item loop then ends the search.
if (firstOnly) {
TextSelection found = body.aio(pattern);
if (found != null) {
selections.Add(found);
break;}}
else {
TextSelectionList found = body.aip(pattern);
if (found != null && found.Count > 0) {
selections.AddRange(found);}}}}
else if (item is StructureDocumentTagInline) {
TextSelectionList found = FindInInlineContent(((StructureDocumentTagInline)item).SDTContent, pattern, firstOnly);
if (found != null && found.Count > 0) {
selections.AddRange(found);}}
bodies.Clear();
bodies = null;}}

/// <summary>
/// Works like FindInParagraph, but over inline content-control text and items.
/// </summary>
private static TextSelectionList FindInInlineContent(SDTInlineContent content, Regex pattern, bool firstOnly)
{
TextSelectionList selections = new TextSelectionList();
string text = content.Text; MatchCollection matches = pattern.Matches(text);
if (matches.Count > 0) {
foreach (Match match in matches) {
int start = match.Index;
int end = match.Index + match.Length;
TextSelection selection = new TextSelection(content, start, end);
 selection.cgs = selections;
selections.Add(selection);
if (firstOnly) {
break;}}}
FindInInlineContentItems(content, pattern, firstOnly, selections);
return selections;}

private static void FindInInlineContentItems(SDTInlineContent content, Regex pattern, bool firstOnly, TextSelectionList selections)
{
if (firstOnly && selections.Count > 0) {
return;}
foreach (ParagraphBase item in content.Items) {
if (firstOnly && selections.Count > 0) {
return;}
List<Body> bodies = RegexHelper.CollectBodies(item);
if (bodies.Count > 0) {
foreach (Body body in bodies) {
if (firstOnly) {
TextSelection found = body.aio(pattern);
if (found != null) {
selections.Add(found);
break;}}
else {
TextSelectionList found = body.aip(pattern);
if (found != null && found.Count > 0) {
selections.AddRange(found);}}}}
else if (item is StructureDocumentTagInline) {
TextSelectionList found = FindInInlineContent(((StructureDocumentTagInline)item).SDTContent, pattern, firstOnly);
if (found != null && found.Count > 0) {
selections.AddRange(found);}}
bodies.Clear();
bodies = null;}}

public TextSelection[] FindInBody(Body body, Regex pattern)
{
// An empty body returns null instead of running the range search with an end index of -1.
if (body.Items.Count == 0) {
return null;}
return FindInBodyRange(body, pattern, 0, body.Items.Count - 1);}

public TextSelection[] FindInBodyRange(Body body, Regex pattern, int startIndex, int endIndex)
{
TextSelection[] result = null;
Paragraph paragraph = null; Table table = null;
// endIndex is inclusive.
for (int i = startIndex; i <= endIndex; i++) {
if (body.Items[i] is Paragraph) {
paragraph = (Paragraph)body.Items[i];
// Only bodies nested in the paragraph's items are searched here, while the paragraph's own text is
// matched only through FindAll. A paragraph with no nested hit is therefore retried together with
// every paragraph recorded so far.
result = FindInParagraphRange(paragraph, pattern, 0, paragraph.Items.Count - 1);
if (result != null) {
return result;}
result = FindAll(pattern);
if (result != null) {
return result;}}
else if (body.Items[i] is Table) {
table = (Table)body.Items[i];
result = FindInTable(table, pattern);
if (result != null) {
return result;}}}
// Paragraphs recorded while searching tables are joined only by this last call.
return FindAll(pattern);}

internal TextSelection[] FindInParagraphRange(Paragraph paragraph, Regex pattern, int startIndex, int endIndex)
{
// The paragraph is recorded before the item loop, so even one with no items (end index -1, no
// iterations) takes part in FindAll; Contains keeps duplicates out.
if (!GetParagraphs().Contains(paragraph)) {
GetParagraphs().Add(paragraph);}
TextSelectionList selections = null;
int i = startIndex;
for (; i <= endIndex; i++) {
ParagraphBase item = paragraph[i];
List<Body> bodies = RegexHelper.CollectBodies(item);
if (bodies.Count > 0) {
TextSelection[] found = null;
foreach (Body body in bodies) {
// Nested bodies record their own paragraphs in the shared list and may call FindAll, which can
// clear it.
found = FindInBody(body, pattern);
if (found != null) {
if (selections == null) {
selections = new TextSelectionList();}
selections.AddRange(found);}}}
bodies.Clear();
bodies = null;}
if (selections == null) {
return null;}
if (selections.Count > 0) {
return selections.ToArray();}
return null;}

internal TextSelection[] FindAll(Regex pattern)
{
// Nothing has been recorded, or the last successful FindAll cleared the list.
if (paragraphs == null) {
return null;}
if (paragraphs.Count == 0) {
return null;}
string text = string.Empty; Paragraph paragraph = null; Match match = null;
System.Text.StringBuilder builder = new System.Text.StringBuilder();
int i = 0; int count = paragraphs.Count;
for (; i < count; i++) {
paragraph = paragraphs[i];
builder.Append(paragraph.Text);}
// Only the first match is used. Paragraphs are joined without a separator, so with "ab" and "cd"
// the pattern "bc" matches across the boundary.
text = builder.ToString(); match = pattern.Match(text);
if (!match.Success) {
return null;}
int start = match.Index;
int end = start + match.Length;
TextSelectionList selections = null;
// When the match covers the whole joined text, every non-empty paragraph is selected whole (every
// paragraph when the match is empty).
if (start == 0 && end == text.Length) {
selections = new TextSelectionList();
foreach (Paragraph item in paragraphs) {
if (match.Length == 0 || item.Text.Length > 0) {
selections.Add(new TextSelection(item, 0, item.Text.Length));}}}
else {
selections = CreateSelections(paragraphs, match);}
if (selections == null || selections.Count == 0) {
return null;}
// The list is cleared only after a result is found, so unmatched paragraphs carry over into later
// searches.
paragraphs.Clear();
return selections.ToArray();}

internal TextSelection[] FindInTable(Table table, Regex pattern)
{
TextSelection[] result = null;
// Cells are searched row by row, and the first cell with a result ends the search.
foreach (TableRow row in table.Rows) {
foreach (TableCell cell in row.Cells) {
result = FindInBody(cell, pattern);
if (result != null) {
return result;}}}
return result;}

/// <summary>
/// Rebuilds each paragraph's offset in the joined text and cuts the match down to each paragraph it
/// touches.
/// </summary>
private TextSelectionList CreateSelections(List<Paragraph> items, Match match)
{
int matchStart = match.Index;
int matchEnd = matchStart + match.Length;
string text = string.Empty;
int paragraphStart = 0; int paragraphEnd = 0;
TextSelectionList selections = null;
foreach (Paragraph paragraph in items) {
int start = -1; int end = -1;
paragraphStart = text.Length;
text += paragraph.Text;
paragraphEnd = text.Length;
// When a non-empty match starts exactly at a paragraph's end, nothing is added there, and the next
// paragraph passes this check too, starting a fresh list at offset 0.
if (matchStart >= paragraphStart && matchStart <= paragraphEnd) {
selections = new TextSelectionList();
start = matchStart - paragraphStart;}
if (matchEnd >= paragraphStart && matchEnd <= paragraphEnd) {
end = matchEnd - paragraphStart;}
if (start != -1 && end != -1) {
selections.Add(new TextSelection(paragraph, start, end));
return selections;}
// For paragraphs "ab", "cd", "ef" and a match from 1 to 5: the first gives 1 to 2, the middle lies
// wholly inside and gives 0 to 2, and the last gives 0 to 1 and returns.
if (start == -1 && end == -1) {
if (paragraphStart > matchStart && paragraphEnd < matchEnd && paragraph.Text != string.Empty) {
selections.Add(new TextSelection(paragraph, 0, paragraph.Text.Length));}
continue;}
if (start != -1 && start < paragraph.Text.Length) {
selections.Add(new TextSelection(paragraph, start, paragraph.Text.Length));
continue;}
if (end != -1 && end <= paragraph.Text.Length) {
selections.Add(new TextSelection(paragraph, 0, end));
return selections;}}
return selections;}

}
