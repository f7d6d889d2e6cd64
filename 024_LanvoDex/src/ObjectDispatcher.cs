/*
 * Sets up a fixed, ordered list of object handlers and passes it to the base filter. Dispatch
 * matches each handler it receives by type and writes that handler's value to the shared
 * ObjectWriter. In most branches it follows the value with an ObjectTypeEnum tag, and it then
 * always forwards the handler to the base. The reset override must run before Dispatch, or the
 * Writer setter must be used, because the constructor leaves the writer and the undo stack null.
 * The undo stack can be swapped through SetUndoStack so that other holders share it.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ObjectDispatcher : FilterBase, IStackHolder, IObjectWriter
{
	private ObjectWriter writer;

	private Stack undoStack;

	public ObjectDispatcher(DocumentContext context, FilterBase parent, bool handleDictionaries, bool dictionaryOption)
		: base(context, parent)
	{
		int num = 18;
		// Fills the inherited tables with ASCII bytes of strings from PdfNamedAction.b: one entry
		// in ipy and nine in ipx.
		ipy = new byte[1][] { Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)) };
		ipx = new byte[9][]
		{
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num)),
			Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", num))
		};
		// The reset method casts iql()[0] to NameHandler, so this must stay the first entry.
		ArrayList arrayList = new ArrayList(new ObjectHandler[8]
		{
			new NameHandler(this, context.ahpm()),
			new NumberHandler(context, this),
			new StringHandler(this, context.ahpm()),
			new ArrayHandler(this, context.ahpm()),
			new ObjectTypeHandler(this, context.ahpm()),
			new NumberHandlerBase(context, this),
			new StringValueHandler(this, context.ahpm()),
			new ReferenceHandler(this, context.ahpm())
		});
		// The DictionaryHandler is optional and goes after the eight fixed handlers but before the
		// fallback, so the list ends with nine or ten entries.
		if (handleDictionaries)
		{
			arrayList.Add(new DictionaryHandler(context, this, dictionaryOption));
		}
		// The FallbackHandler is always appended last, whichever options are passed.
		arrayList.Add(new FallbackHandler(this, context.ahpm()));
		iqm((ObjectHandler[])arrayList.ToArray(typeof(ObjectHandler)));
	}

	public ObjectWriter Writer
	{
		get
		{
			return writer;
		}
		set
		{
			writer = value;
		}
	}

	public Stack UndoStack()
	{
		return undoStack;
	}

	public void SetUndoStack(Stack value)
	{
		undoStack = value;
	}

	/// <summary>
	/// Starts a fresh run with a new writer and an empty undo stack. It then sets the first
	/// handler's flag with iqo(true) before the base reset.
	/// </summary>
	public override void __n0e17daca5f3e175f448bacac()
	{
		writer = new ObjectWriter();
		undoStack = new Stack();
		NameHandler nameHandler = (NameHandler)iql()[0];
		nameHandler.iqo(true);
		base.iqo();
	}

	protected override void SetMode(int mode)
	{
		base.iqm(mode);
	}

	/// <summary>
	/// The as-casts are tried in this order and only the first match writes. A handler type that
	/// derives from another listed type therefore takes the earlier branch.
	/// </summary>
	public override void Dispatch(object handler)
	{
		int num = 18;
		NameHandler nameHandler;
		StringValueHandler stringValueHandler;
		ObjectTypeHandler objectTypeHandler;
		FallbackHandler fallbackHandler;
		StringHandler stringHandler;
		ArrayHandler arrayHandler;
		ReferenceHandler referenceHandler;
		NumberHandlerBase numberHandlerBase;
		DictionaryHandler dictionaryHandler;
		NumberHandler numberHandler;
		// A name value is written without a type tag, unlike every other branch.
		if ((nameHandler = handler as NameHandler) != null)
		{
			writer.tdb(nameHandler.ajoy());
		}
		else if ((stringValueHandler = handler as StringValueHandler) != null)
		{
			writer.tdb((object)stringValueHandler.afvl());
			writer.tdb(ObjectTypeEnum.String);
		}
		else if ((objectTypeHandler = handler as ObjectTypeHandler) != null)
		{
			writer.tdb((object)objectTypeHandler.tgl());
			writer.tdb(ObjectTypeEnum.String);
		}
		else if ((fallbackHandler = handler as FallbackHandler) != null)
		{
			writer.tdb((object)fallbackHandler.akxh());
			writer.tdb(ObjectTypeEnum.String);
		}
		else if ((stringHandler = handler as StringHandler) != null)
		{
			writer.tdb((object)stringHandler.ntu());
			writer.tdb(ObjectTypeEnum.InlineArray);
		}
		else if ((arrayHandler = handler as ArrayHandler) != null)
		{
			writer.tdb((object)arrayHandler.aemd());
			writer.tdb(ObjectTypeEnum.InlineArray);
		}
		else if ((referenceHandler = handler as ReferenceHandler) != null)
		{
			// Reference values are tagged as Number and also pushed onto the undo stack. When
			// writer.tda() equals the string from b, the value cast to int is passed on to
			// iqx().ahpn.
			writer.tdb((object)referenceHandler.aemg());
			writer.tdb(ObjectTypeEnum.Number);
			UndoStack().Push(referenceHandler.aemg());
			if (writer.tda() == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				iqx().ahpn((int)referenceHandler.aemg());
			}
		}
		else if ((numberHandlerBase = handler as NumberHandlerBase) != null)
		{
			writer.tdb((object)numberHandlerBase.ahpq());
			writer.tdb(ObjectTypeEnum.Array);
		}
		else if ((dictionaryHandler = handler as DictionaryHandler) != null)
		{
			writer.tdb((object)dictionaryHandler.nqa());
			writer.tdb(ObjectTypeEnum.Dictionary);
		}
		else if ((numberHandler = handler as NumberHandler) != null)
		{
			writer.tdb((object)numberHandler.abca());
			writer.tdb(ObjectTypeEnum.PSProgramBytes);
		}
		// Runs for every handler, including one that matched no branch above.
		base.__n5feceb66ffc86f38d952786c(handler);
	}
}
