using System.Collections;
using LanvoDex.Security;

namespace LanvoDex.Fields
{
    /// <summary>
    /// The interactive form of a document (the AcroForm dictionary): its fields and the form-wide flags.
    /// Written from its callers: PdfFormWidget (the loaded form) overrides ReadOnly, SignatureFlags,
    /// NeedAppearances, Resources, GetCorrectName and Dictionary_BeginSave; the documents, the signature
    /// and the catalog use Fields, IsXFA, IsFlatten, SetAppearanceDictionary and the dictionary.
    /// </summary>
    public class PdfForm : IPdfWrapper
    {
        private PdfDictionary dictionary = new PdfDictionary();
        private PdfFieldCollection fields;
        private bool readOnly;
        private bool needAppearances;
        private bool isFlatten;
        private bool isXFA;
        private bool autoNaming = true;
        private bool setAppearanceDictionary;
        private SignatureFlags signatureFlags;
        private PdfResources resources;

        public PdfForm()
        {
        }

        /// <summary>The fields of the form.</summary>
        public PdfFieldCollection Fields
        {
            get
            {
                if (fields == null)
                {
                    fields = new PdfFieldCollection();
                }
                return fields;
            }
        }

        /// <summary>Whether all fields of the form are read only.</summary>
        public virtual bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        /// <summary>Whether the fields are drawn into the page content (flattened) when the document is saved.</summary>
        public bool IsFlatten
        {
            get { return isFlatten; }
            set { isFlatten = value; }
        }

        /// <summary>Whether a field gets a unique name when one of the same name is added.</summary>
        public bool AutoNaming
        {
            get { return autoNaming; }
            set { autoNaming = value; }
        }

        /// <summary>Whether the viewer is to build the appearance streams of the fields (/NeedAppearances).</summary>
        public virtual bool NeedAppearances
        {
            get { return needAppearances; }
            set
            {
                if (needAppearances != value)
                {
                    needAppearances = value;
                    setAppearanceDictionary = true;
                }
            }
        }

        internal bool IsXFA
        {
            get { return isXFA; }
            set { isXFA = value; }
        }

        internal bool SetAppearanceDictionary
        {
            get { return setAppearanceDictionary; }
            set { setAppearanceDictionary = value; }
        }

        internal virtual SignatureFlags SignatureFlags
        {
            get { return signatureFlags; }
            set
            {
                if (signatureFlags != value)
                {
                    signatureFlags = value;
                    dictionary.SetNumber("SigFlags", (int)value);
                }
            }
        }

        /// <summary>The default resources of the form (/DR).</summary>
        internal virtual PdfResources Resources
        {
            get { return resources; }
            set { resources = value; }
        }

        internal PdfDictionary Dictionary
        {
            get { return dictionary; }
            set { dictionary = value; }
        }

        /// <summary>Returns the name, made unique among the form's field names by a number suffix.</summary>
        internal virtual string GetCorrectName(string name)
        {
            ArrayList names = new ArrayList();
            foreach (PdfField field in Fields)
            {
                names.Add(field.Name);
            }
            string newName = name;
            int i = 0;
            while (names.IndexOf(newName) != -1)
            {
                newName = name + i;
                ++i;
            }
            return newName;
        }

        /// <summary>
        /// Before the document is saved: flattened fields are drawn and leave the form, the others write their
        /// entries; the form writes /NeedAppearances when it was set.
        /// </summary>
        internal virtual void Dictionary_BeginSave(object sender, PayloadEventArgs ars)
        {
            for (int i = 0; i < Fields.Count; i++)
            {
                PdfField field = Fields[i];
                if (isFlatten || field.Flatten)
                {
                    field.Draw();
                    Fields.Remove(field);
                    i--;
                }
                else
                {
                    field.Save();
                }
            }
            if (setAppearanceDictionary)
            {
                dictionary.SetBoolean("NeedAppearances", needAppearances);
            }
        }

        PdfObject IPdfWrapper.Element
        {
            get { return dictionary; }
        }
    }
}
