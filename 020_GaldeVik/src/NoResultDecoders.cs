// The decoders that eight registered handlers hand a scanned document to. No folder holds them
// and no caller shows their symbology well enough to write them, so each adds no result. What the
// callers show (handler flag, and the check the check-digit factory gives that flag):
// PrimaryValidator: 0x40000, GTIN mod 10; its handler twins the one of BarcodeValidator (EAN-13
// with a hidden three-digit prefix). ImageWriter (ᜇ) and sprᤫ (ᜫ): GTIN mod 10, UPC/EAN family.
// ContentRewriter: two flags (ᜩ, ᜪ), both GTIN mod 10; perhaps UPC-E (BarcodeEncoder.3.cs holds a
// UPC-E decoder over other types). sprុ (ᜰ): weights 8 6 4 2 3 5 9 7 mod 11. PatternEncoder2
// (0x400000, no check), BarcodeWriter2 (ᜎ) and DocumentConverter (ᜁ): nothing to go on.
internal static class PrimaryValidator { internal static int ProcessItems(Document2 document) { return 0; } }
internal static class sprុ { internal static int ᜀ(Document2 document) { return 0; } }
internal static class ImageWriter { internal static int ᜀ(Document2 document) { return 0; } }
internal static class ContentRewriter { internal static int RewriteTags(Document2 document) { return 0; } }
internal static class sprᤫ { internal static int ᜀ(Document2 document) { return 0; } }
internal static class PatternEncoder2 { internal static int EncodeRows(Document2 document) { return 0; } }
internal static class BarcodeWriter2 { internal static int WriteCodes(Document2 document) { return 0; } }
internal static class DocumentConverter { internal static int ProcessDocument(Document2 document) { return 0; } }

// The PDF417 step's row collector stands in no folder either: it collects no rows.
internal class SegmentCollector { internal PathBuilderList Collect(sprᤠ context) { return new PathBuilderList(); } }

// The handler of the MSI flag (0x800000, whose check the factory makes the MSI mod 10 check): it
// hands the scanned document to the MSI decoder, CheckDigitFilter, which reads the MSI table.
internal class sprᤵ : HandlerBase, IHandler
{
    public override void Handle(object sender, NodeEventArgs args) { CheckDigitFilter.Apply(args.ᜀ()); }

    public void Register(ElementNode node) { node.Dispatch(new sprᤵ()); }
}

// The handler of the Code 11 table's flag (ᜃ, for which the factory has no check: the Code 11
// decoder, DoubleCheckDigitProcessor, asks for the Code 11 check by name).
internal class sprᢩ : HandlerBase, IHandler
{
    public override void Handle(object sender, NodeEventArgs args) { DoubleCheckDigitProcessor.ProcessItems(args.ᜀ()); }

    public void Register(ElementNode node) { node.Dispatch(new sprᢩ()); }
}

// The handler of the EAN-8 flag (Default2: the EAN-8 table's flag, whose check the factory makes
// the GTIN mod 10 check). No folder holds its decoder, so it reads the EAN-8 table itself and keeps
// the symbols whose check digit holds, split into text and check digit as the other decoders do.
internal class spr្ : HandlerBase, IHandler
{
    public override void Handle(object sender, NodeEventArgs args)
    {
        Document2 document = args.ᜀ();
        foreach (BarcodeItem item in BarcodeEncoder.BuildSegments(document, false, ServiceLocator.GetFileReader()))
        {
            string text = item.Text();
            CheckDigitBase check = text.Length == 8 ? new EncoderFactory().CreateEncoder(item.Category, text.Substring(0, 7)) : null;
            if (check != null && check.Compute() == text.Substring(7))
            {
                item.Title(text.Substring(7));
                item.Text(text.Substring(0, 7));
                document.AddResult(item);
            }
        }
    }

    public void Register(ElementNode node) { node.Dispatch(new spr្()); }
}
