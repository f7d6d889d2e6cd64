/*
 * Reads the writer's current token stream to its end and keeps a count, which defaults to one.
 * Tokens that writer.ReadTextRun consumes are skipped. For the token with one particular name, the
 * integer after it becomes the count, and a later match overwrites an earlier one. When a range is
 * given, the writer's factory is then asked count times for a SectionState, and each result is
 * added to the collection from range.ahef().
 */
using WelriTec;

internal class FieldResultLoader
{
    /// <summary>
    /// The private constructor stops instances from being made, so the class is used only through
    /// its static method.
    /// </summary>
    private FieldResultLoader()
    {
    }

    internal static void LoadFieldResults(DocumentWriter writer, BookmarkRange2 range)
    {
        writer.wvc((string)null);

        StreamContentReader reader = writer.CurrentTokenizer;

        int count = 1;

        while (reader.jgo())
        {
            if (writer.ReadTextRun(reader))
            {
                continue;
            }

            string name;

            if ((name = reader.jgd()) == null)
            {
                continue;
            }

            if (name != BookmarkStart.b("⁀", 12))
            {
                continue;
            }

            count = reader.jgg();
        }

        // The reader has already been read to its end at this point, so a null range still uses up
        // the tokens.
        if (range == null)
        {
            return;
        }

        while (count-- > 0)
        {
            var state = writer.Factory.dfv(writer.TextValue, BookmarkStart.b("⁀", 12), writer.IsSkipping, true) as SectionState;

            if (state == null)
            {
                // If the factory returns null or an object of another type, an empty SectionState
                // is added instead, so the range always gets exactly count entries.
                state = new SectionState();
            }

            range.ahef().Add(state);
        }
    }
}
