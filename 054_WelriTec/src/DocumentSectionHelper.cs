/*
 * AddSection builds a new Section for the context's document, appends it, makes its Body the
 * active object and reads the child content into it, then calls MoveUpTo for Body and then for
 * Section.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.OMath;

internal class DocumentSectionHelper
{
    // Methods
    private DocumentSectionHelper()
    {
    }

    internal static void AddSection(sprῪ context)
    {
        Document document = context.__n72e339a6c48df2d7f70e5ceb();
        Section item = new Section(document);
        context.AppendObject(item);
        context.SetActiveObject(item.Body);
        ReadSectionContent(context);
        context.MoveUpTo(DocumentObjectType.Body);
        context.MoveUpTo(DocumentObjectType.Section);
    }

    private static void ReadSectionContent(sprῪ context)
    {
        spr᳦ source = context.Source();
        source.ᜨ();
        string elementName = source.ᜭ();
        while (source.ᜃ(elementName))
        {
            string str = source.ᜭ();
            if (str == BookmarkStart.b("", 0x12))
            {
                // This cast relies on AddSection having made the new section's Body the active
                // object before reading began.
                Body body = (Body) context.CurrentObject();
                sprṤ.ConvertSection(context, body.ParentSection);
            }
            else
            {
                // Every other child name is passed to sprᝓ.ᜂ with the same context.
                sprᝓ.ᜂ(context);
            }
        }
    }
}
