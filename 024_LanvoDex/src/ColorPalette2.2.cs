/*
 * Holds six System.Drawing colors in static fields and provides a helper that adds a filled
 * rectangle to a container. The helper builds a ChartBuilder for the given bounds, attaches a
 * PointLabel made from the color converted by ColorConverter.vhx, and passes the builder to the
 * container.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics.Layout;
using LanvoDex.Lists;
using LanvoDex.Graphics.Widget;
using LanvoDex.HtmlConverter;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Filters;
using LanvoDex.Tables;
using LanvoDex.Security;
using LanvoDex.Barcode;
using LanvoDex.Widget;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.Xml;
using LanvoDex.General.Paper.Word;
using LanvoDex.General.Paper.Word.Local;
using LanvoDex.Xml.Paper.Word.Doc.Structures;
using LanvoDex.Xml.Schema;
internal class ColorPalette2
{
internal static System.Drawing.Color LightGreen;
internal static System.Drawing.Color DarkSeaGreen;
internal static System.Drawing.Color LightSeaGreen;
internal static System.Drawing.Color BlueColor;
internal static System.Drawing.Color RedColor;
internal static System.Drawing.Color GreenColor;
/// <summary>
/// Runs once before the class is first used, so every caller reads these named colors from the
/// fields.
/// </summary>
static ColorPalette2()
{
LightGreen = System.Drawing.Color . LightGreen ;
DarkSeaGreen = System.Drawing.Color . DarkSeaGreen ;
LightSeaGreen = System.Drawing.Color . LightSeaGreen ;
BlueColor = System.Drawing.Color . Blue ;
RedColor = System.Drawing.Color . Red ;
GreenColor = System.Drawing.Color . Green ;
}


internal static void AddFilledRectangle ( IContainer container , System.Drawing.RectangleF bounds , System.Drawing.Color color )
{
// Bounds come from the caller unchanged, so the rectangle is drawn wherever the caller places it.
ChartBuilder builder = ChartBuilder . __n37834f2f25762f23e1f74a53 ( bounds );
builder . iwc ( new PointLabel ( ColorConverter . vhx ( color ) ) );
container . __nad57366865126e55649ecb23 ( builder );
}

}
