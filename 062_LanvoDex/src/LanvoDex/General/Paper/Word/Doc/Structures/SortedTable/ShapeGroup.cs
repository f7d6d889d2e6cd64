/*
 * A content element that stores a group's child list, its position, size and rotation as floats,
 * and hands itself to a DocumentBuilder for processing. Right is stored on its own rather than
 * computed, so changing Left or Width does not update it.
 */
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures.Drawing.Group;
namespace LanvoDex.General.Paper.Word.Doc.Structures.SortedTable
{
    internal class ShapeGroup : ContentElement
    {
        private ArrayList children = new ArrayList();
        private ArrayList items = new ArrayList();
		private float left;
		private float top;
		private float width;
		private float height;
		private float right;
		/// <summary>
		/// Returns the live list, so callers add and remove children on the group directly.
		/// </summary>
		public ArrayList Children()
		{
			return this.children;
		}
		public float Left()
		{
			return this.left;
		}
		public void Left(float value)
		{
			this.left = value;
		}
		public float Top()
		{
			return this.top;
		}
		public void Top(float value)
		{
			this.top = value;
		}
		public float Width()
		{
			return this.width;
		}
		public void Width(float value)
		{
			this.width = value;
		}
		public float Height()
		{
			return this.height;
		}
		public void Height(float value)
		{
			this.height = value;
		}
		public float Right()
		{
			return this.right;
		}
		public void Right(float value)
		{
			this.right = value;
		}
		private float rotation;
		public float Rotation()
		{
			return this.rotation;
		}
		public void Rotation(float value)
		{
			this.rotation = value;
		}
		/// <summary>
		/// Calls builder.Visit with this group, so the builder does the work. The group itself
		/// changes nothing.
		/// </summary>
		public void ApplyVisitor(DocumentBuilder builder)
		{
			builder.Visit(this);
		}
    }
}
