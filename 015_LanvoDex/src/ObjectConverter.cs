/*
 * Creates font objects (ITextRun) for named items and sources, using whichever resolver and parser
 * factory ServiceLocator2 currently holds. The pair-based overloads look up a parser for the
 * pair's target and run it. On any failure they log a message describing the pair and rethrow. The
 * other overloads build a pair from an item and content, or from a value through the parser
 * factory, and then take that path. Two overloads accept only the item SharedServices.mui()
 * returns and produce a TrueTypeFont2, which can be seeded from an existing one.
 */
using LanvoDex.Actions;
using System;

internal class ObjectConverter : IConverter
{
	/// <summary>
	/// Obtained once in the constructor and used only in the catch blocks.
	/// </summary>
	private IStringSink logger;

	public ObjectConverter()
	{
		this.logger = LoggerFactory.kip().kiq().__n5feceb66ffc86f38d952786c();
	}

	public ITextRun __n5feceb66ffc86f38d952786c(NamePair2 pair, BigEndianReader reader)
	{
		int stringKey = 15;
		ITextRun result;
		try
		{
			// The parser is chosen by pair.Target() on the resolver that ServiceLocator2.Font()
			// returns at call time, so replacing that resolver through OutputSink changes which
			// parser runs.
			FontParserBase parser = ServiceLocator2.GetInstance().Font().__n5feceb66ffc86f38d952786c(pair.Target());
			result = parser.__n5feceb66ffc86f38d952786c(pair, reader);
		}
		catch (System.Exception ex)
		{
			this.logger.__n5feceb66ffc86f38d952786c(string.Format(LanvoDex.Actions.PdfNamedAction.b("ᙯ㘱䤳逵᜷㴹䠻耽ᄿDHJFMᘱ榲刴嵶๸ࡺ觼䉾䭠㕂㚄幆", stringKey), ActionFormatter.BuildDescription(pair)), ex);
			// The bare throw keeps the original exception and its stack trace after logging.
			throw;
		}
		return result;
	}

	public ITextRun __n5feceb66ffc86f38d952786c(NamePair2 pair)
	{
		int stringKey = 9;
		ITextRun result;
		try
		{
			FontParserBase parser = ServiceLocator2.GetInstance().Font().__n5feceb66ffc86f38d952786c(pair.Target());
			result = parser.__n5feceb66ffc86f38d952786c(pair);
		}
		catch (System.Exception ex)
		{
			this.logger.__n5feceb66ffc86f38d952786c(string.Format(LanvoDex.Actions.PdfNamedAction.b("හෲප඾ත඼ൾⱿ⭁Ⰳ⡅Ⰷⳉジⳏፑⳓⳕⱗⳙⳛⱟⳡⳣⱥ⳧⳩ⱭⳭರ⳯Ⱶ⳱Ⱁⳳⳁⱅⳙ", stringKey), ActionFormatter.BuildDescription(pair)), ex);
			throw;
		}
		return result;
	}

	public ITextRun __n5feceb66ffc86f38d952786c(NamedItem item, ContentSource2 content)
	{
		// Wraps the content so it can be paired with the item and parsed through the overload that
		// takes no reader.
		FileEntry entry = new FileEntry(content);
		NamePair2 pair = new NamePair2(item, entry);
		return this.__n5feceb66ffc86f38d952786c(pair);
	}

	public ITextRun __n5feceb66ffc86f38d952786c(NamedItem item)
	{
		if (item == SharedServices.mui())
		{
			return new TrueTypeFont2();
		}
		throw new System.NotSupportedException();
	}

	public ITextRun __n5feceb66ffc86f38d952786c(NamedItem item, ITextRun font, FlagHolder flags)
	{
		TrueTypeFont2 clone;
		TrueTypeFont2 source;
		if (item == SharedServices.mui())
		{
			clone = new TrueTypeFont2();
			// If the flags are not enabled, or font is not a TrueTypeFont2, the new font is
			// returned with nothing copied into it.
			if (!flags.IsEnabled())
			{
				return clone;
			}
			if (!(font is TrueTypeFont2))
			{
				return clone;
			}
			source = (TrueTypeFont2)font;
			clone.scc(source.__nbbb965ab0c80d6538cf2184b().antj().Font());
			if (source.__nbbb965ab0c80d6538cf2184b().antu() != null)
			{
				clone.__nbbb965ab0c80d6538cf2184b().anth(new CvtTableLoader(clone.__nbbb965ab0c80d6538cf2184b()));
				byte[] cvtData;
				uint cvtChecksum;
				uint cvtLength;
				// Only the raw bytes are carried over; the checksum and length read alongside are
				// discarded, and the prep and fpgm copies below do the same.
				source.__nbbb965ab0c80d6538cf2184b().antu().ReadRawTable(out cvtData, out cvtChecksum, out cvtLength);
				clone.__nbbb965ab0c80d6538cf2184b().antu().tableData = cvtData;
			}
			if (source.__nbbb965ab0c80d6538cf2184b().antw() != null)
			{
				clone.__nbbb965ab0c80d6538cf2184b().anth(new PrepProgram(clone.__nbbb965ab0c80d6538cf2184b()));
				byte[] prepData;
				uint prepChecksum;
				uint prepLength;
				source.__nbbb965ab0c80d6538cf2184b().antw().ReadRawTable(out prepData, out prepChecksum, out prepLength);
				clone.__nbbb965ab0c80d6538cf2184b().antw().Instructions = prepData;
			}
			if (source.__nbbb965ab0c80d6538cf2184b().antv() != null)
			{
				clone.__nbbb965ab0c80d6538cf2184b().anth(new FpgmTableReader(clone.__nbbb965ab0c80d6538cf2184b()));
				byte[] fpgmData;
				uint fpgmChecksum;
				uint fpgmLength;
				source.__nbbb965ab0c80d6538cf2184b().antv().ReadRawTable(out fpgmData, out fpgmChecksum, out fpgmLength);
				clone.__nbbb965ab0c80d6538cf2184b().antv().adlg = fpgmData;
			}
			if (source.__nbbb965ab0c80d6538cf2184b().antl() != null)
			{
				clone.__nbbb965ab0c80d6538cf2184b().antl().aiix(source.__nbbb965ab0c80d6538cf2184b().antl().aijf());
				clone.__nbbb965ab0c80d6538cf2184b().antl().aiiw(source.__nbbb965ab0c80d6538cf2184b().antl().aijg());
				clone.__nbbb965ab0c80d6538cf2184b().antl().aiiz(source.__nbbb965ab0c80d6538cf2184b().antl().aijh());
				clone.__nbbb965ab0c80d6538cf2184b().antl().aijb(source.__nbbb965ab0c80d6538cf2184b().antl().aijc());
				clone.__nbbb965ab0c80d6538cf2184b().antl().aijd(source.__nbbb965ab0c80d6538cf2184b().antl().aije());
				clone.__nbbb965ab0c80d6538cf2184b().antl().aije(source.__nbbb965ab0c80d6538cf2184b().antl().aijd());
			}
			return clone;
		}
		throw new System.NotSupportedException();
	}

	public ITextRun __n5feceb66ffc86f38d952786c(NamedValueBase value)
	{
		NamePair2 pair = ServiceLocator2.GetInstance().ParserFactory().__n5feceb66ffc86f38d952786c(value);
		// When the factory yields null, this returns null rather than throwing.
		if (pair != null)
		{
			return this.__n5feceb66ffc86f38d952786c(pair);
		}
		return null;
	}
}
