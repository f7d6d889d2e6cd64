/*
 * Reads a list element from the shared stream reader and sets up its list template, its style and,
 * when needed, a level override. EnsureListStyle reads the list kind, updates the context's active
 * flag and level, then hands each child to ReadListItems or ApplyStartAt. ReadListItems calls
 * EnsureListStyle again for nested lists, so the context level tracks the nesting depth and
 * returns to its earlier value on exit.
 */
using System;
using WelriTec;
using WelriTec.Formatting;
internal class ListStyleApplier
{
 private ListStyleApplier()
 {
 }

 internal static void EnsureListStyle(DocumentContext4 context ,  DocumentObject owner ,  ListTemplate template)
 {
  int key = 14;
  DocumentStreamReader reader = context.GetReader ();
  int listKind = ReadListKind (context);
  // Inside an enclosing list the flag is forced on; at top level a kind of 1 turns it on, 0 turns
  // it off, and -1 leaves it unchanged.
  if (context.GetLevel () != -1)
   context.SetListActive (true);
  else if (listKind == 1)
   context.SetListActive (true);
  else if (listKind == 0)
   context.SetListActive (false);
  // The level rises here and falls at the end, so a top-level list that starts at -1 uses level 0.
  context.SetLevel (context.GetLevel () + 1);
  string styleName = context.GetListName ();
  Document document = context.GetDocument ();
  // A new template is built when none was passed or when the list name differs from the given
  // template's style name.
  if (template == null || (styleName != null && styleName != template.GetStyleName ()))
  {
   template = context.GetListFactory ().CreateListTemplate (styleName ,  (string)null ,  context.GetListKind ()) as ListTemplate;
   template.Style.Name = styleName;
   if (document.ListStyles.FindByName (styleName) == null)
   {
    document.ListStyles.Add (template.Style);
   }
   else if (listKind != 1)
   {
    string overrideName = string.Concat (BookmarkStart.b("" ,  key) ,  Guid.NewGuid ());
    if (document.ListOverrides.FindByName (overrideName) == null)
    {
     int count = document.ListOverrides.Count;
     ListOverride listOverride = new ListOverride (document ,  count + 1);
     listOverride.Name = overrideName;
     document.ListOverrides.Add (listOverride);
     template.Name = overrideName;
    }
   }
  }
  while (reader.ReadChild (BookmarkStart.b("" ,  key)))
  {
   string name = reader.GetName ();
   if (name == BookmarkStart.b("" ,  key))
    ReadListItems (context ,  owner ,  BookmarkStart.b("" ,  key) ,  template);
   else if (name == BookmarkStart.b("" ,  key))
    ApplyStartAt (context ,  owner ,  template);
   else
    reader.Skip ();
   context.SetListActive (true);
  }
  context.SetLevel (context.GetLevel () - 1);
  if (context.GetLevel () == -1)
   context.SetListActive (false);
 }

 private static int ReadListKind(DocumentContext4 context)
 {
  int key = 11;
  context.SetListName ((string)null);
  DocumentStreamReader reader = context.GetReader ();
  // -1 means that neither name was seen; the first name gives 1 or 0 depending on its value.
  int result = -1;
  while (reader.Read ())
  {
   if (context.ReadCommonElement (reader))
    continue;
   string name = reader.GetName ();
   if (name == null)
    continue;
   if (name == BookmarkStart.b("" ,  key))
    result = reader.GetValue () == BookmarkStart.b("" ,  key) ? 1 : 0;
   else if (name == BookmarkStart.b("" ,  key))
    result = 1;
  }
  return result;
 }

 private static void ApplyStartAt(DocumentContext4 context ,  DocumentObject owner ,  ListTemplate template)
 {
  int key = 8;
  DocumentStreamReader reader = context.GetReader ();
  int startAt = 1;
  while (reader.Read ())
  {
   string name = reader.GetName ();
   if (name == null || name != BookmarkStart.b("" ,  key))
    continue;
   if (template != null)
    template.Style.Levels[context.GetLevel ()].StartAt = reader.GetIntValue ();
   startAt = reader.GetIntValue ();
  }
  // Only a template that carries an override name gets an override level at the current level,
  // linked to the style's level and starting at the last value read, which defaults to 1.
  if (template.Name != null)
  {
   string overrideName = template.Name;
   ListOverride listOverride = context.GetDocument ().ListOverrides.FindByName (overrideName);
   OverrideLevelFormat levelFormat = new OverrideLevelFormat (context.GetDocument ());
   listOverride.GetLevels ().Add (context.GetLevel () ,  levelFormat);
   levelFormat.OverrideStartAtValue = true;
   levelFormat.OverrideListLevel = context.GetDocument ().ListStyles.FindByName (template.GetStyleName ()).Levels[context.GetLevel ()];
   listOverride.GetLevels ().Get (context.GetLevel ()).StartAt = startAt;
  }
  ReadListItems (context ,  owner ,  BookmarkStart.b("" ,  key) ,  template);
 }

 private static void ReadListItems(DocumentContext4 context ,  DocumentObject owner ,
  string parentName ,  ListTemplate template)
 {
  int key = 0;
  DocumentStreamReader reader = context.GetReader ();
  bool isFirst = true;
  while (reader.ReadChild (parentName))
  {
   string name = reader.GetName ();
   if (name == BookmarkStart.b("" ,  key) || name == BookmarkStart.b("" ,  key))
   {
    // owner is passed by ref, so a replacement made by ApplyListFormat is used for later items,
    // and only the first item gets isFirst set to true.
    ParagraphFormatter2.ApplyListFormat (context ,  reader.GetName () ,  ref owner ,  template ,  isFirst);
    isFirst = false;
   }
   else if (name == BookmarkStart.b("" ,  key))
   {
    // A nested list recurses here, which raises the level for its items.
    EnsureListStyle (context ,  owner ,  template);
   }
   else
   {
    reader.Skip ();
   }
  }
 }
}
