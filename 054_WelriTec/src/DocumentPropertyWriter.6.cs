/// <summary>
/// Stores a set of string and boolean properties keyed by integer option codes and writes them as
/// one "bmp" element through the supplied PropertyWriter. SetOption puts each value into the field
/// that matches its code and bumps a change counter, and Save writes the element only when that
/// counter is nonzero. The fields are shared between the two methods, so every SetOption call meant
/// to be saved must come before Save.
/// </summary>
internal class DocumentPropertyWriter
{
    private PropertyWriter writer;
    private string objectName;
    private bool mirror;
    private string parentSavePath;
    private string boundPath;
    private bool placeHolder;
    private string linkPath;
    private string customBmpPath;
    private string sourcePath;
    private string subPartPath;
    private string fieldPath;
    private bool notifyUpdate;
    private bool hasFrame;
    /// <summary>
    /// Counts SetOption calls; Save treats any nonzero value as a reason to write the element.
    /// </summary>
    private int changeCount = 0;

    internal DocumentPropertyWriter(PropertyWriter writer)
    {
        this.writer = writer;
    }

    /// <summary>
    /// Codes 1921 to 1928 expect a string, where null is accepted, and codes 1980 to 1983 expect a
    /// bool; any other type throws on the cast. The counter is raised before the switch, so a call
    /// that throws or uses an unmatched code still counts as a change.
    /// </summary>
    internal void SetOption(int option, object value)
    {
        this.changeCount++;
        switch (option)
        {
            case 1921:
                this.parentSavePath = (string) value;
                return;

            case 1922:
                this.boundPath = (string) value;
                return;

            case 1923:
                this.sourcePath = (string) value;
                return;

            case 1924:
                this.subPartPath = (string) value;
                return;

            case 1925:
                this.fieldPath = (string) value;
                return;

            case 1926:
                this.linkPath = (string) value;
                return;

            case 1927:
                this.objectName = (string) value;
                return;

            case 1928:
                this.customBmpPath = (string) value;
                return;

            case 1980:
                this.placeHolder = (bool) value;
                return;

            case 1981:
                this.mirror = (bool) value;
                return;

            case 1982:
                this.hasFrame = (bool) value;
                return;

            case 1983:
                this.notifyUpdate = (bool) value;
                return;
        }
    }

    internal void Save()
    {
        // Once anything was set, all twelve values are written; fields never set go out as null
        // strings or false.
        if (this.changeCount != 0)
        {
            // The element's values are written in this fixed order, which is not the order the
            // fields are declared in.
            this.writer.StartElement("bmp");
            this.writer.WriteValue("object_name", this.objectName);
            this.writer.WriteValue("mirror", this.mirror);
            this.writer.WriteValue("parent_save_path", this.parentSavePath);
            this.writer.WriteValue("notify_update", this.notifyUpdate);
            this.writer.WriteValue("bound_path", this.boundPath);
            this.writer.WriteValue("place_holder", this.placeHolder);
            this.writer.WriteValue("link_path", this.linkPath);
            this.writer.WriteValue("has_frame", this.hasFrame);
            this.writer.WriteValue("custom_bmp_path", this.customBmpPath);
            this.writer.WriteValue("source_path", this.sourcePath);
            this.writer.WriteValue("sub_part_path", this.subPartPath);
            this.writer.WriteValue("field_path", this.fieldPath);
            this.writer.EndElement();
        }
    }
}
