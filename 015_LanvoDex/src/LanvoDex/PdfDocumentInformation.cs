/*
 * Exposes a PDF document information dictionary as typed properties for the standard entries
 * (title, author, subject, keywords, creator, producer, creation and modification dates) and as
 * string entries under custom keys. Getters read the dictionary on every call and cache the result
 * in a backing field. Setters compare the new value with that field, write the dictionary only
 * when it differs, and most of them first stamp ModificationDate with the current time. The static
 * PdfNewDocument.ConformanceLevel changes the behaviour: under Pdf_A1B empty strings are not
 * written and XMP metadata is created and registered in the catalog. The catalog supplies the
 * owning document and any metadata it already holds.
 */
namespace LanvoDex
{
    using Spire.License;
    using LanvoDex;
    using LanvoDex.Actions;
    using LanvoDex.Xmp;
    using System;
    using System.Collections.Generic;

    public class PdfDocumentInformation : IProvider2
    {
        /// <summary>
        /// Comma-delimited lowercase names that count as standard entries. A key is standard when
        /// ","+lowercased key+"," occurs here: "Title" gives ",title,", which matches, while
        /// "Titles" gives ",titles,", which does not.
        /// </summary>
        private const string StandardKeys = ",title,author,subject,keywords,creator,producer,creationdate,moddate,trap,";
        private const char SpaceEscape = 'ↂ';
        /// <summary>
        /// Stays null until the XmpMetadata getter, the Keywords setter or a custom-entry method
        /// assigns it; the Keywords setter and SetCustomerDefined then keep it in step.
        /// </summary>
        private XmpMetadata metadata;
        private DocumentCatalog catalog;
        private string author;
        private string title;
        private string subject;
        private string keywords;
        private string creator;
        private string producer;
        private DateTime modificationDate;
        private PdfObjectDictionary infoDictionary;
        /// <summary>
        /// Set at construction so a new document has a creation time; the CreationDate getter
        /// overwrites it on each read.
        /// </summary>
        private DateTime creationDate = DateTime.Now;

        /// <summary>
        /// Builds an empty information dictionary for a new document and throws
        /// ArgumentNullException when crossTable is null.
        /// </summary>
        internal PdfDocumentInformation(DocumentCatalog crossTable)
        {
            if (crossTable == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("ↇⅎ⅍⅍ⅈ⅔⅌⅍ↆↆↀↆↆↀ", 16));
            }
            this.infoDictionary = new PdfObjectDictionary();
            // Under Pdf_A1B no creation date is written at construction, so the entry stays absent
            // until CreationDate is set.
            if (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)
            {
                this.infoDictionary.SetDate(PdfNamedAction.DecryptString("ↇⅎ⅍⅍ⅈ⅔⅌⅍ↆↆↀↆↆↀ", 16), this.creationDate);
            }
            this.catalog = crossTable;
        }

