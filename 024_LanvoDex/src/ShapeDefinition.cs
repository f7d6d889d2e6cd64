/*
 * Groups a GraphicsPath with fill, line and effect ShapeStyle fields, with no logic of its own;
 * callers set and read the fields directly.
 */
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
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Xml;
using LanvoDex.Exporting.XPS;
using LanvoDex.Exporting.Text;
using LanvoDex.Interactive.Annotations;
using LanvoDex.Exporting.XPS.Exceptions;
using LanvoDex.Utilities;
internal class ShapeDefinition
{
/// <summary>
/// The geometry that the styles apply to. It is null until assigned.
/// </summary>
internal System.Drawing.Drawing2D.GraphicsPath path ;
internal ShapeStyle FillStyle ;
internal ShapeStyle LineStyle ;
internal ShapeStyle EffectStyle ;
}
