/*
 * Selects the path fill rule, either Alternate or Winding, with Alternate as zero.
 */
namespace LanvoDex.General.Render.ViewLayer.Entities
{
   internal  enum FillMode
    {
        Alternate,
        Winding
    }
}
