/// <summary>
/// Reads section layout from the tokenizer's current element. Attributes set the ratio and limit on
/// the display settings and the text orientation into section properties, and child elements add
/// columns. WalkFields collects into a fresh SectionProperties and attaches it to the settings only
/// when something was set. Attributes are read before children, matching the order in which the
/// reader walks an element.
/// </summary>
internal class FieldWalker
{
    private FieldWalker()
    {
    }

    internal static void WalkFields(DocumentWriter writer, DisplaySettings settings)
    {
        SectionProperties properties = new SectionProperties(writer.TargetDocument);
        WalkFieldsInto(writer, properties, settings);
        // An empty property set is never stored, so settings keep whatever section properties they
        // had when no orientation or columns were found.
        if (properties.Count > 0)
        {
            settings.SetSetting(properties);
        }
    }

    internal static void WalkFieldsInto(DocumentWriter writer, SectionProperties properties, DisplaySettings settings)
    {
        StreamContentReader reader = writer.CurrentTokenizer;

        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetName();
            if (name == null)
            {
                // Attributes without a name are skipped and do not stop the loop.
                reader.Skip();
            }
            else if (name == "")
            {
                // Lengths are parsed as double and narrowed to float for the settings.
                settings.SetRatio((float)UnitConverter3.ParseLength(reader.GetValue()));
            }
            else if (name == "")
            {
                settings.SetLimit((float)UnitConverter3.ParseLength(reader.GetValue()));
            }
            else if (name == "")
            {
                SectionLayoutWriter.ApplyTextOrientation(properties, reader.GetValue());
            }
            else
            {
                reader.Skip();
            }
        }

        // Only matching children write columns; all other children are skipped so the reader ends
        // past this element.
        while (reader.ReadChild(""))
        {
            string childName = reader.GetName();
            if (childName != null && childName == "")
            {
                SectionLayoutWriter.WriteColumns(writer, properties);
            }
            else
            {
                reader.Skip();
            }
        }
    }
}
