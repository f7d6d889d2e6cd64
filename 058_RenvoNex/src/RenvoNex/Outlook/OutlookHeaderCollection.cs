/*
 * Stores mail headers by name, mapping each name to an ArrayList of values in a Hashtable
 * (case-insensitive by default), with a separate list for a null name and a StringCollection that
 * keeps key order for index access, enumeration and formatting. Writes turn raw text into objects
 * through HeaderParser. Reads turn each object back into text with HeaderParser.ToAddressText,
 * join multiple values with commas and rewrite some priority and sensitivity words. Writers that
 * go through the read-only guard raise the version counter, and each enumerator records that
 * counter and fails once it changes.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Globalization;
using System.Security.Permissions;
namespace RenvoNex.Outlook
{
	public partial class OutlookHeaderCollection : ICollection
	{
        /// <summary>
        /// Used when no comparer is given: invariant culture, ignoring case, so "To" and "to" share
        /// one table entry.
        /// </summary>
        private static StringComparer defaultComparer = StringComparer.InvariantCultureIgnoreCase;
        private bool readOnly;
        /// <summary>
        /// Header names in the order they were first stored; index-based members and enumerators
        /// read this list, not the table.
        /// </summary>
        private StringCollection keys;
        private IEqualityComparer comparer;
        /// <summary>
        /// Maps a header name to an ArrayList of parsed values, hashed and compared with the
        /// comparer field.
        /// </summary>
        private Hashtable table;
        /// <summary>
        /// Value list for the null header name, which a Hashtable cannot use as a key.
        /// </summary>
        private ArrayList nullKeyValues;
        private OutllookKeyCollection keyCollection;
        /// <summary>
        /// Raised by storage resets and many writes; HeaderEnumerator compares it to its own copy
        /// to detect changes during enumeration.
        /// </summary>
        private int version;
        /// <summary>
        /// Created lazily by ICollection.SyncRoot and not serialized, so a deserialized instance
        /// makes a fresh one.
        /// </summary>
        [NonSerialized]
        private object syncRoot;

		public OutlookHeaderCollection() : this(defaultComparer)
		{
		}
		
		internal OutlookHeaderCollection(IEqualityComparer equalityComparer) 
		{
			// A null comparer falls back to the case-insensitive default, so the table always has
			// a comparer.
			comparer = equalityComparer ?? defaultComparer;
            this.InitializeStorage();
		}
		
		internal OutlookHeaderCollection(int capacity, IEqualityComparer equalityComparer) : this(equalityComparer)
		{
            // The chained constructor has already built storage; this replaces it with a table
            // presized to capacity.
            this.InitializeStorage(capacity);
		}
		
		internal virtual string[] AllKeys
		{
			get
			{
				// Returns a copy, so callers can change the array without touching the key order.
				string[] array = new string[keys.Count];
				keys.CopyTo(array, 0);
				return array;
			}
		}
		
		/// <summary>
		/// Created on first use and then reused; it reads live from this collection rather than
		/// taking a snapshot.
		/// </summary>
		public virtual OutlookHeaderCollection.OutllookKeyCollection OutllookKey { get { return keyCollection ?? (keyCollection = new OutllookKeyCollection(this)); } }

		public virtual int Count
		{
			get
			{
				return keys.Count;
			}
		}
		
		object ICollection.SyncRoot
		{
			get
			{
				if (syncRoot == null)
				{
					// CompareExchange installs the object only if none is set yet, so two threads
					// racing here still get the same lock object.
					System.Threading.Interlocked.CompareExchange(ref syncRoot, new object(), null);
				}
				return syncRoot;
			}
		}
		
		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}
		
		public string this[string name] 
		{ 
			get 
			{ 
				// Returns the values joined with commas and normalized, or null when the name has
				// no values.
				return this.GetJoined(name);
			}
			set 
			{
                // Replaces every existing value with one parsed value; if parsing yields null, the
                // header is removed.
                this.SetHeader(name, value);
			}
		}
		
		public string this[int index] { get { return Get(index); } }
		
		public virtual void Clear()
		{
			if (readOnly)
			{
				throw new NotSupportedException("Readonly collection .");
			}
			// Clearing means building new containers; the version bump makes any open enumerator
			// fail on its next step.
			this.InitializeStorage();
		}
		
		public virtual string GetKey(int index)
		{
			return keys[index];
		}
		
		public virtual string Get(int index)
		{
			string key = keys[index];
			// A key stored as null makes this call throw, because Get(string) rejects null names.
			return Get(key);
		}
		
		public string Get(string name)
		{
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (name == string.Empty)
            {
                throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "name"), "name");
            }
			return this.GetJoined(name);
		}
		
		internal string FormatHeaders()
		{
			StringBuilder builder = new StringBuilder();
			// Walks keys in insertion order. "Received" must match exactly, and each of its values
			// gets its own line, so two Received values give two "Received: …" lines. Other
			// headers go on one line with their values comma-joined, e.g. "To: a@x,b@y", and each
			// line ends in CRLF.
			foreach (string key in OutllookKey)
			{
				if (key == "Received")
				{
					string[] values = GetValues(key);
					if (values != null)
					{
						foreach (string value in values)
						{
							builder.AppendFormat("{0}: {1}\r\n", key, value);
						}
					}
					continue;
				}
				builder.AppendFormat("{0}: {1}\r\n", key, Get(key));
			}
			return builder.ToString();
		}

        public string[] GetValues(string name)
        {
            string[] values;
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (name == string.Empty)
            {
                throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "name"), "name");
            }
            ArrayList list = this.GetValueList(name);
            // Null when the name is unknown or has an empty list, and that null is returned to the
            // caller as is.
            values = ToStringArray(list);
            if (values == null)
            {
                return values;
            }
            for (int i = 0; i < values.Length; i++)
            {
                // Each value is normalized on its own, so for X-Priority the values "High" and
                // "Low" become "1" and "5".
                values[i] = NormalizeValue(name, values[i]);
            }
            return values;
        }

		public virtual void Add_(string name, string value)
		{
            object parsed;
			if (readOnly)
			{
				throw new NotSupportedException("Readonly collection .");
			}
			if (string.IsNullOrEmpty(name))
			{
				// Values with a null or empty name are stored raw, without going through the
				// parser.
				parsed = value;
			}
			else
			{
				parsed = HeaderParser.ParseHeader(name, value);
				if (parsed == null)
				{
					// If the parser cannot make an object, the raw string is kept so the value is
					// not lost.
					parsed = value;
				}
			}
            ArrayList list = this.GetValueList(name);
            if (list == null)
            {
                // A new name is registered even when value is null, which leaves it with an empty
                // list and makes reads return null.
                list = new ArrayList(1);
                if (value != null)
                {
                    list.Add(parsed);
                }
                this.StoreValueList(name, list);
                return;
            }
            if (value != null)
            {
                list.Add(parsed);
            }
		}
		
		public void Add(OutlookHeaderCollection c)
		{
			int index;
			string key;
			ArrayList source;
			ArrayList copy;
			if (c == null)
			{
				throw new ArgumentNullException("c");
			}
            // c's keys are appended first. The loop then sets table entries directly, so a key
            // already present here keeps its place and ends up listed twice in keys.
            this.keys.AddRange(c.AllKeys);
            for (index = 0; index < c.Count; index++)
            {
                key = c.GetKey(index);
                source = c.GetValueList(key);
                if (source == null)
                {
                    this.Add_(key, null);
                    continue;
                }
                // Known mutable header types are cloned or rebuilt (ContentDisposition from its
                // text), so the two collections do not share those objects; other values, such as
                // strings, are shared by reference.
                copy = new ArrayList();
                foreach (object item in source)
                {
                    ContentType contentType;
                    if (item is EncodedText)
                    {
                        copy.Add(((EncodedText)item).Clone());
                    }
                    else if (item is ContentType)
                    {
                        contentType = (ContentType)item;
                        copy.Add(contentType.Clone());
                    }
                    else if (item is ContentDisposition)
                    {
                        copy.Add(new ContentDisposition(((ContentDisposition)item).ToString()));
                    }
                    else if (item is MailAddressCollection)
                    {
                        copy.Add(((MailAddressCollection)item).Duplicate());
                    }
                    else if (item is MailAddress)
                    {
                        copy.Add(((MailAddress)item).Clone());
                    }
                    else
                    {
                        copy.Add(item);
                    }
                }
                if (key != null)
                {
                    // Assigning replaces any list this collection already had for the key, so the
                    // copied values win.
                    this.table[key] = copy;
                }
                else
                {
                    this.nullKeyValues = copy;
                }
            }
		}

        public void Add(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (name == string.Empty)
            {
                throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "name"), "name");
            }
            // Name and value are both checked before any change, so a bad header leaves the
            // collection as it was.
            AddressParser.ValidateHeaderName(name);
            if (!MailPart.IsValidHeaderText(value, false))
            {
                throw new FormatException("Invalid character in header value.");
            }
            name = HeaderNames.ilm(name);
            // For names where HeaderNames.ilp is true, the new value replaces the old ones; for
            // other names it is appended.
            if (HeaderNames.ilp(name))
            {
                this.SetHeader(name, value);
                return;
            }
            this.Add_(name, value);
        }
		
		internal void AddHeader(NameValuePair header)
		{
			if (header == null)
			{
				throw new ArgumentNullException("header");
			}
			// The pair's Value is passed as the header name and its Name as the header value.
			Add(header.Value, header.Name);
		}

        public void Set(string name, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (name == string.Empty)
            {
                throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "name"), "name");
            }
            if (value == string.Empty)
            {
                throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "value"), "value");
            }
            // Unlike Add, the name is checked with the encoded-word text rule rather than
            // AddressParser.ValidateHeaderName, and empty values are rejected.
            if (!MailPart.IsValidEncodedWordText(name, false))
            {
                throw new FormatException("Invalid character in header name.");
            }
            if (!MailPart.IsValidHeaderText(value, false))
            {
                throw new FormatException("Invalid character in header value.");
            }
            name = HeaderNames.ilm(name);
            this.SetHeader(name, value);
        }
		
		public void CopyTo(Array dest, int index)
		{
			int i;
			if (dest == null)
			{
				throw new ArgumentNullException("dest");
			}
			if (dest.Rank != 1)
			{
				throw new ArgumentException("Rank should be 1.");
			}
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", string.Format("Index out of range {0}", index.ToString(CultureInfo.CurrentCulture)));
			}
			if (dest.Length - index < Count)
			{
				throw new ArgumentException("Size can not greater than count");
			}
			for (i = 0; i < Count; i++)
			{
				// Copies joined header values in key order, while ICollection.CopyTo below copies
				// the key names.
				dest.SetValue(Get(i), i + index);
			}
		}
		
		public void Remove(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (name.Length == 0)
            {
                throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "name"), "name");
            }
			this.RemoveHeader(name);
		}
		
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			return new HeaderEnumerator(this);
		}
		
		void ICollection.CopyTo(Array array, int index)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			if (array.Rank != 1)
			{
				throw new ArgumentException("Rank should be 1.");
			}
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", string.Format("Index out of range {0}", index.ToString(CultureInfo.CurrentCulture)));
			}
			// Needs room for all keys from index on: with 3 keys and index 2, the array needs at
			// least 5 slots.
			if (array.Length - index < keys.Count)
			{
				throw new ArgumentException("Size can not greater than count");
			}
			System.Collections.IEnumerator enumerator = GetEnumerator();
            while (enumerator.MoveNext())
            {
                array.SetValue(enumerator.Current, index++);
            }
		}

        internal void AddHeaderWithEncoding(MimePart header, Encoding encoding)
        {
            object parsed;
            if (header == null)
            {
                throw new ArgumentNullException("header");
            }
            if (string.IsNullOrEmpty(header.Name()))
            {
                throw new ArgumentException("Header key should be specified");
            }
            else
            {
                parsed = HeaderParser.ParseRawHeader(header, encoding);
                if (parsed == null)
                {
                    // An unparsable raw header is kept as an empty string, so its name still shows
                    // up in keys.
                    parsed = string.Empty;
                }
                // Works on the table directly rather than through StoreValueList, so the read-only
                // flag is not checked and the version is not changed here.
                object existing = this.table[header.Name()];
                if (existing == null)
                {
                    ArrayList created = new ArrayList();
                    existing = created;
                    this.table[header.Name()] = created;
                }
                ArrayList list = (ArrayList)existing;
                list.Add(parsed);
                if (!keys.Contains(header.Name()))
                {
                    keys.Add(header.Name());
                }
            }
        }

        internal void RemoveHeader(string name)
        {
            int i;
            if (readOnly)
            {
                throw new NotSupportedException("Readonly collection .");
            }
            else
            {
                if (name == null)
                {
                    this.nullKeyValues = null;
                    // Walks backwards so RemoveAt does not shift entries that are still to be
                    // checked.
                    for (i = keys.Count - 1; i >= 0; i--)
                    {
                        if (GetKey(i) == null)
                        {
                            keys.RemoveAt(i);
                        }
                    }
                }
                else
                {
                    table.Remove(name);
                    for (i = keys.Count - 1; i >= 0; i--)
                    {
                        // Uses the comparer, so every key entry equal to name under it is removed,
                        // including differently cased copies.
                        if (comparer.Equals(name, GetKey(i)))
                        {
                            keys.RemoveAt(i);
                        }
                    }
                }
                version++;
            }
        }
        
        internal void SetHeader(string name, string value)
        {
            object parsed;
            ArrayList list;
            ArrayList existing;
            if (readOnly)
            {
                throw new NotSupportedException("Readonly collection .");
            }
            if (string.IsNullOrEmpty(name))
            {
                parsed = value;
            }
            else
            {
                parsed = HeaderParser.ParseHeader(name, value);
            }
            // A value the parser rejects, or a null value for a nameless header, removes the
            // header instead of storing null.
            if (parsed == null)
            {
                RemoveHeader(name);
                return;
            }
            list = new ArrayList(1);
            list.Add(parsed);
            existing = this.GetValueList(name);
            if (existing == null)
            {
                // First value for this name: stored through StoreValueList, which also records the
                // key.
                this.StoreValueList(name, list);
                return;
            }
            if (name == null)
            {
                // This path returns before the version bump, unlike replacing a named entry.
                nullKeyValues = list;
                return;
            }
            table[name] = list;
            version++;
        }

        internal object GetFirstValue(string headerName)
        {
            ArrayList list;
            if (string.IsNullOrEmpty(headerName))
            {
                throw new ArgumentException("headerName is null or empty");
            }
            else
            {
                // Reads the table directly, so the null-name list is never returned; a null or
                // empty name throws instead.
                list = (ArrayList)table[headerName];
                if (list == null)
                {
                    return null;
                }
                if (list.Count < 1)
                {
                    return null;
                }
                return list[0];
            }
        }

        internal void AppendValue(string headerName, object value)
        {
            ArrayList list;
            if (string.IsNullOrEmpty(headerName))
            {
                throw new ArgumentException("headerName is null or empty");
            }
            if (!keys.Contains(headerName))
            {
                keys.Add(headerName);
            }
            // Any existing values are discarded: the name ends up with a new list that holds only
            // value.
            list = new ArrayList();
            list.Add(value);
            table[headerName] = list;
        }

        internal void InsertValue(string name, object value)
        {
            ArrayList list;
            if (readOnly)
            {
                throw new NotSupportedException("Readonly collection .");
            }
            list = this.GetValueList(name);
            // Appends the object as given, with no parsing; a null value still registers the name
            // with an empty list.
            if (list != null)
            {
                if (value != null)
                {
                    list.Add(value);
                }
                return;
            }
            list = new ArrayList(1);
            if (value != null)
            {
                list.Add(value);
            }
            this.StoreValueList(name, list);
        }
		
		internal bool ContainsHeader(string name)
		{
			// Checks the table only, so values stored under the null name are not counted.
			return table.Contains(name);
		}
		
		private static string JoinValues(ArrayList values)
		{
			StringBuilder builder;
			int i;
            if (values == null)
            {
                return null;
            }
            if (values.Count < 1)
            {
                return null;
            }
            // A single value is converted to text with no separator; two or more are joined with
            // commas and no spaces, e.g. "a@x,b@y".
            if (values.Count == 1)
			{
				return HeaderParser.ToAddressText(values[0]);
			}
            builder = new StringBuilder(HeaderParser.ToAddressText(values[0]));
            for (i = 1; i < values.Count; i++)
            {
                builder.Append(',');
                builder.Append(HeaderParser.ToAddressText(values[i]));
            }
            return builder.ToString();
		}
		
		private static string[] ToStringArray(ArrayList values)
		{
			string[] result;
			int i;
			if (values == null)
			{
				return null;
			}
			if (values.Count < 1)
			{
				// An empty list gives null, not an empty array, the same as a missing header.
				return null;
			}
			result = new string[values.Count];
			for (i = 0; i < values.Count; i++)
			{
				result[i] = HeaderParser.ToAddressText(values[i]);
			}
			return result;
		}
		
		private static string NormalizeValue(string name, string value)
		{
			string lowered;
			if (name != null && value != null)
			{
				// The name is lowercased, so any casing of these three headers is normalized.
				switch (lowered = name.ToLower())
				{
					case "x-priority":
						// Plain substring replacements in order: "High" becomes "1", "Low" becomes
						// "5" and "Normal" becomes "3"; text matching none of these passes through
						// unchanged.
						return value.Replace("High", "1").Replace("Low", "5").Replace("Normal", "3");
					case "priority":
						// "High" becomes "urgent" and "Low" becomes "non-urgent"; "Normal" stays
						// as it is.
						return value.Replace("High", "urgent").Replace("Low", "non-urgent");
					case "sensitivity":
						return value.Replace("Confidential", "company-confidential");
				}
			}
			return value;
		}
		
		private string GetJoined(string name)
		{
			ArrayList list = this.GetValueList(name);
			string joined = JoinValues(list);
			return NormalizeValue(name, joined);
		}

        private ArrayList GetValueList(string name)
        {
            // The null name is served from nullKeyValues because the Hashtable cannot hold a null
            // key.
            if (name == null)
            {
                return nullKeyValues;
            }
            return (ArrayList)table[name];
        }
        
        private ArrayList GetValueListAt(int index)
        {
            string key = keys[index];
            return (ArrayList)table[key];
        }
		
		private void InitializeStorage()
		{
            // New containers replace the old ones, so references held elsewhere to the previous
            // key list or table are no longer used.
            this.keys = new StringCollection();
            this.table = new Hashtable(comparer);
            this.nullKeyValues = null;
            this.version++;
		}
		
		private void InitializeStorage(int capacity)
		{
            this.keys = new StringCollection();
            this.table = new Hashtable(capacity, comparer);
            this.nullKeyValues = null;
            this.version++;
		}
		
		private void StoreValueList(string name, ArrayList values)
		{
			if (readOnly)
			{
				throw new NotSupportedException("Readonly collection .");
			}
			if (name == null)
			{
				// For both the null list and named entries, an existing list is left in place and
				// only the key and version are updated.
				if (nullKeyValues == null)
				{
					nullKeyValues = values;
				}
			}
			else if (table[name] == null)
			{
				table.Add(name, values);
			}
			// StringCollection.Contains compares case-sensitively, unlike the table's comparer.
			if (!keys.Contains(name))
			{
				keys.Add(name);
			}
            this.version++;
		}

        [Serializable]
        public class OutllookKeyCollection : ICollection
        {
            private OutlookHeaderCollection owner;

            internal OutllookKeyCollection(OutlookHeaderCollection headers)
            {
                this.owner = headers;
            }
            
            public int Count
            {
                get
                {
                    return owner.Count;
                }
            }
            
            object ICollection.SyncRoot
            {
                get
                {
                    // Shares the owner's lock object, so locking on either collection guards the
                    // same data.
                    return ((ICollection)owner).SyncRoot;
                }
            }
            
            bool ICollection.IsSynchronized
            {
                get
                {
                    return false;
                }
            }
            
            public string this[int index]
            {
                get
                {
                    return Get(index);
                }
            }
            
            public virtual string Get(int index)
            {
                return owner.GetKey(index);
            }
            
            public IEnumerator GetEnumerator()
            {
                // Uses the owner's enumerator, so changing the owner during enumeration makes this
                // enumeration fail too.
                return new HeaderEnumerator(owner);
            }
            
            void ICollection.CopyTo(Array array, int index)
            {
                IEnumerator enumerator;
                if (array == null)
                {
                    throw new ArgumentNullException("array");
                }
                if (array.Rank != 1)
                {
                    throw new ArgumentException("Rank should be 1.");
                }
                if (index < 0)
                {
                    throw new ArgumentOutOfRangeException("index", string.Format("Index out of range {0}", index.ToString(CultureInfo.CurrentCulture)));
                }
                if (array.Length - index < owner.Count)
                {
                    throw new ArgumentException("Size can not greater than count");
                }
                enumerator = GetEnumerator();
                while (enumerator.MoveNext())
                {
                    array.SetValue(enumerator.Current, index++);
                }
            }
        }

        [Serializable]
        internal class HeaderEnumerator : IEnumerator
        {
            private int position;
            private OutlookHeaderCollection owner;
            private int version;
            
            internal HeaderEnumerator(OutlookHeaderCollection headers) 
            {
                owner = headers;
                // Records the version when created; a later write that bumps it makes MoveNext and
                // Reset throw.
                version = owner.version;
                position = -1;
            }
            
            object IEnumerator.Current
            {
                get
                {
                    // Throws before the first MoveNext and after the last one, because position is
                    // then -1 or Count.
                    if (position < 0)
                    {
                        throw new InvalidOperationException("Failed to enum");
                    }
                    else if (position >= owner.Count)
                    {
                        throw new InvalidOperationException("Failed to enum");
                    }
                    return owner.GetKey(position);
                }
            }
            public bool MoveNext()
            {
                if (version != owner.version)
                {
                    throw new InvalidOperationException("Failed to enum");
                }
                else
                {
                    // With two keys, MoveNext moves position to 0, then 1, then returns false and
                    // parks it at 2 so Current throws.
                    if (position >= owner.Count - 1)
                    {
                        position = owner.Count;
                        return false;
                    }
                    position++;
                    return true;
                }
            }
            
            public void Reset()
            {
                if (version != owner.version)
                {
                    throw new InvalidOperationException("Failed to enum");
                }
                // Resetting to -1 means the next MoveNext starts again at the first key.
                position = -1;
            }
        }
    }
}
