/// <summary>
/// Mutable holder pairing a key string with a value string, both set by the constructor and
/// replaceable through the properties.
/// </summary>
internal class NameValuePair
{
        private string key;
        private string value;
        public string Key
        {
            get { return key; }
            set { key = value; }
        }
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
        public NameValuePair(string key, string value)
        { this.key = key; this.value = value; }
    }
