/*
 * Keeps an ordered list of child bookmarks for one outline node, together with the PDF dictionary
 * that describes that node. Add and Insert link each new PdfBookmark to its neighbours and then
 * call UpdateCountAndLinks to rewrite the count and end references in the dictionary. Remove and
 * RemoveAt work on lazily built lists of bookmarks (m_nameCachedKids and m_nFirstCachedKids) and
 * patch the neighbouring dictionaries before dropping the entry at the same index from each list.
 * LoadChildren fills the list from an existing document by following the chain of links that
 * starts at the dictionary's first entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

namespace LanvoDex.Bookmarks
{
    public class PdfBookmarkCollection : IPdfWrapper, IEnumerable
    {
        #region Private Fields
        /// <summary>
        /// Backing store for List. Every entry here is also an IPdfWrapper, so the enumerator and
        /// the indexer read this same list.
        /// </summary>
        private List<PdfBookmarkCollection> m_kidsWrappers = new List<PdfBookmarkCollection>();
        private PdfDictionary m_dictionary = new PdfDictionary();
        /// <summary>
        /// Starts as a fresh writer, so Document and ResolveReference can be reached even when the
        /// constructor is given no cross table.
        /// </summary>
        private PdfDocumentWriter2 m_crossTable = new PdfDocumentWriter2();

        /// <summary>
        /// Built on the first call to Remove or RemoveAt and then reused. Later Add or Insert calls
        /// do not refresh it.
        /// </summary>
        private List<PdfBookmark> m_nameCachedKids;
        /// <summary>
        /// Snapshot of the children, filled by Count (only for a LoadedDocument) or by the removal
        /// methods. RemoveAt drops the same index from it as from the other two lists.
        /// </summary>
        private List<PdfBookmarkCollection> m_nFirstCachedKids;
        #endregion

        #region Construction
        internal PdfBookmarkCollection()
        {
        }

        /// <summary>
        /// A null crossTable keeps the default writer created by the field initializer.
        /// </summary>
        internal PdfBookmarkCollection(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
        {
            m_dictionary = dictionary;
            if (crossTable != null)
            {
                m_crossTable = crossTable;
            }
        }
        #endregion

        #region Public Properties
        public int Count
        {
            get
            {
                // For a loaded document the getter also fills m_nFirstCachedKids once, as a side
                // effect. The value it returns is List.Count in both branches.
                LoadedDocument document = m_crossTable.Document as LoadedDocument;
                if (document == null)
                    return List.Count;
                if (m_nFirstCachedKids == null)
                {
                    m_nFirstCachedKids = new List<PdfBookmarkCollection>();
                    for (int i = 0; i < List.Count; i++)
                    {
                        m_nFirstCachedKids.Add(List[i]);
                    }
                }
                return List.Count;
            }
        }

        public PdfBookmark this[int index]
        {
            get
            {
                // Gives null when the entry at index is a collection that is not a PdfBookmark. An
                // index outside 0..Count-1 throws from the underlying List.
                return List[index] as PdfBookmark;
            }
        }

        /// <summary>
        /// Virtual, so a derived type can supply its own child list in place of m_kidsWrappers.
        /// </summary>
        internal virtual List<PdfBookmarkCollection> List
        {
            get
            {
                return m_kidsWrappers;
            }
        }

        internal PdfDictionary Dictionary
        {
            get
            {
                return m_dictionary;
            }
        }
        internal PdfDocumentWriter2 CrossTable
        {
            get
            {
                return m_crossTable;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Add new node
        /// </summary>
        /// <param name="title">Title of node to add</param>
        public PdfBookmark Add(string title)
        {
            if (title == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("氛᜔࣍", 18));
            // With two children, prev is this[1]. The new bookmark goes in at index 2, and
            // prev.Next is pointed at it.
            PdfBookmark prev = Count >= 1 ? this[this.Count - 1] : null;
            PdfBookmark next = null;
            PdfBookmark kid = new PdfBookmark(title, this, prev, next);
            if (prev != null)
                prev.Next = kid;
            List.Add(kid);
            // Rewrites the count and the first and last references so they include the appended
            // bookmark.
            UpdateCountAndLinks();
            return kid;
        }
        /// <summary>
        /// Check is contains the node.
        /// </summary>
        /// <param name="outline">Node to check</param>
        public bool Contains(PdfBookmark outline)
        {
            return List.Contains(outline);
        }
        /// <summary>
        /// Remove node by title
        /// </summary>
        /// <param name="title">node title</param>
        public void Remove(string title)
        {
            if (title == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("ీஈ᜔ᜧ౮", 19));
            int index = -1;
            // When the cache is first built, each child is added and then, right after it, that
            // child's own children. A match found deeper in that list becomes the index handed to
            // RemoveAt.
            if (m_nameCachedKids == null)
            {
                m_nameCachedKids = new List<PdfBookmark>();
                if (m_crossTable.Document is LoadedDocument)
                {
                    LoadedDocument document = m_crossTable.Document as LoadedDocument;
                    // Makes sure a loaded document's bookmarks are materialised before List is
                    // read.
                    document.EnsureBookmarksLoaded();
                }
                for (int i = 0; i < List.Count; i++)
                {
                    // Throws if any child is a plain collection rather than a bookmark.
                    if (!(List[i] is PdfBookmark))
                        throw new Exception(PdfNamedAction.DecryptString("熜偡⟣ᜀ", 19));
                    m_nameCachedKids.Add(List[i] as PdfBookmark);
                    for (int j = 0; j < List[i].List.Count; j++)
                    {
                        m_nameCachedKids.Add(List[i].List[j] as PdfBookmark);
                    }
                }
                if (m_nFirstCachedKids == null)
                {
                    m_nFirstCachedKids = new List<PdfBookmarkCollection>();
                    for (int i = 0; i < m_nameCachedKids.Count; i++)
                    {
                        m_nFirstCachedKids.Add(m_nameCachedKids[i]);
                    }
                }
            }
            for (int i = 0; i < m_nameCachedKids.Count; i++)
            {
                // Widgets and ordinary bookmarks are both compared by Title with an exact,
                // case-sensitive Equals. Null entries are skipped.
                if (m_nameCachedKids[i] is PdfBookmarkWidget)
                {
                    PdfBookmarkWidget widget = m_nameCachedKids[i] as PdfBookmarkWidget;
                    if (widget.Title.Equals(title))
                    {
                        index = i;
                        break;
                    }
                }
                else if (m_nameCachedKids[i] != null)
                {
                    if (m_nameCachedKids[i].Title.Equals(title))
                    {
                        index = i;
                        break;
                    }
                }
            }
            // If no title matched, index is still -1, and RemoveAt throws
            // ArgumentOutOfRangeException.
            RemoveAt(index);
        }
        /// <summary>
        /// Remove specified node
        /// </summary>
        public void RemoveAt(int index)
        {
            // Builds the cache from direct children only. Unlike Remove, it casts the document to
            // LoadedDocument without checking the type first.
            if (m_nameCachedKids == null)
            {
                m_nameCachedKids = new List<PdfBookmark>();
                LoadedDocument document = m_crossTable.Document as LoadedDocument;
                document.EnsureBookmarksLoaded();
                for (int i = 0; i < List.Count; i++)
                {
                    if (!(List[i] is PdfBookmark))
                        throw new Exception(PdfNamedAction.DecryptString("죬幮⟰ᜀ", 6));
                    m_nameCachedKids.Add(List[i] as PdfBookmark);
                }
                if (m_nFirstCachedKids == null)
                {
                    m_nFirstCachedKids = new List<PdfBookmarkCollection>();
                    for (int i = 0; i < m_nameCachedKids.Count; i++)
                    {
                        m_nFirstCachedKids.Add(m_nameCachedKids[i]);
                    }
                }
            }
            if (index < 0 || index >= m_nameCachedKids.Count)
                throw new ArgumentOutOfRangeException();
            PdfBookmark bookmark = m_nameCachedKids[index];
            if (bookmark != null)
            {
                // Removing the first child can change this collection's own dictionary. A property
                // is copied from the removed bookmark depending on which keys that bookmark holds.
                // If the bookmark holds neither key and this was the last child, two entries are
                // dropped instead.
                if (index == 0)
                {
                    if (bookmark.Dictionary.ContainsKey(PdfNamedAction.DecryptString("搄ᜆ", 6)))
                    {
                        m_dictionary.SetProperty(PdfNamedAction.DecryptString("⬄䱆ᜆ", 6), bookmark.Dictionary.GetProperty(PdfNamedAction.DecryptString("搄ᜆ", 6)));
                    }
                    else if (bookmark.Dictionary.ContainsKey(PdfNamedAction.DecryptString("的嬟ᜆ", 6)))
                    {
                        m_dictionary.SetProperty(PdfNamedAction.DecryptString("⬄ᜆ", 6), bookmark.Dictionary.GetProperty(PdfNamedAction.DecryptString("的嬟ᜆ", 6)));
                    }
                    else if (List.Count <= 1)
                    {
                        m_dictionary.Remove(PdfNamedAction.DecryptString("死倸捨", 6));
                        m_dictionary.Remove(PdfNamedAction.DecryptString("幁爃姅䤠ᜀ", 6));
                    }
                    else
                    {
                        m_dictionary.SetProperty(PdfNamedAction.DecryptString("猄伆ᜆ", 6), bookmark.Dictionary.GetProperty(PdfNamedAction.DecryptString("猄ᜆ", 6)));
                    }
                }
                else if (bookmark.Parent != null && bookmark.Previous == null && bookmark.Next != null)
                {
                    bookmark.Parent.Dictionary.SetProperty(PdfNamedAction.DecryptString("⬄䱆ᜆ", 6), bookmark.Dictionary.GetProperty(PdfNamedAction.DecryptString("搄ᜆ", 6)));
                    bookmark.Next.Dictionary.Remove(PdfNamedAction.DecryptString("荁ᜆ", 6));
                }
                else if (bookmark.Parent != null && bookmark.Previous != null && bookmark.Next != null)
                {
                    bookmark.Previous.Dictionary.SetProperty(PdfNamedAction.DecryptString("搄儆ᜆ", 6), bookmark.Dictionary.GetProperty(PdfNamedAction.DecryptString("搄ᜆ", 6)));
                    PdfReferenceHolder h = bookmark.Dictionary.GetProperty(PdfNamedAction.DecryptString("搄ᜆ", 6)) as PdfReferenceHolder;
                    if (h != null)
                    {
                        // Resolves the successor's reference through the cross table, so that its
                        // dictionary can take a property from the removed bookmark.
                        PdfDictionary dicTemp = m_crossTable.ResolveReference(h) as PdfDictionary;
                        dicTemp.SetProperty(PdfNamedAction.DecryptString("荁䲆ᜆ", 6), bookmark.Dictionary.GetProperty(PdfNamedAction.DecryptString("荁ᜆ", 6)));
                    }
                }
                else if (bookmark.Parent != null && bookmark.Previous != null && bookmark.Next == null)
                {
                    bookmark.Previous.Dictionary.Remove(PdfNamedAction.DecryptString("搄儆ᜆ", 6));
                    bookmark.Parent.Dictionary.SetProperty(PdfNamedAction.DecryptString("猄搄ᜆ", 6), bookmark.Dictionary.GetProperty(PdfNamedAction.DecryptString("荁ᜆ", 6)));
                }
                else
                {
                    bookmark.Parent.Dictionary.Remove(PdfNamedAction.DecryptString("荁", 6));
                }
            }
            // The same index is removed from all three lists, so the lists must still line up with
            // one another at this point.
            m_kidsWrappers.RemoveAt(index);
            m_nameCachedKids.RemoveAt(index);
            m_nFirstCachedKids.RemoveAt(index);
        }
        /// <summary>
        /// Remove all data
        /// </summary>
        public void Clear()
        {
            // Leaves m_nameCachedKids as it is. Only the snapshot list and two dictionary entries
            // are cleared.
            List.Clear();
            if (m_nFirstCachedKids != null)
            {
                m_nFirstCachedKids.Clear();
            }
            m_dictionary.Remove(PdfNamedAction.DecryptString("살匠᜶", 10));
            m_dictionary.Remove(PdfNamedAction.DecryptString("偅儏䁜ᜧ", 10));
        }
        /// <summary>
        /// Insert bookmark into the specified position
        /// </summary>
        public PdfBookmark Insert(int index, string title)
        {
            if (title == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("氛᜔ဍ", 13));
            // Count itself is a valid index, and inserting there goes through Add.
            if (index < 0 || index > Count)
                throw new IndexOutOfRangeException();
            PdfBookmark bookmark;
            if (index == Count)
            {
                bookmark = Add(title);
                return bookmark;
            }
            PdfBookmark next = this[index];
            PdfBookmark prev = index == 0 ? null : this[index - 1];
            // For example, Insert(0, "A") on [B, C] gives prev = null and next = B. The list
            // becomes [A, B, C], and B.Previous is set to A.
            bookmark = new PdfBookmark(title, this, prev, next);
            List.Insert(index, bookmark);
            if (prev != null)
            {
                prev.Next = bookmark;
            }
            next.Previous = bookmark;
            UpdateCountAndLinks();

            return bookmark;
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return List.GetEnumerator();
        }
        #endregion

        internal void LoadChildren()
        {
            PdfBookmarkWidget kid = CreateFirst(this);
            // Each dictionary that has been seen is recorded here. A chain whose links point back
            // to an earlier node stops there instead of looping forever.
            HashSet<PdfDictionary> visited = new HashSet<PdfDictionary>();
            while (kid != null && kid.m_dictionary != null
                && visited.Add(kid.m_dictionary))
            {
                kid.CreateWidget(this);
                m_kidsWrappers.Add(kid);
                // The walk also ends when Next is null or is not a PdfBookmarkWidget.
                kid = kid.Next as PdfBookmarkWidget;
            }
        }

        internal void UpdateCountAndLinks()
        {
            // When there are no children, the whole dictionary is cleared rather than having
            // single entries removed. MarkModified then flags the change in either case.
            if (Count > 0)
            {
                // Stores the child count, then references to the first and last children.
                m_dictionary.SetNumber(PdfNamedAction.DecryptString("살ᜧ", 5), List.Count);
                m_dictionary.SetProperty(PdfNamedAction.DecryptString("⬄ᜆ", 5), new PdfReferenceHolder(this[0]));
                m_dictionary.SetProperty(PdfNamedAction.DecryptString("猄ᜆ", 5), new PdfReferenceHolder(this[Count - 1]));
            }
            else
            {
                m_dictionary.Clear();
            }
            m_dictionary.MarkModified();
        }
        internal void CommitDictionary()
        {
            // Removes one entry from the dictionary and marks the dictionary as changed.
            m_dictionary.Remove(PdfNamedAction.DecryptString("اᜆ", 11));
            m_dictionary.MarkModified();
        }

        private PdfBookmarkWidget CreateFirst(PdfBookmarkCollection parent)
        {
            PdfBookmarkWidget result = null;
            PdfDictionary pdfDictionary = parent.Dictionary;
            // Returns null when there is no dictionary or it lacks the key that links to the first
            // child. Otherwise the reference is resolved through CrossTable and wrapped as a
            // widget.
            if (pdfDictionary == null)
                return result;
            if (!pdfDictionary.ContainsKey(PdfNamedAction.DecryptString("⬄ᜆ", 17)))
                return result;
            PdfDictionary first = CrossTable.ResolveReference(pdfDictionary.GetProperty(PdfNamedAction.DecryptString("⬄ᜆ", 17))) as PdfDictionary;
            result = new PdfBookmarkWidget(first, CrossTable);
            return result;
        }

        /// <summary>
        /// The wrapped PDF object is this collection's dictionary.
        /// </summary>
        PdfObject IPdfWrapper.Element
        {
            get
            {
                return m_dictionary;
            }
        }
    }
}
