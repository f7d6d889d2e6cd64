/*
 * Turns parsed tokens into entries on an ObjectWriter. The constructor builds an ordered list of
 * token handlers and passes it to the FilterStreamBase base through ivx. WriteObject then takes
 * handler objects as tokens, pushes each one's value and a type tag to the writer, and forwards
 * the token to the base. Numbers are also pushed on PendingStack. The reset override must run
 * before WriteObject, because it creates the writer and the stack that WriteObject uses.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ObjectTokenWriter : FilterStreamBase, ITokenSink, IObjectHandler {

	/// <summary>
	/// Null until the reset override or the setter assigns it.
	/// </summary>
	private ObjectWriter objectWriter;

	/// <summary>
	/// Holds every number value seen by WriteObject since the last reset; null until the reset
	/// override or the setter assigns it.
	/// </summary>
	private Stack pendingStack;

	public ObjectTokenWriter(TableData tableData, FilterStreamBase parent, bool includeDictionary, bool dictionaryOption) : base(tableData, parent) {
		// The same key is passed for every byte-string entry built below.
		int key = 9;

		ArrayList handlers;

		// ivj gets one ASCII-encoded entry and ivi gets nine, each produced by the same call.
		ivj = new byte[][] {
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))
		};
		ivi = new byte[][] {
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))
		};
		
		// NameHandler must stay first, because the reset override casts element 0 of ivw() to
		// NameHandler.
		handlers = new ArrayList(new ITokenHandler[] {
			new NameHandler(this, tableData.Data)
		  , new ProgramHandler(tableData, this)
		  , new InlineArrayHandler(this, tableData.Data)
		  , new InlineDataHandler(this, tableData.Data)
		  , new StringHandler(this, tableData.Data)
		  , new ArrayHandler(tableData, this)
		  , new HexStringHandler(this, tableData.Data)
		  , new NumberHandler(this, tableData.Data)
		});

		// The optional DictionaryHandler goes after NumberHandler and before LiteralStringHandler,
		// which is appended last in either case.
		if (includeDictionary) {
			handlers.Add(new DictionaryHandler(tableData, (FilterStreamBase)this, dictionaryOption));
		}

		handlers.Add(new LiteralStringHandler(this, tableData.Data));

		ivx((ITokenHandler[])handlers.ToArray(typeof(ITokenHandler)));
	}

	public ObjectWriter ObjectWriter {
		get {
			return objectWriter;
		}
		set {
			objectWriter = value;
		}
	}

	public Stack PendingStack {
		get {
			return pendingStack;
		}
		set {
			pendingStack = value;
		}
	}

	/// <summary>
	/// Replaces the writer and the pending stack with empty ones, so values from an earlier pass
	/// are dropped, then calls ivz(true) on the first handler and the base ivz.
	/// </summary>
	public override void __n0e17daca5f3e175f448bacac() {
		objectWriter = new ObjectWriter();

		pendingStack = new Stack();
		((NameHandler)ivw()[0]).ivz(true);
		base.ivz();
	}

	protected override void SetLevel(int level) {
		base.ivx(level);
	}

	public override void WriteObject(object token) {
		NameHandler nameHandler;
		HexStringHandler hexStringHandler;
		StringHandler stringHandler;
		LiteralStringHandler literalStringHandler;
		InlineArrayHandler inlineArrayHandler;
		InlineDataHandler inlineDataHandler;
		NumberHandler numberHandler;
		ArrayHandler arrayHandler;
		DictionaryHandler dictionaryHandler;
		ProgramHandler programHandler;

		// Dispatch is by the token's runtime type; the name branch writes only the value, and
		// every other branch writes the value followed by a type tag.
		if ((nameHandler = token as NameHandler) != null) {
			objectWriter.ufx(nameHandler.amyn());
		} else if ((hexStringHandler = token as HexStringHandler) != null) {
			// Hex, plain and literal strings all share the String tag.
			objectWriter.ufx(hexStringHandler.airf());
			objectWriter.ufx(ObjectTypeEnum.String);
		} else if ((stringHandler = token as StringHandler) != null) {
			objectWriter.ufx(stringHandler.ujh());
			objectWriter.ufx(ObjectTypeEnum.String);
		} else if ((literalStringHandler = token as LiteralStringHandler) != null) {
			objectWriter.ufx(literalStringHandler.aoop());
			objectWriter.ufx(ObjectTypeEnum.String);
		} else if ((inlineArrayHandler = token as InlineArrayHandler) != null) {
			// Inline arrays and inline data both get the InlineArray tag.
			objectWriter.ufx(inlineArrayHandler.ohj());
			objectWriter.ufx(ObjectTypeEnum.InlineArray);
		} else if ((inlineDataHandler = token as InlineDataHandler) != null) {
			objectWriter.ufx(inlineDataHandler.ahdz());
			objectWriter.ufx(ObjectTypeEnum.InlineArray);
		} else if ((numberHandler = token as NumberHandler) != null) {
			objectWriter.ufx(numberHandler.ahec());
			objectWriter.ufx(ObjectTypeEnum.Number);

			PendingStack.Push(numberHandler.ahec());

			// When ufw() equals the string returned by b with key 3, the number is cast to int and
			// stored as iwi().Size.
			if (objectWriter.ufw() == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
				iwi().Size = (int)numberHandler.ahec();
			}
		} else if ((arrayHandler = token as ArrayHandler) != null) {
			objectWriter.ufx(arrayHandler.aksn());
			objectWriter.ufx(ObjectTypeEnum.Array);
		} else if ((dictionaryHandler = token as DictionaryHandler) != null) {
			objectWriter.ufx(dictionaryHandler.odq());
			objectWriter.ufx(ObjectTypeEnum.Dictionary);
		} else if ((programHandler = token as ProgramHandler) != null) {
			objectWriter.ufx(programHandler.adfr());
			objectWriter.ufx(ObjectTypeEnum.PSProgramBytes);
		}

		// Every token reaches the base method after the writer is updated, including a token that
		// matches no branch.
		base.__n5feceb66ffc86f38d952786c(token);
	}
}
