/*
 * A ReportController subclass that adds only an empty constructor.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class MetafileHandlerDefaults: ReportController
{
  public MetafileHandlerDefaults()
{
}
}
