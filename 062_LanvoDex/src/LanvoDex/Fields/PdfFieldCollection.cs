using System.Drawing.Design;
using System;
using System.Collections.Generic;

using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.General;
using LanvoDex.Widget;

namespace LanvoDex.Fields
{
    /// <summary>
    /// Represents the collection of <see cref="LanvoDex.Fields.PdfField"></see>
    /// </summary>
    public class PdfFieldCollection : PdfCollection, IPdfWrapper
    {
        #region fields
        internal string defaultFieldName;
        private PdfArray m_itemsArray;
        private Dictionary<string, int> m_indexOfDictionary;
        #endregion

        #region constructor
        public PdfFieldCollection() : base()
        {
            defaultFieldName = String.Empty;
            m_itemsArray = new PdfArray();
        }
        #endregion

        #region Property
        /// <summary>
        /// Gets the item by the specified indeces.
        /// </summary>
        public virtual PdfField this[int index]
        {
            get
            {
                return (PdfField)List[index];
            }
        }
        /// <summary>
        /// Gets the item by the specified name.
        /// </summary>
        public PdfField this[string name]
        {
            get
            {
                if (name == null) throw new ArgumentNullException("name");
                if (name == string.Empty) throw new ArgumentException("name");
                int index = FieldIndexOf(name);
                if (index == -1) throw new ArgumentException("name");
                return this[index];
            }
        }
        internal PdfArray Items
        {
            get
            {
                return m_itemsArray;
            }
        }
        #endregion

        #region public method
        /// <summary>
        /// Adds the specified field to the end of the collection.
        /// </summary>
        /// <param name="field">The field to add.</param>
        /// <exception cref="ArgumentNullException">The field is null.</exception>
        public int Add(PdfField field)
        {
            if (field == null) throw new ArgumentNullException("field");
            return DoAdd(field);
        }
        /// <summary>
        /// Inserts a field into the collection at the specified index.
        /// </summary>
        /// <param name="field">The field to insert.</param>
        /// <param name="index">The index at which field is to be inserted.</param>
        /// <exception cref="ArgumentOutOfRangeException">The index is outside the bounds of the collection.</exception>
        /// <exception cref="ArgumentNullException">The field must not be null.</exception>
        public void Insert(int index, PdfField field)
        {
            if (field == null) throw new ArgumentNullException("field");
            DoInsert(index, field);
        }
        /// <summary>
        /// Determines whether a field is in the collection.
        /// </summary>
        /// <param name="field"> The field to check for.</param>
        /// <returns>true if the field is in the collection; otherwise, false.</returns>
        public bool Contains(PdfField field)
        {
            return List.Contains(field);
        }
        /// <summary>
        /// Gets the index of the specified field.
        /// </summary>
        /// <param name="field">The field to find in the collection. The value can't be null.</param>
        /// <returns> The index of the specified field.</returns>
        /// <exception cref="ArgumentNullException">The field is null.</exception>
        public int IndexOf(PdfField field)
        {
            if (field == null) throw new ArgumentNullException("field");
            return List.IndexOf(field);
        }
        /// <summary>
        /// Removes the first occurrence of a specific field from the collection.
        /// </summary>
        /// <param name="field">The field to remove. The value can't be null.</param>
        /// <exception cref="ArgumentNullException">The field is null.</exception>
        public void Remove(PdfField field)
        {
            if (field == null) throw new ArgumentNullException("field");
            DoRemove(field);
        }
        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            DoRemoveAt(index);
        }

        /// <summary>
        /// Removes all the items in the collection.
        /// </summary>
        public void Clear()
        {
            DoClear();
        }
        #endregion

        #region private method
        internal int AddToPage(PdfField field, PdfPageBase page)
        {
            if (field is PdfFieldWidget)
                field = ConvertField(field as PdfFieldWidget, page);
            return DoAdd(field);
        }

