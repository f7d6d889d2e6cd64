using LanvoDex.Graphics;
using System;
using System.Collections;
namespace LanvoDex
{
    /// <summary>
    /// Represents a collection of stamps.
    /// </summary>
    public class PdfStampCollection : PdfCollection
    {

        #region Properties
        /// <summary>
        /// Returns a stamp element at a specific index.
        /// </summary>
        /// <value>A stamp element a specific index.</value>
        public PdfPageTemplateElement this[int index]
        {
            get { return List[index] as PdfPageTemplateElement; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds the specified template to the collection.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <returns></returns>
        public int Add(PdfPageTemplateElement template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            return List.Add(template);
        }

        /// <summary>
        /// Adds the specified template to the collection.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        public PdfPageTemplateElement Add(float x, float y, float width, float height)
        {
            PdfPageTemplateElement template = new PdfPageTemplateElement(x, y, width, height);
            Add(template);
            return template;
        }

        /// <summary>
        /// Determines whether the specified template is in this <see cref="T:PdfStampCollection"/>.
        /// </summary>
        /// <param name="template">The PdfPageTemplateElement value to locate in this <see cref="T:PdfStampCollection"/>.</param>
        /// <returns>
        /// <b>true</b> if <paramref name="template"/> is found in this <see cref="T:PdfStampCollection"/>; otherwise, <b>false</b>.
        /// </returns>
        public bool Contains(PdfPageTemplateElement template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            return List.Contains(template);
        }

        /// <summary>
        /// Inserts the specified template at the specified index in this <see cref="T:PdfStampCollection"/>.
        /// </summary>
        /// <param name="index">The int index at which <paramref name="template"/> should be inserted.</param>
        /// <param name="template">The PdfPageTemplateElement object to insert in this <see cref="T:PdfStampCollection"/>.</param>
        public void Insert(int index, PdfPageTemplateElement template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            List.Insert(index, template);
        }

        /// <summary>
        /// Removes the specified template from this <see cref="T:PdfStampCollection"/>.
        /// </summary>
        /// <param name="template">The PdfPageTemplateElement value to remove from this <see cref="T:PdfStampCollection"/>.</param>
        public void Remove(PdfPageTemplateElement template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            List.Remove(template);
        }

        /// <summary>
        /// Removes the at.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            List.RemoveAt(index);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            List.Clear();
        }

        /// <summary>
        /// Exposes the enumerator, which supports a simple iteration over a collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return new StampEnumerator(this);
        }
        #endregion

        #region Inner Classes

        private struct StampEnumerator : IEnumerator
        {
            private PdfStampCollection m_collection;
            private int m_index;

            internal StampEnumerator(PdfStampCollection collection)
            {
                if (collection == null)
                {
                    throw new ArgumentNullException("collection");
                }

                m_collection = collection;
                m_index = -1;
            }

            object IEnumerator.Current
            {
                get
                {
                    CheckCurrent();
                    return m_collection[m_index];
                }
            }

            public bool MoveNext()
            {
                m_index = m_index + 1;
                return (m_index < m_collection.Count);
            }

            public void Reset()
            {
                m_index = -1;
            }

            private void CheckCurrent()
            {
                if (m_index < 0 || (m_index >= m_collection.Count))
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }
        #endregion
    }
}
