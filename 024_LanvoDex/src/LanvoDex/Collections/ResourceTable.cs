/*
 * Maps string keys to string values in a private dictionary, with one default entry stored under
 * the empty key.
 */
using System.Collections.Generic;

namespace LanvoDex.Collections
{
	[System.Reflection.DefaultMember("Item")]
	internal class ResourceTable
	{
		/// <summary>
		/// Adds the or set.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void Set(string key, string value)
		{
			// Overwrites the value for an existing key instead of throwing on a duplicate, as
			// Dictionary.Add alone would.
			if (dicHeader.ContainsKey(key))
			{
				dicHeader[key] = value;
			}
			else
			{
				dicHeader.Add(key, value);
			}
		}
		/// <param name="key">Key.</param>
		public bool HasKey(string key)
		{
			return dicHeader.ContainsKey(key);
		}

		private Dictionary<string, string> dicHeader = new Dictionary<string, string>();

		public string Get(string key)
		{
			// Throws KeyNotFoundException when the key is absent, so check HasKey first.
			return dicHeader[key];
		}

		public bool HasDefault
		{
			get
			{
				return dicHeader.ContainsKey("");
			}
		}

		public string GetDefault
		{
			// Like Get, this throws when HasDefault is false.
			get { return dicHeader[""]; }
		}
	}
}
