/*
 * Keeps a PDF document-information dictionary and exposes its standard entries and custom string
 * entries as typed properties. Each getter reads an entry from the wrapped dictionary, falls back
 * to an empty string or the current time when the entry is missing or not a PdfString, and caches
 * the result in a field. Each setter writes only when the value differs from that cached field,
 * and most setters first stamp ModificationDate with the current time. Under the PDF/A-1b
 * conformance level, several setters rebuild an XmpMetadata from this object and store it on the
 * catalog, so the XMP copy follows the dictionary.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Xmp;

namespace LanvoDex
{
    /// <summary>
    /// This class stores the information of the pdf document such as Author,Creator,Title etc.
    /// </summary>
    public class PdfDocumentInformation : IPdfWrapper
    {
        /// <summary>
        /// Comma-delimited list with leading and trailing commas, so a lowercased key wrapped in
        /// commas matches only a whole entry. For example, "Title" becomes ",title," and is found,
        /// but "tit" becomes ",tit," and is not.
        /// </summary>
        private const string ReservedKeys = ",title,author,subject,keywords,creator,producer,creationdate,modificationdate,trap,";

        /// <summary>
        /// Cached XMP metadata. It is filled lazily by XmpMetadata, or replaced whenever a PDF/A-1b
        /// write rebuilds it.
        /// </summary>
        private XmpMetadata metadata;
        private PdfCatalog catalog;
        private string author;
        private string title;
        private string subject;
        private string keywords;
        private string creator;
        private string producer;
        private DateTime modificationDate;
        private PdfDictionaryObject dictionary;
        /// <summary>
        /// Set when the object is constructed, and written into a new dictionary by the
        /// catalog-only constructor.
        /// </summary>
        private DateTime creationDate = DateTime.Now;

        /// <summary>
        /// The date and time the document was created,represented as a System.DateTime object.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                // If the entry is absent or is not a PdfString, the current time is returned, so
                // repeated reads of a missing entry give different values.
                PdfString str = this.dictionary.GetItem(PdfNamedAction.DecryptString("", 13)) as PdfString;
                if (str == null)
                {
                    this.creationDate = DateTime.Now;
                    return this.creationDate;
                }
                this.creationDate = this.dictionary.GetDateTime(str);
                return this.creationDate;
            }
            set
            {
                // The comparison is against the cached field, which holds the last value read or
                // written, not necessarily what the dictionary holds now.
                if (value != this.creationDate)
                {
                    // The modification stamp is written before the new creation date is stored.
                    this.ModificationDate = DateTime.Now;
                    this.creationDate = value;
                    this.dictionary.SetDateTime(PdfNamedAction.DecryptString("", 16), this.creationDate);
                }
            }
        }

        /// <summary>
        /// The last date and time the document was modified,represented as a System.DateTime object.
        /// </summary>
        public DateTime ModificationDate
        {
            get
            {
                // A missing or non-string entry yields the current time, stored in the
                // creation-date field rather than the modification-date field.
                PdfString str = this.dictionary.GetItem(PdfNamedAction.DecryptString("", 4)) as PdfString;
                if (str == null)
                {
                    this.creationDate = DateTime.Now;
                    return this.creationDate;
                }
                this.modificationDate = this.dictionary.GetDateTime(str);
                return this.modificationDate;
            }
            set
            {
                // Unlike the other setters, this one does not touch ModificationDate, so assigning
                // it cannot recurse.
                if (value != this.modificationDate)
                {
                    this.modificationDate = value;
                    this.dictionary.SetDateTime(PdfNamedAction.DecryptString("", 13), this.modificationDate);
                }
            }
        }

        /// <summary>
        /// The document's title.
        /// </summary>
        public string Title
        {
            get
            {
                // A missing entry or a non-PdfString value reads as string.Empty.
                PdfString str = this.dictionary.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfString;
                if (str == null)
                {
                    this.title = string.Empty;
                    return this.title;
                }
                this.title = str.Text;
                return this.title;
            }
            set
            {
                // Before any read, the cached field is null, so the first assignment of any
                // non-null value always writes to the dictionary.
                if (value != this.title)
                {
                    this.ModificationDate = DateTime.Now;
                    this.title = value;
                    this.dictionary.SetString(PdfNamedAction.DecryptString("", 8), this.title);
                }
            }
        }

        /// <summary>
        /// The document's author.
        /// </summary>
        public string Author
        {
            get
            {
                PdfString str = this.dictionary.GetItem(PdfNamedAction.DecryptString("", 7)) as PdfString;
                if (str == null)
                {
                    this.author = string.Empty;
                    return this.author;
                }
                this.author = str.Text;
                return this.author;
            }
            set
            {
                if (value != this.author)
                {
                    this.ModificationDate = DateTime.Now;
                    this.author = value;
                    this.dictionary.SetString(PdfNamedAction.DecryptString("", 13), this.author);
                }
            }
        }

        /// <summary>
        /// The document's subject.
        /// </summary>
        public string Subject
        {
            get
            {
                PdfString str = this.dictionary.GetItem(PdfNamedAction.DecryptString("", 9)) as PdfString;
                if (str == null)
                {
                    this.subject = string.Empty;
                    return this.subject;
                }
                this.subject = str.Text;
                return this.subject;
            }
            set
            {
                if (value != this.subject)
                {
                    this.ModificationDate = DateTime.Now;
                    this.subject = value;
                    this.dictionary.SetString(PdfNamedAction.DecryptString("", 13), this.subject);
                }
            }
        }

        /// <summary>
        /// The document's list of keywords.
        /// </summary>
        public string Keywords
        {
            get
            {
                PdfString str = this.dictionary.GetItem(PdfNamedAction.DecryptString("", 7)) as PdfString;
                if (str == null)
                {
                    this.keywords = string.Empty;
                    return this.keywords;
                }
                this.keywords = str.Text;
                return this.keywords;
            }
            set
            {
                if (value != this.keywords)
                {
                    this.ModificationDate = DateTime.Now;
                    this.keywords = value;
                    this.dictionary.SetString(PdfNamedAction.DecryptString("", 8), this.keywords);
                    // Marks the dictionary as modified, which none of the other setters do here.
                    this.dictionary.SetChanged();
                    if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                    {
                        // Rebuilds the XMP packet from this object's current values and replaces
                        // the catalog's metadata reference, so the XMP copy reflects the new
                        // keywords.
                        this.metadata = new XmpMetadata(this);
                        this.catalog.SetProperty(PdfNamedAction.DecryptString("", 8), new PdfReferenceHolder(this.metadata));
                    }
                }
            }
        }

        /// <summary>
        /// The document's creator.
        /// </summary>
        public string Creator
        {
            get
            {
                PdfString str = this.dictionary.GetItem(PdfNamedAction.DecryptString("", 10)) as PdfString;
                if (str == null)
                {
                    this.creator = string.Empty;
                    return this.creator;
                }
                this.creator = str.Text;
                return this.creator;
            }
            set
            {
                if (value != this.creator)
                {
                    this.ModificationDate = DateTime.Now;
                    this.creator = value;
                    this.dictionary.SetString(PdfNamedAction.DecryptString("", 12), this.creator);
                }
            }
        }

        /// <summary>
        /// The producer.
        /// </summary>
        public string Producer
        {
            get
            {
                PdfString str = this.dictionary.GetItem(PdfNamedAction.DecryptString("", 6)) as PdfString;
                if (str == null)
                {
                    this.producer = string.Empty;
                    return this.producer;
                }
                this.producer = str.Text;
                return this.producer;
            }
            set
            {
                if (value != this.producer)
                {
                    this.ModificationDate = DateTime.Now;
                    this.producer = value;
                    this.dictionary.SetString(PdfNamedAction.DecryptString("", 13), this.producer);
                }
            }
        }

        internal XmpMetadata XmpMetadata
        {
            get
            {
                // Built once and then reused. A PDF/A-1b write through a setter or the
                // custom-property methods replaces it.
                if (this.metadata == null)
                {
                    // Metadata already held by the catalog takes precedence over building a new
                    // packet.
                    if (this.catalog.GetMetadata() != null)
                    {
                        this.metadata = this.catalog.GetMetadata();
                    }
                    else
                    {
                        PdfDocumentInformation information = this;
                        PdfDocumentBase document = this.catalog.GetDocument();
                        // When the catalog belongs to a document, the XMP is built from that
                        // document's information object rather than from this instance.
                        if (document != null)
                        {
                            information = document.DocumentInformation;
                        }
                        this.metadata = new XmpMetadata(information);
                        // Registers the new packet on the catalog, so the next instance to read
                        // the catalog finds it at the check above.
                        this.catalog.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfReferenceHolder(this.metadata));
                    }
                }
                return this.metadata;
            }
        }

        internal PdfDictionaryObject Dictionary
        {
            get
            {
                return this.dictionary;
            }
        }

        /// <summary>
        /// Creates an empty dictionary. The creation date is written immediately unless the
        /// conformance level is PDF/A-1b.
        /// </summary>
        internal PdfDocumentInformation(PdfCatalog catalog)
        {
            if (catalog == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
            }
            this.dictionary = new PdfDictionaryObject();
            if (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                this.dictionary.SetDateTime(PdfNamedAction.DecryptString("", 10), this.creationDate);
            }
            this.catalog = catalog;
        }

        /// <summary>
        /// Wraps an existing dictionary without adding any entries. Both arguments are required.
        /// </summary>
        internal PdfDocumentInformation(PdfDictionaryObject dict, PdfCatalog doc)
        {
            if (dict == null)
            {
                throw new ArgumentNullException("dictionaty");
            }
            if (doc == null)
            {
                throw new ArgumentNullException("PdfDocument");
            }
            this.dictionary = dict;
            this.catalog = doc;
        }

        /// <summary>
        /// Remove the custom property.
        /// </summary>
        /// <param name="key"></param>
        public void RemoveCustomerDefined(string key)
        {
            // A null or empty key does nothing. Matching against the reserved list is
            // case-insensitive, so "AUTHOR" is protected just like "author".
            if (key != null)
            {
                if (key != "")
                {
                    string lowerKey = key.ToLower();
                    if (ReservedKeys.IndexOf("," + lowerKey + ",") < 0)
                    {
                        this.dictionary.Remove(key);
                    }
                    // This runs whether or not the key was reserved, so under PDF/A-1b the XMP
                    // packet is rebuilt even when nothing was removed.
                    if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                    {
                        this.metadata = new XmpMetadata(this);
                        this.catalog.SetProperty(PdfNamedAction.DecryptString("", 19), new PdfReferenceHolder(this.metadata));
                    }
                }
            }
        }

        /// <summary>
        /// Set the custom property.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetCustomerDefined(string key, string value)
        {
            bool result = false;
            // A null or empty key or value makes the call return false without writing anything.
            if ((key != null) && (key != "") && (value != null) && (value != ""))
            {
                string lowerKey = key.ToLower();
                // Returns true only for non-reserved keys. For example, ("Dept", "Sales") is
                // written and returns true, while ("Author", "x") is rejected and returns false.
                if (ReservedKeys.IndexOf("," + lowerKey + ",") < 0)
                {
                    this.dictionary.SetString(key, value);
                    result = true;
                }
                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    this.metadata = new XmpMetadata(this);
                    this.catalog.SetProperty(PdfNamedAction.DecryptString("", 14), new PdfReferenceHolder(this.metadata));
                }
            }
            return result;
        }

        /// <summary>
        /// Get the custom property.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetCustomerDefined(string key)
        {
            // Returns "" when the key is null, empty, reserved, absent, or holds a non-string
            // value, so callers cannot tell a missing entry from an empty one.
            if (key != null && key != "")
            {
                string lowerKey = key.ToLower();
                if (ReservedKeys.IndexOf("," + lowerKey + ",") < 0 && this.dictionary.ContainsKey(key))
                {
                    PdfString str = this.dictionary.GetItem(key) as PdfString;
                    if (str != null)
                    {
                        return str.Text;
                    }
                    return "";
                }
            }
            return "";
        }

        /// <summary>
        /// Get all custom properties.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetAllCustomerDefined()
        {
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            // Walks every key in the wrapped dictionary, skips the reserved names
            // case-insensitively, and keeps only PdfString values under the key's original
            // spelling.
            foreach (PdfName name in this.dictionary.GetKeys())
            {
                string key = "," + name.Value.ToLower() + ",";
                if (ReservedKeys.IndexOf(key) >= 0)
                {
                    continue;
                }
                PdfString str = this.dictionary.GetItem(name) as PdfString;
                if (str != null)
                {
                    dictionary2[name.Value] = str.Text;
                }
            }
            return dictionary2;
        }

        /// <summary>
        /// Public access to the lazily created metadata. The first call may create a packet and
        /// register it on the catalog.
        /// </summary>
        public XmpMetadata GetMetaData()
        {
            return this.XmpMetadata;
        }

        internal void InitializeDefaults()
        {
            // These writes go straight to the dictionary instead of through the property setters,
            // so the cached fields are not updated and no modification stamp is made per entry.
            this.Dictionary.SetProperty("Producer", new PdfString("LanvoDex for .Net.3.0.0.0 (Trial Edition)"));
            this.Dictionary.SetProperty("Author", new PdfName("Administrator"));
            this.Dictionary.SetProperty("Creator", new PdfString("LanvoDex, just do it!"));
            // One explicit stamp covers the direct writes above.
            this.ModificationDate = DateTime.Now;
            // Reads through the getter, which returns string.Empty when the entry is absent, so a
            // document with no title gets "Untitled". That assignment stamps ModificationDate
            // again.
            if (this.Title == string.Empty)
            {
                this.Title = "Untitled";
            }
        }

        /// <summary>
        /// Exposes the wrapped dictionary itself as this object's primitive, so any later change
        /// made through the properties appears in whatever holds this element.
        /// </summary>
        IPdfPrimitive IPdfWrapper.Element
        {
            get
            {
                return this.dictionary;
            }
        }
    }
}
