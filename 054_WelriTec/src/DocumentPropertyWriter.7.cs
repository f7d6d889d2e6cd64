/*
 * Writes a document's core properties through a PropertyWriter in a fixed order, starting with ᜈ
 * and ending with ᜎ, and sends the modified and last-printed dates through WriteDate so that unset
 * dates are left out.
 */
using System;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class DocumentPropertyWriter
{
    private DocumentPropertyWriter()
    {
    }

    /// <summary>
    /// Writes the core document properties.
    /// </summary>
    public static void WriteCoreProperties(PropertyWriter writer, string title, string subject, string author, string keywords, string description, string lastModifiedBy, string revision, DateTime created, DateTime modified, DateTime lastPrinted, string category)
    {
        writer.ᜈ("0130300");
        writer.ᜇ("0130300", "0130394");
        writer.ᜇ("0130300", "0130399");
        writer.ᜇ("0130300", "0130398");
        writer.ᜇ("0130300", "0130397");
        writer.ᜇ("0130300", "0130396");
        writer.ᜉ("0130300", title);
        writer.ᜉ("0130300", subject);
        writer.ᜉ("0130300", author);
        writer.ᜉ("0130300", keywords);
        writer.ᜉ("0130300", description);
        writer.ᜉ("0130300", lastModifiedBy);
        writer.ᜈ("0130300", revision);
        writer.ᜀ("0130300", created);
        // Created goes straight to ᜀ, but these two dates can be skipped.
        WriteDate(writer, "0130300", modified);
        WriteDate(writer, "0130300", lastPrinted);
        writer.ᜉ("0130300", category);
        writer.ᜎ();
    }

    private static void WriteDate(PropertyWriter writer, string name, DateTime date)
    {
        // default(DateTime) and DateTime.MinValue both have Year 1, so they write nothing; a date
        // in year 2 or later is written.
        if (date.Year <= 1)
        {
            return;
        }

        // The element name is the given name with a fixed prefix in front; the date goes through
        // sprṼ.ᜄ before ᜅ receives it.
        writer.ᜊ("0130300" + name);
        writer.ᜇ("0130300", "0130394");
        writer.ᜅ(sprṼ.ᜄ(date));
        writer.ᜐ();
    }
}
