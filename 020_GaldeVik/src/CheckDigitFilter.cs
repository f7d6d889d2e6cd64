internal class CheckDigitFilter
{
    internal static int Apply(Document2 A_0) {
        PathBuilderList list = BarcodeEncoder.BuildSegments(A_0, false, ServiceLocator.GetRecordIndex());
        foreach (BarcodeItem b in list) {
            if ((A_0 as ShapeElement).Projection.GetValidationMode() != ValidationMode.Checksum || CheckDigitFilter.VerifyCheckDigit(b)) {
                A_0.AddResult(b);
            }
        }
        return list.Count;
    }

    private static bool VerifyCheckDigit(BarcodeItem A_0)
    {
        string text = A_0.Text();
        string a = text.Substring(text.Length - 1, 1);
        string text2 = null;
        string text3 = text.Substring(0, text.Length - 1);
        CheckDigitBase checker = new EncoderFactory().CreateEncoder(A_0.Category, text3);
        if (checker != null)
        {
            text2 = checker.Calculate();
        }
        if (text2 != null)
        {
            if (!(text2 != a))
            {
                A_0.Title(text2);
                A_0.Text(text3);
                return true;
            }
        }
        return false;
    }
}
