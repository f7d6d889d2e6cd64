/*
 * Reads an OutlineStyle2 from an XmlContentReader through Produce.
 */
using LanvoDex.General.Paper.Drawing.Rendering;

internal interface IProducer
{
    OutlineStyle2 Produce(XmlContentReader reader);
}
