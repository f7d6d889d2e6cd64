/*
 * Defines a layout span provider whose only behaviour is to report its span as the Space kind of
 * basic layout span.
 */
using LanvoDex.Exporting.XPS.Schema;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.General;
using LanvoDex.Exporting.XPS.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal class SpaceSpanProvider : BasicLayoutSpanBase
{
  //'<summary>
  //'The Space type
  //'</summary>
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
    {
	  // The value is fixed, so every instance reports Space whatever its state.
	  return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
}
