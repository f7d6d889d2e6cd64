// Class held by no folder: the workbook's calculation options under the name XlsWorkbook gives them (the field
// behind CalculationOptions/InnerCalculation; InitializeCollections makes it as ExternBookCollectionView, which
// derives from it; both stand in the global namespace). New workbooks calculate automatically.
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class BuiltInStylesSettings : XlsObject, ICalculationOptions
{
    private ExcelCalculationMode m_calculationMode = ExcelCalculationMode.Auto;

    internal BuiltInStylesSettings(IApplicationContext application, object parent)
        : base(application, parent)
    {
    }

    public ExcelCalculationMode CalculationMode
    {
        get { return m_calculationMode; }
        set { m_calculationMode = value; }
    }

    // A copy for a copied workbook (XlsWorkbook.Clone), owned by it.
    public object Clone(object parent)
    {
        BuiltInStylesSettings copy = (BuiltInStylesSettings)MemberwiseClone();
        copy.SetParent(parent);
        return copy;
    }
}
