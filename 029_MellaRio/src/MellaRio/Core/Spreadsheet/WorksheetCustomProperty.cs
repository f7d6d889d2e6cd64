using System;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Defines a custom worksheet property.
    /// </summary>
    public class WorksheetCustomProperty : ICustomProperty, ICloneable
    {
        #region Fields

        private CustomPropertyRecord m_property;
        private string _name;
        private byte[] _value;
        private long[] _dimensions;
        private byte _type;

        #endregion

        #region Constructors

        private WorksheetCustomProperty()
        {
        }

        /// <summary>
        /// Constructs a new <see cref="WorksheetCustomProperty"/>
        /// </summary>
        /// <param name="strName">A name of new custom property.</param>
        public WorksheetCustomProperty(string strName)
        {
            m_property = (CustomPropertyRecord)(object)RecordFactory.CreateRecord(TBIFFRecord.CustomProperty);
            m_property.PropertyName = strName;
        }

        internal WorksheetCustomProperty(CustomPropertyRecord property)
        {
            if (property == null)
                throw new ArgumentNullException("property");

            m_property = property;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets name of custom property.
        /// </summary>
        public string Name
        {
            get { return m_property.PropertyName; }
        }

        /// <summary>
        /// Gets or sets value of custom property
        /// </summary>
        public string Value
        {
            get { return m_property.PropertyValue; }
            set { m_property.PropertyValue = value; }
        }
        #endregion

        #region Methods

        internal void AddRecordTo(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            records.Add(m_property);
        }

        /// <summary>
        /// Clones this instance
        /// </summary>
        /// <returns>Clone of this instance</returns>        

        public object Clone()
        {
            WorksheetCustomProperty clone = (WorksheetCustomProperty)MemberwiseClone();
            clone.m_property = (CustomPropertyRecord)ArrayCloner.CloneObject(m_property);

            return clone;
        }

        #endregion
    }
}
