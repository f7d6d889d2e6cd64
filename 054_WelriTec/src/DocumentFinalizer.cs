/// <summary>
/// Loops on the importer's tokenizer for as long as the reader's ᜃ check holds, letting
/// TableWriter.ᜀ take any element it claims. Each element whose name matches is passed to spr⁔.ᜀ
/// and counted, and any other element is skipped with reader.ᜂ. If more than one matching element
/// was read, the document's background shape is cleared and hidden in the view setup. Style changes
/// are applied at the end in every case.
/// </summary>
internal class DocumentFinalizer
{
    private DocumentFinalizer()
    {
    }

    internal static void ExportPageSetup(DocumentImporter importer)
    {
        string text = null;
        int count = 0;
        AttributeReader reader = importer.Tokenizer();
        int num = 6;
        while (reader.ᜃ(WelriTec.BookmarkStart.b("", num)))
        {
            if (TableWriter.ᜀ(importer, true))
            {
                continue;
            }
            if ((text = reader.ᜭ()) != null && text == WelriTec.BookmarkStart.b("", num))
            {
                spr⁔.ᜀ(importer);
                count++;
            }
            else
            {
                reader.ᜂ();
            }
        }
        if (count > 1)
        {
            importer.Document().ᜁ((WelriTec.Fields.ShapeObject)null);
            importer.Document().ViewSetup.DisplayBackgroundShape = false;
        }
        importer.ApplyStyleChanges(true, true);
    }
}
