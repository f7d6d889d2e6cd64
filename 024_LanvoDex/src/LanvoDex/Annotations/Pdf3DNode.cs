/*
 * Holds a 3D node's visibility, name, opacity and transform matrix, and copies them into the
 * node's own PdfDictionary only when that dictionary raises the event hooked in Initialize.
 * Construction hooks the event and fixes the Subtype entry once. Setting a property changes only
 * the field until the next event. The same dictionary is exposed internally and through
 * IAutomaticFieldCollection.Element.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents 3D node.
    /// </summary>
    public class Pdf3DNode : IAutomaticFieldCollection
    {
        #region Fields
        private bool m_visible;
        private string m_name;
        private float m_reserved;
        private float m_opacity;
        /// <summary>
        /// Stays null until a matrix is assigned; while null, Save writes no M entry.
        /// </summary>
        private float[] m_matrix = null;
        private PdfDictionary m_dictionary = new PdfDictionary();
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets wheather this object is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get
            {
                return m_visible;
            }
            set
            {
                m_visible = value;
            }
        }
        /// <summary>
        /// Gets or sets name of this 3D node.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
        /// <summary>
        /// Gets or sets the opacity(lower numbers are more transparent).
        /// </summary>
        /// <value>The opacity.</value>
        public float Opacity
        {
            get
            {
                return m_opacity;
            }
            set
            {
                m_opacity = value;
            }
        }
        /// <summary>
        /// Gets or sets the transform matrix(array of 12 numbers).
        /// </summary>
        /// <value>The transform matrix .</value>
        public float[] Matrix
        {
            get
            {
                return m_matrix;
            }
            set
            {
                if (value != null)
                {
                    // Only arrays shorter than 12 are rejected; longer arrays are accepted and
                    // Save uses their first 12 elements. Null is allowed and stops the M entry
                    // from being written.
                    if (value.Length < 12)
                        throw new ArgumentOutOfRangeException("matrix", "matrix should be exactly 12 elements long");
                }
                m_matrix = value;
            }
        }
        internal PdfDictionary Dictionary
        {
            get
            {
                return m_dictionary;
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public Pdf3DNode()
        {
            Initialize();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes the object.
        /// </summary>
        protected virtual void Initialize()
        {
            // Without this subscription Save would never run, and the property values would not
            // reach the dictionary.
            m_dictionary.AddChanged(new SavePdfPrimitiveEventHandler(m_dictionary_BeginSave));
            m_dictionary.SetOrRemove("Subtype", new PdfName("3DNode"));
        }
        void m_dictionary_BeginSave(Object sender, DocumentEventArgs args)
        {
            Save();
        }
        /// <summary>
        /// Writes the node properties into its dictionary.
        /// </summary>
        protected virtual void Save()
        {
            // Opacity is scaled down by 100, so an Opacity of 50 is written as 0.5.
            m_dictionary.SetOrRemove("CO", new NumericPrimitive(m_opacity / 100));
            m_dictionary.SetOrRemove("V", new PdfBoolean(m_visible));
            // A null or empty name skips the N entry, so an N value written by an earlier save
            // stays as it was.
            if (m_name != null)
            {
                if (m_name.Length > 0)
                    m_dictionary.SetOrRemove("N", new PdfName(m_name));
            }
            if (m_matrix != null)
            {
                if (m_matrix.Length >= 12)
                {
                    StringBuilder sb = new StringBuilder();
                    // Elements 0 to 11 are joined with single spaces, so an identity-like array
                    // gives "1 0 0 0 1 0 0 0 1 0 0 0".
                    sb.AppendFormat("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}",
                         m_matrix[0], m_matrix[1], m_matrix[2], m_matrix[3], m_matrix[4], m_matrix[5], m_matrix[6], m_matrix[7], m_matrix[8], m_matrix[9], m_matrix[10], m_matrix[11]);
                    // The matrix text is stored as a single name, not as a numeric array.
                    m_dictionary.SetOrRemove("M", new PdfName(sb.ToString()));
                }
            }
        }
        #endregion
        #region IAutomaticFieldCollection Members
        IStatusHolder IAutomaticFieldCollection.Element
        {
            get
            {
                return m_dictionary;
            }
        }
        #endregion
    }
}
