// The image resources the forms name (missing from the part: ZalviTraer.Properties.Resources): blank placeholders of the
// sizes the forms give them (button backgrounds 84x26, panel backgrounds).
using System.Drawing;

namespace ZalviTraer.Properties
{
    internal static class Resources
    {
        internal static Bitmap button_bg1 { get { return Blank(84, 26); } }

        internal static Bitmap button_bg2 { get { return Blank(84, 26); } }

        internal static Bitmap button_bg3 { get { return Blank(84, 26); } }

        internal static Bitmap body1_bg { get { return Blank(16, 16); } }

        internal static Bitmap body2_bg { get { return Blank(16, 16); } }

        internal static Bitmap body3_bg { get { return Blank(16, 16); } }

        internal static Bitmap main_bg { get { return Blank(16, 16); } }

        private static Bitmap Blank(int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.Transparent);
            }
            return bitmap;
        }
    }
}
