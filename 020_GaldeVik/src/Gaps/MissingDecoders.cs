// The decoders that eight registered handlers hand a scanned document to. No folder holds them
// (their symbologies are not named either), so each finds nothing in the document: the handler
// runs and adds no result.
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
