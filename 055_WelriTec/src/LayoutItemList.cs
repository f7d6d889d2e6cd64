/// <summary>
/// Holds the child layout items of one parent item, keeps a running bounding rectangle, and passes
/// the list's parent and context on to each item added. UpdateBounds grows the bounds from the
/// first item's location and then calls AddItem. When both the parent and the item belong to a
/// paragraph, AddItem raises the parent's line height and copies a break flag up to it. RemoveItem,
/// DeleteAt and DeleteRange invalidate the layout line of each item's node before the item leaves
/// the list.
/// </summary>
internal class LayoutItemList : System.Collections.Generic.List<LayoutItem>
	{
		private LayoutItem parent;

		private LayoutContext2 context;

		private System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);

		private System.Drawing.PointF origin = default(System.Drawing.PointF);

		public LayoutItem LastItem()
		{
			if (Count > 0)
			{
				return base[Count - 1];
			}
			return null;
		}

		public LayoutItem FirstItem()
		{
			if (Count > 0)
			{
				return base[0];
			}
			return null;
		}

		public System.Drawing.RectangleF Bounds()
		{
			return bounds;
		}

		public LayoutItem Parent()
		{
			return parent;
		}

		/// <summary>
		/// The list's own context wins; otherwise it is looked up through the parent item, and the
		/// result is null when neither exists.
		/// </summary>
		public LayoutContext2 Context()
		{
			if (context != null)
			{
				return context;
			}
			if (parent != null)
			{
				return parent.Context();
			}
			return null;
		}

		public LayoutItemList()
			: this((LayoutItem)null)
		{
		}

		public LayoutItemList(LayoutItem parentItem)
			: this(parentItem, (LayoutContext2)null)
		{
		}

		public LayoutItemList(LayoutItem parentItem, LayoutContext2 layoutContext)
		{
			parent = parentItem;
			context = layoutContext;
		}

		public void AddItem(LayoutItem item)
		{
			Add(item);
			item.SetParent(Parent());
			item.SetContext(Context());
			// Line height only grows: a paragraph parent with a line height of 12 that receives an
			// item 18 high ends at 18, while a smaller item leaves it unchanged. A node counts as
			// paragraph content when it is a Paragraph or a ContainerNode owned by one.
			if (Parent() != null && item != null
				&& (Parent().Node() is WelriTec.Documents.Paragraph
					|| ((object)Parent().Node() is ContainerNode && (object)((object)Parent().Node() as ContainerNode).Owner() is WelriTec.Documents.Paragraph))
				&& (item.Node() is WelriTec.Documents.Paragraph
					|| ((object)item.Node() is ContainerNode && (object)((object)item.Node() as ContainerNode).Owner() is WelriTec.Documents.Paragraph)))
			{
				LayoutItem parentItem = Parent();
				parentItem.SetLineHeight(System.Math.Max(Parent().LineHeight(), item.Bounds().Height));
			}
			// Only a true break is passed up, so the parent's flag is never cleared here.
			if (Parent() != null && item != null && item.HasBreak()
				&& (Parent().Node() is WelriTec.Documents.Paragraph
					|| ((object)Parent().Node() is ContainerNode && (object)((object)Parent().Node() as ContainerNode).Owner() is WelriTec.Documents.Paragraph)))
			{
				Parent().SetHasBreak(item.HasBreak());
			}
		}

		public void UpdateBounds(LayoutItem item)
		{
			// An item already in the list is ignored, so its bounds, parent and context are not
			// applied twice.
			if (Contains(item))
			{
				return;
			}
			if (Count != 0)
			{
				// Width keeps the widest item, while height runs from the first item's top to the
				// newest item's bottom, so items are expected in top-to-bottom order; with origin
				// y 10 and a new item bottom of 40, the height becomes 30.
				bounds = new System.Drawing.RectangleF(origin, new System.Drawing.SizeF(System.Math.Max(bounds.Width, item.Bounds().Width), item.Bounds().Bottom - origin.Y));
			}
			else
			{
				origin = item.Bounds().Location;
				bounds = item.Bounds();
			}
			AddItem(item);
		}

		internal void ResetLayout()
		{
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				LayoutItem item = base[i];
				item.ResetLayout();
			}
		}

		public void Offset(double offsetX, double offsetY, bool flag1, bool flag2)
		{
			// Origin moves together with the bounds so that later UpdateBounds calls measure from
			// the shifted position.
			bounds = new System.Drawing.RectangleF(new System.Drawing.PointF((float)(bounds.X + offsetX), (float)(bounds.Y + offsetY)), bounds.Size);
			origin = new System.Drawing.PointF((float)(origin.X + offsetX), (float)(origin.Y + offsetY));
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				LayoutItem item = base[i];
				item.Offset(offsetX, offsetY, flag1, flag2);
			}
		}

		public bool RemoveItem(LayoutItem item)
		{
			InvalidateLine(item);
			return Remove(item);
		}

		public void DeleteAt(int index)
		{
			if (index > -1 && index < Count)
			{
				InvalidateLine(base[index]);
			}
			RemoveAt(index);
		}

		public void DeleteRange(int index, int count)
		{
			if (index > -1 && count <= Count)
			{
				int position = index;
				for (int i = 0; i < count; i++)
				{
					LayoutItem item = base[position];
					InvalidateLine(item);
					position++;
				}
			}
			RemoveRange(index, count);
		}

		private void InvalidateLine(LayoutItem item)
		{
			// Only nodes whose layout object is a LayoutLine are invalidated; items with any other
			// layout object are removed without this step.
			if (item != null && (object)item.Node().LayoutObject() is LayoutLine)
			{
				((object)item.Node().LayoutObject() as LayoutLine).Invalidate();
			}
		}
	}
