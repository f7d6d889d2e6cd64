using System;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics;

namespace LanvoDex.Bookmarks
{
    public class PdfBookmark : PdfBookmarkCollection
    {
        private string displayStyleKey = "PA";
        private string nextKey = "Next";
        private string previousKey = "Prev";
        private string actionKey = "A";
        private string fontColorKey = "C";
        private string titleKey = "Title";
        private string destinationKey = "Dest";

        /// <summary>
        /// Initializes a new instance of the PdfBookmark class.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="parent"></param>
        /// <param name="previous"></param>
        /// <param name="next"></param>
        internal PdfBookmark(string title, PdfBookmarkCollection parent, PdfBookmark previous, PdfBookmark next)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (title == null)
            {
                throw new ArgumentNullException("title");
            }
            this.parentCollection = parent;
            this.Previous = previous;
            this.Next = next;
            this.Title = title;
        }

        /// <summary>
        /// Initializes a new instance of the PdfBookmark class.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="parent"></param>
        /// <param name="previous"></param>
        /// <param name="next"></param>
        /// <param name="destination"></param>
        internal PdfBookmark(string title, PdfBookmarkCollection parent, PdfBookmark previous, PdfBookmark next, PdfDestination destination)
            : this(title, parent, previous, next)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }
            this.Destination = destination;
        }

        /// <summary>
        /// Initializes a new instance of the PdfBookmark structure.
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="crossTable"></param>
        internal PdfBookmark(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
            : base(dictionary, crossTable)
        {
        }

        private PdfDestination destination;

        /// <summary>
        /// Gets or sets Destination of the bookmark.
        /// </summary>
        /// <value>Destination of the bookmark</value>
        public virtual PdfDestination Destination
        {
            get { return destination; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                destination = value;
                Dictionary.SetProperty(this.destinationKey, value);
            }
        }

        /// <summary>
        /// Gets or sets title of the bookmark.
        /// </summary>
        /// <value>Title of the bookmark</value>
        public virtual string Title
        {
            get
            {
                PdfString str = Dictionary.GetValue(this.titleKey) as PdfString;
                string title = null;
                if (str != null)
                {
                    title = str.Text;
                }
                return title;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                Dictionary.SetString(this.titleKey, value);
            }
        }

        private PdfRGBColor color;

        /// <summary>
        /// Gets or sets color of the Bookmark font.
        /// </summary>
        /// <value>Color of the bookmark font</value>
        public virtual PdfRGBColor Color
        {
            get { return color; }
            set
            {
                if (color != value)
                {
                    color = value;
                    SaveColor();
                }
            }
        }

        private PdfTextStyle displayStyle = PdfTextStyle.Regular;

        /// <summary>
        /// Gets or sets style of the Bookmark font.
        /// </summary>
        /// <value>Style of the bookmark font</value>
        public virtual PdfTextStyle DisplayStyle
        {
            get { return displayStyle; }
            set
            {
                if (displayStyle != value)
                {
                    displayStyle = value;
                    SaveDisplayStyle();
                }
            }
        }

        private PdfAction action = null;

        /// <summary>
        /// Gets or sets action of the bookmark.
        /// </summary>
        /// <value>Action of the bookmark</value>
        public PdfAction Action
        {
            get { return action; }
            set
            {
                if (action != value)
                {
                    action = value;
                    Dictionary.SetValue(this.actionKey, new PdfReferenceHolder(this.action.Dictionary));
                }
            }
        }

        private PdfBookmark previous;

        /// <summary>
        /// Gets or sets previous bookmark at the same level.
        /// </summary>
        /// <value>If it's null this is the first bookmark at the current level</value>
        internal virtual PdfBookmark Previous
        {
            get { return this.previous; }
            set
            {
                if (this.previous != value)
                {
                    this.previous = value;
                    Dictionary.SetValue(this.previousKey, new PdfReferenceHolder(value));
                }
            }
        }

        private PdfBookmarkCollection parentCollection;

        /// <summary>
        /// Gets parent bookmark structure.
        /// </summary>
        /// <value>If it's not null, it contains nested bookmarks</value>
        internal virtual PdfBookmarkCollection Parent
        {
            get { return this.parentCollection; }
        }

        private PdfBookmark next;

        /// <summary>
        /// Gets or sets next bookmark at the same level.
        /// </summary>
        /// <value>If it's null this is the last bookmark at the current level</value>
        internal virtual PdfBookmark Next
        {
            get { return this.next; }
            set
            {
                if (this.next != value)
                {
                    this.next = value;
                    Dictionary.SetValue(this.nextKey, new PdfReferenceHolder(value));
                }
            }
        }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="parent"></param>
        internal void CreateWidget(PdfBookmarkCollection parent)
        {
            this.parentCollection = parent;
        }

        /// <summary>
        /// Saves bookmark color.
        /// </summary>
        private void SaveColor()
        {
            PdfDictionary dictionary = Dictionary;
            PdfArray colorArray = dictionary.GetValue(this.fontColorKey) as PdfArray;
            if (colorArray != null && this.color.IsEmpty)
            {
                dictionary.Remove(this.fontColorKey);
            }
            else
            {
                dictionary.SetProperty(this.fontColorKey, this.color.ToRgb());
            }
        }

        /// <summary>
        /// Saves bookmark display style.
        /// </summary>
        private void SaveDisplayStyle()
        {
            if (this.displayStyle == PdfTextStyle.Regular)
            {
                Dictionary.Remove(this.displayStyleKey);
            }
            else
            {
                Dictionary.SetProperty(this.displayStyleKey, (int)this.displayStyle);
            }
        }
    }
}
