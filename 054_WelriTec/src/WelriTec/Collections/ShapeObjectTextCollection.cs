// The text boxes of a document's shapes, found by the shape id the text-box tables give; written from its callers.
using System.Collections.Generic;

namespace WelriTec.Collections
{
	internal class ShapeObjectTextCollection
	{
		private readonly Dictionary<int, WelriTec.Fields.TextBox> textBoxes = new Dictionary<int, WelriTec.Fields.TextBox>();

		internal void AddTextBox(int shapeId, WelriTec.Fields.TextBox textBox)
		{
			this.textBoxes[shapeId] = textBox;
		}

		// Null when no text box has that shape id.
		internal WelriTec.Fields.TextBox GetTextBox(int shapeId)
		{
			WelriTec.Fields.TextBox textBox;
			this.textBoxes.TryGetValue(shapeId, out textBox);
			return textBox;
		}
	}
}