        /// <summary>
        /// Wraps an existing dictionary without writing any defaults; both arguments must be
        /// non-null.
        /// </summary>
        internal PdfDocumentInformation(PdfObjectDictionary dictionary, DocumentCatalog crossTable)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("ↄⅎ⅍⅍ⅈ⅌ⅆↀↆↁↀ", 14));
            }
            if (crossTable == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("ↄⅎ⅍⅍ⅈ⅌ⅆↀↆↁↀ", 14));
            }
            this.infoDictionary = dictionary;
            this.catalog = crossTable;
        }

        public DateTime CreationDate
        {
            get
            {
                // A missing entry, a non-string value or empty text all fall through to
                // DateTime.Now, which is also cached as creationDate.
                PdfString date = this.infoDictionary.GetValue(PdfNamedAction.DecryptString("ↇⅎ⅍⅍ⅈ⅔⅌⅍ↆↆↀↆↆↀ", 15)) as PdfString;
                if (date != null)
                {
                    if (date.GetText() != string.Empty)
                    {
                        this.creationDate = this.infoDictionary.GetDate(date);
                        return this.creationDate;
                    }
                }
                this.creationDate = DateTime.Now;
                return this.creationDate;
            }
            set
            {
                // The comparison is against the last value read or set, not the stored entry.
                // Reading the getter first can therefore make a later set of the same value a
                // no-op.
                if (this.creationDate != value)
                {
                    this.ModificationDate = DateTime.Now;
                    this.creationDate = value;
                    this.infoDictionary.SetDate(PdfNamedAction.DecryptString("ↇⅎ⅍⅍ⅈ⅔⅌⅍ↆↆↀↆↆↀ", 15), this.creationDate);
                }
            }
        }

        public DateTime ModificationDate
        {
            get
            {
                // Unlike the creation date, an empty string here is still parsed by GetDate; only
                // a missing or non-string entry falls back to DateTime.UtcNow.
                PdfString dateTimeValue = this.infoDictionary.GetValue(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈⅆↈↆↆↁↀ", 2)) as PdfString;
                if (dateTimeValue != null)
                {
                    this.modificationDate = this.infoDictionary.GetDate(dateTimeValue);
                    return this.modificationDate;
                }
                this.modificationDate = DateTime.UtcNow;
                return this.modificationDate;
            }
            set
            {
                // This setter writes only the date entry and calls no other property setter, so
                // the text setters can call it without recursion.
                if (this.modificationDate != value)
                {
                    this.modificationDate = value;
                    this.infoDictionary.SetDate(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈⅆↈↆↆↁↀ", 0), this.modificationDate);
                }
            }
        }

        public string Title
        {
            get
            {
                // Returns the entry's text, or string.Empty when the entry is absent or not a
                // PdfString.
                PdfString str = this.infoDictionary.GetValue(PdfNamedAction.DecryptString("ↇⅎ⅍⅍ⅈⅆↅↆↀↆↆↀ", 15)) as PdfString;
                if (str != null)
                {
                    this.title = str.GetText();
                    return this.title;
                }
                this.title = string.Empty;
                return this.title;
            }
            set
            {
                // The same guard is used by the other text setters. Null and unchanged values are
                // ignored, and an empty string is ignored only under Pdf_A1B: with conformance
                // None, setting "" writes an empty entry.
                if (((value != null) && (this.title != value)) && ((value != string.Empty) || (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)))
                {
                    this.ModificationDate = DateTime.Now;
                    this.title = value;
                    this.infoDictionary.SetText(PdfNamedAction.DecryptString("ↇⅎ⅍⅍ⅈ⅔⅌⅍ↆↆↀↆↆↀ", 1), this.title);
                }
            }
        }

        public string Author
        {
            get
            {
                // Like Title, the result is refreshed from the dictionary on every read, so edits
                // made directly to Dictionary show up here.
                PdfString str = this.infoDictionary.GetValue(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↅↇↂↀↆↁↀ", 2)) as PdfString;
                if (str != null)
                {
                    this.author = str.GetText();
                }
                else
                {
                    this.author = string.Empty;
                }
                return this.author;
            }
            set
            {
                // A successful set first moves ModificationDate to the current time and then
                // writes the text entry.
                if (((value != null) && (this.author != value)) && ((value != string.Empty) || (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)))
                {
                    this.ModificationDate = DateTime.Now;
                    this.author = value;
                    this.infoDictionary.SetText(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↅↇↂↀↆↁↀ", 5), this.author);
                }
            }
        }

        public string Subject
        {
            get
            {
                // Falls back to string.Empty when no string entry exists.
                PdfString str = this.infoDictionary.GetValue(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↆↆↇↀↆↆↀ", 13)) as PdfString;
                if (str != null)
                {
                    this.subject = str.GetText();
                    return this.subject;
                }
                this.subject = string.Empty;
                return this.subject;
            }
            set
            {
                if (((value != null) && (this.subject != value)) && ((value != string.Empty) || (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)))
                {
                    this.ModificationDate = DateTime.Now;
                    this.subject = value;
                    this.infoDictionary.SetText(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↆↆↇↀↆↆↀ", 11), this.subject);
                }
            }
        }

        public string Keywords
        {
            get
            {
                PdfString str = this.infoDictionary.GetValue(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈⅆↇↅↆↆↁↀ", 3)) as PdfString;
                if (str != null)
                {
                    this.keywords = str.GetText();
                    return this.keywords;
                }
                this.keywords = string.Empty;
                return this.keywords;
            }
            set
            {
                // Keywords is the one text setter that also marks the dictionary dirty and keeps
                // XMP metadata in step.
                if ((value != null) && (this.keywords != value))
                {
                    // Under Pdf_A1B an empty keyword string is dropped before any state changes,
                    // so ModificationDate is left untouched.
                    if ((value == string.Empty) && (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B))
                    {
                        return;
                    }
                    this.ModificationDate = DateTime.Now;
                    this.keywords = value;
                    this.infoDictionary.SetText(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈⅆↇↅↆↆↁↀ", 3), this.keywords);
                    this.infoDictionary.MarkDirty();
                    // XMP is handled under Pdf_A1B or once metadata exists. New metadata is built
                    // from this object and put into the catalog as an indirect entry. Existing
                    // metadata has its keywords replaced only when they differ.
                    if ((PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B) || (this.metadata != null))
                    {
                        if (this.metadata == null)
                        {
                            this.metadata = new XmpMetadata(this);
                            this.catalog.PutEntry(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↇ↉ↄↆↆ", 3), new IndirectObjectEntry(this.metadata));
                        }
                        else if (this.metadata.GetKeywords() != value)
                        {
                            this.metadata.SetKeywords(value);
                        }
                    }
                }
            }
        }

        public string Creator
        {
            get
            {
                // Returns string.Empty when the entry is absent or not a PdfString.
                PdfString str = this.infoDictionary.GetValue(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↁ↉ↈↆↆↁↀ", 2)) as PdfString;
                if (str != null)
                {
                    this.creator = str.GetText();
                    return this.creator;
                }
                this.creator = string.Empty;
                return this.creator;
            }
            set
            {
                // Follows the shared text-setter guard: nothing is written for null, unchanged, or
                // empty-under-Pdf_A1B values.
                if (((value != null) && (this.creator != value)) && ((value != string.Empty) || (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)))
                {
                    this.ModificationDate = DateTime.Now;
                    this.creator = value;
                    this.infoDictionary.SetText(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↁ↉ↈↆↆↁↀ", 5), this.creator);
                }
            }
        }

        public string Producer
        {
            get
            {
                // The value is read with DecryptString and returned as text, or string.Empty when
                // no string entry exists.
                PdfString str = this.infoDictionary.GetValue(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↆↆↇↀↆↆↀ", 13)) as PdfString;
                if (str != null)
                {
                    this.producer = str.GetText();
                    return this.producer;
                }
                this.producer = string.Empty;
                return this.producer;
            }
            set
            {
                // On a successful set, the cached producer field is updated after ModificationDate
                // is stamped.
                if (((value != null) && (this.producer != value)) && ((value != string.Empty) || (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)))
                {
                    this.ModificationDate = DateTime.Now;
                    this.producer = value;
                    this.infoDictionary.SetText(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↁ↉ↈↆↆↁↀ", 0), this.producer);
                }
            }
        }

        /// <summary>
        /// Created lazily. When the catalog has an owning document, its DocumentInformation is used
        /// instead of this instance, so the metadata refers to the document-level information.
        /// Metadata the catalog already holds is reused and rebound; otherwise new metadata is
        /// created and registered.
        /// </summary>
        internal XmpMetadata XmpMetadata
        {
            get
            {
                if (this.metadata == null)
                {
                    PdfDocumentInformation information = this;
                    PdfDocumentBase documentBase = this.catalog.GetDocument();
                    if (documentBase != null)
                    {
                        information = documentBase.DocumentInformation;
                    }
                    if (this.catalog.GetMetadata() != null)
                    {
                        this.metadata = this.catalog.GetMetadata();
                        this.metadata.DocumentInfo = information;
                    }
                    else
                    {
                        this.metadata = new XmpMetadata(information);
                        this.catalog.PutEntry(PdfNamedAction.DecryptString("ↂⅎ⅍⅍ⅈↇ↉ↄↆↆ", 4), new IndirectObjectEntry(this.metadata));
                    }
                }
                return this.metadata;
            }
        }

        /// <summary>
        /// Returns the live underlying dictionary held by this object, not a copy.
        /// </summary>
        internal PdfObjectDictionary Dictionary
        {
            get
            {
                return this.infoDictionary;
            }
        }

        /// <summary>
        /// Null or empty keys are ignored. Standard keys, matched case-insensitively, are never
        /// removed. Removal uses the key exactly as given.
        /// </summary>
        public void RemoveCustomerDefined(string key)
        {
            string str;
            if ((key != null) && (key != ""))
            {
                str = key.ToLower();
                if (StandardKeys.IndexOf("," + str + ",") < 0)
                {
                    this.infoDictionary.RemoveName(key);
                }
                // Under Pdf_A1B the metadata is replaced with a fresh XmpMetadata built from the
                // current state and put into the catalog.
                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    this.metadata = new XmpMetadata(this);
                    this.catalog.PutEntry(",title,author,subject,keywords,creator,producer,creationdate,moddate,trap,", new IndirectObjectEntry(this.metadata));
                }
            }
        }

        /// <summary>
        /// Works only when conformance is None, and returns false for a null or empty key or value.
        /// It returns true only when a non-standard key was written. For a standard key such as
        /// "Author" it returns false but still creates or updates the XMP metadata.
        /// </summary>
        public bool SetCustomerDefined(string key, string value)
        {
            string str;
            bool flag = false;
            if ((PdfNewDocument.ConformanceLevel != PdfConformanceLevel.None) || (key == null) || (key == "") || (value == null) || (value == ""))
            {
                return flag;
            }
            str = key.ToLower();
            if (StandardKeys.IndexOf("," + str + ",") < 0)
            {
                this.infoDictionary.SetText(key, value);
                flag = true;
            }
            // The first call creates and registers the metadata. Later calls update the custom
            // property only when its current value differs.
            if (this.metadata == null)
            {
                this.metadata = new XmpMetadata(this);
                this.catalog.PutEntry(",title,author,subject,keywords,creator,producer,creationdate,moddate,trap,", new IndirectObjectEntry(this.metadata));
            }
            else if (this.metadata.GetCustomProperty(key) != value)
            {
                this.metadata.SetCustomProperty(key, value);
            }
            return flag;
        }

        /// <summary>
        /// Returns "" for a null or empty key, a standard key, a key not in the dictionary, or a
        /// value that is not a PdfString.
        /// </summary>
        public string GetCustomerDefined(string key)
        {
            string str2 = "";
            if ((key != null) && (key != ""))
            {
                PdfString str;
                string str4 = key.ToLower();
                if ((StandardKeys.IndexOf("," + str4 + ",") < 0) && this.infoDictionary.ContainsName(key))
                {
                    str = this.infoDictionary.GetValue(key) as PdfString;
                    if (str != null)
                    {
                        str2 = str.GetText();
                    }
                    else
                    {
                        str2 = "";
                    }
                }
            }
            return str2;
        }

        /// <summary>
        /// Collects every string-valued entry not treated as standard. A later key that produces
        /// the same output name overwrites the earlier one, because indexer assignment is used.
        /// </summary>
        public Dictionary<string, string> GetAllCustomerDefined()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (PdfName name in this.infoDictionary.GetKeys())
            {
                string source = "/" + name.Encoded().ToLower() + "/";
                if (StandardKeys.IndexOf(source) >= 0)
                {
                    continue;
                }
                PdfString str3 = this.infoDictionary.GetEntry(name) as PdfString;
                if (str3 == null)
                {
                    continue;
                }
                string str = string.Empty;
                // The encoded form is used when the raw name is empty. Otherwise each space in the
                // raw name is escaped, e.g. "My Key" becomes "Myↂ Key" in the loop and then "Myↂↂ
                // Key" after the Replace.
                if (name.Raw().Length <= 0)
                {
                    str = name.Encoded();
                }
                else
                {
                    string str2 = name.Raw();
                    char[] chArray = str2.ToCharArray();
                    for (int i = 0; i < chArray.Length; i++)
                    {
                        char ch = chArray[i];
                        if (ch != ' ')
                        {
                            str = str + ch;
                        }
                        else
                        {
                            str = str + 'ↂ' + " ";
                        }
                    }
                    str = str.Replace(" ", SpaceEscape + " ");
                }
                dictionary[str] = str3.GetText();
            }
            return dictionary;
        }

        /// <summary>
        /// Public access to the lazily created metadata, so calling this may register a metadata
        /// entry in the catalog.
        /// </summary>
        public XmpMetadata GetMetaData()
        {
            return this.XmpMetadata;
        }

        internal void InitializeDefaults()
        {
            this.Dictionary.SetItem(",title,", new PdfString("Untitled"));
            this.Dictionary.SetItem(",title,", new PdfName("Untitled"));
            this.Dictionary.SetItem(",title,", new PdfString("Untitled"));
            // Stamps the modification time first. If Title still reads as empty, the Title setter
            // then supplies "Untitled", which stamps ModificationDate again.
            this.ModificationDate = DateTime.Now;
            if (this.Title == string.Empty)
            {
                this.Title = "Untitled";
            }
        }

        /// <summary>
        /// Explicit interface member that hands out the information dictionary as this object's
        /// content; it is reachable only through IProvider2.
        /// </summary>
        IEnabledState IProvider2.Content()
        {
            return this.infoDictionary;
        }
    }
}
