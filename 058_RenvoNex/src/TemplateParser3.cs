/// <summary>
/// Recursive-descent parser that turns lexer tokens into a list of top-level template items: text,
/// tags with quoted attributes, directives and expression blocks. A single lookahead token is held
/// in current; Advance and Expect consume it and return it. Expressions are parsed by precedence,
/// from loosest to tightest: or, and, kinds 21/22, kinds 23–26, then primaries with member, call
/// and index suffixes. An expression block that fails to parse is rewound and re-read as literal
/// text.
/// </summary>
internal class TemplateParser3
{
  private const SourceDocument TokenEndOfInput = (SourceDocument) 0;
  private const SourceDocument TokenIdentifier = (SourceDocument) 2;
  private const SourceDocument TokenText = (SourceDocument) 3;
  private const SourceDocument TokenTagOpen = (SourceDocument) 4;
  private const SourceDocument TokenTagClose = (SourceDocument) 5;
  private const SourceDocument TokenTagSelfClose = (SourceDocument) 6;
  private const SourceDocument TokenDirectiveOpen = (SourceDocument) 7;
  private const SourceDocument TokenAssign = (SourceDocument) 8;
  private const SourceDocument TokenExpressionOpen = (SourceDocument) 9;
  private const SourceDocument TokenExpressionClose = (SourceDocument) 10;
  private const SourceDocument TokenOpenParen = (SourceDocument) 11;
  private const SourceDocument TokenCloseParen = (SourceDocument) 12;
  private const SourceDocument TokenDot = (SourceDocument) 13;
  private const SourceDocument TokenComma = (SourceDocument) 14;
  private const SourceDocument TokenInteger = (SourceDocument) 15;
  private const SourceDocument TokenDecimal = (SourceDocument) 16;
  private const SourceDocument TokenOpenBracket = (SourceDocument) 17;
  private const SourceDocument TokenCloseBracket = (SourceDocument) 18;
  private const SourceDocument TokenOr = (SourceDocument) 19;
  private const SourceDocument TokenAnd = (SourceDocument) 20;
  private const SourceDocument TokenQuoteOpen = (SourceDocument) 27;
  private const SourceDocument TokenQuoteClose = (SourceDocument) 28;
  private const SourceDocument TokenQuotedText = (SourceDocument) 29;

  private Lexer lexer;
  private SourceSpan current;
  private ItemMetadata items;

  public TemplateParser3(Lexer lexer)
  {
    this.lexer = lexer;
    this.items = new ItemMetadata();
  }

  /// <summary>
  /// Returns the token just consumed and loads the next one from the lexer as the new lookahead.
  /// </summary>
  private SourceSpan Advance()
  {
    SourceSpan previous = this.current;
    this.current = this.lexer.qai();
    return previous;
  }

  private SourceSpan Expect(SourceDocument expected)
  {
    // The lookahead moves on before the check, so after a mismatch current already points past the
    // offending token, and the error reports that token's position.
    SourceSpan previous = this.current;
    this.current = this.lexer.qai();
    if (previous.Source() != expected)
    {
      object[] parts = new object[4];
      parts[0] = (object) "Unexpected token: ";
      parts[1] = (object) previous.Source();
      parts[2] = (object) ". Expect token: ";
      parts[3] = (object) expected;
      throw new MessageException(string.Concat(parts), previous.Start(), previous.End());
    }
    return previous;
  }

  private SourceSpan Current()
  {
    return this.current;
  }

  public ItemMetadata Parse()
  {
    // Clearing first lets the same parser be run again. The first Advance primes the lookahead
    // before any item is read.
    this.items.Clear();
    this.Advance();
    while (true)
    {
      BaseItem item = this.ParseItem();
      // A null item appears only at end-of-input, which ends the loop.
      if (item == null)
        return this.items;
      this.items.__n6b86b273ff34fce19d6b804e(item);
    }
  }

  private BaseItem ParseItem()
  {
    SourceDocument type = this.Current().Source();
    switch (type)
    {
      case TokenEndOfInput:
        return (BaseItem) null;
      case TokenText:
      {
        NamedEntry entry = new NamedEntry(this.Current().Start(), this.Current().End(), this.Current().Text());
        this.Advance();
        return entry;
      }
      case TokenTagOpen:
        return this.ParseTag();
      case TokenDirectiveOpen:
        return this.ParseCacheDirective();
      case TokenExpressionOpen:
      {
        // Captures the lexer state and lookahead while the opening token is current, so a failed
        // parse can be restarted from this point.
        LexState state = this.lexer.qac();
        SourceSpan saved = this.current;
        BaseItem result;
        try
        {
          result = this.ParseExpressionBlock();
        }
        catch (MessageException)
        {
          // Only MessageException is caught. For example, an OverflowException from int.Parse on
          // an over-long integer still propagates. Recovery restores the lookahead, switches the
          // saved state to Text mode and hands it back to the lexer. The next token is then read
          // as text and becomes a NamedEntry with a "#" prefix.
          this.current = saved;
          state.hjn = Lexer.LexMode.Text;
          this.lexer.pzz(state);
          this.Advance();
          NamedEntry fallback = new NamedEntry(this.Current().Start(), this.Current().End(), "#" + this.Current().Text());
          this.Advance();
          result = fallback;
        }
        return result;
      }
      default:
        // Any other token kind at top level is a hard error with no recovery.
        throw new MessageException("Invalid token: " + (object) this.Current().Source(), this.Current().Start(), this.Current().End());
    }
  }

