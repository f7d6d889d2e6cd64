/*
 * Builds a ChartSheet from an XmlContentReader through a single Create method.
 */
using LanvoDex.General.Paper.Drawing.Rendering;

internal interface IDocumentFactory
{
    ChartSheet Create(XmlContentReader reader);
}
