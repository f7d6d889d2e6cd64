/*
 * Builds chart model objects (data labels, axes, series values, number formats, fills, text and
 * marker settings) by walking named child items through the writer field that SetWriter installs
 * from the caller's context. Most readers loop while writer.ᜁ returns true for an end name, take
 * the current child name from writer.ᜎ and dispatch on it in branch order. Unmatched names go to
 * ClosePartAndFlush, and certain matched names go to OpenPartAndFlush. Nested objects are read by
 * calling sibling readers with writer as the context, so they all share one position in the input.
 * The private helpers never call SetWriter and rely on a caller having set writer first.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartDataLabelsReader : ChartPartBase
{
	/// <summary>
	/// Cached ChartOptions built on first use of Options; it stays null until then and is reused
	/// for the life of this reader.
	/// </summary>
	private ChartOptions chartOptions;

	/// <summary>
	/// Cached LabelReader built on first use of Labels, then reused by every later label read.
	/// </summary>
	private LabelReader labelReader;

	/// <summary>
	/// Holds no state of its own besides the two lazy collaborators; the parser context goes to
	/// ChartPartBase.
	/// </summary>
	public ChartDataLabelsReader(ParserContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Lazily creates the ChartOptions from iqt() the first time a property branch needs it, so a
	/// reader that never reaches such a branch never calls iqt() for it.
	/// </summary>
	private ChartOptions Options
	{
		get
		{
			if (chartOptions == null)
			{
				chartOptions = new ChartOptions(iqt());
			}
			return chartOptions;
		}
	}

	/// <summary>
	/// Lazily creates the LabelReader from iqt() on first access and returns the same instance
	/// afterwards, so every label read in this reader shares one LabelReader.
	/// </summary>
	private LabelReader Labels
	{
		get
		{
			if (labelReader == null)
			{
				labelReader = new LabelReader(iqt());
			}
			return labelReader;
		}
	}

	/// <summary>
	/// Fills a series container in place from its children. The two branches that assign Points or
	/// Style create a new object each time their name occurs, so a repeated child replaces the
	/// earlier one. The AddItem branch appends instead, so repeats accumulate in order.
	/// </summary>
	internal void ReadPart(ActionContext3 context, SeriesContainer series)
	{
		SetWriter(context);
		int num = 19;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			// A null current name cannot match any branch and goes straight to ClosePartAndFlush,
			// the same as an unknown name.
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				series.Points = new PdfCatalogRoot();
				Labels.ᜀ(writer, series.Points);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				series.Style = new sprᮥ();
				Labels.ᜀ(writer, series.Style);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				series.AddItem(Labels.ᜁ(writer));
			}
			else
			{
				ClosePartAndFlush();
			}
		}
	}

	/// <summary>
	/// Writes each matched child into the given ChartLines through the ChartOptions helpers. The
	/// first group of names all pass the value read by Options.ᜃ(); the next name passes the value
	/// from Options.ᜁ(), cast to Operation. A cast failure there throws InvalidCastException. The
	/// last group is handed to OpenPartAndFlush rather than stored.
	/// </summary>
	internal void ReadProperties(ActionContext3 context, ChartLines lines)
	{
		SetWriter(context);
		int num = 15;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				// Options is touched here for the first time only if no earlier branch needed it,
				// which triggers its lazy creation.
				lines.ᜀ(Options.ᜃ().ᜀ(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				lines.ᜀ((Operation)Options.ᜁ().ᜀ(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
	}

	/// <summary>
	/// Captures the current name before looping and uses it as the end name, so this reader works
	/// for whichever container it is called on. Only the one matched child is read, by
	/// ReadProperties on the same ChartLines, so several such children all write into one object.
	/// </summary>
	internal void ReadPart(ActionContext3 context, ChartLines lines)
	{
		SetWriter(context);
		// Must run before the loop: once the loop advances, writer.ᜎ reports child names instead
		// of the container's.
		string endName = writer.ᜎ();
		int num = 11;
		string name;
		while (writer.ᜁ(endName))
		{
			if ((name = writer.ᜎ()) != null && name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, lines);
			}
			else
			{
				ClosePartAndFlush();
			}
		}
	}

	/// <summary>
	/// Builds a new bgf from its children, delegating nested items to ReadChartArea,
	/// ReadLabelFlags, ReadProperties and the ChartLines ReadPart. The returned object exists even
	/// when no child matched.
	/// </summary>
	internal bgf ReadLabelOptions(ActionContext3 context)
	{
		SetWriter(context);
		bgf options = new bgf();
		int num = 2;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				// ReadChartArea returns null when its inner item is absent, so options.ᜀ can
				// receive null here.
				options.ᜀ(ReadChartArea(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				// ReadLabelFlags calls no SetWriter and continues from the position this loop has
				// reached.
				options.ᜀ(ReadLabelFlags());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				options.ᜀ(bpe.ᜎ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), "")));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				options.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, options.ᜁ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, options.ᜄ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return options;
	}

	/// <summary>
	/// Reads a sprᬦ from the current position without calling SetWriter, so it may only run from a
	/// reader that has already set writer, as ReadLabelOptions does.
	/// </summary>
	private sprᬦ ReadLabelFlags()
	{
		sprᬦ flags = new sprᬦ();
		int num = 14;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				flags.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				flags.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, flags.ᜁ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return flags;
	}

	/// <summary>
	/// Collects label groups into a new att: each matched child becomes one rj from ReadLabelGroup,
	/// added in input order. Every other child goes to ClosePartAndFlush.
	/// </summary>
	internal att ReadContainer(ActionContext3 context)
	{
		SetWriter(context);
		att container = new att();
		int num = 0;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) != null && name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				container.ᜀ(ReadLabelGroup());
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return container;
	}

	/// <summary>
	/// Reads one rj using the writer its caller set. Data labels read here get null attributes,
	/// unlike those from ReadPageRegistry, which share the registry's layout set.
	/// </summary>
	private rj ReadLabelGroup()
	{
		rj group = new rj();
		int num = 13;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				// Passing null gives the DataLabel no shared attribute set from outside; whatever
				// DataLabel does with null is left to its constructor.
				group.ᜀ(ReadDataLabel(null));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				group.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, group.ᜁ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, group.ᜂ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, group.ᜃ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return group;
	}

	/// <summary>
	/// Assigns each matched child to a ChartSettings property. The second arguments (100 for both
	/// sizes, 30 for Transparency, true for IsVisible, 0 for both angles) are passed along with
	/// each name. A property whose child never appears keeps whatever ChartSettings' constructor
	/// gave it.
	/// </summary>
	internal ChartSettings ReadChartSettings(ActionContext3 context)
	{
		SetWriter(context);
		ChartSettings settings = new ChartSettings();
		int num = 19;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				settings.ElementWidth = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 100);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				settings.ElementHeight = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 100);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				settings.Transparency = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 30);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				settings.IsVisible = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				settings.Rotation = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				settings.Azimuth = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return settings;
	}

	/// <summary>
	/// Sets flags on a new ChartDisplayOptions, passing true with each name. Unlike most readers
	/// here, it has no OpenPartAndFlush branch; every unmatched name goes to ClosePartAndFlush.
	/// </summary>
	internal ChartDisplayOptions ReadDisplayOptions(ActionContext3 context)
	{
		SetWriter(context);
		ChartDisplayOptions options = new ChartDisplayOptions();
		int num = 12;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				options.ᜂ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				options.ᜄ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				options.ShowDataLabels = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				options.ShowGridlines = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				options.IsSmooth = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true);
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return options;
	}

	/// <summary>
	/// Builds an agm from its children. One branch passes an integer read with 0 alongside the
	/// name; the other passes writer.ᜂ() to an overload of entry.ᜀ. The overload is chosen by the
	/// argument type, so both land in different setters despite the shared name.
	/// </summary>
	internal agm ReadValueEntry(ActionContext3 context)
	{
		SetWriter(context);
		agm entry = new agm();
		int num = 4;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				entry.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				entry.ᜀ(writer.ᜂ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return entry;
	}

	/// <summary>
	/// Sets IsEnabled before reading anything, so merely calling this on an item marks the options
	/// enabled even when it has no children. BaseOptions and OverrideOptions are filled in place by
	/// recursive ReadPart calls, whose overload depends on those properties' types. Dpi is read
	/// with 150 passed alongside its name.
	/// </summary>
	internal void ReadPart(ActionContext3 context, sprḭ options)
	{
		SetWriter(context);
		options.IsEnabled = true;
		int num = 14;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, options.BaseOptions);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				options.Dpi = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 150);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, options.OverrideOptions);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
	}

	/// <summary>
	/// Accumulates one integer per matched child into a BitReader2, passing 0 alongside each name,
	/// and returns whatever reader.ᜌ() produces after the loop. With no matching children nothing
	/// is added before ᜌ() runs.
	/// </summary>
	internal int[] ReadIndices(ActionContext3 context)
	{
		SetWriter(context);
		BitReader2 reader = new BitReader2();
		int num = 6;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) != null && name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				reader.ᜂ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return reader.ᜌ();
	}

	/// <summary>
	/// Returns a new collection with one entry per matched child, each added by ReadBandFormat in
	/// input order; other children go to ClosePartAndFlush.
	/// </summary>
	internal BandFormatCollection ReadBandFormats(ActionContext3 context)
	{
		SetWriter(context);
		BandFormatCollection formats = new BandFormatCollection();
		int num = 17;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) != null && name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadBandFormat(formats);
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return formats;
	}

	/// <summary>
	/// Reads one indexed ChartLines and adds it to the collection after the loop ends. If the index
	/// child is missing, the entry is still added, under index 0. If that child repeats, the last
	/// value wins. Lines from several property children merge into the same ChartLines.
	/// </summary>
	private void ReadBandFormat(BandFormatCollection formats)
	{
		int index = 0;
		ChartLines lines = new ChartLines();
		int num = 11;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				index = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, lines);
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		// Runs exactly once per call, even when the loop read nothing, so an empty item still
		// yields an entry (index 0, empty ChartLines).
		formats.ᜀ(index, lines);
	}

	/// <summary>
	/// Reads four boolean flags, each passed true alongside its name, and fills the existing Layout
	/// and Formatting objects in place instead of replacing them.
	/// </summary>
	internal sprṳ ReadDisplayFlags(ActionContext3 context)
	{
		SetWriter(context);
		sprṳ flags = new sprṳ();
		int num = 8;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				flags.IsDirty = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				flags.IsLocked = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				flags.IsSelected = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				flags.IsCollapsed = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, flags.Layout);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, flags.Formatting);
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return flags;
	}

	/// <summary>
	/// Takes its end name from the current item, like ReadPart(ChartLines), so it can read a title
	/// under any container name. The colour-space child is read by ReadColorSpace and handed to
	/// title.ᜀ.
	/// </summary>
	internal bkx ReadTitle(ActionContext3 context)
	{
		SetWriter(context);
		string endName = writer.ᜎ();
		bkx title = new bkx();
		int num = 9;
		string name;
		while (writer.ᜁ(endName))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				title.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				title.ᜀ(ReadColorSpace(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, title.ᜀ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return title;
	}

	/// <summary>
	/// Fills a new ChartLayoutState. ChartArea may end up null when the area item lacks its inner
	/// child. The Plot branch assigns a fresh ChartLines before calling ReadProperties, so a
	/// repeated plot child resets Plot rather than merging into it.
	/// </summary>
	internal ChartLayoutState ReadLayoutState(ActionContext3 context)
	{
		SetWriter(context);
		ChartLayoutState state = new ChartLayoutState();
		int num = 17;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				state.ChartArea = ReadChartArea(writer);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				state.IsVisible = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				state.Plot = new ChartLines();
				ReadProperties(writer, state.ᜀ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				state.Legend = ReadElementStyle(writer);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, state.ᜄ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return state;
	}

	/// <summary>
	/// Unlike the element loops, this loops on writer.ᜉ() and sends unmatched or null names to
	/// ClosePart instead of ClosePartAndFlush. Each matched name passes writer.ᜆ() or writer.ᜐ() to
	/// an overload of format.ᜀ chosen by the argument type.
	/// </summary>
	internal NumberFormatInfo2 ReadNumberFormat(ActionContext3 context)
	{
		SetWriter(context);
		NumberFormatInfo2 format = new NumberFormatInfo2();
		int num = 8;
		string name;
		while (writer.ᜉ())
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePart();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(writer.ᜆ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(writer.ᜐ());
			}
			else
			{
				ClosePart();
			}
		}
		return format;
	}

	/// <summary>
	/// Writes three doubles into the AxisScaling in place, each read with 0d passed alongside its
	/// name. A fourth child's text is converted by bpe.ᜋ before being stored. The scaling object is
	/// caller-owned, so values read here overwrite any already set.
	/// </summary>
	internal void ReadPart(ActionContext3 context, AxisScaling scaling)
	{
		SetWriter(context);
		int num = 4;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				scaling.ᜂ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				scaling.ᜁ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				scaling.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				scaling.ᜀ(bpe.ᜋ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num))));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
	}

	/// <summary>
	/// Builds a sprὒ: the Unit text goes through bpe.rlf, Value is a double read with 0d, and
	/// Format comes from ReadFormat. ReadFormat continues with the writer set here.
	/// </summary>
	internal sprὒ ReadUnitValue(ActionContext3 context)
	{
		SetWriter(context);
		sprὒ value = new sprὒ();
		int num = 4;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				value.Unit = bpe.rlf(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num)));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				value.Value = writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				value.Format = ReadFormat();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return value;
	}

	/// <summary>
	/// Reads a we without calling SetWriter, so it must run inside a caller such as ReadUnitValue.
	/// It combines a chart area, which may be null, with properties, an element style and a nested
	/// part.
	/// </summary>
	private we ReadFormat()
	{
		we format = new we();
		int num = 9;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(ReadChartArea(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, format.ᜀ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(ReadElementStyle(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, format.ᜃ());
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return format;
	}

	/// <summary>
	/// Returns null unless the inner area child appears. Each appearance allocates a new
	/// ChartAreaSpec and fills it, so with two such children only the second survives.
	/// </summary>
	internal ChartAreaSpec ReadChartArea(ActionContext3 context)
	{
		SetWriter(context);
		ChartAreaSpec area = null;
		int num = 8;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				// Created before filling so ReadChartAreaContent can write into it directly; it
				// shares this method's writer position.
				area = new ChartAreaSpec();
				ReadChartAreaContent(area);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return area;
	}

	/// <summary>
	/// Four numeric children are read as doubles with 0d. Five text children are converted through
	/// bpe.ᜐ or bpe.ᜏ. Each result goes to an overload of area.ᜀ to area.ᜃ chosen by argument type.
	/// </summary>
	private void ReadChartAreaContent(ChartAreaSpec area)
	{
		int num = 8;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				area.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				area.ᜁ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				area.ᜃ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				area.ᜂ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				area.ᜂ(bpe.ᜐ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num))));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				area.ᜃ(bpe.ᜐ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num))));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				area.ᜀ(bpe.ᜐ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num))));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				area.ᜁ(bpe.ᜐ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num))));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				area.ᜀ(bpe.ᜏ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num))));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
	}

	/// <summary>
	/// Builds an ElementStyle2. One branch gives the style a new PdfObjectCollection and then lets
	/// the shared LabelReader fill style.ᜂ(). Another stores writer.ᜂ(). A third stores the bsv
	/// from ReadDataSource, whose value type comes from that child's name.
	/// </summary>
	internal ElementStyle2 ReadElementStyle(ActionContext3 context)
	{
		SetWriter(context);
		ElementStyle2 style = new ElementStyle2();
		int num = 9;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				// Assigned before the LabelReader call so the collection passed to it through
				// style.ᜂ() exists.
				style.ᜀ(new PdfObjectCollection());
				Labels.ᜀ(writer, style.ᜂ(), PdfNamedAction.b("\u0002\u0000ř", num));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				style.ᜀ(writer.ᜂ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				style.ᜀ(ReadDataSource(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return style;
	}

	/// <summary>
	/// The item name captured as endName serves twice: it ends the loop and picks the value type of
	/// the FillFormat created up front. For example, a null name gives DmlChartValueType.None
	/// through ParseValueType. The source always holds a FillFormat, even when the item has no
	/// children.
	/// </summary>
	internal bsv ReadDataSource(ActionContext3 context)
	{
		SetWriter(context);
		string endName = writer.ᜎ();
		bsv source = new bsv();
		source.ᜀ(new FillFormat(ParseValueType(endName), true));
		int num = 9;
		string name;
		while (writer.ᜁ(endName))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				source.ᜀ(writer.ᜂ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, source.ᜀ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, source.ᜀ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, source.ᜀ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return source;
	}

	/// <summary>
	/// Maps an item name to a value type, testing MultiLvlString, Numeric and String in that order.
	/// A null name, or any name matching none of the three, yields None.
	/// </summary>
	private static DmlChartValueType ParseValueType(string elementName)
	{
		int num = 16;
		string text;
		if ((text = elementName) == null)
		{
			return DmlChartValueType.None;
		}
		if (text == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			return DmlChartValueType.MultiLvlString;
		}
		if (text == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			return DmlChartValueType.Numeric;
		}
		if (text == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			return DmlChartValueType.String;
		}
		return DmlChartValueType.None;
	}

	/// <summary>
	/// Reads an integer with 0 into the FillFormat. Multi-level children are handed to
	/// ReadMultiLevelEntry, which groups their strings inside the same format.
	/// </summary>
	internal void ReadProperties(ActionContext3 context, FillFormat format)
	{
		SetWriter(context);
		int num = 7;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadMultiLevelEntry(format);
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
	}

	/// <summary>
	/// Groups string values by the key from value.ᜉ(). The first value seen for a key creates its
	/// MultiLevelStringCache, and later values with the same key are appended to it. For keys 0, 0,
	/// 1 that gives two caches, the first holding two strings. Each value is read with
	/// DmlChartValueType.String regardless of the format's own type.
	/// </summary>
	private void ReadMultiLevelEntry(FillFormat format)
	{
		int num = 19;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null || !(name == PdfNamedAction.b("\u0002\u0000ř", num)))
			{
				ClosePartAndFlush();
				continue;
			}
			// Passing the String type makes the DataValue reader return a sprắ here, never a
			// LabelTick.
			DataValue value = ReadPart(writer, DmlChartValueType.String);
			// Indexed with an object key, so boxing equality decides whether two values share a
			// cache; a missing key reads as null and triggers creation.
			if (format.ᜀ()[(object)value.ᜉ()] == null)
			{
				format.ᜀ()[(object)value.ᜉ()] = new MultiLevelStringCache(value.ᜉ());
			}
			MultiLevelStringCache cache = (MultiLevelStringCache)format.ᜀ()[(object)value.ᜉ()];
			cache.Add(value.ᜁ());
		}
	}

	/// <summary>
	/// Reads cached values into the FillFormat, with each value read under the format's own type
	/// via format.ᜁ(). After the loop, a Numeric format passes format.ᜄ() to every tick for which
	/// NameComparer.ᜋ on its ᜅ() returns false. The other ticks keep their own value.
	/// </summary>
	internal void ReadPart(ActionContext3 context, FillFormat format)
	{
		SetWriter(context);
		string endName = writer.ᜎ();
		int num = 14;
		string name;
		while (writer.ᜁ(endName))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(writer.ᜂ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(ReadPart(writer, format.ᜁ()));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		// Non-numeric formats end here. The loop below casts every stored value to LabelTick,
		// which holds because the DataValue reader returns LabelTick for any non-String type.
		if (format.ᜁ() != DmlChartValueType.Numeric)
		{
			return;
		}
		foreach (DictionaryEntry entry in format.ᜀ())
		{
			LabelTick tick = (LabelTick)entry.Value;
			if (!NameComparer.ᜋ(tick.ᜅ()))
			{
				tick.ᜀ(format.ᜄ());
			}
		}
	}

	/// <summary>
	/// Runs two passes over the current item. First it loops on writer.ᜉ() for the index
	/// (writer.ᜊ()) and formatCode (writer.ᜆ()). Then it loops on writer.ᜁ for the text child.
	/// String gives a sprắ with the raw text. Every other type, None included, gives a LabelTick
	/// whose number comes from sprᴖ.ParseDoubleOrZero. If the text child is absent, text stays null
	/// and is passed to that converter or to sprắ as null.
	/// </summary>
	internal DataValue ReadPart(ActionContext3 context, DmlChartValueType valueType)
	{
		SetWriter(context);
		int index = 0;
		string text = null;
		string formatCode = null;
		int num = 9;
		string name;
		while (writer.ᜉ())
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePart();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				index = writer.ᜊ();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				formatCode = writer.ᜆ();
			}
			else
			{
				ClosePart();
			}
		}
		// This second loop must follow the first; it reads the item's children after the first
		// pass has finished with the current item.
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) != null && name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				text = writer.ᜂ();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		if (valueType != DmlChartValueType.String)
		{
			return new LabelTick(index, sprᴖ.ParseDoubleOrZero(text), formatCode);
		}
		return new sprắ(index, text);
	}

	/// <summary>
	/// Fills a new DrawingState through its setters. Booleans are passed true and integers 0
	/// alongside their names. The text state and path state are filled in place through their
	/// getters, and the colour space comes from ReadColorSpace.
	/// </summary>
	internal DrawingState ReadDrawingState(ActionContext3 context)
	{
		SetWriter(context);
		DrawingState state = new DrawingState();
		int num = 4;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				state.SetIsStroked(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				state.SetGroupDepth(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				state.SetPageIndex(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				state.SetIsVisible(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, state.GetTextState());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				state.SetColorSpace(ReadColorSpace(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, state.GetPathState());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return state;
	}

	/// <summary>
	/// Reads three booleans, one text value converted by bpe.ᜉ, and one double read with 0d into a
	/// new ColorSpace2. It has no OpenPartAndFlush branch, so every unmatched child goes to
	/// ClosePartAndFlush.
	/// </summary>
	internal ColorSpace2 ReadColorSpace(ActionContext3 context)
	{
		SetWriter(context);
		ColorSpace2 colorSpace = new ColorSpace2();
		int num = 14;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				colorSpace.ᜂ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				colorSpace.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				colorSpace.ᜁ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				colorSpace.ᜀ(bpe.ᜉ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num))));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				colorSpace.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return colorSpace;
	}

	/// <summary>
	/// Updates a caller-owned TextState in place: an integer read with 5 alongside its name, nested
	/// properties via ReadProperties on textState.ᜁ(), and a text value converted by bpe.ᜍ.
	/// </summary>
	internal void ReadPart(ActionContext3 context, TextState textState)
	{
		SetWriter(context);
		int num = 18;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				textState.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 5));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, textState.ᜁ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				textState.ᜀ(bpe.ᜍ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num))));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
	}

	/// <summary>
	/// Builds a PageRegistry. The long name group writes attributes straight into the registry's
	/// shared layout set, one child per call to ReadDataLabelAttribute. Each data-label child
	/// becomes a DataLabel built on that same layout set and registered in input order. Another
	/// branch fills the object returned by EnsureDocument.
	/// </summary>
	internal PageRegistry ReadPageRegistry(ActionContext3 context)
	{
		SetWriter(context);
		PageRegistry registry = new PageRegistry();
		int num = 15;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				// ReadDataLabelAttribute reads only the current child, so this loop's own
				// iteration drives it across siblings.
				ReadDataLabelAttribute(registry.GetLayout());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, registry.EnsureDocument());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				registry.Register(ReadDataLabel(registry.GetLayout()));
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return registry;
	}

	/// <summary>
	/// Wraps the given attribute set, which may be null, in a new DataLabel. It then reads
	/// attributes into label.Attributes, one child per loop pass, until writer.ᜁ ends the loop.
	/// </summary>
	private DataLabel ReadDataLabel(AttributeSet attributes)
	{
		DataLabel label = new DataLabel(attributes);
		int num = 19;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			ReadDataLabelAttribute(label.Attributes);
		}
		return label;
	}

	/// <summary>
	/// Handles exactly one child with no loop, so its callers must supply the iteration. Each
	/// recognised name stores a boxed value under its DmlChartDataLabelAttrs key, and a repeated
	/// name hands the same key to attributes.ᜀ again. The SpPr and TxPr branches build fresh
	/// ChartLines and SeriesContainer objects and fill them before storing them.
	/// </summary>
	private void ReadDataLabelAttribute(AttributeSet attributes)
	{
		int num = 7;
		string name;
		if ((name = writer.ᜎ()) == null)
		{
			ClosePartAndFlush();
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.Delete, (object)writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.DLblPos, (object)bpe.rli(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), PdfNamedAction.b("\u0002\u0000ř", num))));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.Idx, (object)writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.Layout, (object)ReadChartArea(writer));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.NumFmt, (object)ReadNumberFormat(writer));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.Separator, (object)writer.ᜂ());
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.ShowBubbleSize, (object)writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.ShowCatName, (object)writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.ShowLegendKey, (object)writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.ShowPercent, (object)writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.ShowSerName, (object)writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.ShowVal, (object)writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			ChartLines lines = new ChartLines();
			ReadProperties(writer, lines);
			attributes.ᜀ(DmlChartDataLabelAttrs.SpPr, (object)lines);
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			attributes.ᜀ(DmlChartDataLabelAttrs.Tx, (object)ReadElementStyle(writer));
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			SeriesContainer series = new SeriesContainer();
			ReadPart(writer, series);
			attributes.ᜀ(DmlChartDataLabelAttrs.TxPr, (object)series);
		}
		else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
		{
			OpenPartAndFlush();
		}
		else
		{
			ClosePartAndFlush();
		}
	}

	/// <summary>
	/// Builds an Axis. Three text children pass through bpe.rll, bpe.rlk and bpe.rlm, each read
	/// with an empty string alongside its name. Two nested parts are filled in place through
	/// axis.ᜌ() and axis.ᜊ(). A boolean and a double are read with true and 0d.
	/// </summary>
	internal Axis ReadAxis(ActionContext3 context)
	{
		SetWriter(context);
		Axis axis = new Axis();
		int num = 10;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				axis.ᜀ(bpe.rll(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), "")));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				axis.ᜀ(bpe.rlk(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), "")));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				axis.ᜀ(bpe.rlm(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), "")));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, axis.ᜌ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, axis.ᜊ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				axis.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, axis.ᜃ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				axis.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return axis;
	}

	/// <summary>
	/// Uses the current item name as its end name. The two cache branches give the data set a new
	/// FillFormat of type String or Numeric before filling it, so a repeated cache child replaces
	/// the earlier format. The three-name group instead stores a bsv from ReadDataSource.
	/// </summary>
	internal void ReadPart(ActionContext3 context, DataSet dataSet)
	{
		SetWriter(context);
		string endName = writer.ᜎ();
		int num = 11;
		string name;
		while (writer.ᜁ(endName))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				dataSet.ᜀ(new FillFormat(DmlChartValueType.String, false));
				ReadPart(writer, dataSet.ᜁ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				dataSet.ᜀ(new FillFormat(DmlChartValueType.Numeric, false));
				ReadPart(writer, dataSet.ᜁ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num)
				|| name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				dataSet.ᜀ(ReadDataSource(writer));
			}
			else
			{
				ClosePartAndFlush();
			}
		}
	}

	/// <summary>
	/// Fills a new MarkerStyle2 with doubles (0d), booleans (true), integers (0) and writer.ᜂ(). It
	/// also reads nested properties, a sprầ from ReadLabelFormat, and a text value converted by
	/// bpe.ᜀ. Each value goes to the ᜀ, ᜁ or ᜂ overload chosen by its argument type.
	/// </summary>
	internal MarkerStyle2 ReadMarkerStyle(ActionContext3 context)
	{
		SetWriter(context);
		MarkerStyle2 marker = new MarkerStyle2();
		int num = 10;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜁ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), true));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜁ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜂ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0d));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜀ(writer.ᜂ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜁ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), 0));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, marker.ᜃ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜀ(ReadLabelFormat());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				marker.ᜀ(bpe.ᜀ(writer.ᜀ(PdfNamedAction.b("\u0002\u0000ř", num), "")));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return marker;
	}

	/// <summary>
	/// Reads a sprầ using the writer set by ReadMarkerStyle, combining a chart area (possibly
	/// null), a number format, properties, an element style and a nested part into one object.
	/// </summary>
	private sprầ ReadLabelFormat()
	{
		sprầ format = new sprầ();
		int num = 1;
		string name;
		while (writer.ᜁ(PdfNamedAction.b("\u0002\u0000ř", num)))
		{
			if ((name = writer.ᜎ()) == null)
			{
				ClosePartAndFlush();
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(ReadChartArea(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				// ReadNumberFormat calls SetWriter with writer itself, so the shared position is
				// unchanged when it returns.
				format.ᜀ(ReadNumberFormat(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadProperties(writer, format.ᜁ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				format.ᜀ(ReadElementStyle(writer));
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				ReadPart(writer, format.ᜄ());
			}
			else if (name == PdfNamedAction.b("\u0002\u0000ř", num))
			{
				OpenPartAndFlush();
			}
			else
			{
				ClosePartAndFlush();
			}
		}
		return format;
	}
}