        #region override method
        /// <summary>
        /// Performs additional custom processes when adding a value to the collection.
        /// </summary>
        /// <param name="field">The field to add.</param>
        protected virtual int DoAdd(PdfField field)
        {
            m_itemsArray.Add(new PdfReferenceHolder(field));
            return List.Add(field);
        }
        /// <summary>
        /// Performs additional custom processes when inserting a value to the collection.
        /// </summary>
        /// <param name="index">The index at which to insert the value.</param>
        /// <param name="field">The field to insert.</param>
        protected virtual void DoInsert(int index, PdfField field)
        {
            m_itemsArray.Insert(index, new PdfReferenceHolder(field));
            List.Insert(index, field);
        }
        /// <summary>
        /// Performs additional custom processes when removing a value from the collection.
        /// </summary>
        /// <param name="field">The field to remove.</param>
        protected virtual void DoRemove(PdfField field)
        {
            int index = List.IndexOf(field);
            m_itemsArray.RemoveAt(index);
            List.Remove(field);
        }
        /// <summary>
        /// Performs additional custom processes when removing a value at the specific index from the collection.
        /// </summary>
        /// <param name="index">The index at which to remove the value.</param>
        protected virtual void DoRemoveAt(int index)
        {
            m_itemsArray.RemoveAt(index);
            List.RemoveAt(index);
        }
        /// <summary>
        /// Performs additional custom processes when clearing the contents of the collection.
        /// </summary>
        protected virtual void DoClear()
        {
            m_itemsArray.Clear();
            List.Clear();
            return;
        }
        #endregion

        PdfField ConvertField(PdfFieldWidget field, PdfPageBase page)
        {
            PdfDictionary d = field.Dictionary;
            field.ConvertKidsToKidItems(d, field.CrossTable);
            PdfDictionary d1 = field.Page.Dictionary;
            PdfDictionary d2 = page.Dictionary;
            field = field.Clone(page) as PdfFieldWidget;
            PdfArray kids = field.CrossTable.ResolveObject(d[PdfName.Kids.Value]) as PdfArray;
            PdfArray pageAnnots = field.CrossTable.ResolveObject(d1[PdfName.Annots.Value]) as PdfArray;
            PdfArray annots = field.CrossTable.ResolveObject(d2[PdfName.Annots.Value]) as PdfArray;

            if (kids != null)
            {
                PdfArray array = new PdfArray(kids);
                field.Dictionary.Update(PdfName.Kids.Value, array);
                RefreshKids(array, pageAnnots, annots, field);
                field.Dictionary.Remove(PdfName.Kids.Value);
                return field;
            }

            PdfReferenceHolder holder = new PdfReferenceHolder(d);
            int number = pageAnnots.IndexOf(holder);
            if (number >= 0)
            {
                field.Dictionary = PdfDocumentWriter2.Dereference(annots[number]) as PdfDictionary;
            }
            return field;
        }

        void RefreshKids(PdfArray kids, PdfArray pageAnnots, PdfArray annots, PdfField field)
        {
            if (kids == null)
                return;
            IPdfPrimitive element;
            int count = kids.Count;
            for (int i = 0; i < count; i++)
            {
                PdfReferenceHolder holder = kids[i] as PdfReferenceHolder;
                if (pageAnnots == null)
                    continue;
                int j = pageAnnots.IndexOf(holder);
                if (j < 0)
                    continue;
                element = annots[j];
                kids.RemoveAt(i);
                kids.Insert(i, element);
                PdfDictionary d = PdfDocumentWriter2.Dereference(element) as PdfDictionary;
                if (d.Items().ContainsKey(new PdfName("Parent")))
                {
                    d.Update("Parent", new PdfReferenceHolder(field));
                }
            }
        }

        int FieldIndexOf(string name)
        {
            int number = -1;
            if (m_indexOfDictionary == null)
            {
                m_indexOfDictionary = new Dictionary<string, int>();
                foreach (PdfField field in List)
                {
                    number = number + 1;
                    string[] strName = field.Name.Split('[');
                    m_indexOfDictionary.Add(strName[0], number);
                }
            }
            int index;
            if (!m_indexOfDictionary.TryGetValue(name, out index))
                index = -1;
            return index;
        }
        #endregion

        #region explicit
        IPdfPrimitive IPdfWrapper.Element
        {
            get
            {
                return m_itemsArray;
            }
        }

        #endregion
    }
}
