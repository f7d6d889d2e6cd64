// The text boxes of a shape (ShapeObject2/ShapeItem/ShapeParagraph/ShapeElement TextBoxes, a .doc auto shape's text); written from its callers.
using System;
using WelriTec.Fields;

namespace WelriTec.Collections
{
	public class TextBoxItemCollection : DocumentObjectCollection
	{
		private static readonly Type[] elementTypes = new Type[] { typeof(TextBox) };

		internal TextBoxItemCollection(Document doc) : base(doc)
		{
		}

		protected override Type[] TypesOfElement
		{
			get
			{
				return TextBoxItemCollection.elementTypes;
			}
		}

		// A shape's clone takes a copy of each of its text boxes.
		internal void CloneTo(TextBoxItemCollection target)
		{
			for (int i = 0; i < Count; i++)
			{
				target.Add(this[i].Clone());
			}
		}

		internal void arh(TextBoxItemCollection target)
		{
			CloneTo(target);
		}

		internal void aul(TextBoxItemCollection target)
		{
			CloneTo(target);
		}

		internal void ᜀ(TextBoxItemCollection target)
		{
			CloneTo(target);
		}
	}
}
