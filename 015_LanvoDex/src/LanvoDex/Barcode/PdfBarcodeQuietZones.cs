namespace LanvoDex.Barcode
{
    /// <summary>
    /// Specifies about Bardcode blank / quite zones.
    /// </summary>
    public sealed class PdfBarcodeQuietZones
    {
        #region Fields

        private string m_strText;
        private const float m_all = 0;
        private float m_dRightAll;
        private float m_dRight;
        private float[] m_floatArr;
        private float m_dTop;
        private int m_iCalculatedHeight;
        private string[] m_strArrText;
        private float m_dLeft;
        private float m_dBottom;
        #endregion // Fields

        #region Properties (6)
        /// <summary>
        /// Gets or sets the right quite zone margin.
        /// </summary>
        public float Right
        {
            get
            {
                return m_dRight;
            }
            set
            {
                m_dRight = value;
            }
        }
        /// <summary>
        /// Gets or sets the Top quite zone margin.
        /// </summary>
        public float Top
        {
            get
            {
                return m_dTop;
            }
            set
            {
                m_dTop = value;
            }
        }
        /// <summary>
        /// Gets or sets the Left qute zone margin.
        /// </summary>
        public float Left
        {
            get
            {
                return m_dLeft;
            }
            set
            {
                m_dLeft = value;
            }
        }
        /// <summary>
        /// Gets or sets the bottom qute zone margin.
        /// </summary>
        public float Bottom
        {
            get
            {
                return m_dBottom;
            }
            set
            {
                m_dBottom = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the for all direction.
        /// </summary>
        public float All
        {
            get
            {
                return m_dRight;
            }
            set
            {
                m_dRight = m_dTop = m_dLeft = m_dBottom = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether all sides are equal. 
        /// </summary>
        public bool IsAll
        {
            get
            {
                if (m_dLeft != m_dTop)
                    return false;
                if (m_dLeft != m_dRight)
                    return false;
                return m_dLeft == m_dBottom;
            }
        }
        #endregion // Properties
    }
}
