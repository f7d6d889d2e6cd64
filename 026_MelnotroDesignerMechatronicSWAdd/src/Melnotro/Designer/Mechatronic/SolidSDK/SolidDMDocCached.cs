/*
 * Serves a file's custom properties from a CacheEntry owned by SolidDocManager, so reads never
 * open the file. The entry object is shared with the manager's cache, so a write made here and a
 * refresh made there are both visible to each side. SetProperty also writes through to the file by
 * opening a non-cached document, and disposing that document refreshes the shared entry from the
 * file.
 */
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SolidSDK
{
    internal class SolidDMDocCached : ISolidDMDocument
    {
        private CacheEntry cachedData;
        private string key;
        private bool discard = false;

        private bool readOnly = false;

        public SolidDMDocCached(CacheEntry cachedData, string key, bool readOnly)
        {
            this.cachedData = cachedData;
            this.key = key;
            this.readOnly = readOnly;
        }

        public void Dispose()
        {
            if (discard)
                SolidDocManager.DMApp.DiscardKey(key);
        }

        public Tuple<string, string>[] GetProperties(bool componentTypeOnly)
        {
            List<Tuple<string, string>> list = new List<Tuple<string, string>>();
     
            foreach (string name in cachedData.Values.Keys)
                if ((!componentTypeOnly) || (!name.StartsWith(SolidDocManager.CUSTOMCTPPREFIX)))
                    list.Add(new Tuple<string, string>(name, GetProperty(name)));

            return list.ToArray();
        }

        public string GetProperty(string name)
        {
            // A missing name gives an empty string rather than an exception, the same as the
            // non-cached document does.
            if (!cachedData.Values.ContainsKey(name))
                return "";
            else
                return cachedData.Values[name];
        }

        public void SetProperty(string name, string value)
        {
            // A read-only view rejects the write before either the cache or the file is touched.
            if (readOnly) throw new InformationMessageException("Document is read-only.");
            if (!cachedData.Values.ContainsKey(name))
                cachedData.Values.Add(name, value);
            else
                cachedData.Values[name] = value;
            using (var doc = SolidDocManager.DMApp.GetDocument(key, readOnly, true))
            {
                doc.SetProperty(name, value);
            }
        }
    }
}
