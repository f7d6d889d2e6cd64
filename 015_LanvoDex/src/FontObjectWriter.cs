/*
 * Builds one Type1Object from whichever child pattern matches the input. The constructor installs
 * a fixed, ordered list of child patterns. Reset starts a fresh object and a fresh name stack and
 * re-enables the first child. Each Visit callback copies the matched child's result and an
 * ObjectTypeEnum kind into the current object, then hands the item to the base Visit. Numbers are
 * also pushed onto PendingNames and may set an option on the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class FontObjectWriter : SourcedNode, ContainerNode, IByteWriter
{
	private Type1Object currentObject;

	private Stack pendingNames;

	/// <summary>
	/// withActions adds a NamedActionField child, which is passed actionFlag. Without it,
	/// actionFlag has no effect.
	/// </summary>
	public FontObjectWriter(FontContext context, SourcedNode parent, bool withActions, bool actionFlag)
		: base(context, parent)
	{
		Encoding ascii = Encoding.ASCII;
		StartMarkers = new byte[][] { ascii.GetBytes("") };
		EndMarkers = new byte[][]
		{
			ascii.GetBytes(""),
			ascii.GetBytes(""),
			ascii.GetBytes(""),
			ascii.GetBytes(""),
			ascii.GetBytes(""),
			ascii.GetBytes(""),
			ascii.GetBytes(""),
			ascii.GetBytes(""),
			ascii.GetBytes("")
		};
		// The order here matters: Reset casts child 0 to StringExtractor, so that entry must stay
		// first.
		ArrayList arrayList = new ArrayList(new PatternNode[8]
		{
			new StringExtractor(this, context.GetOption()),
			new Type1CharStringFont(context, this),
			new StringPageWriter(this, context.GetOption()),
			new TextCaptureFilter(this, context.GetOption()),
			new LiteralStringFilter(this, context.GetOption()),
			new ArrayHandler(context, this),
			new AsciiTextWriter2(this, context.GetOption()),
			new NumberCaptureFilter(this, context.GetOption())
		});
		// The optional action field goes in after the eight fixed children. PdfNameTokenizer is
		// therefore always last, and the total is nine or ten children.
		if (withActions)
		{
			arrayList.Add(new NamedActionField(context, this, actionFlag));
		}
		arrayList.Add(new PdfNameTokenizer(this, context.GetOption()));
		SetChildren((PatternNode[])arrayList.ToArray(typeof(PatternNode)));
	}

	public Type1Object Writer
	{
		get
		{
			return currentObject;
		}
		set
		{
			currentObject = value;
		}
	}

	public Stack PendingNames
	{
		get
		{
			return pendingNames;
		}
		set
		{
			pendingNames = value;
		}
	}

	/// <summary>
	/// Call this before each new object is parsed. Without it, Visit would write into the previous
	/// object, or throw while currentObject and pendingNames are still null.
	/// </summary>
	public override void Reset()
	{
		currentObject = new Type1Object();
		pendingNames = new Stack();
		((StringExtractor)GetChildren()[0]).SetEnabled(true);
		base.Reset();
	}

	/// <summary>
	/// The depth value is passed directly to AdvancePosition.
	/// </summary>
	protected override void SetDepth(int depth)
	{
		base.AdvancePosition(depth);
	}

	/// <summary>
	/// The type tests run in order and the first match wins. StringExtractor sets only Text, while
	/// every other branch replaces Value and Kind. base.Visit runs for every item, matched or not.
	/// </summary>
	public override void Visit(object item)
	{
		if (item is StringExtractor extractor)
		{
			currentObject.Text = extractor.ExtractedText;
		}
		else if (item is AsciiTextWriter2 textWriter)
		{
			currentObject.Value = textWriter.Text;
			currentObject.Kind = ObjectTypeEnum.String;
		}
		else if (item is LiteralStringFilter literalFilter)
		{
			currentObject.Value = literalFilter.DecodedText;
			currentObject.Kind = ObjectTypeEnum.String;
		}
		else if (item is PdfNameTokenizer nameTokenizer)
		{
			currentObject.Value = nameTokenizer.Text;
			currentObject.Kind = ObjectTypeEnum.String;
		}
		else if (item is StringPageWriter pageWriter)
		{
			currentObject.Value = pageWriter.GetValue();
			currentObject.Kind = ObjectTypeEnum.InlineArray;
		}
		else if (item is TextCaptureFilter captureFilter)
		{
			currentObject.Value = captureFilter.CapturedText;
			currentObject.Kind = ObjectTypeEnum.InlineArray;
		}
		else if (item is NumberCaptureFilter numberFilter)
		{
			currentObject.Value = numberFilter.NumericValue;
			currentObject.Kind = ObjectTypeEnum.Number;
			// Every number captured is stacked, whether or not it also becomes the object's value.
			PendingNames.Push(numberFilter.NumericValue);
			// The number goes to the source as an option only while the current object's Text
			// still equals the empty string.
			if (currentObject.Text == "")
			{
				GetSource().SetOption((int)numberFilter.NumericValue);
			}
		}
		else if (item is ArrayHandler arrayHandler)
		{
			currentObject.Value = arrayHandler.GetArray();
			currentObject.Kind = ObjectTypeEnum.Array;
		}
		else if (item is NamedActionField actionField)
		{
			currentObject.Value = actionField.FieldData;
			currentObject.Kind = ObjectTypeEnum.Dictionary;
		}
		else if (item is Type1CharStringFont charStringFont)
		{
			currentObject.Value = charStringFont.FontData;
			currentObject.Kind = ObjectTypeEnum.PSProgramBytes;
		}
		base.Visit(item);
	}
}
