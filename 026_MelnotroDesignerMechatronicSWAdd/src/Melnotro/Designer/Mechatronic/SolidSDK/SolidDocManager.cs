/*
 * Holds one Document Manager application in DMApp and opens SolidWorks files through it, keeping
 * each file's custom properties in an in-memory cache. GetDocument looks up the lowercased,
 * trimmed path: an entry no older than the file's write time yields a SolidDMDocCached over it,
 * and otherwise the file is opened as a SolidDMDocNonCached. Disposing that non-cached document
 * calls UpdateCacheEntry, so the cache fills only after a file has really been opened. DiscardKey
 * drops an entry.
 */
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.swdocumentmgr;
using SolidWorks.Interop.swpublished;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using static Melnotro.Designer.Mechatronic.SWAddIn.MechatronicAddin;

namespace Melnotro.Designer.Mechatronic.SolidSDK
{
    /// <summary>
    /// Snapshot of one file's property names and values, together with the file's UTC write time
    /// when the snapshot was taken.
    /// </summary>
    internal class CacheEntry
    {
        private Dictionary<string, string> values = new Dictionary<string, string>();
        private DateTime lastModified;

        public Dictionary<string, string> Values { get { return values; } }
        public DateTime LastModified { get { return lastModified; } set { lastModified = value; } }

        public CacheEntry()
        { 
        }
    }

    internal class SolidDocManager : SolidSDKObject<SwDMApplication>
    {
        /// <summary>
        /// Keyed by lowercased, trimmed file path; each SolidDocManager builds its own dictionary
        /// in its constructor.
        /// </summary>
        private Dictionary<string, CacheEntry> cache = null;

        public const string CUSTOMCTPPREFIX = "Mechatronic";

        /// <summary>
        /// Builds the Document Manager application from its COM class factory and wraps it; this
        /// runs only once, to initialize DMApp.
        /// </summary>
        private static SolidDocManager DocManager()
        {
            var type = Marshal.GetTypeFromCLSID(new Guid(@"00AB5D8D-2B8F-416B-9761-92FACC8872BE"));
            SwDMClassFactory swDMClassFactory2 = (SwDMClassFactory)Activator.CreateInstance(type);
            var swApp = swDMClassFactory2.GetApplication(@"YOUR_DOCUMENT_MANAGER_LICENSE_KEY") as SwDMApplication;
            return CreateSolidObj<SolidDocManager>(swApp);
        }

        /// <summary>
        /// Created during type initialization, so if DocManager throws, the type initializer fails
        /// and every later use of SolidDocManager fails as well.
        /// </summary>
        public static SolidDocManager DMApp { get; } = DocManager();

        public SolidDocManager()
        {
            cache = new Dictionary<string, CacheEntry>();
        }

        public void DiscardKey(string key)
        {
            if (cache.ContainsKey(key))
                cache.Remove(key);
        }

        public void UpdateCacheEntry(string key, ISolidDMDocument doc)
        {
            bool add = false;
            CacheEntry entry;
            // An existing entry object is refilled in place rather than replaced, so
            // SolidDMDocCached views that already hold it see the new values.
            if (cache.ContainsKey(key))
                entry = cache[key];
            else
            {
                entry = new CacheEntry();
                add = true;
            }
            // The entry is stamped with the file's current write time, which GetDocument later
            // compares against newer writes.
            entry.LastModified = File.GetLastWriteTimeUtc(key);
            entry.Values.Clear();
            // Every property is copied, including those whose names start with CUSTOMCTPPREFIX.
            var properties = doc.GetProperties(false);
            foreach (var kvp in properties)
                entry.Values.Add(kvp.Item1, kvp.Item2);
            if (add)
                cache.Add(key, entry);
            else
                cache[key] = entry;
        }

        public ISolidDMDocument GetDocument(SolidWorks.Interop.sldworks.Component2 comp, bool readOnly = true)
        {
            if (comp != null)
                return GetDocument(comp.GetPathName(), readOnly);
            else
                return null;
        }

