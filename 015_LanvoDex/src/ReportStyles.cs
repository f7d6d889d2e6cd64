/*
 * Holds a header transfer curve and a footer identity curve, each created with the instance.
 */
using System.Drawing.Imaging;



internal class ReportStyles
{
    internal TransferCurve headerInfo = new TransferCurve();

    internal IdentityCurve footerInfo = new IdentityCurve();
}
