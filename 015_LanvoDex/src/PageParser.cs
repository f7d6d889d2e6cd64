/*
 * Builds a NamePair2 renderer from a ContentSource2. GetVectorImageRenderer stores the source in a
 * field, then calls CreateXmlDocument and RetrieveVectorImageData. RetrieveVectorImageData reads
 * the whole stream as ASCII text, checks it against a pattern compiled once in the static
 * constructor, and wraps the source in a FileEntry. The source and the result pass through
 * instance fields, so concurrent calls on one instance would overwrite each other's state.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal class PageParser : BinaryFontParser
{
    private ContentSource2 _imageData;
    private NamePair2 _vectorRenderer;
    private static Regex _fileNamePattern;

    public PageParser()
    {
    }

    public NamePair2 GetVectorImageRenderer(ContentSource2 imageData)
    {
        NamePair2 renderer;

        try
        {
            _imageData = imageData;

            CreateXmlDocument();
            RetrieveVectorImageData();

            renderer = _vectorRenderer;
        }
        catch (FontException2)
        {
            // Ignores exception just rethrow.
            throw;
        }
        catch (System.Exception ex)
        {
            // FontException2 propagates unchanged, while any other exception is wrapped in a
            // ParserException that keeps the original as its inner exception.
            throw new ParserException("Cannot create Vector renderer", ex);
        }

        return renderer;
    }

    private void CreateXmlDocument()
    {
    }

    private void RetrieveVectorImageData()
    {
        string name;
        Stream stream;
        byte[] data;
        string content;

        name = string.Empty;
        stream = _imageData.OpenStream();

        try
        {
            // The read rewinds to the start and sizes the buffer from Length, so the stream must
            // support both Position and Length.
            stream.Position = 0;
            data = new byte[stream.Length];
            
            stream.Read(data, 0, (int)stream.Length);
            content = Encoding.ASCII.GetString(data);

            // Without RegexOptions.Multiline, $ anchors only at the end of the text or before a
            // final newline. A match therefore needs a trailing name ending in .svg in any letter
            // case, optionally followed by a quote and whitespace. If nothing matches, name stays
            // empty.
            MatchCollection matches = _fileNamePattern.Matches(content);

            if (matches.Count > 0)
                name = matches[0].Groups["name"].Value;

            _vectorRenderer = new NamePair2(name, name, (NamedItem)SharedServices.muh(), 
                new FileEntry(_imageData));
        }
        finally
        {
            // The stream is closed only when the source is non-null and reports HasData.
            if (_imageData != null && _imageData.HasData)
            {
                stream.Close();
            }
        }
    }

    static PageParser()
    {
        // The character class excludes backslash, slash, colon, asterisk, question mark, quote,
        // angle brackets and pipe, so a match cannot cross a path separator.
        _fileNamePattern = new Regex("[^\\\\/:*?\"<>|]*\\.[Ss][Vv][Gg]\\\"?\\s*$", RegexOptions.Compiled);
    }
}
