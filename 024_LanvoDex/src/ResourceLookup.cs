internal partial class ResourceLookup : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal NameList Names() {
        return this.names;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal AttributeList Attributes() {
        return this.attributes;
    }
    
    /// <summary>
    /// Reads names and then attributes, the same order WriteFields uses, so a written record reads
    /// back into the same fields.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        this.names.Read(reader);
        this.attributes.Read(reader);
    }
    
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        this.names.Write(writer);
        this.attributes.Write(writer);
    }
    
    /// <summary>
    /// Searches the attributes record's array entry for a NameEntry whose value has the given id. A
    /// direct ContentStream match returns that stream. An ArrayEntry whose first item is a matching
    /// ContentStream returns the array, not the stream. Returns null when there is no array entry
    /// or no match.
    /// </summary>
    public object FindNode(int id) {
        int i;
        ArrayEntry temp = this.attributes.Record().arrayEntry;
        if ((temp == null)) {
            return null;
        }
        // The index starts at 1, so item 0 of the outer array is never examined.
        for (i = 1; (i < temp.Items().Count); i = (i + 1)) {
            NameEntry temp2 = (temp.Items()[i] as NameEntry);
            if ((temp2 != null)) {
                if ((temp2.Value() != null)) {
                    ContentStream temp5 = (temp2.Value() as ContentStream);
                    if ((temp5 != null)) {
                        if ((temp5.Summary().GetId() == id)) {
                            return temp5;
                        }
                    }
                    else {
                        ArrayEntry temp3 = (temp2.Value() as ArrayEntry);
                        if ((temp3 != null)) {
                            // Only the first item of a nested array is compared against the id.
                            ContentStream temp4 = (temp3.Items()[0] as ContentStream);
                            if ((temp4 != null)) {
                                if ((temp4.Summary().GetId() == id)) {
                                    return temp3;
                                }
                            }
                        }
                    }
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Creates both lists at construction so the accessors, Read and Write never see null.
    /// </summary>
    public ResourceLookup() {
        this.names = new NameList();
        this.attributes = new AttributeList();
    }
}
