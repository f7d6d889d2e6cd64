/*
 * Builds a new sprḟ story from the document and passes it to document.ᜇ().ᜀ. A first pass feeds
 * matching entries into the story. A second loop reads names while reader.ᜃ accepts the key and
 * dispatches them to xe or acp, or to reader.ᜂ. Offsets from story.ᜀ() and story.ᜁ() are then
 * applied to story.ᜅ().
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal class SectionReader
{
    /// <summary>
    /// Couldn't construct with this.
    /// </summary>
    private SectionReader()
    {
    }

    /// <summary>
    /// Processes the specified document.
    /// </summary>
    /// <param name="document">The document.</param>
    internal static void Process(sprᣇ document)
    {
        xf reader = document.ini();
        sprḟ story = new sprḟ();
        // Runs before the main loop, so the story already holds these entries when the loop
        // starts.
        Process_Bookmarks_StoryData(document, story);

        string name = null;

        while (reader.ᜃ(BookmarkStart.b("far", 7)))
        {
            name = reader.ᜭ();

            if (name == null)
            {
                reader.ᜂ();
            }
            else if (name == BookmarkStart.b("far", 7))
            {
                xe.ᜀ(document, story);
            }
            else if (name == BookmarkStart.b("far", 7))
            {
                story.ᜀ(acp.ᜀ(document, reader.ᜭ()));
            }
            else if (name == BookmarkStart.b("far", 7))
            {
                story.ᜁ(acp.ᜀ(document, reader.ᜭ()));
            }
            else
            {
                reader.ᜂ();
            }
        }

        if (story.ᜀ() != null)
        {
            story.ᜅ().ᜊ(story.ᜅ().lry());
            // Uses ᜀ() when positive, otherwise ᜁ(); e.g. ᜀ() = 0, ᜁ() = 12 and lry() = 100 give
            // ᜅ(112).
            float distance = story.ᜀ().ᜀ() > 0f ? story.ᜀ().ᜀ() : story.ᜀ().ᜁ();
            story.ᜅ().ᜅ(story.ᜅ().lry() + distance);
        }

        if (story.ᜁ() != null)
        {
            story.ᜅ().ᜄ(story.ᜅ().ᜐ());
            float distance = story.ᜁ().ᜀ() > 0f ? story.ᜁ().ᜀ() : story.ᜁ().ᜁ();
            story.ᜅ().ᜉ(story.ᜅ().ᜐ() + distance);
        }

        // Runs only after both offsets are applied, so it receives the adjusted story.
        document.ᜇ().ᜀ(story, document.ᜌ(), true);
    }

    private static void Process_Bookmarks_StoryData(sprᣇ document, sprḟ story)
    {
        xf reader = document.ini();
        int b = 4;
        string name;

        // Reads from the reader returned by its own document.ini() call; each matching name passes
        // reader.ᜪ() to story.ᜊ.
        while (reader.ᜧ())
        {
            name = reader.ᜭ();

            if (name != null && name == BookmarkStart.b("far", b))
            {
                story.ᜊ(reader.ᜪ());
            }
        }
    }
}
