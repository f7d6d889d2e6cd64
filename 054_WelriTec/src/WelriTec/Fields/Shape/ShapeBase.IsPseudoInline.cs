// Written from its callers (ShapeZOrderWriter.AssignInlineZOrder; the out shape record writers ShapeAttributeDecoder and
// ShapeWriter2.3 read it too): whether the shape is pseudo-inline, the diagram boolean of drawing key
// 1343 (MS-ODRAW Diagram Boolean Properties 0x053F; AttributeFlagMap gives key 1343 the bit 1, the bit the writers set for a
// pseudo-inline shape). The default of the key is false (ShapeAttributes).
namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase
	{
		/// <summary>
		/// Whether the shape is pseudo-inline: kept as a floating shape but placed as an inline one.
		/// </summary>
		internal bool IsPseudoInline
		{
			get { return (bool)GetShapeAttr(1343); }
		}
	}
}
