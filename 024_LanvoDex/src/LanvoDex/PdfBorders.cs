/*
 * Holds one pen for each side of a rectangular border. A new instance puts the same solid black
 * pen on all four sides, so IsAll stays true until a side is given a different pen object. All
 * assigns one pen to every side at once.
 */
using LanvoDex.Graphics;

namespace LanvoDex
{
    public class PdfBorders
    {
        private PdfPen left;

        private PdfPen right;

        private PdfPen top;

        private PdfPen bottom;

        public PdfPen Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        public PdfPen Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
            }
        }

        public PdfPen Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        public PdfPen Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
            }
        }

        public PdfPen All
        {
            set
            {
                left = right = top = bottom = value;
            }
        }

        internal bool IsAll
        {
            get
            {
                // Compares by reference, not by value: two separate pens with identical colour and
                // dash style still make IsAll false.
                if ((object)left != (object)right)
                {
                    return false;
                }
                if ((object)left != (object)top)
                {
                    return false;
                }
                return (object)left == (object)bottom;
            }
        }

        public static PdfBorders Default
        {
            get
            {
                // Builds a fresh instance on each read, so changing one result does not affect
                // another.
                return new PdfBorders();
            }
        }

        public PdfBorders()
        {
            PdfPen pdfPen = new PdfPen(new PdfRGBColor(0, 0, 0));
            pdfPen.DashStyle = PdfDashStyle.Solid;
            // All four sides share one pen object, so changing that pen's properties through Left
            // also changes what Right, Top and Bottom return.
            left = right = (top = (bottom = pdfPen));
        }
    }
}
