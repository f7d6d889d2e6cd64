/*
 * Handles a glyph box during a tree walk. It first passes the box and two of its values to the
 * glyph. If the context is a Container, it then replays the glyph's elements onto it, choosing the
 * Container overload that matches each element's type.
 */
namespace LanvoDex
{


	internal class DocumentWalker : TreeVisitor
	{
		public DocumentWalker(Context context)
			: base(context)
		{
		}

		protected override void __n5feceb66ffc86f38d952786c(GlyphPointBox box, Glyph2 glyph, Context context)
		{
			glyph.tqc(box);
			glyph.tqc(box.tpb(), box.tpe());
			Container container = context as Container;
			// For any other context type, the walk stops after the glyph has been updated, so no
			// elements are forwarded.
			if (container == null)
			{
				return;
			}
			foreach (Element2 item in glyph.tqc().tnk())
			{
				LineSegment line;
				if ((line = item as LineSegment) != null)
				{
					container.__n5feceb66ffc86f38d952786c(line);
				}
				else
				{
					ImageNode image;
					if ((image = item as ImageNode) != null)
					{
						container.__n5feceb66ffc86f38d952786c(image);
					}
					else
					{
						CurveSegment curve;
						if ((curve = item as CurveSegment) != null)
						{
							container.__n5feceb66ffc86f38d952786c(curve);
						}
						else if (item is ClosePathSegment)
						{
							container.__n5feceb66ffc86f38d952786c();
						}
					}
				}
			}
		}
	}
}
