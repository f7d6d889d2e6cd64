/*
 * Maps resource names to objects, returning null rather than throwing when a name is missing.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.Exporting
{
	public class PdfPageResources
	{
		private Dictionary<string, object> resources;

		/// <summary>
		/// Reading with a null key throws; the setter overwrites an existing entry but refuses a
		/// null value.
		/// </summary>
		public object this[string key]
		{
			get
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				if (resources.ContainsKey(key))
				{
					return resources[key];
				}
				return null;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				resources[key] = value;
			}
		}

		public PdfPageResources()
		{
			resources = new Dictionary<string, object>();
		}

		/// <summary>
		/// Ignores a null name and keeps the first resource for a repeated name, but accepts a null
		/// resource.
		/// </summary>
		public void Add(string resourceName, object resource)
		{
			if (string.Equals(resourceName, null))
			{
				return;
			}
			if (resources.ContainsKey(resourceName))
			{
				return;
			}
			resources.Add(resourceName, resource);
		}

		public bool ContainsKey(string key)
		{
			return resources.ContainsKey(key);
		}
	}
}
