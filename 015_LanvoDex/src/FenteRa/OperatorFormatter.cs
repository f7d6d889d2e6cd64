/*
 * Turns an OperatorCollection into text in one StringBuilder: clipping path, then transform, then
 * either a single entry for a null or empty operator list or a leading entry followed by each
 * operator's code, name and an operand-dependent part. Every format string is returned by
 * PdfNamedAction.b from selectable and size.
 */
using System.Text;

namespace FenteRa
{
    internal class OperatorFormatter
    {
        public static string GetSelectiveOperators(OperatorCollection operatorCollection)
        {
            System.Text.StringBuilder os = null;
            string selectable = "}ON_Pz{=QRd|RO]W}lababEn]\\M]mN`]]A]]]?]]}5]]},]]}#]]}]]|~]]|q]]|h]]|`]]|]]]{d]]|_]]|ZP]{x}PQ=x|=Z[a=_|PQ=x|=Z[a=_|";
            const int size = 7;
            os = new System.Text.StringBuilder();
            os.AppendFormat(LanvoDex.Actions.PdfNamedAction.b(selectable, size), operatorCollection.GetClippingPath());
            os.AppendFormat(LanvoDex.Actions.PdfNamedAction.b(selectable, size), operatorCollection.GetTransform());
            // Short-circuit evaluation keeps Length from being read when GetOperators returns
            // null, so both null and zero-length lists take the first branch.
            if (operatorCollection.GetOperators() == null || operatorCollection.GetOperators().Length <= 0)
            {
                os.AppendFormat(LanvoDex.Actions.PdfNamedAction.b(selectable, size));
            }
            else
            {
                os.AppendFormat(LanvoDex.Actions.PdfNamedAction.b(selectable, size));
                foreach (iOperator op in operatorCollection.GetOperators())
                {
                    os.AppendFormat(LanvoDex.Actions.PdfNamedAction.b(selectable, size), op.GetOperatorCode());
                    os.AppendFormat(LanvoDex.Actions.PdfNamedAction.b(selectable, size), op.GetOperatorName());
                    string format = LanvoDex.Actions.PdfNamedAction.b(selectable, size);
                    string sub;
                    // Only the operand's runtime type picks sub; the operand's value is never
                    // written out.
                    if (op.GetOperand() is PathOperand)
                    {
                        sub = LanvoDex.Actions.PdfNamedAction.b(selectable, size);
                    }
                    else
                    {
                        sub = LanvoDex.Actions.PdfNamedAction.b(selectable, size);
                    }
                    // The chosen sub is placed into format, so each operator adds three appended
                    // pieces.
                    os.AppendFormat(format, sub);
                }
            }
            return os.ToString();
        }
    }
}
