// Written from its callers (TableLayoutEngine.ComputeCellWidths, bzu; twins TableRowLayout.16 GetAllTextAndImages,
// TableCellLayout.r358 cad, TableLayoutEngine.18 SplitLines, .13.4 rql, .17.2 wfe, FloatingTableLayout.14 vey):
// the paragraph's text and images as the width pass sums them: consecutive text ranges stand together in one list, each
// picture, text box, shape or break stands in a list of its own (a picture sets the width of its list, a line break ends a
// segment). The twins name the out value differently (a width, an offset, a height) and none reads it: it is left 0.
using System.Collections.Generic;
using WelriTec.Fields;

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		internal List<List<DocumentObject>> GetAllTextAndImages(FontResolver measurer, out float extent)
		{
			extent = 0f;
			List<List<DocumentObject>> lines = new List<List<DocumentObject>>();
			List<DocumentObject> text = null;
			foreach (DocumentObject item in Items)
			{
				if (item is TextRange)
				{
					if (text == null)
					{
						text = new List<DocumentObject>();
						lines.Add(text);
					}
					text.Add(item);
				}
				else if (item is DocPicture || item is TextBox || item is global::ShapeObject || item is WelriTec.Break)
				{
					text = null;
					List<DocumentObject> single = new List<DocumentObject>();
					single.Add(item);
					lines.Add(single);
				}
			}
			return lines;
		}
	}
}
