/*
 * A subclass of sprṜ that supplies five single-byte ASCII start tokens and no end tokens, and
 * collects text as the base reports positions. SetFirst appends every byte that is not a space
 * (32). NotifyOwner publishes the collected text, calls Process(false) and then the base.
 * GetSecond clears the text and the builder before delegating, so each run starts empty.
 */
using System.Text;

internal class TokenTextCollector : sprṜ
{
    private string text;
    private StringBuilder textBuilder;

    public TokenTextCollector(sprṜ font, byte[] ctFetched) : base(font, ctFetched)
    {
        startTokens = new[]
        {
            Encoding.ASCII.GetBytes("\u00bb"),
            Encoding.ASCII.GetBytes("\u00bd"),
            Encoding.ASCII.GetBytes("\u00bf"),
            Encoding.ASCII.GetBytes("\u00c1"),
            Encoding.ASCII.GetBytes("\u00c3")
        };
        endTokens = new byte[0][];
        textBuilder = new StringBuilder();
    }

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }

    public override void GetSecond()
    {
        text = null;
        textBuilder = new StringBuilder();

        base.GetSecond();
    }

    /// <summary>
    /// Always succeeds with an empty token and ends where it started.
    /// </summary>
    protected override bool TryMatchToken(int startIndex, out byte[] casepointOutside, out int
        endIndex)
    {
        endIndex = startIndex;
        casepointOutside = new byte[0];
        return true;
    }

    protected override byte[] FindToken(int startIndex, out int rightStartIndex)
    {
        byte[] cas;

        cas = base.FindToken(startIndex, out rightStartIndex);

        // The loop runs once and acts as a chain of checks: any of three marker bytes at
        // rightStartIndex keeps the base result.
        while (true)
        {
            if (cas == null)
            {
                break;
            }

            if (content[rightStartIndex] == Encoding.ASCII.GetBytes("\u00c5")[0])
            {
                break;
            }
            if (content[rightStartIndex] == Encoding.ASCII.GetBytes("\u00c7")[0])
            {
                break;
            }
            if (content[rightStartIndex] == Encoding.ASCII.GetBytes("\u00c9")[0])
            {
                break;
            }
            // When no marker byte follows, rightStartIndex is reset to one before startIndex, but
            // the found token is still returned.
            rightStartIndex = startIndex - 1;
            break;
        }

        return cas;
    }

    protected override void SetFirst(int startIndex)
    {
        // Runs once; the break on a space skips only the append, and the base call still happens.
        while (true)
        {
            if (content[startIndex] == 32)
            {
                break;
            }
            textBuilder.Append(Encoding.ASCII.GetString(
                    new[]
                    {
                        content[startIndex]
                    }));
            break;
        }
        base.SetFirst(startIndex);
    }

    protected override void NotifyOwner()
    {
        text = textBuilder.ToString();

        Process(false);

        base.NotifyOwner();
    }
}
