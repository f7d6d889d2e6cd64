/*
 * Stores a page's named resources in a string-keyed dictionary created by the constructor, read
 * and overwritten through the indexer and filled without replacement through Add.
 */
namespace LanvoDex.Exporting
{
	using System;
	using System.Collections.Generic;

	using LanvoDex.Actions;

	/// <summary>
	/// Represents a collection of the page resources.
	/// Represents named resources.
	/// </summary>
	public class PdfPageResources
	{
		#region Fields
		long m_imageIndex;
		long m_fontIndex;
		Dictionary<string, object> m_resources;
		#endregion

		#region interfaces
		/// <summary>
		/// Gets or sets the named objects.
		/// </summary>
		public object this[string key]
		{
			get
			{
				if (key == null) throw new ArgumentNullException("$(6)");
				// A missing key yields null instead of the KeyNotFoundException that the
				// dictionary's own indexer would throw.
				if (m_resources.ContainsKey(key))
					return m_resources[key];
				else
					return null;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("$(15)");
				if (key == null)
					throw new ArgumentNullException("$(15)");
				// Assignment replaces any existing entry for the key, whereas Add keeps the first
				// one.
				m_resources[key] = value;
			}
		}
		#endregion

		#region Constructors
		public PdfPageResources()
		{
			this.m_resources = new Dictionary<string, object>();
		}
		#endregion

		#region Methods
		public void Add(string resourceName, object resource)
		{
			// A duplicate name is silently ignored, and a null name throws from ContainsKey.
			if (m_resources.ContainsKey(resourceName))
				return;
			else if (string.Equals(resourceName, "$(2)"))
				return;
			else
				this.m_resources.Add(resourceName, resource);
		}

		public bool ContainsKey(string key)
		{
			return m_resources.ContainsKey(key);
		}

		#endregion
	}
}
