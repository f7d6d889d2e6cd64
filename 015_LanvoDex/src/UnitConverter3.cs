/*
 * Provides unit helpers: a centimeter-to-pixel conversion based on the DPI reported by a bitmap's
 * Graphics, and a lookup that turns a spacing name and a font size into a signed spacing offset.
 * The lookup builds its name table once and stores it in the static SymbolTables.aprg, where later
 * calls reuse it. It also declares small data holders for four-edge lengths and rectangles.
 */
using System.Collections.Generic;
using System.Drawing;

internal class UnitConverter3
{

    private static float CentimetersToPixels(float centimeters)
    {
        float pixels;
        // DpiY comes from a Graphics over a 10-by-10 bitmap. At 96 dpi, 2.54 cm gives 2.54 × 96 /
        // 2.54 = 96 pixels.
        using (Graphics graphics = Graphics.FromImage(new Bitmap(10, 10))) {
            pixels = centimeters * graphics.DpiY / 2.54f;
        }
        return pixels;
    }

    internal static float GetSpacingAdjustment(string spacingName, float fontSize)
    {
        string name;
        int index;
        int key = 9;
        if ((name = spacingName) != null)
        {
            // The table is built on the first call only, with eleven names mapped to 0 through 10
            // in insertion order. Later calls reuse the shared table.
            if (SymbolTables.aprg == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(11);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 0);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 1);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 2);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 3);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 4);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 5);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 6);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 7);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 8);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 9);
                map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), 10);
                SymbolTables.aprg = map;
            }
            // A null or unknown name skips the switch and returns 0.
            if (SymbolTables.aprg.TryGetValue(name, out index)) {
                switch (index)
                {


                    // Index 0 gives no change, 1 to 5 give negative fractions of the font size,
                    // and 6 to 10 give positive ones. With fontSize 12, index 3 gives -2.4 and
                    // index 10 gives 4.8.
                    case 0:
                        return 0;


                    case 1:
                        return fontSize * 0.05f * -1f;


                    case 2:
                        return fontSize * 0.1f * -1f;


                    case 3:
                        return fontSize * 0.2f * -1f;


                    case 4:
                        return fontSize * 0.3f * -1f;


                    case 5:
                        return fontSize * 0.3f * -1f;


                    case 6:
                        return fontSize * 0.05f;


                    case 7:
                        return fontSize * 0.1f;


                    case 8:
                        return fontSize * 0.2f;


                    case 9:
                        return fontSize * 0.3f;


                    case 10:
                        return fontSize * 0.4f;
                }
            }
        }
        return 0f;
    }

    /// <summary>
    /// The constructor sets the four edge values together. The three flags start false, and Values
    /// stays null until it is assigned.
    /// </summary>
    internal class LengthSpec
    {

        internal float Left;

        internal float Top;

        internal float Right;

        internal float Bottom;

        internal bool IsInverted = false;

        internal bool IsLocked = false;

        internal bool IsRepeated = false;

        internal float[] Values;

        public LengthSpec(float left, float top, float right, float bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

    }

    internal class Bounds2
    {

        internal float X;

        internal float Y;

        internal float Width;

        internal float Height;

        public Bounds2(float x, float y, float width, float height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    internal class Marker2
    {
    }

}
