/// <summary>
/// Sorts a style sheet's resource files by their format and writes them into a new file that is
/// added to the same sheet; the private constructor leaves only the static entry point. Files with
/// one of the listed tag formats become defaults keyed by extension, "body" files are skipped, and
/// all others become overrides keyed by path. Two fixed defaults are written between the two
/// groups.
/// </summary>
internal class StyleSerializer
{
   private StyleSerializer()
   {
   }

   public static void WriteStyles(StyleSheet A_0, bool A_1)
   {
      BookmarkTable spr1011_1 = new BookmarkTable();
      BookmarkTable spr1013_1 = new BookmarkTable();
      foreach (ResourceFile current in (System.Collections.IEnumerable)A_0.GetFiles())
      {
         switch (current.Format())
         {
            case "body":
               break;
            case "p":
            case "div":
            case "b":
            case "i":
            case "font":
            case "span":
            case "strong":
            case "a":
               // Indexer assignment lets a later file with the same extension replace an earlier
               // one.
               spr1011_1[(object)current.Extension()] = (object)current.Format();
               break;
            default:
               spr1013_1.Add((object)current.Path(), (object)current.Format());
               break;
         }
      }
      // The new file is added only after the loop, so it is not classified itself and the
      // collection is not changed while it is being enumerated.
      ResourceFile file = new ResourceFile("", "");
      A_0.GetFiles().Add(file);
      ArchiveStreamWriter writer = new ArchiveStreamWriter(file.Content(), A_1);
      writer.BeginSection("");
      writer.WriteAttribute("", "");
      foreach (System.Collections.DictionaryEntry entry in spr1011_1)
         WriteDefault((string)entry.Key, (string)entry.Value, writer);
      WriteDefault("li-kthlabel", "li-kthlabel", writer);
      WriteDefault("htmlbody0", "htmlbody0", writer);
      foreach (System.Collections.DictionaryEntry entry in spr1013_1)
         WriteOverride((string)entry.Key, (string)entry.Value, writer);
      writer.Flush();
   }

   private static void WriteOverride(string A_0, string A_1, ArchiveStreamWriter A_2)
   {
      A_2.WriteText("");
      A_2.WriteAttribute("", A_0);
      A_2.WriteAttribute("", A_1);
      A_2.EndLine();
   }

   private static void WriteDefault(string A_0, string A_1, ArchiveStreamWriter A_2)
   {
      A_2.WriteText("");
      A_2.WriteAttribute("", A_0);
      A_2.WriteAttribute("", A_1);
      A_2.EndLine();
   }
}
