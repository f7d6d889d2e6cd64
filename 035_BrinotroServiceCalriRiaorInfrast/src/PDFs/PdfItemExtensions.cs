using BitMiracle.LibTiff.Classic;
using System.Net.NetworkInformation;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Advanced;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;

namespace Brinotro.Service.CalriRiaor.Infrastructure.PDFs;



/// <summary>
/// Type tests over PDF items; the Is* checks below test the item as given and do not follow
/// references, so call Get first when the item may be indirect.
/// </summary>
public static class PdfItemExtensions
{
    public static PdfItem Get(this PdfItem item)
    {
        // References are followed repeatedly until a non-reference item is reached, so a chain of
        // indirect objects resolves to the final value; null passes through unchanged.
        if (item != null && item.IsReference())
            return ((PdfReference)item).Value.Get();

        return item;
    }

    public static bool IsBoolean(this PdfItem item)
    {
        return item is PdfBoolean;
    }

    public static bool IsDate(this PdfItem item)
    {
        return item is PdfDate;
    }

    public static bool IsLiteral(this PdfItem item)
    {
        return item is PdfLiteral;
    }

    public static bool IsName(this PdfItem item)
    {
        return item is PdfName;
    }

    public static bool IsNull(this PdfItem item)
    {
        return item is PdfNull;
    }

    public static bool IsNumber(this PdfItem item)
    {
        return item is PdfNumber;
    }

    public static bool IsObject(this PdfItem item)
    {
        return item is PdfObject;
    }

    public static bool IsArray(this PdfItem item)
    {
        return item is PdfArray;
    }

    public static bool IsRectangle(this PdfItem item)
    {
        return item is PdfRectangle;
    }

    public static bool IsReference(this PdfItem item)
    {
        return item is PdfReference;
    }

    public static bool IsString(this PdfItem item)
    {
        return item is PdfString;
    }
}
