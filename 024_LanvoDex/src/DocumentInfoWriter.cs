/*
 * Writes one fixed block of document metadata through an ActionWriter2. It opens a "crl:items"
 * entry and gives it five constant flags. It then writes the caller's text fields, the starting
 * date, the optional ending and due dates, and the rules, in that order. The constructor is
 * private, so the class is used only through its static methods.
 */
using System;

internal class DocumentInfoWriter
{
    private DocumentInfoWriter()
    {
    }

    public static void WriteDocumentInfo(ActionWriter2 writer, string comment, string itemType, string resourceType, string type, string authority, string status, string approval, DateTime starting, DateTime ending, DateTime due, string rules)
    {
        writer.ᜇ("crl:items");
        writer.ᜀ("Ordered", "true");
        writer.ᜀ("Normative", "false");
        writer.ᜀ("List", "true");
        writer.ᜀ("Global", "true");
        writer.ᜀ("Abstract", "false");
        writer.ᜂ("Comment", comment);
        writer.ᜂ("ItemType", itemType);
        writer.ᜂ("ResourceType", resourceType);
        writer.ᜂ("Type", type);
        writer.ᜂ("Authority", authority);
        writer.ᜂ("Status", status);
        writer.ᜁ("Approval", approval);
        // Starting goes straight to the writer, so unlike Ending and Due it is written even when
        // it holds the default DateTime.
        writer.ᜀ("Starting", starting);
        WriteDateElement(writer, "Ending", ending);
        WriteDateElement(writer, "Due", due);
        writer.ᜂ("Rules", rules);
        writer.ᜂ();
    }

    private static void WriteDateElement(ActionWriter2 writer, string name, DateTime date)
    {
        // default(DateTime) has Year 1, so an unset date emits nothing, while a date from year 2
        // on is written.
        if (date.Year > 1)
        {
            writer.ᜉ("cri:" + name);
            writer.ᜀ("rdf:resource", "");
            writer.ᜄ(NumberFormatter.FormatDateDefault(date));
            writer.ᜄ();
        }
    }
}
