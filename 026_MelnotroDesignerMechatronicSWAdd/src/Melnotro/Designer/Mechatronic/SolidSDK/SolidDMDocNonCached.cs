/*
 * Wraps an open Document Manager document and reads or writes its custom properties directly. The
 * list of property names is fetched once, on first use, and reused until a write marks it stale.
 * On disposal, unless IsExtenral is true, it copies every property into SolidDocManager's cache
 * under Key and then closes the file, which is how cached views get filled and refreshed.
 */
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SolidSDK
{
    internal class SolidDMDocNonCached : SolidSDKObject<ISwDMDocument17>, ISolidDMDocument
    {
        private bool hasNames = false;
        private string[] names;
        private string key;

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        private string[] EnsureNames()
        {
            if (!hasNames)
            {
                // A result that is not a string array leaves names null, which GetProperty and
                // GetProperties treat as no properties.
                names = UnsafeObject.GetCustomPropertyNames() as string[];
                hasNames = true;
            }
            return names;
        }

        public string GetProperty(string name)
        {
            var names = EnsureNames();
            if ((names != null) && (names.Contains(name)))
                return UnsafeObject.GetCustomProperty(name, out _);
            else
                return "";
        }

        public void SetProperty(string name, string value)
        {
            // When AddCustomProperty returns false, the names are refetched and the value is
            // written with SetCustomProperty instead; on either path the cached name list is reset
            // so the next read sees the current names.
            if (!UnsafeObject.AddCustomProperty(name, SwDmCustomInfoType.swDmCustomInfoText, value))
            {
                hasNames = false;
                EnsureNames();
                UnsafeObject.SetCustomProperty(name, value);
            }
            else
                hasNames = false;
        }

        public Tuple<string, string>[] GetProperties(bool componentTypeOnly)
        {
            List<Tuple<string, string>> list = new List<Tuple<string, string>>();
            var names = EnsureNames();
            if (names != null)
            {
                foreach (string name in names)
                    if ((!componentTypeOnly) || (!name.StartsWith(SolidDocManager.CUSTOMCTPPREFIX))) 
                        list.Add(new Tuple<string, string>(name, GetProperty(name)));
            }

            return list.ToArray();
        }

        public override void Dispose()
        {
            if (!(IsExtenral))
            if (UnsafeObject != null)
            {
                // UpdateCacheEntry reads the properties through this still-open document, so it
                // must run before CloseDoc. Key must already be set, as GetDocument does, because
                // it is also the path whose write time gets recorded.
                SolidDocManager.DMApp.UpdateCacheEntry(key, this);
                UnsafeObject.CloseDoc();
            }
            base.Dispose();
        }
    }
}
