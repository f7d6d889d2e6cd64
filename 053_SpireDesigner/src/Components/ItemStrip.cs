/*
 * Holds a scrollable list of StripItem rows, each a fixed 20 pixels high, and both draws them and
 * maps points to rows. ItemCollection stores the rows. ScrollOffset picks the first visible row
 * and is used by ItemAt and PaintItems, but not by LocateItem or TotalHeight. The HotItem and
 * ActiveItem setters keep each item's Style in step with which row is hovered and which is chosen,
 * and ActiveItem raises Changed. DrawItemFrame paints the strip's own caption frame in a look
 * chosen by State.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Spire.Designer.Components
{
	/// <summary>
	/// Picks the look DrawItemFrame gives the caption; the state field starts as Sunken, the first
	/// member.
	/// </summary>
	internal enum ItemState
	{
		Sunken,
		Raised,
		Selected
	}

	internal partial class ItemStrip
	{
	    /// <summary>
	    /// Index of the first row shown; the setter does no range check, and ItemAt and PaintItems
	    /// add it to their row index.
	    /// </summary>
	    public int ScrollOffset
	    {
	        get { return scrollOffset; }
	        set { scrollOffset = value; }
	    }

	    public ImageList NormalImages
		{
			get { return normalImages; }
			set { normalImages = value; }
		}

		public ImageList HotImages
		{
			get { return hotImages; }
			set { hotImages = value; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public ItemCollection MenuItems
		{
			get { return items; }
		}

		public bool Clickable
		{
			get { return clickable; }
			set { clickable = value; }
		}

		public bool Interactive
		{
			get { return interactive; }
			set { interactive = value; }
		}

		public ItemState State
		{
			get { return state; }
			set { state = value; }
		}

		/// <summary>
		/// Swapping the hot item returns the old one to Normal and marks the new one Pressed, but
		/// skips the active item both times so its Raised style survives hovering.
		/// </summary>
		public StripItem HotItem
		{
			get { return hotItem; }
			set
			{
				if (hotItem != null && hotItem != activeItem)
				{
					hotItem.Style = ItemStyle.Normal;
				}
				hotItem = value;
				if (hotItem != null && hotItem != activeItem)
				{
					hotItem.Style = ItemStyle.Pressed;
				}
			}
		}

		protected void OnChanged(EventArgs e)
		{
			if (changeHandler != null)
			{
				changeHandler(this, e);
			}
		}

		public event EventHandler Changed
		{
			add { changeHandler += value; }
			remove { changeHandler -= value; }
		}

		/// <summary>
		/// The old active item goes back to Normal and the new one becomes Raised, then Changed
		/// fires with a null EventArgs, so handlers must not read e.
		/// </summary>
		public StripItem ActiveItem
		{
			get { return activeItem; }
			set
			{
				if (activeItem != null)
				{
					activeItem.Style = ItemStyle.Normal;
				}
				activeItem = value;
				if (activeItem != null)
				{
					activeItem.Style = ItemStyle.Raised;
				}
				OnChanged(null);
			}
		}

		#region Private Fields

		private bool clickable = true;
		private bool visible = true;
		/// <summary>
		/// Created once and never replaced; MenuItems hands out this same instance, so callers edit
		/// the list in place.
		/// </summary>
		private ItemCollection items = new ItemCollection();
		private StripItem hotItem = null;
		private StripItem activeItem = null;
		private ImageList normalImages = null;
		private ImageList hotImages = null;
		private int scrollOffset = 0;
		private string text;
		private ItemState state;
		private event EventHandler changeHandler;
		public bool showFocus = false;
		private bool interactive = true;

		#endregion

		#region Constructor

        protected ItemStrip()
        {
        }

	    public ItemStrip(string text)
		{
			this.text = text;
		}

		#endregion

		public bool HasItems
		{
			get { return scrollOffset > 0; }
		}

        public bool CanFocus
        {
            get { return true; }
        }

        /// <summary>
        /// Draws a frame width-4 wide at x 0 and location.Y, ignoring location.X, with text clipped
        /// to width-5. For Selected with width 100 and font height 13, the frame is 96x17 and the
        /// dark fill at (2, Y+1) is 92x15 under highlight text.
        /// </summary>
        public void DrawItemFrame(Graphics g, Font font, Point location, int width)
        {
            switch (state)
            {
                case ItemState.Raised:
                    {
                        ControlPaint.DrawBorder3D(g, new Rectangle(0, location.Y, width - 4, font.Height + 3), Border3DStyle.Sunken);
                        g.DrawString(text, font, SystemBrushes.ControlText, new RectangleF(2, location.Y + 2, width - 5, font.Height + 2));
                        break;
                    }
                case ItemState.Sunken:
                    {
                        ControlPaint.DrawBorder3D(g, new Rectangle(0, location.Y, width - 4, font.Height + 3), Border3DStyle.RaisedInner);
                        g.DrawString(text, font, SystemBrushes.ControlText, new RectangleF(1, location.Y + 1, width - 5, font.Height + 1));
                        break;
                    }
                case ItemState.Selected:
                    {
                        Rectangle rect = new Rectangle(0, location.Y, width - 4, font.Height + 4);
                        ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
                        rect.X += 2;
                        rect.Y += 1;
                        rect.Width -= 4;
                        rect.Height -= 2;
                        g.FillRectangle(SystemBrushes.ControlDarkDark, rect);
                        g.DrawString(text, font, SystemBrushes.HighlightText, new RectangleF(2, location.Y + 2, width - 5, font.Height + 2));
                        break;
                    }
            }
        }

        /// <summary>
        /// Height of all rows regardless of scrolling, 20 pixels each, so 5 items give 100.
        /// </summary>
        public int TotalHeight
        {
            get { return MenuItems.GetItemCount() * 20; }
        }

        /// <summary>
        /// Returns the row's top-left in the unscrolled list, matching by reference. An item at
        /// index 3 gives (0, 60) even when ScrollOffset is nonzero, and an absent item gives (-1,
        /// -1).
        /// </summary>
        public Point LocateItem(StripItem item)
        {
        	for (int index = 0; index < MenuItems.GetItemCount(); index++)
        	{
        		StripItem coming_item = MenuItems[index];
        		if (coming_item == item)
        			return new Point(0, index * 20);
        	}
            return new Point(-1, -1);
        }

        /// <summary>
        /// Only y counts. With ScrollOffset 2 and y 45, the index is 2 + 45/20 = 4. Integer
        /// division truncates toward zero, so y from -19 to -1 still maps to row ScrollOffset. An
        /// index outside the list returns null.
        /// </summary>
        public StripItem ItemAt(int x, int y)
        {
            int index = scrollOffset + y / 20;
            if (index < 0 || index >= MenuItems.GetItemCount())
            {
                return null;
            }
            return MenuItems[index];
        }

        public StripItem ItemAt(Point p)
        {
            return ItemAt(p.X, p.Y);
        }

        public int ItemHeigth
        {
            get { return 20; }
        }

        /// <summary>
        /// Draws from row ScrollOffset downward, one 20-pixel band each. The loop stops only once a
        /// band's top exceeds bounds.Height, so a partly visible last row is still drawn: height 50
        /// draws bands at 0, 20 and 40, then stops at 60.
        /// </summary>
        public void PaintItems(Graphics g, Font font, Rectangle bounds)
        {
        	for (int index = 0; index + scrollOffset < MenuItems.GetItemCount(); index++)
        	{
        		StripItem item = MenuItems[scrollOffset + index];
        		if (bounds.Height < index * 20)
        		{
        			break;
        		}
        		item.Draw(g, font, new Rectangle(bounds.X, bounds.Y + index * 20, bounds.Width, 20));
        	}
        }

        #region ItemCollection Class

        public partial class ItemCollection : ICollection
        {
            private ArrayList list = new ArrayList();

            public ItemCollection()
            {
            }

            public StripItem this[int index]
            {
                get { return (StripItem)list[index]; }
                set { list[index] = value; }
            }

            /// <summary>
            /// Scans in order for the first item whose Style is Sunken and returns its index, or -1
            /// when there is none, as for an empty list.
            /// </summary>
            public int FindFirstNotSelected
            {
                get
                {
                    int count = GetItemCount();
                    for (int x = 0; x < count; x++)
                    {
                        if (this[x].Style == ItemStyle.Sunken)
                        {
                            return x;
                        }
                    }
                    return -1;
                }
            }

            /// <summary>
            /// Returns the same item so callers can add it and keep a reference in one expression;
            /// duplicates are allowed.
            /// </summary>
            public virtual StripItem Add(StripItem item)
            {
                list.Add(item);
                return item;
            }

            public virtual void Clear()
            {
                list.Clear();
            }

            public bool Contains(StripItem item)
            {
                return list.Contains(item);
            }

            public IEnumerator GetEnumerator()
            {
                return list.GetEnumerator();
            }

            public int IndexOf(StripItem item)
            {
                return list.IndexOf(item);
            }

            public void CopyTo(Array array, int index)
            {
                list.CopyTo(array, index);
            }

            public virtual StripItem Insert(int index, StripItem item)
            {
                list.Insert(index, item);
                return item;
            }

            /// <summary>
            /// ArrayList.Remove drops only the first match by Equals and does nothing when the item
            /// is absent.
            /// </summary>
            public virtual void Remove(StripItem item)
            {
                list.Remove(item);
            }

            public virtual void RemoveAt(int index)
            {
                list.RemoveAt(index);
            }

		    int ICollection.Count
		    {
		        get { return list.Count; }
		    }

		    bool ICollection.IsSynchronized
		    {
		        get { return false; }
		    }

		    /// <summary>
		    /// Returns the collection itself as the lock object; IsSynchronized is false, so
		    /// callers must lock around shared use themselves.
		    /// </summary>
		    object ICollection.SyncRoot
		    {
		        get { return this; }
		    }
		}

		#endregion

	}
}
