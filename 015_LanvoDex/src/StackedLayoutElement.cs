/// <summary>
/// Writes its children as a vertical stack. It reads each child's Width and Height attributes as
/// point values and converts them to pixels.
/// </summary>
internal class StackedLayoutElement : FormatContainer
{
	private LanvoDex.Graphics.PdfUnitConvertor converter = new LanvoDex.Graphics.PdfUnitConvertor();

	internal override void Write(IDocumentWriter writer)
	{
		float top = 0f;
		float width = 0f;
		int num = 0;
		writer.BeginStack();
		foreach (FormatContainer obj in this)
		{
			num++;
			width = converter.ConvertToPixels(float.Parse(obj.GetAttributes().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width).ToString()), LanvoDex.Graphics.PdfGraphicsUnit.Point);
			writer.BeginItem(width.ToString(LanvoDex.Actions.PdfNamedAction.b("", 7)), top.ToString(LanvoDex.Actions.PdfNamedAction.b("", 7)));
			obj.Write(writer);
			writer.EndItem();
			// PlaceItem receives the child's bottom edge, and a 25-pixel gap follows, so children
			// of 40 and 60 pixels start at 0 and 65.
			top += converter.ConvertToPixels(float.Parse(obj.GetAttributes().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height).ToString()), LanvoDex.Graphics.PdfGraphicsUnit.Point);
			writer.PlaceItem(obj, top, num);
			top += 25f;
		}
		writer.EndItems();
		writer.EndStack();
	}
}
