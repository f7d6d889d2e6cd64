// Class held by no folder: a document property with its value and value type, written from its users (the
// xlsx readers set PropertyType and Text/DateTime/Double/Int32/Integer/Boolean/Blob on it; the workbook's
// built-in and custom property collections keep it and write it to a property set as a PropertyEntry).
using System;
using MellaRio;
using MellaRio.Core.Interface;

namespace Spire.CompoundFile.XLS
{
    public class XlsDocumentProperty : IDocumentProperty
    {
        // FILETIME ticks start in 1601; an edit time (a duration) is stored as a FILETIME of that length.
        private const long FileTimeOrigin = 504911232000000000;

        private readonly string name;
        private readonly int builtInId = -1;
        private object value;
        private PropertyType propertyType = PropertyType.Empty;

        public XlsDocumentProperty(string name, object value)
        {
            this.name = name;
            if (value != null)
            {
                Value = value;
            }
        }

        internal XlsDocumentProperty(BuiltInPropertyType id)
        {
            builtInId = (int)id;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsBuiltIn
        {
            get { return builtInId >= 0; }
        }

        public BuiltInPropertyType PropertyId
        {
            get { return (BuiltInPropertyType)builtInId; }
        }

        public PropertyType PropertyType
        {
            get { return propertyType; }
            set { propertyType = value; }
        }

        // The value; setting it takes the value type from the value.
        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (value is string) propertyType = PropertyType.String;
                else if (value is bool) propertyType = PropertyType.Bool;
                else if (value is int) propertyType = PropertyType.Int32;
                else if (value is double) propertyType = PropertyType.Double;
                else if (value is DateTime) propertyType = PropertyType.DateTime;
                else if (value is byte[]) propertyType = PropertyType.Blob;
                else if (value == null) propertyType = PropertyType.Empty;
                else propertyType = PropertyType.Object;
            }
        }

        public string Text
        {
            get { return value == null ? null : Convert.ToString(value); }
            set { Set(value, PropertyType.String); }
        }

        public bool Boolean
        {
            get { return value is bool && (bool)value; }
            set { Set(value, PropertyType.Bool); }
        }

        public int Int32
        {
            get { return value == null ? 0 : Convert.ToInt32(value); }
            set { Set(value, PropertyType.Int32); }
        }

        public int Integer
        {
            get { return Int32; }
            set { Set(value, PropertyType.Int); }
        }

        public double Double
        {
            get { return value == null ? 0 : Convert.ToDouble(value); }
            set { Set(value, PropertyType.Double); }
        }

        public DateTime DateTime
        {
            get { return value is DateTime ? (DateTime)value : DateTime.MinValue; }
            set { Set(value, PropertyType.DateTime); }
        }

        // A duration, kept as the date that far after the FILETIME origin (the file's edit-time form).
        public TimeSpan TimeSpan
        {
            get { return value is DateTime ? new TimeSpan(((DateTime)value).Ticks - FileTimeOrigin) : TimeSpan.MinValue; }
            set { Set(new DateTime(value.Ticks + FileTimeOrigin), PropertyType.DateTime); }
        }

        public object Blob
        {
            get { return value as byte[]; }
            set { Set(value, PropertyType.Blob); }
        }

        private void Set(object newValue, PropertyType type)
        {
            value = newValue;
            propertyType = type;
        }

        // The property as a property-set entry under the given id (named when it is a custom property).
        internal PropertyEntry ToEntry(int id)
        {
            PropertyEntry entry = new PropertyEntry(id);
            entry.SetValue(value, propertyType);
            if (!IsBuiltIn)
            {
                entry.SetName(name);
            }
            return entry;
        }
    }
}
