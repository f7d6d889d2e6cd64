/*
 * Composite token parser for font dictionary content. It delegates to four child parsers, each
 * created with this parser as owner, and Process turns each child result into entries of
 * Output.Data. Stack results add their stack directly, while entry and stream results add one
 * Dictionary-typed ObjectRecord. Pair results add two records, one per value. GetSecond creates
 * Output and clears Buffer before the base reset, and the constructor never sets Output. Process
 * therefore depends on GetSecond having run first.
 */
using System;

internal class FontDictionaryParser:CompositeTokenParser
{
	private byte[] buffer;
	private DataHolder output;

	public FontDictionaryParser(BinaryPayload payload):base(payload, null)
	{
		int num = 14;
		base.SetParsers(new TokenParser[4]
		{
			new FontEntryParser(payload, this),
			new FontEntryPairParser(payload, this),
			new Type1FontStreamObject(payload, this),
			new StackObject(payload, this)
		});
		// Start and end tokens come from identical DecryptString calls, so one byte sequence
		// delimits both ends.
		endTokens = new byte[1][]
		{
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("\u98CB\u8BFC\u817C\u8BDD\u7718\u8B81\u76EC\u8BF2\u8168\u81CF\u8322\u7455", num))
		};
		startTokens = new byte[1][]
		{
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("\u98CB\u8BFC\u817C\u8BDD\u7718\u8B81\u76EC\u8BF2\u8168\u81CF\u8322\u7455", num))
		};
	}

	public byte[] Buffer
	{
		get
		{
			return buffer;
		}
		set
		{
			buffer = value;
		}
	}

	public DataHolder Output
	{
		get
		{
			return output;
		}
		set
		{
			output = value;
		}
	}

	public void Flush()
	{
		int count;
		int position;
		byte[] token;
		// FindMatch runs only when TryMatchToken reports a match, and it receives the matched
		// count.
		if (TryMatchToken(0, out token, out count))
		{
			base.FindMatch(count, out position);
		}
	}

	public override void GetSecond()
	{
		// A fresh DataHolder per reset keeps records from an earlier pass out of the new Output.
		Output = new DataHolder();
		Buffer = null;
		base.GetSecond();
	}

	protected override void SetFirst(int index)
	{
		base.SetFirst(index);
	}

	public override void Process(object value)
	{
		StackObject stackObject;
		FontEntryParser entryParser;
		Type1FontStreamObject streamObject;
		FontEntryPairParser pairParser;
		int num = 16;
		// Each result matches at most one branch. A value of any other type adds nothing but still
		// reaches base.Process.
		if ((stackObject = value as StackObject) != null)
		{
			Output.Data.Add(stackObject.Stack());
		}
		else if ((entryParser = value as FontEntryParser) != null)
		{
			ObjectRecord record = new ObjectRecord();
			// Every record built here uses the same DecryptString name and the Dictionary type;
			// only the value differs.
			record.SetName(LanvoDex.Actions.PdfNamedAction.DecryptString("\u4B0A\u60E4\u4BF4\u5F48\u56D4\u6343\u6704\u5165\u5648\u4F88\u63FF\u684A\u6307\u53A4\u56EC\u8AF5\u4806\u524A\u6CCD\u533C\u6097\uE4BC\uCBBB\uCC98\uC1B7", num));
			record.SetValue(entryParser.Value());
			record.SetType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.Dictionary);
			Output.Data.Add(record);
		}
		else if ((streamObject = value as Type1FontStreamObject) != null)
		{
			ObjectRecord record = new ObjectRecord();
			record.SetName(LanvoDex.Actions.PdfNamedAction.DecryptString("\u4B0A\u60E4\u4BF4\u5F48\u56D4\u6343\u6704\u5165\u5648\u4F88\u63FF\u684A\u6307\u53A4\u56EC\u8AF5\u4806\u524A\u6CCD\u533C\u6097\uE4BC\uCBBB\uCC98\uC1B7", num));
			record.SetValue(streamObject.Value());
			record.SetType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.Dictionary);
			Output.Data.Add(record);
		}
		else if ((pairParser = value as FontEntryPairParser) != null)
		{
			ObjectRecord record = new ObjectRecord();
			record.SetName(LanvoDex.Actions.PdfNamedAction.DecryptString("\u4B0A\u60E4\u4BF4\u5F48\u56D4\u6343\u6704\u5165\u5648\u4F88\u63FF\u684A\u6307\u53A4\u56EC\u8AF5\u4806\u524A\u6CCD\u533C\u6097\uE4BC\uCBBB\uCC98\uC1B7", num));
			record.SetValue(pairParser.Value());
			record.SetType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.Dictionary);
			Output.Data.Add(record);
			// A new record is required for the second value; reusing the first instance would add
			// one object twice with its value overwritten.
			record = new ObjectRecord();
			record.SetName(LanvoDex.Actions.PdfNamedAction.DecryptString("\u4B0A\u60E4\u4BF4\u5F48\u56D4\u6343\u6704\u5165\u5648\u4F88\u63FF\u684A\u6307\u53A4\u56EC\u8AF5\u4806\u524A\u6CCD\u533C\u6097\uE4BC\uCBBB\uCC98\uC1B7", num));
			record.SetValue(pairParser.SecondValue());
			record.SetType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.Dictionary);
			Output.Data.Add(record);
		}
		// The base step runs after the records are added, for matched and unmatched values alike.
		base.Process(value);
	}
}
