/*
 * Maps storage entry names to IPropertyValue reader objects. The static constructor builds the one
 * shared instance that GetInstance returns, and the protected constructor fills its prototype
 * table once. CreateEntryForName checks fixed names first, then dispatches on the third character
 * of the text before the first dot, and falls back to DoNothingAction.
 */
using System;
using System.Collections;
using System.Globalization;
internal class StreamReaderFactory : IMessageComponent {
    private static StreamReaderFactory instance;
    /// <summary>
    /// Keyed by long property tag; a match supplies its GetParentEntry result instead of a new
    /// entry.
    /// </summary>
    private Hashtable prototypes;
    private char[] separators = new char[] {'.'};
    protected StreamReaderFactory() {
        prototypes = new Hashtable();
        prototypes.Add(CompressedRtfProperty.GetPropertyTag(), new CompressedRtfProperty());
    }
    public static StreamReaderFactory GetInstance() {return instance;}
    public virtual IPropertyValue CreatePropertiesReader() {return new PropertySet();}
    public virtual IPropertyValue CreateRecipientReader() {return new RecipientProperty();}
    public virtual IPropertyValue CreateAttachmentReader() {return new AttachmentWriter();}
    public virtual IPropertyValue CreateNameIdReader() {return new NameProperty();}
    public virtual IPropertyValue CreateEntryForName(string name) {
        string[] parts = name.Split(separators);
        // These suffix and exact-name checks run before the prefix dispatch, so they win even when
        // the name also has a known prefix.
        if (name.EndsWith("Ole")) return new TaggedEntry(1L, name);
        if (name.EndsWith("CompObj")) return new TaggedEntry(2L, name);
        if (name == "CONTENTS") return new TaggedEntry(3L, name);
        if (name.EndsWith("MailStream")) return new TaggedEntry(4L, name);
        // This needs a dot and a prefix of at least four characters, which keeps parts[0][2] in
        // range; "abc.x" gets DoNothingAction.
        if (parts.Length <= 1 || parts[0] == null || parts[0].Length <= 3) return new DoNothingAction();
        char marker = parts[0][2];
        switch (marker) {
        case 'a':
        case 'A':
            if (string.Compare(parts[0], "__attach_version1", true) == 0) return CreateAttachmentReader();
            break;
        case 'n':
        case 'N':
            if (string.Compare(parts[0], "__nameid_version1", true) == 0) return CreateNameIdReader();
            break;
        case 'p':
        case 'P':
            if (string.Compare(parts[0], "__properties_version1", true) == 0) return CreatePropertiesReader();
            break;
        case 'r':
        case 'R':
            if (string.Compare(parts[0], "__recip_version1", true) == 0) return CreateRecipientReader();
            break;
        case 's':
        case 'S':
            if (string.Compare(parts[0], "__substg1", true) != 0) break;
            IPropertyValue entry;
            try {
                // Drops the first two characters after the dot and keeps at most eight hex digits.
                // A short segment or a bad hex string throws and yields DoNothingAction.
                string tagText = parts[1].Substring(2);
                if (tagText.Length > 8) tagText = tagText.Substring(0, 8);
                long tag = long.Parse(tagText, NumberStyles.HexNumber);
                IPropertyValue prototype = prototypes[tag] as IPropertyValue;
                if (prototype != null) {
                    entry = prototype.GetParentEntry();
                } else if ((tag & 29L) == 13L) {
                    entry = new NamedStreamEntry(tag, name);
                } else {
                    entry = new TaggedEntry(tag, name);
                }
            } catch (Exception) {
                entry = new DoNothingAction();
            }
            return entry;
        }
        return new DoNothingAction();
    }
    static StreamReaderFactory() {instance = new StreamReaderFactory();}
}
