/*
 * Holds a page's resources as objects keyed by name. Add keeps the first object stored under a
 * name and ignores the name returned by SR.GetString(SR.NullInternal). The indexer setter adds or
 * replaces an entry, and it rejects a null key or value. Reading an unknown key returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Graphics;
using LanvoDex.Actions;

namespace LanvoDex
{
    public class PdfPageResources
    {
        private Dictionary<string, Object> resources;

        public object this[string key]
        {
            get
            {
                if (key == null)
                {
                    throw new ArgumentNullException(SR.GetString(SR.ArgumentNull, "The key that is"));
                } 
                if (resources.ContainsKey(key))
                {
                    return resources[key];
                }
                // A missing key yields null instead of the KeyNotFoundException that the
                // dictionary's own indexer would throw, so callers can probe without calling
                // ContainsKey first.
                return null;
            }
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("resource");
                }
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                } 
                // Unlike Add, this assignment replaces an object already stored under the key.
                resources[key] = value;
            }
        }

        public PdfPageResources()
        {
            resources = new Dictionary<string, Object>();
        }

        public void Add(string resourceName,Object resource)
        {
            // A duplicate name leaves the first resource in place and drops the new one without
            // reporting it.
            if (resources.ContainsKey(resourceName))
                return;
            if (string.Equals(resourceName, SR.GetString(SR.NullInternal)))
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
