/*
 * Holds a PDF document's information dictionary and exposes its standard entries (title, author,
 * subject, keywords, creator, producer, creation and modification dates) and custom text entries
 * as properties and methods. Every getter reads straight from the wrapped dictionary and caches
 * the result in a private field. Every setter compares the new value against that cache before it
 * writes. Changing any text property or the creation date also stamps the modification date.
 * Behaviour depends on the static PdfNewDocument.ConformanceLevel: under PDF/A-1b, empty text
 * values are refused and the XMP metadata stream held in the catalog is kept in step through the
 * lazily created XmpMetadata.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Xmp;

namespace LanvoDex
{
    public class PdfDocumentInformation : IAutomaticFieldCollection
    {
        private const string _metes = ",title,author,subject,keywords,creator,producer,creationdate,moddate,trap,";
        private long[] _pos;
        private const char _sep = '\u2182';
        /// <summary>
        /// Cached XMP metadata object. It is created or fetched on demand by the XmpMetadata
        /// property or the custom-entry methods, and registered in the catalog under the Metadata
        /// name.
        /// </summary>
        private XmpMetadata _me;
        private bool _new = false;

        /// <summary>
        /// Catalog that owns the Metadata entry; it is also used to reach the parent document.
        /// </summary>
        private PdfCatalog _dic;
        /// <summary>
        /// The string fields below cache the last value read or written. Setters compare against
        /// them, so a setter only skips a write when the value equals what was last seen through
        /// this object.
        /// </summary>
        private string _author;
        private string _title;
        private string _subject;
        private string _keywords;
        private string _creator;
        private byte[] _data;
        private string _produer;
        private DateTime _date;
        /// <summary>
        /// Information dictionary that actually stores every entry; all getters and setters go
        /// through it.
        /// </summary>
        private PdfDictionary _std;

        /// <summary>
        /// Last read or written creation date. It starts at construction time, so a setter given
        /// exactly that instant is ignored.
        /// </summary>
        private DateTime _date1 = DateTime.Now;

        /// <summary>
        /// Builds a fresh, empty information dictionary for a new document. The CreationDate entry
        /// is written with the construction time except under PDF/A-1b, where the dictionary starts
        /// with no entries.
        /// </summary>
        internal PdfDocumentInformation(PdfCatalog dic)
        {
            if ((dic == null))
            {
                throw (new ArgumentNullException("documentInformationDictionary"));
            }
            else
            {
                this._std = new PdfDictionary();
                if (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)
                {
                    this._std.SetDate(PdfName.CreationDate, this._date1);
                }
            }
            this._dic = dic;
        }

        /// <summary>
        /// Wraps an existing information dictionary, such as one loaded from a file, together with
        /// its catalog, without writing anything into it.
        /// </summary>
        internal PdfDocumentInformation(PdfDictionary dic, PdfCatalog dictionary)
        {
            if (dic == null)
            {
                throw (new ArgumentNullException("documentInformationDictionary"));
            }
            if (dictionary == null)
            {
                throw (new ArgumentNullException("documentInformationDictionary"));
            }
            this._std = dic;
            this._dic = dictionary;
        }

        public DateTime CreationDate
        {
            // A missing entry, a non-string value, or one whose text is empty all yield the
            // current local time, which is then cached. The getter never writes that time back to
            // the dictionary.
            get
            {
                PdfString creationDate;
                creationDate = this._std.ValueOfName(PdfName.CreationDate) as PdfString;
                if (((creationDate == null) || (creationDate.ReadText() == string.Empty)))
                {
                    this._date1 = DateTime.Now;
                    return this._date1;
                }
                else
                {
                    this._date1 = this._std.ParseDate(creationDate);
                    return this._date1;
                }
            }
            set
            {
                // The modification date is stamped before the creation date is written. Setting
                // the creation date therefore always refreshes ModDate as well.
                if (this._date1 != value)
                {
                    this.ModificationDate = DateTime.Now;
                    this._date1 = value;
                    this._std.SetDate(PdfName.CreationDate, this._date1);
                }
            }
        }

        public DateTime ModificationDate
        {
            get
            {
                // When no ModDate string is present, the current UTC time is returned and cached
                // rather than stored.
                PdfString mod;
                mod = this._std.ValueOfName(PdfName.ModDate) as PdfString;
                if (mod == null)
                {
                    this._date = DateTime.UtcNow;
                    return this._date;
                }
                this._date = this._std.ParseDate(mod);
                return this._date;
            }
            set
            {
                // Writes only when the value differs from the cached _date. After a getter call
                // that fell back to the current time, setting that same instant does nothing.
                if (this._date != value)
                {
                    this._date = value;
                    this._std.SetDate(PdfName.ModDate, this._date);
                }
            }
        }

        public string Title
        {
            get
            {
                PdfString titl;
                titl = this._std.ValueOfName(PdfName.Title) as PdfString;
                // A missing entry or a non-string value reads as an empty string; the other text
                // getters follow the same pattern.
                if (titl == null)
                {
                    this._title = string.Empty;
                    return this._title;
                }
                else
                {
                    this._title = titl.ReadText();
                    return this._title;
                }
            }
            set
            {
                // A null value is ignored outright. An unchanged value is also ignored, so no
                // modification stamp is made. For example, under PDF/A-1b, setting Title to ""
                // returns early and leaves both Title and ModDate untouched. In any other mode, ""
                // is written like any other text. Author, Subject, Creator and Producer use the
                // same rules.
                if (((value != null) && (this._title != value)))
                {
                    if (value == string.Empty)
                    {
                        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                        {
                            return;
                        }
                    }
                    ModificationDate = DateTime.Now;
                    this._title = value;
                    this._std.SetText(PdfName.Title, this._title);
                }
            }
        }

        public string Author
        {
            get
            {
                PdfString aut;
                aut = this._std.ValueOfName(PdfName.Author) as PdfString;
                if (aut == null)
                {
                    this._author = string.Empty;
                    return this._author;
                }
                else
                {
                    this._author = aut.ReadText();
                    return this._author;
                }
            }
            set
            {
                if (((value != null) && (this._author != value)))
                {
                    if (value == string.Empty)
                    {
                        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                        {
                            return;
                        }
                    }
                    ModificationDate = DateTime.Now;
                    this._author = value;
                    this._std.SetText(PdfName.Author, this._author);
                }
            }
        }

        public string Subject
        {
            get
            {
                PdfString sub;
                sub = this._std.ValueOfName(PdfName.Subject) as PdfString;
                if (sub == null)
                {
                    this._subject = string.Empty;
                    return this._subject;
                }
                else
                {
                    this._subject = sub.ReadText();
                    return this._subject;
                }
            }
            set
            {
                if (((value != null) && (this._subject != value)))
                {
                    if (value == string.Empty)
                    {
                        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                        {
                            return;
                        }
                    }
                    ModificationDate = DateTime.Now;
                    this._subject = value;
                    this._std.SetText(PdfName.Subject, this._subject);
                }
            }
        }

        public string Keywords
        {
            get
            {
                PdfString key;
                key = this._std.ValueOfName(PdfName.Keywords) as PdfString;
                if (key == null)
                {
                    this._keywords = string.Empty;
                    return this._keywords;
                }
                else
                {
                    this._keywords = key.ReadText();
                    return this._keywords;
                }
            }
            set
            {
                if (((value != null) && (this._keywords != value)))
                {
                    if (value == string.Empty)
                    {
                        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                        {
                            return;
                        }
                    }
                    ModificationDate = DateTime.Now;
                    this._keywords = value;
                    this._std.SetText(PdfName.Keywords, this._keywords);
                    // After the text entry is written, the dictionary's metadata is refreshed.
                    // What follows decides whether the XMP copy must also change.
                    this._std.CreateMetadata();
                    // Outside PDF/A-1b, the XMP stream is only updated if one has already been
                    // loaded or created through this object.
                    if ((PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B) && (this._me == null))
                    {
                        return;
                    }
                    // When no XMP object exists yet, one is built from this instance and linked
                    // into the catalog. The method returns there without calling SetKeywords.
                    if (this._me == null)
                    {
                        this._me = new XmpMetadata(this);
                        _dic.SetOrRemove(PdfName.Metadata, new PdfReference(this._me));
                        return;
                    }
                    // An existing XMP object is only rewritten when its keywords differ, which
                    // avoids needless updates.
                    if (this._me.GetKeywords() != value)
                    {
                        this._me.SetKeywords(value);
                    }
                }
            }
        }

        public string Creator
        {
            get
            {
                PdfString cre;
                cre = this._std.ValueOfName(PdfName.Creator) as PdfString;
                if (cre == null)
                {
                    this._creator = string.Empty;
                    return this._creator;
                }
                else
                {
                    this._creator = cre.ReadText();
                    return this._creator;
                }
            }
            set
            {
                if (((value != null) && (this._creator != value)))
                {
                    if (value == string.Empty)
                    {
                        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                        {
                            return;
                        }
                    }
                    ModificationDate = DateTime.Now;
                    this._creator = value;
                    this._std.SetText(PdfName.Creator, this._creator);
                }
            }
        }

        public string Producer
        {
            get
            {
                PdfString pdt;
                pdt = this._std.ValueOfName(PdfName.Producer) as PdfString;
                if (pdt == null)
                {
                    this._produer = string.Empty;
                    return this._produer;
                }
                else
                {
                    this._produer = pdt.ReadText();
                    return this._produer;
                }
            }
            set
            {
                if (((value != null) && (this._produer != value)))
                {
                    if (value == string.Empty)
                    {
                        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                        {
                            return;
                        }
                    }
                    ModificationDate = DateTime.Now;
                    this._produer = value;
                    this._std.SetText(PdfName.Producer, this._produer);
                }
            }
        }

        internal XmpMetadata XmpMetadata
        {
            get
            {
                // Lazily resolves the XMP object. The owner is the parent document's
                // DocumentInformation when the catalog has a parent, and this instance otherwise.
                PdfDocumentInformation docInfo;
                PdfDocumentBase doc;
                if (this._me == null)
                {
                    docInfo = this;
                    doc = _dic.Parent();
                    if ((doc != null))
                    {
                        docInfo = doc.DocumentInformation;
                    }
                    // Reuses a metadata stream already in the catalog, rebinding its DocInfo to
                    // the resolved owner. Only when the catalog has none is a new one created and
                    // registered.
                    if ((_dic.Metadata() == null))
                    {
                        _me = new XmpMetadata(docInfo);
                        _dic.SetOrRemove(PdfName.Metadata, new PdfReference(this._me));
                    }
                    else
                    {
                        this._me = _dic.Metadata();
                        this._me.DocInfo = docInfo;
                    }
                }
                return this._me;
            }
        }

        internal PdfDictionary Dictionary
        {
            get
            {
                return this._std;
            }
        }

        /// <summary>
        /// Removes a custom entry by its exact key; null or empty keys do nothing. Under PDF/A-1b,
        /// a new XMP object is then built from this instance and replaces the catalog's Metadata
        /// entry, so the XMP copy is rebuilt from the current dictionary state.
        /// </summary>
        public void RemoveCustomerDefined(string key)
        {
            string lKey;
            if ((key != null) && (key != ""))
            {
                lKey = key.ToLower();
                if (_metes.IndexOf((_metes + lKey + _metes)) < 0)
                {
                    this._std.RemoveName(key);
                }
                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    _me = new XmpMetadata(this);
                    this._dic.SetOrRemove(PdfName.Metadata, new PdfReference(this._me));
                }
            }
        }

        /// <summary>
        /// Writes a custom text entry and returns true when the dictionary was written. It returns
        /// false without changing anything unless the conformance level equals the enum's default
        /// value and both key and value are non-empty.
        /// </summary>
        public bool SetCustomerDefined(string key, string value)
        {
            bool result = false;

            if ((PdfNewDocument.ConformanceLevel == default(PdfConformanceLevel)) && (key != null) && (key != "") && (value != null) && (value != ""))
            {
                string lKey;
                lKey = key.ToLower();
                if (_metes.IndexOf((_metes + lKey + _metes)) < 0)
                {
                    this._std.SetText(key, value);
                    result = true;
                }
                // The XMP side is synced after the dictionary write. If no XMP object exists, a
                // new one is created and registered. Otherwise the custom property is set only
                // when its current value differs.
                if (this._me == null)
                {
                    this._me = new XmpMetadata(this);
                    this._dic.SetOrRemove(PdfName.Metadata, new PdfReference(this._me));
                }
                else if (this._me.GetCustomProperty(key) != value)
                {
                    this._me.SetCustomProperty(key, value);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the text of a custom entry looked up by the original, non-lowercased key. An
        /// empty string comes back for a null or empty key, an absent key, or a value that is not a
        /// PDF string.
        /// </summary>
        public string GetCustomerDefined(string key)
        {
            string result = "";
            if ((key != null) && (key != ""))
            {
                string lKey;
                PdfString rv;
                lKey = key.ToLower();
                if ((_metes.IndexOf((_metes + lKey + _metes)) < 0) && this._std.HasName(key))
                {
                    rv = this._std.ValueOfName(key) as PdfString;
                    if (rv != null)
                    {
                        result = rv.ReadText();
                    }
                    else
                    {
                        result = "";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Collects custom entries into a new dictionary each call, keeping only entries whose
        /// value is a PDF string. Because the indexer is used for assignment, a later key that maps
        /// to the same name overwrites an earlier one rather than throwing.
        /// </summary>
        public Dictionary<string, string> GetAllCustomerDefined()
        {

            Dictionary<string, string> dict = new Dictionary<string, string>();
            {
                foreach (PdfName k in this._std.GetKeys())
                {
                    if (_metes.IndexOf((_metes + k.EncodedValue().ToLower() + _metes)) >= 0)
                    {
                        continue;
                    }
                    PdfString v = this._std.ValueOfName(k) as PdfString;
                    if (v == null)
                    {
                        continue;
                    }
                    string nK = string.Empty;
                    // Names with an empty raw value fall back to their encoded form.
                    if (k.RawValue().Length <= 0)
                    {
                        nK = k.EncodedValue();
                    }
                    else
                    {
                        foreach (char c in k.RawValue())
                        {
                            if ((c != ' '))
                            {
                                nK = (nK + c);
                                continue;

                            }
                            nK = (nK + '\u2182' + _metes);
                        }
                        nK = nK.Replace(_metes, ('\u2182' + _metes));
                    }
                    dict[nK] = v.ReadText();
                }
                return dict;

            }
        }
        
        public XmpMetadata GetMetaData()
        {

            return this.XmpMetadata;
        }

        /// <summary>
        /// Seeds the Title and Author entries with strings and the Producer entry with a name, each
        /// built from the matching PdfName constant. It then stamps the modification date. If Title
        /// still reads as empty afterwards, it is assigned through the property setter, which also
        /// restamps ModDate.
        /// </summary>
        internal void InitializeDefaults()
        {
            this.Dictionary.SetProperty(PdfName.Title, new PdfString(PdfName.Title));
            this.Dictionary.SetProperty(PdfName.Producer, new PdfName(PdfName.Producer));
            this.Dictionary.SetProperty(PdfName.Author, new PdfString(PdfName.Author));
            this.ModificationDate = System.DateTime.Now;
            if (this.Title == string.Empty)
            {
                this.Title = PdfName.Title;
            }
        }

        /// <summary>
        /// Exposes the underlying information dictionary as the status holder for automatic fields.
        /// </summary>
        IStatusHolder IAutomaticFieldCollection.Element
        {
            get
            {
                return this._std;
            }
        }
    }
}
