// Written from its callers (the WordML VML shape writer ShapeSerializer.5 and its renderings
// ShapeSerializer.2/.3, the .doc shape writers ShapeFieldWriter2/ShapeWriter4/WatermarkWriter, the FSPA writer ShapeLayout.4):
// drawing properties of the shape under the keys its readers set. The ink data and the ink-annotation flag are keys 1792 and
// 1855 (MS-ODRAW pInkData and fInkAnnotation, read and written so by the Escher codec ShapeWriter2.3); the next shape of a
// text-box chain is key 138 (hspNext: the readers' link step ConvertorBase.ApplyShapeLinks, DocumentReaderBase and
// DocumentImporterBase set it to the next shape's Id; 055 ShapeObject2.GetNextShapeId reads it); the anchor lock is key 4099
// (the VML anchorlock readers ShapeImporter.ShapeProperties/ShapeImporter2 set it, the FSPA reader FloatingShapeLayout.ApplyTo fills it
// from the fAnchorLock bit). Key 1792 has no default in ShapeAttributes: read only when set, as GetDirectShapeAttr does.
namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase
	{
		/// <summary>
		/// The shape's ink (the serialized ink strokes), or null.
		/// </summary>
		internal byte[] InkData
		{
			get { return (byte[])GetDirectShapeAttr(1792); }
		}

		/// <summary>
		/// Whether the ink is an annotation.
		/// </summary>
		internal bool InkAnnotation
		{
			get { return (bool)GetShapeAttr(1855); }
		}

		/// <summary>
		/// The Id of the next text box of the chain the shape's text flows into, 0 when none.
		/// </summary>
		internal int TextboxNextShapeId
		{
			get { return (int)GetShapeAttr(138); }
			set { SetShapeAttr(138, value); }
		}

		/// <summary>
		/// Whether the shape's anchor is locked to its paragraph.
		/// </summary>
		internal bool AnchorLocked
		{
			get { return (bool)GetShapeAttr(4099); }
		}
	}
}
