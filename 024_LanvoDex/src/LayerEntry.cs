/*
 * Wraps one layer dictionary and reads or writes its values by key. The same class serves layers
 * loaded from a file and layers built from a name, title and visibility. Getters fall back to
 * defaults when a key is absent: empty strings for Name and Title, and true for visibility. The
 * dictionary is exposed both as Dictionary and as the interface's Element.
 */
using LanvoDex.Actions;

internal class LayerEntry : IAutomaticFieldCollection {

        private PdfDictionary dictionary;
        private bool isOn;

        /// <summary>
        /// Used for loaded layers; the registry passes false for isOn.
        /// </summary>
        public LayerEntry(PdfDictionary dictionary, bool isOn) {
            this.dictionary = dictionary;
            this.isOn = isOn;
        }

        /// <summary>
        /// Stores the name as a string, the title as a name object and the visibility as a boolean.
        /// isOn is set to true even when visible is false; the stored boolean keeps the real
        /// visibility.
        /// </summary>
        public LayerEntry(string name, string title, bool visible) {
            dictionary = new PdfDictionary();
            dictionary.SetValue(PdfNamedAction.DecodeString("", 17), new PdfString(name));
            dictionary.SetValue(PdfNamedAction.DecodeString("", 17), new PdfName(PdfNamedAction.DecodeString("", 17)));
            dictionary.SetValue(PdfNamedAction.DecodeString("", 17), new PdfName(title));
            dictionary.SetValue(PdfNamedAction.DecodeString("", 17), new PdfBoolean(visible));
            isOn = true;
        }

        IStatusHolder IAutomaticFieldCollection.Element {
            get {
                return Dictionary;
            }
        }

        public IStatusHolder Dictionary {
            get {
                return dictionary;
            }
        }

        public bool IsOn {
            get {
                return isOn;
            }
        }

        /// <summary>
        /// The value may be a string or a reference to one; any other type yields an empty string.
        /// </summary>
        public string Name {
            get {
                string result = "";
                if (!dictionary.HasName(PdfNamedAction.DecodeString("", 14))) {
                    return result;
                }
                if (dictionary.GetValue(PdfNamedAction.DecodeString("", 14)) is PdfString) {
                    result = (dictionary.GetValue(PdfNamedAction.DecodeString("", 14)) as PdfString).ReadText();
                } else if (dictionary.GetValue(PdfNamedAction.DecodeString("", 14)) is PdfReference) {
                    result = (((PdfReference)dictionary.GetValue(PdfNamedAction.DecodeString("", 14))).ResolvedObject as PdfString).ReadText();
                }
                return result;
            }
        }

        /// <summary>
        /// Null, empty or whitespace-only values are ignored, so the existing value stays.
        /// </summary>
        public void SetName(string value) {
            if (value != null && value.Trim() != "") {
                dictionary.SetValue(PdfNamedAction.DecodeString("", 7), new PdfString(value));
            }
        }

        public string Key {
            get {
                return PdfNamedAction.DecodeString("", 12);
            }
        }

        public string Title {
            get {
                string result = "";
                if (!dictionary.HasName(PdfNamedAction.DecodeString("", 1))) {
                    return result;
                }
                // Reads the encoded form of a name object, the type the building constructor
                // stores.
                result = (dictionary.GetValue(PdfNamedAction.DecodeString("", 1)) as PdfName).EncodedValue;
                return result;
            }
        }

        /// <summary>
        /// Applies the same null or blank rule as SetName.
        /// </summary>
        public void SetTitle(string value) {
            if (value != null && value.Trim() != "") {
                dictionary.SetValue(PdfNamedAction.DecodeString("", 18), new PdfString(value));
            }
        }

        /// <summary>
        /// A dictionary without the key counts as visible.
        /// </summary>
        public bool GetVisible() {
            bool result = true;
            if (!dictionary.HasName(PdfNamedAction.DecodeString("", 12))) {
                return result;
            }
            result = (dictionary.GetValue(PdfNamedAction.DecodeString("", 12)) as PdfBoolean).Value;
            return result;
        }

        public void SetVisible(bool value) {
            dictionary.SetValue(PdfNamedAction.DecodeString("", 6), new PdfBoolean(value));
        }
    }