  private CacheOptions ParseCacheDirective()
  {
    this.Expect(TokenDirectiveOpen);
    SourceSpan name = this.Expect(TokenIdentifier);
    this.Expect(TokenTagClose);
    // The directive node takes its position and text from the identifier token, not from the
    // opening token.
    return new CacheOptions(name.Start(), name.End(), name.Text());
  }

  private Element ParseExpressionBlock()
  {
    this.Expect(TokenExpressionOpen);
    Element expression = this.ParseExpression();
    this.Expect(TokenExpressionClose);
    return expression;
  }

  private LookupTable ParseTag()
  {
    this.Expect(TokenTagOpen);
    SourceSpan name = this.Expect(TokenIdentifier);
    LookupTable table = new LookupTable(name.Start(), name.End(), name.Text());
    // Reads zero or more attributes; each one starts with an identifier.
    while (this.Current().Source() == TokenIdentifier)
      table.Items().__n6b86b273ff34fce19d6b804e(this.ParseAttribute());
    if (this.Current().Source() == TokenTagClose)
    {
      this.Advance();
      return table;
    }
    // After the attributes only TagClose or TagSelfClose may follow. Only the self-closing form
    // sets SetEnabled(true).
    if (this.Current().Source() != TokenTagSelfClose)
      throw new MessageException("Invalid token in tag: " + (object) this.Current().Source(), this.Current().Start(), this.Current().End());
    this.Advance();
    table.SetEnabled(true);
    return table;
  }

  private NamedContext ParseAttribute()
  {
    SourceSpan name = this.Expect(TokenIdentifier);
    this.Expect(TokenAssign);
    // Checked here so that a missing quote gets its own message; ParseQuotedValue would also fail,
    // but through Expect's generic message.
    if (this.Current().Source() != TokenQuoteOpen)
      throw new MessageException("Unexpected token: " + (object) this.Current().Source() + ". expect '\"'", this.Current().Start(), this.Current().End());
    Element value = this.ParseQuotedValue();
    return new NamedContext(name.Text(), value);
  }

  private Element ParseQuotedValue()
  {
    SourceSpan open = this.Expect(TokenQuoteOpen);
    EntryCollection2 entries = new EntryCollection2(open.Start(), open.End());
    // Collects literal pieces and embedded expression blocks until the closing quote. Reaching
    // end-of-input first throws, so the loop cannot run past the input.
    while (true)
    {
      SourceSpan token = this.Current();
      if (token.Source() == TokenQuoteClose)
        break;
      if (token.Source() == TokenEndOfInput)
        throw new MessageException("End of file", token.Start(), token.End());
      if (token.Source() == TokenQuotedText)
      {
        this.Advance();
        entries.Add((Element) new LiteralNode(token.Start(), token.End(), token.Text()));
        continue;
      }
      if (token.Source() != TokenExpressionOpen)
        throw new MessageException("Unexpected token : " + (object) token.Source(), token.Start(), token.End());
      entries.Add(this.ParseExpressionBlock());
    }
    // Consumes the closing quote. A value with exactly one part is returned without its wrapper.
    // Zero parts, or two or more such as text followed by an expression block, return the
    // collection.
    this.Advance();
    if (entries.get_Count() == 1)
      return entries.wlg(0);
    return entries;
  }

  private Element ParseExpression()
  {
    return this.ParseOr();
  }

  private Element ParseOr()
  {
    Element left = this.ParseAnd();
    while (this.Current().Source() == TokenOr)
    {
      this.Advance();
      Element right = this.ParseAnd();
      // Left-associative: a or b or c builds ((a or b) or c). The node reuses the left operand's
      // cds/cdr positions. Because each operand comes from ParseAnd, a or b and c groups as a or
      // (b and c).
      left = (Element) new BinaryNode(left.cds(), left.cdr(), left, TokenOr, right);
    }
    return left;
  }

  private Element ParseAnd()
  {
    Element left = this.ParseEquality();
    while (this.Current().Source() == TokenAnd)
    {
      this.Advance();
      Element right = this.ParseEquality();
      left = (Element) new BinaryNode(left.cds(), left.cdr(), left, TokenAnd, right);
    }
    return left;
  }

