// The PDF name (062 copy) under the member names its callers in the other renderings use: the accessors
// forward to GetValue (the name without its leading slash), the comparisons to the == / != operators of
// this copy, and the static names are the dictionary keys the callers read and write.
internal partial class PdfName
{
    internal string Value { get { return GetValue(); } set { SetValue(value); } }
    internal string skz() { return GetValue(); }
    internal string Encoded { get { return GetValue(); } }
    internal string GetEncodedValue() { return GetValue(); }
    internal string ᜅ() { return GetValue(); }
    internal string GetName() { return GetValue(); }
    internal string EncodedName() { return GetValue(); }
    internal static bool NotEqual(PdfName name, object other) { return name != other; }

    // Comparison under the names its callers use; each is the == or != operator of this copy.
    internal static bool AreEqual(PdfName name, object other) { return name == other; }
    internal static bool IsEqual(PdfName name, object other) { return name == other; }
    internal static bool Equality(PdfName name, object other) { return name == other; }
    internal static bool Equal(PdfName name, object other) { return name == other; }
    internal static bool AreSameName(PdfName name, object other) { return name == other; }
    internal static bool AreNotEqual(PdfName name, object other) { return name != other; }
    internal static bool AreDifferent(PdfName name, object other) { return name != other; }
    internal static bool IsNotEqual(PdfName name, object other) { return name != other; }
    internal static bool Inequality(PdfName name, object other) { return name != other; }
    internal static PdfName FromString(string value) { return new PdfName(value); }
    internal string EncodedValue { get { return GetValue(); } }

    // The dictionary keys its callers name as PdfName.X: each is the PDF name X.
    internal static readonly PdfName N = new PdfName("N");
    internal static readonly PdfName AP = new PdfName("AP");
    internal static readonly PdfName Resources = new PdfName("Resources");
    internal static readonly PdfName CropBox = new PdfName("CropBox");
    internal static readonly PdfName DV = new PdfName("DV");
    internal static readonly PdfName Off = new PdfName("Off");
    internal static readonly PdfName Annots = new PdfName("Annots");
    internal static readonly PdfName AS = new PdfName("AS");
    internal static readonly PdfName Parent = new PdfName("Parent");
    internal static readonly PdfName V = new PdfName("V");
    internal static readonly PdfName Rect = new PdfName("Rect");
    internal static readonly PdfName Label = new PdfName("Label");
    internal static readonly PdfName Kids = new PdfName("Kids");
    internal static readonly PdfName FS = new PdfName("FS");
    internal static readonly PdfName F = new PdfName("F");
    internal static readonly PdfName Annot = new PdfName("Annot");
    internal static readonly PdfName T = new PdfName("T");
    internal static readonly PdfName Subtype = new PdfName("Subtype");
    internal static readonly PdfName Properties = new PdfName("Properties");
    internal static readonly PdfName MediaBox = new PdfName("MediaBox");
    internal static readonly PdfName D = new PdfName("D");
    internal static readonly PdfName Contents = new PdfName("Contents");
    internal static readonly PdfName C = new PdfName("C");
    internal static readonly PdfName XA = new PdfName("XA");
    internal static readonly PdfName XAAn = new PdfName("XAAn");
    internal static readonly PdfName Type = new PdfName("Type");
    internal static readonly PdfName QuadPoints = new PdfName("QuadPoints");
    internal static readonly PdfName PC = new PdfName("PC");
    internal static readonly PdfName P = new PdfName("P");
    internal static readonly PdfName Name = new PdfName("Name");
    internal static readonly PdfName CA = new PdfName("CA");
    internal static readonly PdfName Border = new PdfName("Border");
    internal static readonly PdfName BS = new PdfName("BS");
    internal static readonly PdfName A = new PdfName("A");
}
