/*
 * Divides one measure source by another at each data point, and formats the result as the two
 * sources' text joined by a separator string.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using LanvoDex.Fields;
using LanvoDex.Bookmarks;
using LanvoDex.Exporting;
using LanvoDex.Exporting.Drawer;
using LanvoDex.Widget;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Exporting.MicrosoftWord.WordAttribute;
using LanvoDex.Exporting.FDF;

namespace LanvoDex.Actions
{
    internal class RatioMeasure : BinaryOperation
    {
        public RatioMeasure(MeasureSource firstV, MeasureSource secondV) : base(firstV, secondV)
        {

        }


        #region BinaryOperation Members

        protected internal override double Ratio(DataPoint num)
        {
            // This is floating-point division, so a zero second ratio gives infinity or NaN rather
            // than an exception.
            return First().Ratio(num) / Second().Ratio(num);
        }

        public override string ToString()
        {
            int i = 16;

            // The separator between the two operands is whatever PdfNamedAction.b returns for
            // these arguments.
            return First() + PdfNamedAction.b("", i) + Second();
        }

        #endregion
    }
}
