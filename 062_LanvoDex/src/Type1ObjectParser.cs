/*
 * Parses the objects of a Type 1 font, from a name up to the def token, with a fixed list of child
 * token parsers over the payload data. Each child that matches reports back through Process.
 * Process appends the child's value to the current ObjectRecord and sets the record's ObjectType,
 * and numbers are also pushed onto the operand stack. GetSecond starts a new record and stack. It
 * must run before Process, because both fields start out null.
 */
using System;
using System.Collections;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

	///	<summary>
	/// A content parser that pulls apart the charstrings in a font.
	///	</summary>
	internal class Type1ObjectParser : CompositeTokenParser, IStackProperty
	{
		private ObjectRecord m_currentObject;
		private Stack m_numberStack;

	  public Type1ObjectParser(BinaryPayload payload, CompositeTokenParser parent, bool zeroMarker, bool hasLenIV):base(payload, parent)
	  {
		// set up the basic parser
		endTokens = new byte[][] {System.Text.Encoding.ASCII.GetBytes("def")};

		// Keyword tokens handed to the base parser as start tokens, alongside the single def end
		// token.
		startTokens = new byte[][] {  System.Text.Encoding.ASCII.GetBytes("return"),
									 System.Text.Encoding.ASCII.GetBytes("closepath"),
									 System.Text.Encoding.ASCII.GetBytes("hsbw"),
									 System.Text.Encoding.ASCII.GetBytes("hstem"),
									 System.Text.Encoding.ASCII.GetBytes("endchar"),
									 System.Text.Encoding.ASCII.GetBytes("moveto"),
									 System.Text.Encoding.ASCII.GetBytes("rmoveto"),
									 System.Text.Encoding.ASCII.GetBytes("callsubr"),
									 System.Text.Encoding.ASCII.GetBytes("seac")};

		
		// Child order matters because GetSecond casts Children[0] to BinderTokenParser, so the
		// binder must stay first; the optional zero-marker parser and then the regex reader are
		// appended after the others.
		ArrayList actions = new ArrayList(new TokenParser[]{new BinderTokenParser(this, payload.Data), 
															new CharStringFont(payload, this), 
															new ProcedureTokenParser(this, payload.Data), 
															new ArrayTokenParser(this, payload.Data), 
															new ParenStringFilter(this, payload.Data), 
															new StyleSheetWriter(payload, this), 
															new AsciiTextWriter(this, payload.Data), 
															new NumberTokenParser(this, payload.Data)});
		if(zeroMarker)
		{
		  actions.Add(new ZeroMarkerTokenParser(payload, this, hasLenIV));
		}
		actions.Add(new RegexTokenReader(this, payload.Data));
		SetChildren((TokenParser[])actions.ToArray(typeof(TokenParser)));  
	  }

	  public ObjectRecord Builder
	  {
		get
		{
		  return m_currentObject;
		}
		set
		{
		  m_currentObject = value;
		}
	  }

	  public Stack OperandStack
	  {
		get
		{
		  return m_numberStack;
		}
	  }

	  Stack IStackProperty.Stack
	  {
		get
		{
		  return OperandStack;
		}
	  }

	  /// <summary>
	  /// Replaces the operand stack; the next GetSecond overwrites it with a new one.
	  /// </summary>
	  public void SetStack(Stack value)
	  {
		m_numberStack = value;
	  }

	  /// <summary>
	  /// Resets the per-object state to a fresh record and operand stack and switches the binder
	  /// active before the base class continues.
	  /// </summary>
	  public override void GetSecond()
	  {
		m_currentObject = new ObjectRecord();
		m_numberStack = new Stack();

		((BinderTokenParser)Children[0]).SetActive(true);
		base.GetSecond();
	  }

	  protected override void SetFirst(int value)
	  {
		base.SetFirst(value);
	  }

	  public override void Process(object context)
	  {
		BinderTokenParser binder;
		AsciiTextWriter textWriter;
		ParenStringFilter stringFilter;
		RegexTokenReader tokenReader;
		ProcedureTokenParser procedure;
		ArrayTokenParser arrayParser;
		NumberTokenParser number;
		StyleSheetWriter styleSheet;
		ZeroMarkerTokenParser marker;
		CharStringFont charString;

		// Only the first branch whose type matches runs, so the order of these checks decides what
		// a child contributes; the binder sets Name rather than appending a value.
		if((binder = context as BinderTokenParser) != null)
		{
		  m_currentObject.Name = binder.Text;
		}
		else if((textWriter = context as AsciiTextWriter) != null)
		{
		  m_currentObject.AddToEnd(textWriter.Text);
		  m_currentObject.ObjectType = ObjectTypeEnum.String;
		}
		else if((stringFilter = context as ParenStringFilter) != null)
		{
		  m_currentObject.AddToEnd(stringFilter.Result);
		  m_currentObject.ObjectType = ObjectTypeEnum.String;
		}
		else if((tokenReader = context as RegexTokenReader) != null)
		{
		  m_currentObject.AddToEnd(tokenReader.Name);
		  m_currentObject.ObjectType = ObjectTypeEnum.String;
		}
		else if((procedure = context as ProcedureTokenParser) != null)
		{
		  m_currentObject.AddToEnd(procedure.Text);
		  m_currentObject.ObjectType = ObjectTypeEnum.InlineArray;
		}
		else if((arrayParser = context as ArrayTokenParser) != null)
		{
		  m_currentObject.AddToEnd(arrayParser.Value);
		  m_currentObject.ObjectType = ObjectTypeEnum.InlineArray;
		}
		else if((number = context as NumberTokenParser) != null)
		{
		  m_currentObject.AddToEnd(number.Value);
		  m_currentObject.ObjectType = ObjectTypeEnum.Number;
		  // Numbers are the only values also pushed onto the operand stack.
		  OperandStack.Push(number.Value);
		  // For the one object name this call yields, the number is also passed to
		  // Action.SetNumber as an int, which drops any fraction.
		  if(m_currentObject.Name == PdfNamedAction.DecryptString("", 14))
		  {
			Action.SetNumber((int)number.Value);
		  }
		}
		else if((styleSheet = context as StyleSheetWriter) != null)
		{
		  m_currentObject.AddToEnd(styleSheet.StyleSheet);
		  m_currentObject.ObjectType = ObjectTypeEnum.Array;
		}
		else if((marker = context as ZeroMarkerTokenParser) != null)
		{
		  m_currentObject.AddToEnd(marker.Value);
		  m_currentObject.ObjectType = ObjectTypeEnum.Dictionary;
		}
		else if((charString = context as CharStringFont) != null)
		{
		  m_currentObject.AddToEnd(charString.Output);
		  m_currentObject.ObjectType = ObjectTypeEnum.PSProgramBytes;
		}
		// The base class handles the context only after the record has been updated.
		base.Process(context);
	  }
	}
