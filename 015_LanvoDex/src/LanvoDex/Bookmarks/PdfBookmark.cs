/*
 * Models one entry of a PDF document outline, kept as a PdfObjectDictionary inherited from
 * PdfBookmarkCollection, so a bookmark can also hold child bookmarks. Property setters write their
 * values into that dictionary as they change: title as text, destination under "Dest", action
 * under "A", sibling links under "Prev" and "Next", plus color and text-style entries. The parent
 * is stored only in a field. Color and style are cached in fields and pushed into the dictionary
 * by the two private sync methods.
 */
using System;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Actions;

namespace LanvoDex.Bookmarks
{
	public class PdfBookmark: PdfBookmarkCollection
	{
		#region Variables...
		
		private bool					itemConstructed;
		private PdfDestination			destination;
		private bool[]					textStyle;
		private int						size;
		private PdfRGBColor				color;
		private string					title;
		private	bool[]					open;
		private PdfTextStyle			displayStyle; 
		private PdfBookmark				previous;
		private PdfBookmark				next;
		private string[]				path;		
		private PdfBookmarkCollection	parent;
		private PdfAction				action;
		#endregion

		#region Constructors...
		/// <summary>
		/// Both arguments are checked before any state is set. Previous, Next and Title then go
		/// through their setters, so their dictionary entries are written here.
		/// </summary>
		internal PdfBookmark(string title, PdfBookmarkCollection parent, PdfBookmark previous, PdfBookmark next)
		{			
			if( parent == null )
				throw new ArgumentNullException("parent");

			if( title == null )
				throw new ArgumentNullException("title");

			this.parent		= parent;
			Previous		= previous;
			Next			= next;
			Title			= title;			
		}

		internal PdfBookmark(string title, PdfBookmarkCollection parent, PdfBookmark previous, PdfBookmark next, 
			PdfDestination destination):this(title, parent, previous, next)
		{
			if( destination == null )
				throw new ArgumentNullException("destination");

			Destination = destination;
		} 		
		#endregion
		
		/// <summary>
		/// Wraps an existing dictionary; no fields are set, so Parent, Destination, Color and the
		/// sibling links stay at their defaults until assigned.
		/// </summary>
		internal PdfBookmark(PdfObjectDictionary dictionary, PdfFileWriter crossTable):base(dictionary, crossTable)
		{
		}

		#region Properties
		public virtual PdfDestination	Destination 
		{
			get
			{
				return destination;
			}

			set
			{
				if( value == null )
					throw new ArgumentNullException("Destination");

				destination = value;

				Dictionary.PutEntryOrRemove("Dest", destination);
			}
		}

		public virtual string Title 
		{
			get
			{
				// Reads the title from the dictionary on each call. It returns null when the
				// "Title" entry is missing or is not a PdfString.
				PdfString titleStr = Dictionary.GetProperty("Title") as PdfString;
				return titleStr != null ? titleStr.GetText() : null;
			}
			set
			{
				if( value == null )
					throw new ArgumentNullException("Title");

				Dictionary.SetText("Title", value);
			}
		}		

		public virtual PdfRGBColor		Color
		{
			get
			{
				return color;
			}

			set
			{
				// The color is stored and synced only when it differs from the current one.
				if( color != value )
				{
					color = value;
					SyncColor();
				}
			}
		}

		public virtual PdfTextStyle		DisplayStyle
		{
			get
			{
				return displayStyle;
			}			
			set
			{
				if( displayStyle != value )
				{
					displayStyle = value;
					SynchronizeTextStyle();							
				}
			}
		}

		public PdfAction Action
        {
            get { return action; }
            set
            {
                if ((object)action != (object)value)
                {
                    action = value;                           
                    Dictionary.PutEntry("A", new IndirectObjectEntry(action.Dictionary));
                }
			}
		}

		#endregion

		#region Protected and Friend properties. Friend method(s).

		internal virtual PdfBookmark				Previous 
		{ 
			get
			{
				return previous;
			}
			set
			{
				// Compares by reference, so assigning the same neighbour again does not rewrite
				// the "Prev" entry.
				if( (object)previous == (object)value )
					return;

				previous = value;
				Dictionary.PutEntry("Prev", new IndirectObjectEntry(previous));
			}
		}

		internal void SetParent( PdfBookmarkCollection parent )
		{
			this.parent = parent;
		}
		
		internal virtual PdfBookmarkCollection	Parent
		{
			get
			{
				return parent;
			}
		}

		internal virtual PdfBookmark				Next 
		{ 
			get
			{
				return next;
			}
			set
			{
				if( (object)next == (object)value )
					return;

				next = value;
				Dictionary.PutEntry("Next", new IndirectObjectEntry(next));
			}
		} 
		#endregion
		#region Private Methods

		private void SyncColor()
		{			
			PdfObjectDictionary dictionary = Dictionary;
			PdfArray2 colorArray = dictionary.GetProperty("C") as PdfArray2;
			// The "C" entry is removed only when an array is already present and the color is
			// empty; every other case writes the color's components.
			if( colorArray != null && color.IsEmpty )
				dictionary.RemoveName("C");
			else
				dictionary.SetProperty("C", color.GetComponents());
		}

		private void SynchronizeTextStyle()
		{			
			// Regular is stored by removing "F"; any other style is written as the enum's integer
			// value.
			if(displayStyle == PdfTextStyle.Regular)
				Dictionary.RemoveName("F");
			else
				Dictionary.SetInteger("F", (int)displayStyle);
		}
		#endregion
	}
}
