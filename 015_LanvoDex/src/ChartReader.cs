/*
 * Reads one chart part from an element reader. ReadChart checks the current element's name, then
 * ReadPart walks its children and sends each known tag to a palette, options or formatting reader,
 * or into ReadGroup and ReadRun for nested elements. Those sub-readers are created lazily and
 * cached. ReadChart stores the reader through SetWriter, and every read method then uses it as the
 * shared writer field, so ReadChart must run first. Any exception while reading is swallowed and
 * gives a null result.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Actions;

internal class ChartReader : ChartPartBase, IChartReader
{
    private ChartPalette _palette;
    private ChartOptions _options;
    private ChartPart _part;
    private FormattingSettings _formatting;

    public ChartReader(ParserContext parentElement) : base(parentElement)
    {

    }

    /// <summary>
    /// Built from the parser context on the first get and cached. A value set here replaces it, and
    /// setting null makes the next get build a new parser.
    /// </summary>
    public FormattingSettings Formatting
    {
        get
        {
            if (_formatting == null)
            {
                _formatting = new FormattingParser(GetParserContext());
            }
            return _formatting;
        }
        set
        {
            _formatting = value;
        }
    }

    /// <summary>
    /// Follows the same lazy create-and-cache pattern as Formatting, backed by a FillReader.
    /// </summary>
    public ChartPalette Palette
    {
        get
        {
            if (_palette == null)
            {
                _palette = new FillReader(GetParserContext());
            }
            return _palette;
        }
        set
        {
            _palette = value;
        }
    }

    public ChartOptions Options
    {
        get
        {
            if (_options == null)
            {
                _options = new ChartOptions(GetParserContext());
            }
            return _options;
        }
        set
        {
            _options = value;
        }
    }

    /// <summary>
    /// Returns the parsed part only when the current element name matches the expected root name.
    /// Any other name, or any exception thrown while reading, gives null, so a caller cannot tell a
    /// mismatch from a failure.
    /// </summary>
    public ChartPart ReadChart(ActionContext3 reader)
    {
        ChartPart run = null;

        try
        {
            SetWriter(reader);
            if (reader.GetName() == PdfNamedAction.GetString("", 0))
            {
                ReadPart();

                run = _part;
            }
            else
            {
                run = null;
            }
        }
        catch (Exception)
        {
            run = null;
        }

        return run;
    }

    private void ReadPart()
    {
        string name;
        int mapped;

        // A new part is created on each call, so a reader used again for another chart does not
        // mix in earlier content.
        _part = new ChartPart();

        string parent = writer.GetName();

        while (writer.ReadInside(parent))
        {
            name = writer.GetName();
            // A null name is treated like an unrecognised tag: it goes to ClosePartAndFlush and
            // the loop moves on.
            if (name == null)
            {
                ClosePartAndFlush();
                continue;
            }

            // The tag-to-case table is built once and stored in the shared
            // CharacterMaps.ChartTags, so later calls reuse it rather than rebuilding it.
            if (CharacterMaps.ChartTags == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(6);
                map.Add(PdfNamedAction.GetString("", 1), 0);
                map.Add(PdfNamedAction.GetString("", 1), 1);
                map.Add(PdfNamedAction.GetString("", 1), 2);
                map.Add(PdfNamedAction.GetString("", 1), 3);
                map.Add(PdfNamedAction.GetString("", 1), 4);
                map.Add(PdfNamedAction.GetString("", 1), 5);
                CharacterMaps.ChartTags = map;
            }

            if (!CharacterMaps.ChartTags.TryGetValue(name, out mapped))
            {
                ClosePartAndFlush();
                continue;
            }

            // Cases 0 and 2 add a child node to the part. Case 1 lets Options write into the part
            // directly. Cases 3 and 4 both go to OpenPartAndFlush. Case 5 descends into ReadGroup
            // with the same part.
            switch (mapped)
            {
                case 0:
                    _part.Add((ChartNode)Palette.Read(writer));
                    break;
                case 1:
                    Options.Read(writer, (ChartElement)_part);
                    break;
                case 2:
                    _part.Add(Formatting.Read(writer));
                    break;
                case 3:
                case 4:
                    OpenPartAndFlush();
                    break;
                case 5:
                    ReadGroup((ChartElement)_part);
                    break;
                default:
                    ClosePartAndFlush();
                    break;
            }
        }
    }

    /// <summary>
    /// Loops over the group element's children and sends each name to the same open and close
    /// handlers as ReadPart, or into ReadRun, which adds palette nodes to the element it receives.
    /// </summary>
    private void ReadGroup(ChartElement run)
    {
        string name;

        while (writer.ReadInside(PdfNamedAction.GetString("", 12)))
        {
            name = writer.GetName();

            if (name == null)
            {
                ClosePartAndFlush();
            }
            else if (name == PdfNamedAction.GetString("", 12))
            {
                OpenPartAndFlush();
            }
            else if (name == PdfNamedAction.GetString("", 12))
            {
                ReadRun(run);
            }
            else
            {
                ClosePartAndFlush();
            }
        }
    }

    /// <summary>
    /// The cast to ChartPart inside assumes the element passed in is a ChartPart. ReadPart passes
    /// _part through ReadGroup, so this holds for the calls shown.
    /// </summary>
    private void ReadRun(ChartElement run)
    {
        string name;

        while (writer.ReadInside(PdfNamedAction.GetString("", 1)))
        {
            name = writer.GetName();

            if (name == PdfNamedAction.GetString("", 1))
            {
                ((ChartPart)run).Add((ChartNode)Palette.Read(writer));
            }
            else
            {
                ClosePartAndFlush();
            }
        }
    }
}
