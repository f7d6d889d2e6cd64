/*
 * Writes comments and symbols into markup through a shared document context, and checks row
 * properties through a table style's chain of base styles. FieldResultWriter first checks nesting,
 * then either hands the object to its CommentWriter while the context is buffering or, on the
 * primary channel only, writes the elements itself. WriteComment and EndComment are called as a
 * pair around one comment and switch the context's in-comment flag on and off.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;
internal class FieldResultWriter
{
 private readonly CommentWriter commentWriter;
 private readonly ParagraphBookmarker bookmarker;
 private readonly DocumentContext2 context;
 internal FieldResultWriter(DocumentContext2 documentContext)
 {
  context = documentContext;
  bookmarker = new ParagraphBookmarker (context);
  commentWriter = new CommentWriter (context);
 }
 internal WriteResult WriteComment(Comment comment)
 {
  int key = 2;
  // A comment whose parent is a ContainerObject is skipped when the context does not allow
  // nesting, and this happens before any state changes.
  if (comment.ParentObject is ContainerObject && !context.AllowsNested ())
   return WriteResult.Skip;
  // The in-comment flag is set before the buffering check, so it is also on for comments queued in
  // the CommentWriter.
  context.SetInComment (true);
  if (context.IsBuffering ())
  {
   commentWriter.Add (comment);
   return WriteResult.Continue;
  }
  if (context.GetChannel () == Channel.Primary)
  {
   MarkupWriter writer = context.GetWriter ();
   bookmarker.InsertBookmark ();
   writer.WriteStartElement (BookmarkStart.b("" ,  key));
   writer.WriteAttribute (BookmarkStart.b("" ,  key) ,  comment.Format.Author);
   DateTime date = comment.Format.DateTime;
   writer.WriteAttribute (BookmarkStart.b("" ,  key) ,  string.Concat(
    date.ToString (BookmarkStart.b("" ,  key)) ,  BookmarkStart.b("" ,  key)));
   writer.WriteAttribute (BookmarkStart.b("" ,  key) ,  comment.Format.Initial);
  }
  return WriteResult.Continue;
 }
 internal WriteResult EndComment(Comment comment)
 {
  int key = 7;
  // This must follow the matching WriteComment: on the primary channel it closes the element that
  // WriteComment opened, and the flag is cleared on every channel.
  if (context.GetChannel () == Channel.Primary)
  {
   context.GetWriter ().WriteEndElement (BookmarkStart.b("" ,  key));
   bookmarker.InsertStartBookmark ();
  }
  context.SetInComment (false);
  return WriteResult.Continue;
 }

 internal WriteResult WriteSymbol(Symbol symbol)
 {
  int key = 18;
  if (symbol.ParentObject is ContainerObject && !context.AllowsNested ())
   return WriteResult.Skip;
  if (context.IsBuffering ())
  {
   commentWriter.Add (symbol);
   return WriteResult.Continue;
  }
  if (context.GetChannel () == Channel.Primary)
  {
   context.GetWriter ().WriteStartElement (BookmarkStart.b("" ,  key));
   // The font name comes from the CommentWriter and is written raw, and the text is the symbol's
   // single character.
   context.GetWriter ().WriteAttributeRaw (BookmarkStart.b("" ,  key) ,  commentWriter.GetFontName ());
   MarkupWriter writer = context.GetWriter ();
   char character = symbol.Text;
   writer.WriteText (character.ToString ());
   context.GetWriter ().WriteEndElement (BookmarkStart.b("" ,  key));
  }
  return WriteResult.Continue;
 }
}
internal class RowStyleHelper
{
 private RowStyleHelper()
 {
 }

 internal static bool HasRowProperty(Document document,  RowFormat format,  int key)
 {
  // The explicit cast throws if the style found is not a TableStyleDefinition; a null result
  // passes through and makes the method return false.
  TableStyleDefinition style = (TableStyleDefinition)document.Styles.FindById(format.Istd, false);
  // The loop walks from the format's style up through its base styles until null, checking shading
  // before row format at each level, and the first hit returns true.
  while (style != null)
  {
   if (style.GetShading().HasKey(key))
    return  true;
   if (style.GetRowFormat().HasKey(key))
    return  true;
   style = style.BaseTableStyle();
  }
  return  false;
 }

 internal static int ToNativeValue(TextEffects value)
 {
  // XOR with 1536 is its own inverse, so FromNativeValue undoes it: 1 maps to 1537, and 1537 maps
  // back to 1.
  return ((int) value) ^ 1536;
 }

 internal static TextEffects FromNativeValue(int value)
 {
  return (TextEffects ) (value ^ 1536);
 }
}