        public ISolidDMDocument GetDocument(SolidWorks.Interop.sldworks.ModelDoc2 doc, bool readOnly = true)
        {
            if (doc != null)
                return GetDocument(doc.GetPathName(), readOnly);
            else
                return null;
        }

        public ISolidDMDocument GetDocument(string fileName, bool readOnly = true, bool noCaching = false)
        {
            // Case and surrounding spaces are dropped, so "C:\Parts\A.SLDPRT " and
            // "c:\parts\a.sldprt" share one entry; the file that actually gets opened is still the
            // original fileName.
            var cacheKey = fileName.ToLower().Trim();

            if (!noCaching)
            if (cache.ContainsKey(cacheKey))
                {
                    // The cached entry is used while the file's write time is not newer than
                    // LastModified; a newer file forces a real open with noCaching, and disposing
                    // that document refreshes the entry. For a missing file GetLastWriteTimeUtc
                    // returns a fixed earliest date, so its cached entry keeps being served.
                    if ((File.GetLastWriteTimeUtc(cacheKey) <= cache[cacheKey].LastModified))
                        return new SolidDMDocCached(cache[cacheKey], cacheKey, readOnly);
                    else
                        return GetDocument(fileName, readOnly, true);
                }

            SwDmDocumentType documentType = SwDmDocumentType.swDmDocumentUnknown;

            // The type is chosen from how the lowercased path ends, without checking for a dot;
            // any other ending is opened as unknown.
            if (cacheKey.EndsWith("sldprt")) documentType = SwDmDocumentType.swDmDocumentPart;
            else if (cacheKey.EndsWith("sldasm")) documentType = SwDmDocumentType.swDmDocumentAssembly;
            else if (cacheKey.EndsWith("slddrw")) documentType = SwDmDocumentType.swDmDocumentDrawing;
          
            
            SolidDMDocNonCached result = SolidSDKObject<ISwDMDocument17>.CreateSolidObj<SolidDMDocNonCached>(UnsafeObject.GetDocument(fileName, documentType, readOnly, out SwDmDocumentOpenError openError) as ISwDMDocument17);
            // When no wrapper comes back, the caller gets an InformationMessageException whose
            // text includes the localized reason for openError.
            if (result == null)
                throw new InformationMessageException(string.Format(LocalizedStrings.MessageUnableToGetDocumentObjectForFile, fileName, GetDocumentErrorString(openError)));
            result.Key = cacheKey;
            return result;
        }

        private static string GetDocumentErrorString(SwDmDocumentOpenError error)
        {
            switch (error)
            {
                case SwDmDocumentOpenError.swDmDocumentOpenErrorFail:
                    return LocalizedStrings.MessageErrorFileFailedToOpenPermissionsOrNotExists;
                case SwDmDocumentOpenError.swDmDocumentOpenErrorFileNotFound:
                    return LocalizedStrings.MessageErrorFileNotFound;
                case SwDmDocumentOpenError.swDmDocumentOpenErrorFileReadOnly:
                    return LocalizedStrings.MessageErrorFileIsReadOnly;
                case SwDmDocumentOpenError.swDmDocumentOpenErrorFutureVersion:
                    return LocalizedStrings.MessageErrorWrongFileVersion;
                case SwDmDocumentOpenError.swDmDocumentOpenErrorNoLicense:
                    return LocalizedStrings.MessageErrorNoSolidWorksLicense;
                case SwDmDocumentOpenError.swDmDocumentOpenErrorNonSW:
                    return LocalizedStrings.MessageErrorNonSolidWorksFile;
                case SwDmDocumentOpenError.swDmDocumentOpenErrorNone:
                // The success message is also returned for any code not listed above.
                default:
                    return LocalizedStrings.MessageFileSuccessfullyOpened;
            }
        }
    }
}
