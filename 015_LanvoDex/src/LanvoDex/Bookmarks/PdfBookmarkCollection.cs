/*
 * Keeps one level of a PDF outline tree: an ordered list of bookmark entries plus the outline
 * dictionary whose Count, First and Last entries describe them. Add and Insert find the new
 * entry's neighbours, relink their Next/Previous, append or insert it, and then rewrite the
 * dictionary through UpdateOutlineEntries. Remove and RemoveAt first build a cached bookmark list
 * on their first call, asking an editable document to initialize its bookmarks before that. They
 * then patch the First/Last/Next/Prev entries of the parent and sibling dictionaries and drop the
 * same index from the item list and both caches. BuildChildren loads entries already stored in the
 * file by resolving the dictionary's First entry and following each Next link.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LanvoDex.Widget;

namespace LanvoDex.Bookmarks
{
    /// <summary>
    /// Represents a collection of bookmarks.
    /// </summary>
    public class PdfBookmarkCollection : IProvider2, IEnumerable
    {
        #region Fields
        /// <summary>
        /// Bookmark cache built on the first Remove or RemoveAt and reused on later calls; Add,
        /// Insert and Clear do not update it. Remove includes each child's own children in it,
        /// RemoveAt includes only direct children.
        /// </summary>
        List<PdfBookmark> bookmarksList;
        /// <summary>
        /// Second cache filled either by Count, when the document is editable, or by the removal
        /// methods. Whichever runs first fills it, and RemoveAt deletes from it at the same index
        /// it deletes from the other lists.
        /// </summary>
        List<PdfBookmarkCollection> bookmarksListofCollection;
        /// <summary>
        /// Direct child entries in outline order; every index-based member reads this list through
        /// the List property.
        /// </summary>
        List<PdfBookmarkCollection> itemsList = new List<PdfBookmarkCollection>();
        /// <summary>
        /// Outline dictionary for this level, where Count, First and Last are written; it is
        /// replaced when a dictionary is passed to the constructor.
        /// </summary>
        PdfObjectDictionary actionDict = new PdfObjectDictionary();
        /// <summary>
        /// Writer used to reach the owning document and to resolve indirect entries into
        /// dictionaries.
        /// </summary>
        PdfFileWriter crossTable = new PdfFileWriter();

        #endregion

        #region Constructor

        internal PdfBookmarkCollection()
        {
        }
        /// <summary>
        /// The given dictionary replaces the default one even when it is null, while a null writer
        /// keeps the freshly created one.
        /// </summary>
        internal PdfBookmarkCollection(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
        {
            this.actionDict = dictionary;
            if (crossTable != null)
                this.crossTable = crossTable;
        }
        #endregion

        #region Methods
        /// <summary>
        /// gets the number of bookmarks contained in the PdfBookmarkCollection.
        /// </summary>
        public int Count
        {
            get
            {
                // Reading Count has a side effect: for an editable document it fills
                // bookmarksListofCollection from the current items if that cache is still empty.
                // The returned value is the same in both branches.
                EditablePdfDocument document = crossTable.GetDocument() as EditablePdfDocument;
                if (document == null)
                    return List.Count;

                if (bookmarksListofCollection == null)
                {
                    bookmarksListofCollection = new List<PdfBookmarkCollection>();

                    for (int i = 0; i < List.Count; i++)
                        bookmarksListofCollection.Add(List[i]);
                }
                return List.Count;
            }
        }
        /// <summary>
        /// index indicates the position of current bookmark.
        /// </summary>
        /// <param name="index">index of the bookmark</param>
        /// <returns></returns>
        public PdfBookmark this[int index]
        {
            get
            {
                // Entries that are not PdfBookmark come back as null, and an index outside the
                // list throws from the List indexer.
                return List[index] as PdfBookmark;
            }
        }
        /// <summary>
        /// Gets list of outlines
        /// </summary>
        internal virtual List<PdfBookmarkCollection> List
        {
            get { return itemsList; }
        }
        /// <summary>
        /// Gets the dictionary of Outline collection
        /// </summary>
        internal PdfObjectDictionary Dictionary
        {
            get { return actionDict; }
        }
        /// <summary>
        /// Gets CrossTable
        /// </summary>
        internal PdfFileWriter CrossTable
        {
            get { return crossTable; }
        }
        /// <summary>
        /// Adds Outline to the collection
        /// </summary>
        /// <param name="title">the title of the bookmark</param>
        public PdfBookmark Add(string title)
        {
            if (title == null)
                throw new ArgumentNullException("title");

            // The current last entry becomes the new bookmark's Previous, so the sibling chain
            // stays in list order. For example, with two entries the new one links after the entry
            // at index 1.
            PdfBookmark lastBookmark = null;
            if (Count >= 1)
                lastBookmark = this[Count - 1];

            PdfBookmark bookmark = new PdfBookmark(title, this, lastBookmark, null);

            if (lastBookmark != null)
                lastBookmark.Next = bookmark;

            List.Add(bookmark);
            // Rewrites Count, First and Last, so the dictionary's Last points at the bookmark just
            // appended.
            UpdateOutlineEntries();
            return bookmark;

        }
        /// <summary>
        /// Checks whether the entry exists in the collection
        /// </summary>
        /// <param name="outline">PdfOutline entry</param>
        public bool Contains(PdfBookmark outline)
        {
            return (List.Contains(outline));
        }
        /// <summary>
        /// Remove the first bookmark'widget which's title is equal to the string of title
        /// </summary>
        /// <param name="title">the string of title</param>
        public void Remove(string title)
        {
            if (title == null)
                throw new ArgumentNullException("name");

            #region Find bookmarks'position
            // Stays -1 when no title matches, and RemoveAt then rejects -1 with
            // ArgumentOutOfRangeException.
            int index = -1;

            if (bookmarksList == null)
            {
                bookmarksList = new List<PdfBookmark>();

                // Bookmarks of an editable document are initialized before the cache is read, so
                // the cache sees the loaded entries.
                EditablePdfDocument document = CrossTable.GetDocument() as EditablePdfDocument;
                if (document != null)
                    document.InitializeBookmarks();

                //traversal all of bookmark's collection
                for (int i = 0; i < List.Count; i++)
                {
                    if (!(List[i] is PdfBookmark))
                        throw new Exception("Invalid bookmark.");

                    bookmarksList.Add(List[i] as PdfBookmark);

                    // Children of each child are appended right after their parent, one level deep
                    // only, so cache positions can differ from positions in List.
                    if (List[i].List.Count != 0)
                    {
                        for (int j = 0; j < List[i].List.Count; j++)
                        {
                            bookmarksList.Add(List[i].List[j] as PdfBookmark);
                        }
                    }
                }

                if (bookmarksListofCollection == null)
                {
                    bookmarksListofCollection = new List<PdfBookmarkCollection>();
                    for (int i = 0; i < bookmarksList.Count; i++)
                    {
                        bookmarksListofCollection.Add(bookmarksList[i]);
                    }
                }
            }

            //position the bookmark
            for (int i = 0; i < bookmarksList.Count; i++)
            {
                // The first entry in cache order whose Title equals the given string wins; later
                // duplicates are not examined.
                if (bookmarksList[i] is PdfBookmarkWidget)
                {
                    PdfBookmarkWidget iList = bookmarksList[i] as PdfBookmarkWidget;
                    if (iList.Title.Equals(title))
                    {
                        index = i;
                        break;
                    }
                }
                else if (bookmarksList[i] != null)
                {
                    PdfBookmark bookmark = bookmarksList[i];
                    if (bookmark.Title.Equals(title))
                    {
                        index = i;
                        break;
                    }
                }
            }
            #endregion
            // Removal by title reuses the index path, so it updates the dictionaries in the same
            // way as a direct RemoveAt.
            RemoveAt(index);
        }
        /// <summary>
        /// Removes the bookmark at the specified position from the collection.
        /// </summary>
        /// <param name="index">index of the bookmark</param>
        /// <returns></returns>
        public void RemoveAt(int index)
        {
            #region Collect the bookmarks
            if (bookmarksList == null)
            {
                bookmarksList = new List<PdfBookmark>();
                EditablePdfDocument document = crossTable.GetDocument() as EditablePdfDocument;
                if (document != null)
                    document.InitializeBookmarks();

                // Unlike Remove, this build adds only the direct children, and any entry that is
                // not a PdfBookmark aborts it with an exception.
                for (int i = 0; i < List.Count; i++)
                {
                    if (!(List[i] is PdfBookmark))
                        throw new Exception("Invalid bookmark.");

                    bookmarksList.Add(List[i] as PdfBookmark);
                }

                if (bookmarksListofCollection == null)
                {
                    bookmarksListofCollection = new List<PdfBookmarkCollection>();
                    for (int i = 0; i < bookmarksList.Count; i++)
                    {
                        bookmarksListofCollection.Add(bookmarksList[i]);
                    }
                }
            }
            #endregion

            // The range is checked against the cached list, not against List, because the cache is
            // what the index is read from.
            if (index < 0 || index >= bookmarksList.Count)
                throw new ArgumentOutOfRangeException();

            #region Update the dictionary
            PdfBookmark bookmark = bookmarksList[index];
            if (bookmark != null)
            {
                // For the first entry, the collection's First moves to the removed entry's Next.
                // Without a Next, its Prev becomes Last, and a lone entry removes both First and
                // Last.
                if (index == 0)
                {
                    if (bookmark.Dictionary.ContainsName("Next"))
                    {
                        actionDict.PutEntry("First", bookmark.Dictionary.GetEntry("Next"));
                    }
                    else if (bookmark.Dictionary.ContainsName("Prev"))
                    {
                        actionDict.PutEntry("Last", bookmark.Dictionary.GetEntry("Prev"));
                    }
                    else if (List.Count <= 1)
                    {
                        actionDict.RemoveName("First");
                        actionDict.RemoveName("Last");
                    }
                    else
                    {
                        // Reached only when the removed entry has neither a Next nor a Prev entry
                        // and List still holds more than one item.
                        actionDict.PutEntry("First", bookmark.Dictionary.GetEntry("Next"));
                    }
                }
                else if (bookmark.Parent != null && bookmark.Previous == null && bookmark.Next != null)
                {
                    // First child with a following sibling: the parent's First jumps to that
                    // sibling, which loses its Prev link.
                    bookmark.Parent.Dictionary.PutEntry("First", bookmark.Dictionary.GetEntry("Next"));
                    bookmark.Next.Dictionary.RemoveName("Prev");
                }
                else if (bookmark.Parent != null && bookmark.Previous != null && bookmark.Next != null)
                {
                    // Middle entry, for example B in A, B, C: A's Next becomes C, and C's
                    // dictionary, resolved through the writer, gets Prev set to A.
                    bookmark.Previous.Dictionary.PutEntry("Next", bookmark.Dictionary.GetEntry("Next"));
                    IndirectObjectEntry nextEntry = bookmark.Dictionary.GetEntry("Next") as IndirectObjectEntry;
                    if (nextEntry != null)
                    {
                        PdfObjectDictionary nextDictionary = crossTable.WriteObject(nextEntry) as PdfObjectDictionary;
                        nextDictionary.PutEntry("Prev", bookmark.Dictionary.GetEntry("Prev"));
                    }
                }
                else if (bookmark.Parent != null && bookmark.Previous != null && bookmark.Next == null)
                {
                    // Last child with a previous sibling: that sibling loses its Next, and the
                    // parent's Last moves back to it.
                    bookmark.Previous.Dictionary.RemoveName("Next");
                    bookmark.Parent.Dictionary.PutEntry("Last", bookmark.Dictionary.GetEntry("Prev"));
                }
                else
                {
                    bookmark.Parent.Dictionary.RemoveName("First");
                }
            }
            #endregion

            #region Update the list
            // The same index is removed from all three lists, so they must still line up entry for
            // entry at this point.
            itemsList.RemoveAt(index);
            bookmarksList.RemoveAt(index);
            bookmarksListofCollection.RemoveAt(index);
            #endregion
        }
        /// <summary>
        /// Clears whole collection of Outlines
        /// </summary>
        public void Clear()
        {
            // Only List and bookmarksListofCollection are emptied, and only First and Last are
            // removed from the dictionary.
            List.Clear();
            if (bookmarksListofCollection != null)
            {
                bookmarksListofCollection.Clear();
            }
            actionDict.RemoveName("First");
            actionDict.RemoveName("Last");
        }
        /// <summary>
        /// Insert bookmark into the index position
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="title">title</param>
        /// <returns></returns>
        public PdfBookmark Insert(int index, string title)
        {
            if (title == null)
                throw new ArgumentNullException("name");

            // Index may equal Count, which means append; this range error is
            // IndexOutOfRangeException, not ArgumentOutOfRangeException.
            if (index < 0 || index > Count)
                throw new IndexOutOfRangeException();

            PdfBookmark bookmark;
            // Inserting at the end is handed to Add so the last-entry linking lives in one place.
            // With three entries, Insert(3, t) behaves exactly like Add(t).
            if (index == Count)
            {
                bookmark = Add(title);
            }
            else
            {
                // For Insert(1, t) over A, B, C, next is B and previous is A; index 0 has no
                // previous entry.
                PdfBookmark nextBookmark = this[index];
                PdfBookmark prevBookmark = null;
                if (index != 0)
                    prevBookmark = this[index - 1];

                bookmark = new PdfBookmark(title, this, prevBookmark, nextBookmark);
                List.Insert(index, bookmark);
                if (prevBookmark != null)
                    prevBookmark.Next = bookmark;
                // The entry now at the given position is pushed one place later and points back to
                // the new bookmark.
                nextBookmark.Previous = bookmark;
                UpdateOutlineEntries();
            }

            return bookmark;
        }
        /// <summary>
        /// Returns an enumerator that can iterate through an collection of bookmarks
        /// </summary>
        /// <returns>IEnumerator</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumerates only the direct children, as untyped objects.
            return List.GetEnumerator();
        }
        /// <summary>
        /// Builds the bookmark widgets from the outline dictionary
        /// </summary>
        internal void BuildChildren()
        {
            // Initialize outline widgets
            PdfBookmarkWidget widget = ExtractPriorWidget(this);
            // Each widget is parented to this collection and appended; the walk stops at a missing
            // dictionary or when Next is not a widget. Existing items are not cleared first.
            while (widget != null && widget.Dictionary != null)
            {
                widget.SetParent(this);
                itemsList.Add(widget);
                widget = widget.Next as PdfBookmarkWidget;
            }
        }
        /// <summary>
        /// Writes Count as the number of direct children, with First and Last as indirect
        /// references to the first and last items. An empty collection clears every entry of the
        /// dictionary, and the dictionary is marked dirty either way.
        /// </summary>
        internal void UpdateOutlineEntries()
        {
            #region Update the outlines count

            if (Count > 0)
            {
                actionDict.SetInteger("Count", List.Count);
                actionDict.PutEntry("First", new IndirectObjectEntry(this[0]));
                actionDict.PutEntry("Last", new IndirectObjectEntry(this[Count - 1]));
            }
            else
            {
                actionDict.Clear();
            }
            actionDict.MarkDirty();
            #endregion
        }
        /// <summary>
        /// Drops only the Count entry and marks the dictionary dirty so the change is picked up.
        /// </summary>
        internal void ResetDictionary()
        {
            actionDict.RemoveName("Count");
            actionDict.MarkDirty();
        }
        /// <summary>
        /// Gets first PdfWidget
        /// </summary>
        /// <returns>PdfWidget</returns>
        private PdfBookmarkWidget ExtractPriorWidget(PdfBookmarkCollection collection)
        {
            PdfBookmarkWidget bookWidget = null;
            PdfObjectDictionary dictLocal = collection.Dictionary;
            if (dictLocal != null)
            {
                if (dictLocal.ContainsName("First"))
                {
                    // The First entry is resolved through the writer into a dictionary, which is
                    // wrapped as the first widget of the chain.
                    PdfObjectDictionary firstDictionary = CrossTable.WriteObject(dictLocal.GetEntry("First")) as PdfObjectDictionary;
                    bookWidget = new PdfBookmarkWidget(firstDictionary, CrossTable);
                }
            }
            return bookWidget;
        }
        #endregion
        #region IProvider2 Members
        /// <summary>
        /// Exposes the outline dictionary itself as this provider's content.
        /// </summary>
        IEnabledState IProvider2.Content
        {
            get { return actionDict; }
        }

        #endregion
    }
}
