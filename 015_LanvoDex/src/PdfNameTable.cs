/*
 * Supplies five fixed names: Name overrides the NamedEntity member, and the other four getters
 * each return their own literal without reading any state.
 */
using System.Printing;

internal class PdfNameTable : NamedEntity
{
    public override string Name()
    {
        return "PDF-XChange Standard 7";
    }

    public string GetPrefixName()
    {
        return "PDF-XChange Viewer 3";
    }

    public string GetSuffixName()
    {
        return "Microsoft XPS Document Writer";
    }

    public string GetTypeName()
    {
        return "Fax";
    }

    public string GetSubtypeName()
    {
        return "Microsoft Office Document Image Writer";
    }
}
