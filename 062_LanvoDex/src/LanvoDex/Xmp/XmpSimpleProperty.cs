// A simple (text) XMP property: the element's text read and written as string, number, date, URI or boolean.
// Held by no folder; written from its callers: the schemas' GetSimpleProperty(name).Value (062 DublinCoreSchema),
// GetIntValue/SetValue(int) (062 XmpPagedTextSchema), GetText/SetValue (062 PdfXmpSchema's XmpSimpleField),
// GetString/GetInt/GetBool/SetValue (015 PagedTextXmpSchema, DescriptionXmpStructure), NumberValue (062
// ScalarStructure); the obfuscated copies call the same accessors ᜆ (text) ᜁ (int) ᜅ (float) ᜂ (date) ᜃ (URI)
// and ᜀ (set) (015 BasicXmpSchema, 062 PagedTextSchema, ScaleStructure, XmpMeasureStructure).
using System;
using System.Globalization;
using System.Xml;

namespace LanvoDex.Xmp
{
    internal class XmpSimpleProperty : XmpType
    {
        internal XmpSimpleProperty(XmpMetadata xmp, XmlNode parent, string prefix, string name, string namespaceUri)
            : base(xmp, parent, prefix, name, namespaceUri)
        {
        }

        public string Value
        {
            get { return this.XmlData.InnerText; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.XmlData.InnerText = value;
            }
        }

        public float NumberValue
        {
            get
            {
                float result;
                float.TryParse(this.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
                return result;
            }
            set { this.Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public string GetText() { return this.Value; }
        public string GetString() { return this.Value; }

        public int GetIntValue()
        {
            int result;
            int.TryParse(this.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            return result;
        }

        public int GetInt() { return this.GetIntValue(); }

        public bool GetBool()
        {
            return string.Equals(this.Value.Trim(), "True", StringComparison.OrdinalIgnoreCase);
        }

        public DateTime GetDateTime()
        {
            string text = this.Value;
            if (text.Length == 0)
            {
                return DateTime.MinValue;
            }
            return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Local);
        }

        public Uri GetUri()
        {
            string text = this.Value;
            return text.Length == 0 ? null : new Uri(text, UriKind.RelativeOrAbsolute);
        }

        public void SetValue(string value) { this.Value = value; }
        public void SetValue(int value) { this.Value = value.ToString(CultureInfo.InvariantCulture); }
        public void SetValue(float value) { this.NumberValue = value; }
        public void SetValue(bool value) { this.Value = value ? "True" : "False"; }
        public void SetValue(DateTime value) { this.Value = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Local); }

        public void SetValue(Uri value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            this.Value = value.OriginalString;
        }

        // The obfuscated copies' names for the accessors above.
        public string ᜆ() { return this.Value; }
        public int ᜁ() { return this.GetIntValue(); }
        public float ᜅ() { return this.NumberValue; }
        public DateTime ᜂ() { return this.GetDateTime(); }
        public Uri ᜃ() { return this.GetUri(); }
        public void ᜀ(string value) { this.SetValue(value); }
        public void ᜀ(int value) { this.SetValue(value); }
        public void ᜀ(float value) { this.SetValue(value); }
        public void ᜀ(DateTime value) { this.SetValue(value); }
        public void ᜀ(Uri value) { this.SetValue(value); }
    }
}
