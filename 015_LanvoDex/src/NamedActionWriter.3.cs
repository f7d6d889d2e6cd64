/*
 * Reads a "textcons" element into a NamedActionList, returning null for any other element name or
 * when an exception escapes. ReadActions looks up each name in a static table. Title items go to
 * Reader, paragraph items to Formatter and word items to Writer; char and line go to ikq, and
 * unknown or null names go to ikr. Table items pass through ReadGroup and ReadText, which add
 * resolved "cons" items to the same list. The three helpers are built from iko() on first use and
 * cached until a setter replaces them.
 */
using System;
using System.Collections.Generic;

internal partial class NamedActionWriter : ChartElementReaderBase, IActionWriter
{
	private IElementResolver reader;

	private PlotAreaReader formatter;

	private IGlyphMapper writer;

	public NamedActionWriter(ReaderContext context) : base(context)
	{
	}

	/// <summary>
	/// The first call builds a LazyWriter from iko() and caches it. Passing null to SetWriter makes
	/// the next call build a new one.
	/// </summary>
	public IGlyphMapper Writer()
	{
		if (this.writer != null)
		{
			return this.writer;
		}
		this.writer = new LazyWriter(this.iko());
		return this.writer;
	}

	public void SetWriter(IGlyphMapper value)
	{
		this.writer = value;
	}

	public IElementResolver Reader()
	{
		if (this.reader != null)
		{
			return this.reader;
		}
		this.reader = new AxisModel2(this.iko());
		return this.reader;
	}

	public void SetReader(IElementResolver value)
	{
		this.reader = value;
	}

	public PlotAreaReader Formatter()
	{
		if (this.formatter != null)
		{
			return this.formatter;
		}
		this.formatter = new PlotAreaReader(this.iko());
		return this.formatter;
	}

	public void SetFormatter(PlotAreaReader value)
	{
		this.formatter = value;
	}

	public NamedActionList __n5feceb66ffc86f38d952786c(XmlElementReader element)
	{
		NamedActionList result;
		try
		{
			// ikp runs before the name check, so it still runs when the method returns null.
			this.ikp(element);
			if (element.LocalName() != "textcons")
			{
				result = null;
			}
			else
			{
				this.ReadActions();
				result = this.kfw;
			}
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	private void ReadActions()
	{
		this.kfw = new NamedActionList();
		string text = this.ikn.LocalName();
		// The name passed to TryMoveToAttribute is taken once before the loop and stays the same
		// for every iteration.
		while (this.ikn.TryMoveToAttribute(text))
		{
			string name = this.ikn.LocalName();
			if (name == null)
			{
				this.ikr();
				continue;
			}
			// The table is built on first use and kept in a static field, so all instances share
			// it.
			if (GlyphNameMaps.CharCodeMap15 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add("title", 0);
				dictionary.Add("paragraph", 1);
				dictionary.Add("word", 2);
				dictionary.Add("char", 3);
				dictionary.Add("line", 4);
				dictionary.Add("table", 5);
				GlyphNameMaps.CharCodeMap15 = dictionary;
			}
			int value;
			if (!GlyphNameMaps.CharCodeMap15.TryGetValue(name, out value))
			{
				this.ikr();
				continue;
			}
			switch (value)
			{
			case 0:
				this.kfw.sav(this.Reader().__n5feceb66ffc86f38d952786c(this.ikn));
				break;
			case 1:
				this.Formatter().ReadPlotArea(this.ikn, this.kfw);
				break;
			case 2:
				this.kfw.lts(this.Writer().__n5feceb66ffc86f38d952786c(this.ikn));
				break;
			case 3:
			case 4:
				this.ikq();
				break;
			case 5:
				this.ReadGroup(this.kfw);
				break;
			default:
				this.ikr();
				break;
			}
		}
	}

	private void ReadGroup(ActionHolder holder)
	{
		while (this.ikn.TryMoveToAttribute("scons"))
		{
			string text = this.ikn.LocalName();
			if (text == null)
			{
				this.ikr();
			}
			else if (text == "char")
			{
				this.ikq();
			}
			else if (text == "text")
			{
				this.ReadText(holder);
			}
			else
			{
				this.ikr();
			}
		}
	}

	private void ReadText(ActionHolder holder)
	{
		while (this.ikn.TryMoveToAttribute("nfcons"))
		{
			string text = this.ikn.LocalName();
			// The holder is cast to NamedActionList, so any other ActionHolder throws
			// InvalidCastException, which the top-level catch turns into a null result.
			if (text == "cons")
			{
				((NamedActionList)holder).sav(this.Reader().__n5feceb66ffc86f38d952786c(this.ikn));
			}
			else
			{
				this.ikr();
			}
		}
	}
}