  private Element ParseEquality()
  {
    Element left = this.ParseComparison();
    // The operator kind is taken from the consumed token returned by Advance, so kinds 21 and 22
    // share one precedence level.
    while (this.Current().Source() == (SourceDocument) 21 || this.Current().Source() == (SourceDocument) 22)
    {
      SourceSpan op = this.Advance();
      Element right = this.ParseComparison();
      left = (Element) new BinaryNode(left.cds(), left.cdr(), left, op.Source(), right);
    }
    return left;
  }

  private Element ParseComparison()
  {
    Element left = this.ParsePrimary();
    // Operands are primaries, so kinds 23–26 bind tighter than 21/22. A chain such as x k y k z
    // folds to the left.
    while (this.Current().Source() == (SourceDocument) 23 || this.Current().Source() == (SourceDocument) 25 || this.Current().Source() == (SourceDocument) 24 || this.Current().Source() == (SourceDocument) 26)
    {
      SourceSpan op = this.Advance();
      Element right = this.ParsePrimary();
      left = (Element) new BinaryNode(left.cds(), left.cdr(), left, op.Source(), right);
    }
    return left;
  }

  private Element ParsePrimary()
  {
    // Quoted values, numbers and parenthesised expressions return at once, so only identifiers and
    // calls go on to the suffix loop.
    if (this.Current().Source() == TokenQuoteOpen)
      return this.ParseQuotedValue();
    Element element;
    if (this.Current().Source() == TokenIdentifier)
    {
      SourceSpan name = this.Advance();
      if (this.Current().Source() == TokenOpenParen)
      {
        this.Advance();
        Element[] arguments = this.ParseArguments();
        this.Expect(TokenCloseParen);
        element = (Element) new CallNode(name.Start(), name.End(), name.Text(), arguments);
      }
      else
        element = (Element) new IdentifierNode(name.Start(), name.End(), name.Text());
    }
    else if (this.Current().Source() == TokenInteger)
    {
      // int.Parse uses the current culture and throws FormatException or OverflowException, not
      // MessageException.
      int value = int.Parse(this.Current().Text());
      BoundedSpan number = new BoundedSpan(this.Current().Start(), this.Current().End(), value);
      this.Advance();
      return number;
    }
    else if (this.Current().Source() == TokenDecimal)
    {
      // The invariant culture makes '.' the decimal separator whatever the machine's locale is.
      double value = double.Parse(this.Current().Text(), System.Globalization.CultureInfo.InvariantCulture);
      DecimalNode number = new DecimalNode(this.Current().Start(), this.Current().End(), value);
      this.Advance();
      return number;
    }
    else if (this.Current().Source() == TokenOpenParen)
    {
      this.Advance();
      Element inner = this.ParseExpression();
      this.Expect(TokenCloseParen);
      return inner;
    }
    else
      throw new MessageException("Invalid token : " + (object) this.Current().Source(), this.Current().Start(), this.Current().End());

    // Applies suffixes left to right, each wrapping the previous element. For example, a.b[c].d()
    // becomes a method call d on an index into member b of a. A member or call node is positioned
    // at the member name; an index node is positioned at the bracket.
    while (true)
    {
      if (this.Current().Source() == TokenDot)
      {
        this.Advance();
        SourceSpan member = this.Expect(TokenIdentifier);
        if (this.Current().Source() == TokenOpenParen)
        {
          this.Advance();
          Element[] arguments = this.ParseArguments();
          this.Expect(TokenCloseParen);
          element = (Element) new MethodCallNode(member.Start(), member.End(), element, member.Text(), arguments);
        }
        else
          element = (Element) new LabeledElement(member.Start(), member.End(), element, member.Text());
      }
      else if (this.Current().Source() == TokenOpenBracket)
      {
        SourceSpan bracket = this.Current();
        this.Advance();
        Element index = this.ParseExpression();
        this.Expect(TokenCloseBracket);
        element = (Element) new DirectiveNode(bracket.Start(), bracket.End(), element, index);
      }
      else
        return element;
    }
  }

  private Element[] ParseArguments()
  {
    ItemCollection2 arguments = new ItemCollection2();
    int count = 0;
    // An immediate close paren gives an empty array. A comma is required before every argument
    // except the first. For f(a,) the ParseExpression after the comma meets the close paren and
    // ParsePrimary throws. End-of-input also makes ParsePrimary throw, so the loop ends. The
    // caller consumes the close paren.
    while (this.Current().Source() != TokenCloseParen)
    {
      if (count > 0)
        this.Expect(TokenComma);
      arguments.Add(this.ParseExpression());
      ++count;
    }
    return arguments.ToArray();
  }
}
