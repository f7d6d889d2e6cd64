/*
 * Builds one parsed item at a time. It registers an ordered set of token handlers with its base
 * class, then copies each finished handler's result into currentObject along with a kind. Reset
 * must run before any HandleObject call, because only Reset creates the current item and the value
 * stack that HandleObject writes to. Number results are also pushed onto that stack, which the
 * IStackProvider implementation exposes.
 */
using System.Collections;
using System.Text;
using System;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
using LanvoDex.Actions;

class Type1ObjectParser : FontBase2, IStackProvider
{
	private ParsedItem currentObject;

	private Stack valueStack;

	public Type1ObjectParser(sprὅ source, FontBase2 parent, bool useDictionaryHandler, bool dictionaryFlag)
		: base(source, parent)
	{

		// Each string returned by PdfNamedAction.b is stored as ASCII bytes: one entry in gtr and
		// nine in gtq.
		gtr = new byte[][] { System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3)) };
		gtq = new byte[][]
{
System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3)),
System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3)),
System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3)),
System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3)),
System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3)),
System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3)),
System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3)),
System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3)),
System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", 3))
};
		// The handlers are registered in this order. FormFieldBuilder, Type1FontWriter and
		// DictionaryHandler2 take the source itself, and the rest take this parser and source.ᜀ().
		ArrayList handlers = new ArrayList(new sprḆ[]{new sprᰩ(this, source.ᜀ()), new Type1FontWriter(source, this), new InlineArrayHandler(this, source.ᜀ()), new BracketTextFilter(this, source.ᜀ()), new LiteralStringHandler(this, source.ᜀ()), new FormFieldBuilder(source, this), new sprῚ(this, source.ᜀ()), new NumberHandler(this, source.ᜀ())});
		// The optional dictionary handler goes in before the hex-string handler, which stays last.
		if (useDictionaryHandler)
		{
			handlers.Add(new DictionaryHandler2(source, this, dictionaryFlag));
		}
		handlers.Add(new HexStringHandler(this, source.ᜀ()));
		// ToArray with typeof(sprḆ) throws InvalidCastException if any added handler is not an
		// sprḆ.
		this.ᜀ((sprḆ[])handlers.ToArray(typeof(sprḆ)));
	}

	public ParsedItem CurrentObject
	{
		get
		{
			return this.currentObject;
		}
		set
		{
			this.currentObject = value;
		}
	}

	public Stack ValueStack
	{
		get
		{
			return this.valueStack;
		}
		set
		{
			this.valueStack = value;
		}
	}

	/// <summary>
	/// Returns the same stack as ValueStack, which is null until Reset has run.
	/// </summary>
	Stack IStackProvider.ᜀ()
	{
		return this.ValueStack;
	}

	public override void Reset()
	{
		// Replaces the item and the stack, which discards everything gathered before.
		this.currentObject = new ParsedItem();
		this.valueStack = new Stack();
		((sprᰩ)this.ᜈ()[0]).ᜀ(true);
		base.Reset();
	}

	protected override void HandleStep(int step)
	{
		base.HandleStep(step);
	}

	public override void HandleObject(object value)
	{
		// Types are tested in this order and the first match wins. A value of none of these types
		// leaves currentObject unchanged but is still passed to the base.
		sprᰩ nameHandler = value as sprᰩ;
		if (nameHandler != null)
		{
			// A name result sets only Name and keeps the earlier Value and Kind.
			this.currentObject.Name = nameHandler.ᜀ();
		}
		else
		{
			sprῚ stringHandler = value as sprῚ;
			if (stringHandler != null)
			{
				this.currentObject.Value = stringHandler.ᜀ();
				this.currentObject.Kind = ObjectTypeEnum.String;
			}
			else
			{
				LiteralStringHandler literalStringHandler = value as LiteralStringHandler;
				if (literalStringHandler != null)
				{
					this.currentObject.Value = literalStringHandler.ᜀ();
					this.currentObject.Kind = ObjectTypeEnum.String;
				}
				else
				{
					HexStringHandler hexStringHandler = value as HexStringHandler;
					if (hexStringHandler != null)
					{
						this.currentObject.Value = hexStringHandler.ᜀ();
						this.currentObject.Kind = ObjectTypeEnum.String;
					}
					else
					{
						InlineArrayHandler inlineArrayHandler = value as InlineArrayHandler;
						if (inlineArrayHandler != null)
						{
							this.currentObject.Value = inlineArrayHandler.ᜀ();
							this.currentObject.Kind = ObjectTypeEnum.InlineArray;
						}
						else
						{
							BracketTextFilter bracketTextFilter = value as BracketTextFilter;
							if (bracketTextFilter != null)
							{
								// Bracketed text is given the same InlineArray kind as inline
								// arrays.
								this.currentObject.Value = bracketTextFilter.Text;
								this.currentObject.Kind = ObjectTypeEnum.InlineArray;
							}
							else
							{
								NumberHandler numberHandler = value as NumberHandler;
								if (numberHandler != null)
								{
									this.currentObject.Value = numberHandler.ᜀ();
									this.currentObject.Kind = ObjectTypeEnum.Number;
									// The stack grows by one entry per number until the next
									// Reset.
									this.ValueStack.Push(numberHandler.ᜀ());
									// When the current name equals this string, the number is also
									// passed, as an int, to ᜆ().ᜀ.
									if (this.currentObject.Name == PdfNamedAction.b("", 14))
									{
										this.ᜆ().ᜀ((int)numberHandler.ᜀ());
									}
								}
								else
								{
									FormFieldBuilder formFieldBuilder = value as FormFieldBuilder;
									if (formFieldBuilder != null)
									{
										this.currentObject.Value = formFieldBuilder.GetContentTree();
										this.currentObject.Kind = ObjectTypeEnum.Array;
									}
									else
									{
										DictionaryHandler2 dictionaryHandler = value as DictionaryHandler2;
										if (dictionaryHandler != null)
										{
											this.currentObject.Value = dictionaryHandler.ᜀ();
											this.currentObject.Kind = ObjectTypeEnum.Dictionary;
										}
										else
										{
											Type1FontWriter fontWriter = value as Type1FontWriter;
											if (fontWriter != null)
											{
												// The writer's Data bytes are stored as the value
												// with the PSProgramBytes kind.
												this.currentObject.Value = fontWriter.Data;
												this.currentObject.Kind = ObjectTypeEnum.PSProgramBytes;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// The base runs last, after currentObject already holds this result.
		base.HandleObject(value);
	}
}
