/*
 * Reads one VML-style shape element from a streaming reader into a new ShapeObject. Attributes and
 * child elements are collected into a ShapeProperties container, which is handed to the shape's
 * ShapePr only after every child has been consumed. Path text is split into command characters and
 * operand strings, and BuildPath turns them into PathSegment and PathPoint2 arrays. Guide formulas
 * go from infix to postfix and are evaluated on a stack, and references to other formulas are
 * resolved recursively with a pending list that breaks cycles. m_segments and m_listPath are only
 * ever appended to, so every later build in the same instance also sees earlier tokens and
 * formulas.
 */
using System;
using System. Collections;
using System. Text;
using Spire. Doc. Fields;
using Spire. Doc. Formatting;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Formatting;

internal class VmlShapeReader
{
  /// <summary>
  /// ShapeFormula entries in the order they were read; ParseRangeValue encodes a formula by its
  /// position in this list, so the order must not change.
  /// </summary>
  private ArrayList m_listPath;
  private ShapeProperties m_shapeContainer;
  /// <summary>
  /// Handle definitions from ReadFormulasAndHandles; stored on the shape only when at least one
  /// handle was read.
  /// </summary>
  private FormulaState[] m_pSegmentInfo;
  /// <summary>
  /// Buffer for the operand token being built by TokenizePath; AddSegment empties it.
  /// </summary>
  private StringBuilder m_currentSegment;
  /// <summary>
  /// Mixed list: command characters are stored as char and operands as string, and BuildPath tells
  /// them apart by runtime type.
  /// </summary>
  private ArrayList m_segments;
  /// <summary>
  /// Whitespace-separated coordinates, consumed four at a time by BuildTextBoxRects.
  /// </summary>
  private string[] m_variables;
  /// <summary>
  /// Whitespace-separated coordinates, consumed in x,y pairs by BuildConnectionPoints.
  /// </summary>
  private string[] m_functions;
  /// <summary>
  /// Raw adjust-value strings; GetValue indexes them with '$n' tokens, including entries past the
  /// eight written as attributes.
  /// </summary>
  private string[] m_formulas;
  /// <summary>
  /// Origin and size taken from container attributes 4125 to 4128 by ReadCoordinateSettings; they
  /// stay 0 until those attributes are present.
  /// </summary>
  private int m_scaleX;
  private int m_scaleY;
  private int m_shapeWidth;
  private int m_shapeHeight;
  /// <summary>
  /// Selects which of the two closing formats ReadPoints applies to the built path text.
  /// </summary>
  private bool m_isAltCoordinates;
  /// <summary>
  /// Set from a path attribute; when true, ReadChildElements clears the shape's child objects and
  /// the shape type becomes TextPlainText.
  /// </summary>
  private bool m_isPath;
  private ShapeObject m_shapeObject;

  /// <summary>
  /// Only the buffers and lists are created here; the array fields stay null until their attributes
  /// are read, and every user tests for that.
  /// </summary>
  internal VmlShapeReader()
  {
    m_currentSegment = new StringBuilder();
    m_segments = new ArrayList();
    m_listPath = new ArrayList();
    m_isAltCoordinates = false;
  }

  /// <summary>
  /// Write-only; the field is read only by ReadPoints, so it has to be set before ReadShape runs.
  /// </summary>
  internal bool IsRelative
  {
    set { m_isAltCoordinates = value; }
  }

  /// <summary>
  /// The steps run in a fixed order: attributes, then style, then child elements, then the
  /// container handed to ShapePr, and only then the fit to the image and the attachment to entity.
  /// </summary>
  internal void ReadShape(DocumentContext8 doc, DocumentObject entity, CharacterFormat charFormat)
  {
    int key = 19;
    UnitConverter3.ntx(1d);
    m_shapeObject = new ShapeObject(doc.wwy());
    // The element name is captured before any attribute is read, because ReadChildElements loops
    // until this same element ends.
    string endName = doc.wxa().jhl();
    if(charFormat != null)
      charFormat.dcn(m_shapeObject.CharacterFormat);
    m_shapeContainer = new ShapeProperties();
    // Starts the shape type as NonPrimitive; ReadPathAttributes can later overwrite it with
    // TextPlainText.
    m_shapeContainer.SetAttr(4155, ShapeType.NonPrimitive);
    ReadAttributes(doc);
    ShapeFormatter.ApplyStyleToRange(doc, m_shapeObject.ShapePr);
    ReadChildElements(doc, endName);
    // Runs after ReadChildElements so that the handles and path arrays written there are included.
    m_shapeContainer.dcn(m_shapeObject.ShapePr);
    ShapeFormatter.FitShapeToImage(m_shapeObject,
      (ShapeNode)doc.wxb().dgz(doc.wxe(), BookmarkStart.b("", key), doc.wxh(), true));
    entity.apl(m_shapeObject);
  }

  private void ReadChildElements(DocumentContext8 doc, string endName)
  {
    int key = 15;
    StreamDocumentReader reader = doc.wxa();
    // Each child element is offered to the shape handler first and then to the container handler,
    // and only one that neither consumes is checked by name.
    while(reader.jht(endName))
    {
      if(DocumentContext8.wwv(doc, m_shapeObject))
        continue;
      if(doc.wwv(m_shapeContainer))
        continue;
      string name = reader.jhl();
      if(name != null && name == BookmarkStart.b("", key))
        ReadShapeType(doc);
    }
    // The clearing happens after the loop, so children added while reading are removed as a whole.
    if(m_isPath)
      m_shapeObject.ChildObjects.Clear();
    // The handle array is written only when handles exist, which leaves the attribute untouched
    // for shapes without any.
    if(m_pSegmentInfo != null && m_pSegmentInfo.Length > 0)
      m_shapeObject.ShapePr.SetAttr(341, m_pSegmentInfo);
  }

  private void ReadAttributes(DocumentContext8 doc)
  {
    int key = 7;
    doc.wwx((string)null);
    StreamDocumentReader reader = doc.wxa();
    string styleText = "";
    // Three handlers get each attribute first; only one that none of them consumes reaches the
    // name checks below.
    while(reader.jhw())
    {
      if(doc.www(doc.wxa(), m_shapeContainer))
        continue;
      if(DocumentContext8.wwv(doc, m_shapeContainer))
        continue;
      if(DocumentContext8.wwx(doc, m_shapeContainer))
        continue;
      string name = reader.jhl();
      if(name == null)
        continue;
      if(name == BookmarkStart.b("", key))
      {
        DocumentContext8.wwv(doc, reader.jhn(), false, false, m_shapeContainer);
        // Refreshes the origin and size fields right away, so later attributes of this element see
        // the new coordinate settings.
        ReadCoordinateSettings();
      }
      else if(name == BookmarkStart.b("", key))
      {
        ReadPoints(reader.jhn());
      }
      else if(name == BookmarkStart.b("", key))
      {
        // Style text is only remembered here and applied after the loop, so it takes effect after
        // every other attribute of the element whatever its position.
        styleText = reader.jhn();
      }
    }
    // Runs even when no style attribute was present, and then gets the empty default.
    DocumentContext8.wwv(m_shapeContainer, styleText);
  }

  /// <summary>
  /// Turns a list of space-separated "x,y" points into path text, then tokenizes and builds it like
  /// any other path.
  /// </summary>
  private void ReadPoints(string pointsText)
  {
    int key = 9;
    string path = null;
    // string.Split always returns at least one element, so the loop runs at least once and path is
    // never null after it.
    foreach(string pointText in pointsText.Split(' '))
    {
      // The first point gets a starting form, and each later point wraps the text built so far.
      if(path == null)
        path = BookmarkStart.b("", key);
      else
        path = string.Format(BookmarkStart.b("", key), path);
      string[] pair = pointText.Split(',');
      // A point that does not split into exactly two parts adds only the prefix above and no
      // coordinates.
      if(pair.Length == 2)
        path = string.Format(BookmarkStart.b("", key), path, pair[0], pair[1]);
    }
    if(path != null)
    {
      // The closing format depends on IsRelative; both branches pass the accumulated path as the
      // only argument.
      if(m_isAltCoordinates)
        path = string.Format(BookmarkStart.b("", key), path);
      else
        path = string.Format(BookmarkStart.b("", key), path);
    }
    TokenizePath(path);
    BuildPath();
  }

  private void ReadShapeType(DocumentContext8 doc)
  {
    // Attributes come first because they tokenize the path text and load adjust values, variables
    // and functions that the later steps read.
    ReadPathAttributes(doc);
    ReadFormulasAndHandles(doc);
    // Formulas must be evaluated before BuildPath, BuildTextBoxRects and BuildConnectionPoints,
    // since formula references in coordinates read the stored results through GetFormulaValue.
    EvaluateFormulas();
    BuildPath();
    BuildTextBoxRects();
    BuildConnectionPoints();
  }

  /// <summary>
  /// Each formula is evaluated in list order. One already evaluated as a dependency is evaluated
  /// again when the loop reaches it, this time from the expression EvaluateFormula rewrote into
  /// jpn.
  /// </summary>
  private void EvaluateFormulas()
  {
    foreach(ShapeFormula formula in m_listPath)
    {
      EvaluateFormula(formula);
    }
  }

  private void EvaluateFormula(ShapeFormula formula)
  {
    EvaluateFormula(formula, new ArrayList());
  }

  /// <summary>
  /// pending holds the formulas on the current recursion path. Reference tokens are replaced by the
  /// referenced formula's jpp, and the referenced formula is evaluated first if its jpp is still
  /// null.
  /// </summary>
  private void EvaluateFormula(ShapeFormula formula, ArrayList pending)
  {
    int key = 11;
    pending.Add(formula);
    formula.jpo = ToPostfix(formula.jpn);
    for(int index = 0; index < formula.jpo.Length; index++)
    {
      string token = formula.jpo[index];
      // Only tokens starting with the prefix compared here are references; the rest of the token
      // after its first character is the formula name matched against jpm.
      if(!token.StartsWith(BookmarkStart.b("", key)))
        continue;
      foreach(ShapeFormula reference in m_listPath)
      {
        if(reference.jpm != token.Substring(1))
          continue;
        if(reference.jpp == null)
        {
          // A reference back to a formula still on the pending path is a cycle. For example, if A
          // refers to B and B refers to A, B sees A pending with no result and uses 0 in its
          // place.
          if(pending.Contains(reference))
          {
            formula.jpo[index] = NumberParser.adff(0d);
            break;
          }
          EvaluateFormula(reference, pending);
        }
        // A name that matches no formula leaves the token unchanged, and GetValue later parses it
        // as a number or falls back to 0.
        formula.jpo[index] = reference.jpp;
        break;
      }
    }
    Stack stack = new Stack();
    foreach(string token in formula.jpo)
    {
      // Anything that is not an operator or function name counts as an operand, including empty
      // strings produced by the final Split, which GetValue treats as 0.
      if(IsOperand(token))
        stack.Push(token);
      else if(IsOperator(token) || GetFunctionLength(token) > 0)
        ApplyOperator(stack, token);
    }
    // The top of the stack after the pass is the result, stored as a formatted number string in
    // jpp.
    formula.jpp = NumberParser.adff(GetValue((string)stack.Pop()));
    double value = NumberParser.adfm(formula.jpp);
    // jpn is overwritten with the result, after AngleMath.ahdb, so a later evaluation of this
    // formula starts from that value and not from the original expression.
    if(double.IsNaN(value))
      formula.jpn = BookmarkStart.b("", key);
    else
      formula.jpn = NumberParser.adfq(AngleMath.ahdb(value));
    pending.Remove(formula);
  }

  /// <summary>
  /// Binary operators pop the right operand first, so for a - b the stack holds a below b and a is
  /// subtracted from. A token that matches no branch leaves the stack unchanged.
  /// </summary>
  private void ApplyOperator(Stack stack, string op)
  {
    int key = 15;
    if(op == BookmarkStart.b("", key))
    {
      string operand = (string)stack.Pop();
      stack.Push(NumberParser.adff(-GetValue(operand)));
    }
    else if(op == BookmarkStart.b("", key))
    {
      string right = (string)stack.Pop();
      string left = (string)stack.Pop();
      stack.Push(NumberParser.adff(GetValue(left) + GetValue(right)));
    }
    else if(op == BookmarkStart.b("", key))
    {
      string right = (string)stack.Pop();
      string left = (string)stack.Pop();
      stack.Push(NumberParser.adff(GetValue(left) - GetValue(right)));
    }
    else if(op == BookmarkStart.b("", key))
    {
      string right = (string)stack.Pop();
      string left = (string)stack.Pop();
      stack.Push(NumberParser.adff(GetValue(left) * GetValue(right)));
    }
    else if(op == BookmarkStart.b("", key))
    {
      string right = (string)stack.Pop();
      string left = (string)stack.Pop();
      // Division follows double rules: a zero divisor gives infinity or NaN and does not throw.
      stack.Push(NumberParser.adff(GetValue(left) / GetValue(right)));
    }
    else if(op == BookmarkStart.b("", key))
    {
      string operand = (string)stack.Pop();
      stack.Push(NumberParser.adff(Math.Sin(GetValue(operand))));
    }
    else if(op == BookmarkStart.b("", key))
    {
      string operand = (string)stack.Pop();
      stack.Push(NumberParser.adff(Math.Cos(GetValue(operand))));
    }
    else if(op == BookmarkStart.b("", key))
    {
      // The three-operand form pops in reverse: the false value, then the true value, then the
      // condition, and the condition is tested as greater than 0.
      string falseValue = (string)stack.Pop();
      string trueValue = (string)stack.Pop();
      string condition = (string)stack.Pop();
      stack.Push(NumberParser.adff(GetValue(GetValue(condition) > 0d ? trueValue : falseValue)));
    }
    else if(op == BookmarkStart.b("", key))
    {
      string operand = (string)stack.Pop();
      stack.Push(NumberParser.adff(Math.Abs(GetValue(operand))));
    }
    else if(op == BookmarkStart.b("", key))
    {
      double operand = GetValue((string)stack.Pop());
      stack.Push(NumberParser.adff(Math.Sqrt(operand)));
    }
    else if(op == BookmarkStart.b("", key))
    {
      double second = GetValue((string)stack.Pop());
      double first = GetValue((string)stack.Pop());
      stack.Push(NumberParser.adff(first < second ? first : second));
    }
    else if(op == BookmarkStart.b("", key))
    {
      double second = GetValue((string)stack.Pop());
      double first = GetValue((string)stack.Pop());
      stack.Push(NumberParser.adff(first > second ? first : second));
    }
    else if(op == BookmarkStart.b("", key))
    {
      // The first value popped is x and the second is y, so the operand pushed last is passed to
      // Math.Atan2 as its x argument.
      double x = GetValue((string)stack.Pop());
      double y = GetValue((string)stack.Pop());
      stack.Push(NumberParser.adff(Math.Atan2(y, x)));
    }
  }

  /// <summary>
  /// Resolves a token to a number: named values are tried first, then '$n' adjust values, then a
  /// plain numeric parse, and anything unparsable gives 0.
  /// </summary>
  private double GetValue(string token)
  {
    int key = 6;
    if(!Utilities.IsNonEmptyString(token))
      return 0d;
    // The named tokens are matched case-insensitively through ToLower.
    if(token.ToLower() == BookmarkStart.b("", key))
      return Math.PI;
    if(token.ToLower() == BookmarkStart.b("", key))
      return m_scaleX;
    if(token.ToLower() == BookmarkStart.b("", key))
      return m_scaleY;
    if(token.ToLower() == BookmarkStart.b("", key))
    {
      // When the matching static flag is set, the first static value is multiplied by wwh and the
      // second one below is divided by it.
      if(DocumentContext8.wwi)
        return DocumentContext8.wwf * DocumentContext8.wwh;
      return DocumentContext8.wwf;
    }
    if(token.ToLower() == BookmarkStart.b("", key))
    {
      if(DocumentContext8.wwj)
        return DocumentContext8.wwg / DocumentContext8.wwh;
      return DocumentContext8.wwg;
    }
    double value;
    // '$n' selects the n-th adjust string; for example "$1" with m_formulas {"10","20"} gives 20.
    // A missing array or an index past the end gives 0.
    if(token[0] == '$')
    {
      int index = NumberParser.adfs(token.Substring(1));
      if(m_formulas == null || index > m_formulas.Length - 1)
        return 0d;
      value = NumberParser.adfm(m_formulas[index]);
      // A non-numeric adjust string falls through to parsing the whole '$' token itself.
      if(!double.IsNaN(value))
        return value;
    }
    value = NumberParser.adfm(token);
    if(double.IsNaN(value))
      return 0d;
    return value;
  }

  private void ReadFormulasAndHandles(DocumentContext8 doc)
  {
    int key = 11;
    StreamDocumentReader reader = doc.wxa();
    ArrayList handles = new ArrayList();
    // Reads child elements until the closing element compared here; formulas and handles can be
    // mixed, and each kind keeps document order.
    while(reader.jht(BookmarkStart.b("", key)))
    {
      string name = reader.jhl();
      if(name == null)
        continue;
      if(name == BookmarkStart.b("", key))
        m_listPath.Add(ReadFormula(doc));
      else if(name == BookmarkStart.b("", key))
        handles.Add(ReadHandle(doc));
    }
    if(handles.Count > 0)
      m_pSegmentInfo = (FormulaState[])handles.ToArray(typeof(FormulaState));
  }

  private FormulaState ReadHandle(DocumentContext8 doc)
  {
    int key = 0;
    StreamDocumentReader reader = doc.wxa();
    FormulaState handle = new FormulaState();
    // The range bounds start at int.MinValue and int.MaxValue, so a bound the element never sets
    // stays at that extreme.
    handle.ucp = new TitledValue(int.MinValue);
    handle.ucq = new TitledValue(int.MaxValue);
    handle.ucr = new TitledValue(int.MinValue);
    handle.ucs = new TitledValue(int.MaxValue);
    while(reader.jhw())
    {
      string name = reader.jhl();
      if(name == null)
        continue;
      if(name == BookmarkStart.b("", key))
      {
        // The position must split on a space into exactly two parts, x then y; any other shape of
        // value leaves ucl and ucm unset.
        string[] position = reader.jhn().Split(' ');
        if(position.Length == 2)
        {
          handle.ucl = ParseHandlePosition(position[0], true);
          handle.ucm = ParseHandlePosition(position[1], false);
        }
      }
      else if(name == BookmarkStart.b("", key))
      {
        // Each of these three booleans is true only when the attribute value equals the string
        // compared here; any other value gives false.
        handle.ucj = reader.jhn() == BookmarkStart.b("", key);
      }
      else if(name == BookmarkStart.b("", key))
      {
        handle.uck = reader.jhn() == BookmarkStart.b("", key);
      }
      else if(name == BookmarkStart.b("", key))
      {
        handle.uci = reader.jhn() == BookmarkStart.b("", key);
      }
      else if(name == BookmarkStart.b("", key))
      {
        // Setting any of the four range bounds also sets ucf. The first two bounds are parsed as x
        // values and the last two as y values.
        handle.ucf = true;
        handle.ucp = ParseRangeValue(reader.jhn(), true);
      }
      else if(name == BookmarkStart.b("", key))
      {
        handle.ucf = true;
        handle.ucq = ParseRangeValue(reader.jhn(), true);
      }
      else if(name == BookmarkStart.b("", key))
      {
        handle.ucf = true;
        handle.ucr = ParseRangeValue(reader.jhn(), false);
      }
      else if(name == BookmarkStart.b("", key))
      {
        handle.ucf = true;
        handle.ucs = ParseRangeValue(reader.jhn(), false);
      }
    }
    return handle;
  }

  /// <summary>
  /// Parses one handle range bound. Keywords map to the shape edges, '?name' becomes the formula's
  /// list index plus 3, '$n' becomes n plus 256, and plain numbers are converted through nty with
  /// the flag clear.
  /// </summary>
  private TitledValue ParseRangeValue(string text, bool isX)
  {
    int key = 10;
    if(!Utilities.IsNonEmptyString(text))
      return new TitledValue(0, false);
    // For the keyword forms, isX selects which of the two values is used; both results are created
    // with the flag set.
    if(text == BookmarkStart.b("", key))
      return new TitledValue(isX ? 0 : m_scaleX + m_shapeWidth, true);
    if(text == BookmarkStart.b("", key))
      return new TitledValue(isX ? m_scaleY : 0, true);
    if(text == BookmarkStart.b("", key))
      return new TitledValue(isX ? 1 : m_scaleX + m_shapeWidth, true);
    if(text == BookmarkStart.b("", key))
      return new TitledValue(isX ? m_scaleY + m_shapeHeight : 1, true);
    if(text[0] == '?')
    {
      // Matches the first formula with this name; for example the third formula, at index 2,
      // encodes as 5. No match falls through to the numeric checks.
      for(int index = 0; index < m_listPath.Count; index++)
      {
        if(((ShapeFormula)m_listPath[index]).jpm == text.Substring(1))
          return new TitledValue(index + 3, true);
      }
    }
    int number;
    if(text[0] == '$')
    {
      number = NumberParser.adfs(text.Substring(1));
      // For example "$2" becomes 258; a '$' token whose rest is not a number falls through to a
      // plain parse of the whole text.
      if(number != int.MinValue)
        return new TitledValue(number + 256, true);
    }
    number = NumberParser.adfs(text);
    // Unparsable text gives 0 with the flag clear, the same result as empty input.
    if(number == int.MinValue)
      return new TitledValue(0, false);
    return new TitledValue(UnitConverter3.nty(number), false);
  }

  /// <summary>
  /// Like ParseRangeValue, but the result is a FormulaOperand whose FillMode records whether the
  /// value is absolute, relative to a start or end edge, or an adjust index.
  /// </summary>
  private FormulaOperand ParseHandlePosition(string text, bool isX)
  {
    int key = 9;
    if(text == BookmarkStart.b("", key))
    {
      if(isX)
        return new FormulaOperand(FillMode.Start, 0);
      return new FormulaOperand(FillMode.Absolute, m_scaleX + m_shapeWidth);
    }
    if(text == BookmarkStart.b("", key))
    {
      if(isX)
        return new FormulaOperand(FillMode.Absolute, m_scaleY);
      return new FormulaOperand(FillMode.Start, 0);
    }
    if(text == BookmarkStart.b("", key))
    {
      if(isX)
        return new FormulaOperand(FillMode.End, 0);
      return new FormulaOperand(FillMode.Absolute, m_scaleX + m_shapeWidth);
    }
    if(text == BookmarkStart.b("", key))
    {
      if(isX)
        return new FormulaOperand(FillMode.Absolute, m_scaleY + m_shapeHeight);
      return new FormulaOperand(FillMode.End, 0);
    }
    if(text[0] == '?')
      return new FormulaOperand(FillMode.Absolute, GetFormulaValue(text.Substring(1)));
    int number;
    if(text[0] == '$')
    {
      number = NumberParser.adfs(text.Substring(1));
      if(number != int.MinValue)
        return new FormulaOperand(FillMode.Adjust, number);
      // A '$' token with no valid index gives an absolute 0, while plain unparsable text below
      // gives a default FormulaOperand.
      return new FormulaOperand(FillMode.Absolute, 0);
    }
    number = NumberParser.adfs(text);
    if(number == int.MinValue)
      return new FormulaOperand();
    return new FormulaOperand(FillMode.Absolute, UnitConverter3.nty(number));
  }

  /// <summary>
  /// Copies the two attributes it knows into jpm and jpn; an attribute that is missing leaves its
  /// field as the new ShapeFormula had it.
  /// </summary>
  private static ShapeFormula ReadFormula(DocumentContext8 doc)
  {
    int key = 6;
    StreamDocumentReader reader = doc.wxa();
    ShapeFormula formula = new ShapeFormula();
    while(reader.jhw())
    {
      string name = reader.jhl();
      if(name == null)
        continue;
      if(name == BookmarkStart.b("", key))
        formula.jpm = reader.jhn();
      else if(name == BookmarkStart.b("", key))
        formula.jpn = reader.jhn();
    }
    return formula;
  }

  /// <summary>
  /// Reads the shape-type attributes into the container. Path text, adjust values, variables and
  /// functions are stored in fields for later building, while the remaining attributes become
  /// container attributes right away.
  /// </summary>
  private void ReadPathAttributes(DocumentContext8 doc)
  {
    int key = 19;
    StreamDocumentReader reader = doc.wxa();
    AlignmentKind2 flip = AlignmentKind2.None;
    // Default shape-type id, used when no id attribute is present.
    string shapeTypeId = BookmarkStart.b("", key);
    bool firstFlag = false;
    bool secondFlag = false;
    while(reader.jhw())
    {
      string name = reader.jhl();
      if(name == null)
        continue;
      if(name == BookmarkStart.b("", key))
      {
        shapeTypeId = reader.jhn();
      }
      else if(name == BookmarkStart.b("", key))
      {
        // Tokenizes at once and appends to m_segments; the segments are built later in
        // ReadShapeType.
        TokenizePath(reader.jhn());
      }
      else if(name == BookmarkStart.b("", key))
      {
        ReadAdjustValues(reader.jhn());
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_isPath = reader.jhn() == BookmarkStart.b("", key);
        m_shapeContainer.SetAttr(241, m_isPath);
        if(m_isPath)
          m_shapeContainer.SetAttr(4155, ShapeType.TextPlainText);
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_variables = reader.jhn().Trim().Split(' ');
      }
      else if(name == BookmarkStart.b("", key))
      {
        // The two flip attributes combine in either order: one alone gives Horizontal or Vertical,
        // and both present gives Both.
        flip = flip == AlignmentKind2.Vertical ? AlignmentKind2.Both : AlignmentKind2.Horizontal;
      }
      else if(name == BookmarkStart.b("", key))
      {
        flip = flip == AlignmentKind2.Horizontal ? AlignmentKind2.Both : AlignmentKind2.Vertical;
      }
      else if(name == BookmarkStart.b("", key))
      {
        firstFlag = true;
      }
      else if(name == BookmarkStart.b("", key))
      {
        secondFlag = true;
      }
      else if(name == BookmarkStart.b("", key))
      {
      }
      else if(name == BookmarkStart.b("", key))
      {
        if(reader.jhn() == BookmarkStart.b("", key))
          m_shapeContainer.SetAttr(700, true);
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_shapeContainer.SetAttr(713, reader.jhn() == BookmarkStart.b("", key) ? ItemKind4.Second : ItemKind4.First);
      }
      else if(name == BookmarkStart.b("", key))
      {
        if(reader.jhn() == BookmarkStart.b("", key))
          m_shapeContainer.SetAttr(765, false);
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_shapeContainer.SetAttr(722, UnitConverter3.nuu(reader.jhn()));
      }
      else if(name == BookmarkStart.b("", key))
      {
        // The value is parsed after a substring is removed and then integer-divided by 10; for
        // example 250 is stored as 25 and 7 as 0.
        int value = NumberParser.adfs(reader.jhn().Replace(BookmarkStart.b("", key), ""));
        if(value != int.MinValue)
          m_shapeContainer.SetAttr(642, value / 10);
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_shapeContainer.SetAttr(640, UnitConverter3.nuu(reader.jhn()));
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_shapeContainer.SetAttr(641, UnitConverter3.nuu(reader.jhn()));
      }
      else if(name == BookmarkStart.b("", key))
      {
        if(reader.jhn() == BookmarkStart.b("", key))
          m_shapeContainer.SetAttr(701, true);
      }
      else if(name == BookmarkStart.b("", key))
      {
        SetLengthAttrs(m_shapeContainer, 705, 704, -1, reader.jhn());
      }
      else if(name == BookmarkStart.b("", key))
      {
        SetLengthAttrs(m_shapeContainer, 718, 719, -1, reader.jhn());
      }
      else if(name == BookmarkStart.b("", key))
      {
        SetLengthAttrs(m_shapeContainer, 723, 724, 725, reader.jhn());
      }
      else if(name == BookmarkStart.b("", key))
      {
        SetLengthAttrs(m_shapeContainer, 727, 728, 729, reader.jhn());
      }
      else if(name == BookmarkStart.b("", key))
      {
        SetLengthAttrs(m_shapeContainer, 710, 711, 712, reader.jhn());
      }
      else if(name == BookmarkStart.b("", key))
      {
        // Needs exactly two space-separated parts: the first is stored only when it parses as an
        // integer, and the second is always converted and stored.
        string[] parts = reader.jhn().Split(' ');
        if(parts.Length == 2)
        {
          int value = NumberParser.adfs(parts[0]);
          if(value != int.MinValue)
            m_shapeContainer.SetAttr(721, value);
          m_shapeContainer.SetAttr(720, UnitConverter3.nud(parts[1]));
        }
      }
      else if(name == BookmarkStart.b("", key))
      {
        string[] parts = reader.jhn().Split(' ');
        if(parts.Length == 2)
        {
          m_shapeContainer.SetAttr(645, UnitConverter3.nuv(parts[0]));
          m_shapeContainer.SetAttr(644, UnitConverter2.abpo(NumberParser.adfo(parts[1])));
        }
      }
      else if(name == BookmarkStart.b("", key))
      {
        // Two substrings are removed first, and then exactly three space-separated parts are
        // needed before anything is stored.
        string text = reader.jhn().Replace(BookmarkStart.b("", key), "").Replace(BookmarkStart.b("", key), "");
        string[] parts = text.Split(' ');
        if(parts.Length == 3)
        {
          m_shapeContainer.SetAttr(715, UnitConverter3.nuv(parts[0]));
          m_shapeContainer.SetAttr(716, UnitConverter3.nuv(parts[1]));
          m_shapeContainer.SetAttr(717, UnitConverter3.nuv(parts[2]));
        }
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_shapeContainer.SetAttr(726, UnitConverter3.nuc(reader.jhn()));
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_shapeContainer.SetAttr(730, UnitConverter3.nuc(reader.jhn()));
      }
      else if(name == BookmarkStart.b("", key))
      {
        if(reader.jhn() == BookmarkStart.b("", key))
          m_shapeContainer.SetAttr(766, false);
      }
      else if(name == BookmarkStart.b("", key))
      {
        if(reader.jhn() == BookmarkStart.b("", key))
          m_shapeContainer.SetAttr(767, true);
      }
      else if(name == BookmarkStart.b("", key))
      {
        if(reader.jhn() == BookmarkStart.b("", key))
          m_shapeContainer.SetAttr(703, false);
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_shapeContainer.SetAttr(344, DocEnumConverter2.zwh(reader.jhn()));
      }
      else if(name == BookmarkStart.b("", key))
      {
        m_functions = reader.jhn().Trim().Split(' ');
      }
      else if(name == BookmarkStart.b("", key))
      {
        // Each comma-separated item is trimmed of spaces and converted, so the array has one entry
        // per item, empty ones included.
        string[] items = reader.jhn().Split(',');
        int[] values = new int[items.Length];
        for(int index = 0; index < items.Length; index++)
        {
          values[index] = UnitConverter3.nud(items[index].Trim(' '));
        }
        m_shapeContainer.SetAttr(338, values);
      }
    }
    // Applied after the loop so the shape-type id and both flags are known, and the coordinate
    // fields are refreshed afterwards from whatever this call set.
    DocumentContext8.wwv(doc, shapeTypeId, firstFlag, secondFlag, m_shapeContainer);
    ReadCoordinateSettings();
    // Flip is stored last, as the combined result of both flip attributes.
    m_shapeContainer.SetAttr(4096, flip);
  }

  /// <summary>
  /// Splits a space-separated list after two substrings are removed and stores up to three parts
  /// under the given keys; a key of -1 skips its part.
  /// </summary>
  private static void SetLengthAttrs(ShapeProperties props, int firstKey, int secondKey, int thirdKey, string text)
  {
    int key = 17;
    string cleaned = text.Replace(BookmarkStart.b("", key), "").Replace(BookmarkStart.b("", key), "");
    string[] parts = cleaned.Split(' ');
    // parts[0] always exists because Split returns at least one element; for example "1 2" with
    // three keys sets only the first two.
    if(firstKey != -1)
      SetLengthAttr(props, firstKey, parts[0]);
    if(parts.Length > 1 && secondKey != -1)
      SetLengthAttr(props, secondKey, parts[1]);
    if(parts.Length > 2 && thirdKey != -1)
      SetLengthAttr(props, thirdKey, parts[2]);
  }

  private static void SetLengthAttr(ShapeProperties props, int attrKey, string text)
  {
    // Empty parts, as from doubled spaces, are skipped, and the earlier attribute value is kept.
    if(Utilities.IsNonEmptyString(text))
      props.SetAttr(attrKey, UnitConverter3.nuc(text));
  }

  /// <summary>
  /// Parses one path or guide coordinate: an adjust reference, a formula reference, or a number
  /// that is scaled and unit-converted unless isRaw is set.
  /// </summary>
  private TitledValue ParseCoordinate(string text, bool isRaw, bool isX)
  {
    int key = 5;
    if(text.StartsWith(BookmarkStart.b("", key)))
    {
      int index = NumberParser.adfs(text.Substring(1));
      // Adjust references read container attributes 327 to 336. Only 327 to 334 are written by
      // ReadAdjustValues, so any other index gives a default TitledValue when unset.
      if(index < 0 || index >= 10)
        return new TitledValue();
      object adjustValue = m_shapeContainer.dcj(327 + index);
      if(adjustValue == null)
        return new TitledValue();
      return new TitledValue((int)adjustValue, true);
    }
    if(text.StartsWith(BookmarkStart.b("", key)))
      return new TitledValue(GetFormulaValue(text.Substring(1)), false);
    int value = NumberParser.adfs(text);
    // A value equal to a static extent is rescaled by wwh when that axis's flag is set, before the
    // parse-failure check below.
    if(DocumentContext8.wwi && isX && value == DocumentContext8.wwf)
      value = (int)(value * DocumentContext8.wwh);
    if(DocumentContext8.wwj && !isX && value == DocumentContext8.wwg)
      value = (int)(value / DocumentContext8.wwh);
    if(value == int.MinValue)
      return new TitledValue();
    // Raw values skip the nty conversion; BuildPath uses this for the angle pair of angle-ellipse
    // segments.
    if(isRaw)
      return new TitledValue(value);
    return new TitledValue(UnitConverter3.nty(value));
  }

  /// <summary>
  /// Copies the origin and size attributes into fields; a missing attribute leaves the field's
  /// previous value, which starts as 0.
  /// </summary>
  private void ReadCoordinateSettings()
  {
    object originX = m_shapeContainer.dcj(4125);
    object originY = m_shapeContainer.dcj(4126);
    object width = m_shapeContainer.dcj(4127);
    object height = m_shapeContainer.dcj(4128);
    if(originX != null)
      m_scaleX = (int)originX;
    if(originY != null)
      m_scaleY = (int)originY;
    if(width != null)
      m_shapeWidth = (int)width;
    if(height != null)
      m_shapeHeight = (int)height;
  }

  private void ReadAdjustValues(string text)
  {
    // Every entry is kept for '$n' lookups, but only the first eight numeric ones become
    // attributes; for example "100 abc 300" sets 327 and 329 and leaves 328 alone.
    m_formulas = text.Trim().Split(' ');
    for(int index = 0; index < m_formulas.Length && index < 8; index++)
    {
      double value = NumberParser.adfm(m_formulas[index]);
      if(!double.IsNaN(value))
        m_shapeContainer.SetAttr(327 + index, UnitConverter3.nty(AngleMath.ahdb(value)));
    }
  }

  /// <summary>
  /// Splits path text into m_segments. Command letters become char entries, '$' and '?' start a new
  /// operand, digits, letters and '-' extend the current one, and any other character such as a
  /// comma or space ends it.
  /// </summary>
  private void TokenizePath(string path)
  {
    for(int index = 0; index < path.Length; index++)
    {
      char ch = path[index];
      PathSegmentType type = DocEnumConverter2.GetLetterCode(ch);
      if(type != PathSegmentType.None)
      {
        // The pending operand is flushed before the command character is added, so operand and
        // command order is kept.
        AddSegment();
        m_segments.Add(ch);
      }
      else if(ch == '$' || ch == '?')
      {
        AddSegment();
        m_currentSegment.Append(ch);
      }
      else if(char.IsDigit(ch) || ch == '-' || char.IsLetter(ch))
      {
        m_currentSegment.Append(ch);
      }
      else
      {
        AddSegment();
      }
    }
    // Flushes the last operand, which has no terminating character after it.
    AddSegment();
  }

  private void AddSegment()
  {
    string token = m_currentSegment.ToString();
    if(token.Length > 0)
      m_segments.Add(token);
    m_currentSegment.Length = 0;
  }

  /// <summary>
  /// Builds one rectangle for every four entries, read as x, y, x, y; for example ten entries give
  /// two rectangles and the last two entries are ignored.
  /// </summary>
  private void BuildTextBoxRects()
  {
    if(m_variables == null || m_variables.Length < 4)
      return;
    TextBoxRect[] rects = new TextBoxRect[m_variables.Length / 4];
    for(int index = 0; index + 3 < m_variables.Length; index += 4)
    {
      TextBoxRect rect = new TextBoxRect();
      rect.cvf = ParseCoordinate(m_variables[index], false, true);
      rect.cvg = ParseCoordinate(m_variables[index + 1], false, false);
      rect.cvh = ParseCoordinate(m_variables[index + 2], false, true);
      rect.cvi = ParseCoordinate(m_variables[index + 3], false, false);
      rects[index / 4] = rect;
    }
    m_shapeContainer.SetAttr(343, rects);
  }

  private void BuildConnectionPoints()
  {
    // A non-null array has at least one entry, since Split returns one. A single entry still gives
    // an empty array, which is stored.
    if(m_functions == null)
      return;
    PathPoint2[] points = new PathPoint2[m_functions.Length / 2];
    for(int index = 0; index < points.Length; index++)
    {
      TitledValue x = ParseCoordinate(m_functions[index * 2], false, true);
      TitledValue y = ParseCoordinate(m_functions[index * 2 + 1], false, false);
      points[index] = new PathPoint2(x, y);
    }
    m_shapeContainer.SetAttr(337, points);
  }

  /// <summary>
  /// Turns m_segments into segment and point arrays. A command sets the current type and its point
  /// count, and each later group of that many x,y operand pairs adds one segment plus its points,
  /// so a command can be repeated implicitly.
  /// </summary>
  private void BuildPath()
  {
    ArrayList points = new ArrayList();
    ArrayList segments = new ArrayList();
    PathSegmentType type = PathSegmentType.None;
    PathSegmentType previousType = PathSegmentType.None;
    int index = 0;
    PathSegment segment = new PathSegment();
    bool isNewCommand = true;
    while(index < m_segments.Count)
    {
      if(IsCommandToken(m_segments[index]))
      {
        isNewCommand = true;
        type = DocEnumConverter2.GetLetterCode((char)m_segments[index]);
        // Two quadrant commands in a row alternate, so a second QuadrantX becomes QuadrantY and
        // the reverse.
        if((type == PathSegmentType.QuadrantX || type == PathSegmentType.QuadrantY) && type == previousType)
          type = type == PathSegmentType.QuadrantX ? PathSegmentType.QuadrantY : PathSegmentType.QuadrantX;
        int pointCount = 1;
        if(type == PathSegmentType.End || type == PathSegmentType.NoFill || type == PathSegmentType.Close)
          pointCount = 0;
        if(type == PathSegmentType.ClockwiseArcTo || type == PathSegmentType.ArcTo || type == PathSegmentType.Arc)
          pointCount = 4;
        if(type == PathSegmentType.AngleEllipse || type == PathSegmentType.AngleEllipseTo)
          pointCount = 3;
        segment = new PathSegment(type, pointCount);
        // Commands that take no points are recorded at once, because no operands will follow to
        // trigger the add.
        if(segment.qow() == 0)
          segments.Add(segment);
        index++;
      }
      else
      {
        // A segment is taken only when enough tokens remain for all of its pairs; otherwise the
        // single token is skipped. For example a one-point command followed by "10 20 30" adds one
        // segment and drops "30".
        if(type != PathSegmentType.None && segment.qow() > 0 && index + segment.qow() * 2 <= m_segments.Count)
        {
          // Repeated operand groups after a quadrant command alternate between X and Y as well,
          // and the point count stays the same.
          if(!isNewCommand && (type == PathSegmentType.QuadrantX || type == PathSegmentType.QuadrantY) && type == previousType)
          {
            type = type == PathSegmentType.QuadrantX ? PathSegmentType.QuadrantY : PathSegmentType.QuadrantX;
            segment = new PathSegment(type, segment.qov());
          }
          segments.Add(segment);
          for(int pointIndex = 0; pointIndex < segment.qow(); pointIndex++)
          {
            bool isAngle = false;
            // For angle-ellipse segments the third pair is parsed raw and then multiplied by
            // 65536, while the first two pairs are unit-converted.
            if(segment.qou() == PathSegmentType.AngleEllipse || segment.qou() == PathSegmentType.AngleEllipseTo)
              isAngle = pointIndex == 2;
            TitledValue x = ParseCoordinate((string)m_segments[index++], isAngle, true);
            TitledValue y = ParseCoordinate((string)m_segments[index++], isAngle, false);
            if(isAngle)
            {
              x = new TitledValue(x.Level() * 65536);
              y = new TitledValue(y.Level() * 65536);
            }
            points.Add(new PathPoint2(x, y));
          }
        }
        else
        {
          index++;
        }
        isNewCommand = false;
      }
      // previousType is updated after operand tokens too, so the alternation above sees the type
      // of the last segment that was produced.
      previousType = type;
    }
    PathPoint2[] pathPoints = (PathPoint2[])points.ToArray(typeof(PathPoint2));
    PathSegment[] pathSegments = (PathSegment[])segments.ToArray(typeof(PathSegment));
    m_shapeContainer.SetAttr(325, pathPoints);
    m_shapeContainer.SetAttr(326, pathSegments);
  }

  /// <summary>
  /// Returns the first formula with this name whose result parses, truncated to int and then
  /// converted through nty; a name match whose result does not parse falls through to later
  /// entries, and no match gives 0.
  /// </summary>
  private int GetFormulaValue(string name)
  {
    foreach(ShapeFormula formula in m_listPath)
    {
      if(formula.jpm != name)
        continue;
      double value = NumberParser.adfm(formula.jpp);
      if(!double.IsNaN(value))
        return UnitConverter3.nty((int)value);
    }
    return 0;
  }

  /// <summary>
  /// Converts an infix expression to space-separated postfix tokens in two passes. The first
  /// rewrites '+' or '-' where an operand is expected, the second is an operator-stack pass that
  /// also handles function names, constants, '$' and '?' references and comma-separated arguments.
  /// </summary>
  private static string[] ToPostfix(string expression)
  {
    int key = 8;
    StringBuilder normalized = new StringBuilder();
    bool expectOperand = true;
    for(int index = 0; index < expression.Length; index++)
    {
      char ch = expression[index];
      if((ch == '+' || ch == '-') && expectOperand)
        normalized.Append(string.Format(BookmarkStart.b("", key), ch));
      else
        normalized.Append(ch);
      // An operand is expected after '(' or an operator; a space leaves the state unchanged and
      // any other character clears it.
      if(ch == '(' || IsOperator(ch))
        expectOperand = true;
      else if(ch != ' ')
        expectOperand = false;
    }
    expression = normalized.ToString();
    Stack stack = new Stack();
    StringBuilder output = new StringBuilder();
    bool inName = false;
    bool hasOperand = false;
    expectOperand = true;
    for(int index = 0; index < expression.Length; index++)
    {
      char ch = expression[index];
      // Both lengths are computed at every position, but they are only used outside a '?' name.
      int functionLength = GetFunctionLength(expression.Substring(index));
      int constantLength = GetConstantLength(expression.Substring(index));
      if(ch == ' ' || ch == '?' || ch == ',' || ch == ')' || char.IsLetter(ch) || IsOperator(ch))
      {
        // The stack entry compared here is emitted only if an operand was written just before, and
        // each delimiter resets that state.
        if(stack.Count > 0 && stack.Peek() is string
          && (string)stack.Peek() == BookmarkStart.b("", key) && hasOperand)
          output.AppendFormat(BookmarkStart.b("", key), stack.Pop());
        hasOperand = false;
      }
      // Outside a name only digits and '.' are copied; inside a '?' name letters and digits are
      // copied too, until a space, ',' or ')' ends it.
      if(((char.IsDigit(ch) || ch == '.') && !inName) || (char.IsLetterOrDigit(ch) && inName))
      {
        output.Append(ch);
        hasOperand = true;
      }
      if(!inName)
      {
        if(constantLength != 0)
          output.Append(expression.Substring(index, constantLength));
        if(functionLength != 0)
        {
          stack.Push(expression.Substring(index, functionLength));
          // Skips the rest of the function name so its letters are not read again as separate
          // characters.
          index += functionLength - 1;
        }
      }
      if(ch == ' ')
        inName = false;
      if(ch == '(')
      {
        stack.Push(ch);
      }
      else if(ch == ',' || ch == ')')
      {
        // A comma emits operators down to the open parenthesis but leaves it for the next
        // argument, while ')' removes it and then emits a function name found on top.
        PopUntilParen(stack, output, ch == ',');
        if(ch == ')' && stack.Count > 0 && GetFunctionLength(stack.Peek().ToString()) > 0)
          output.AppendFormat(BookmarkStart.b("", key), stack.Pop());
        inName = false;
      }
      else if(ch == '$')
      {
        output.Append(ch);
        inName = false;
      }
      else if(ch == '?')
      {
        output.Append(ch);
        inName = true;
      }
      else if(IsOperator(ch))
      {
        PushOperator(ch, output, stack, index == 0, expectOperand);
        inName = false;
      }
      expectOperand = ch == '(' || IsOperator(ch) || functionLength != 0 || (ch == ' ' && expectOperand);
    }
    FlushStack(output, stack);
    return output.ToString().Split(' ');
  }

  /// <summary>
  /// Emits every stacked operator of equal or higher precedence before pushing op, so 1-2-3 groups
  /// as (1-2)-3. A '(' or function name on top stops the popping.
  /// </summary>
  private static void PushOperator(char op, StringBuilder output, Stack stack, bool isFirst, bool expectOperand)
  {
    int key = 10;
    // A sign in operand position first gets an extra marker string in the output.
    if((op == '+' || op == '-') && (isFirst || expectOperand))
      output.Append(BookmarkStart.b("", key));
    output.Append(' ');
    while(stack.Count != 0 && stack.Peek() is char)
    {
      char top = (char)stack.Peek();
      if(!IsOperator(top) || GetPrecedence(op) > GetPrecedence(top))
        break;
      output.AppendFormat(BookmarkStart.b("", key), stack.Pop());
    }
    stack.Push(op);
  }

  /// <summary>
  /// Emits the remaining operators; other entries are popped until the next operator, keeping only
  /// function names, and the method throws when such a run contains none, as with a leftover '('.
  /// </summary>
  private static void FlushStack(StringBuilder output, Stack stack)
  {
    int key = 5;
    while(stack.Count != 0)
    {
      if(IsOperator(stack.Peek()))
      {
        output.AppendFormat(BookmarkStart.b("", key), stack.Pop());
        continue;
      }
      StringBuilder functions = new StringBuilder();
      while(stack.Count != 0 && !IsOperator(stack.Peek()))
      {
        if(stack.Peek() is string && GetFunctionLength(stack.Peek() as string) != 0)
          functions.Append(stack.Pop());
        else
          stack.Pop();
      }
      if(GetFunctionLength(functions.ToString()) == 0)
        throw new InvalidOperationException(BookmarkStart.b("", key));
      output.AppendFormat(BookmarkStart.b("", key), functions);
    }
  }

  private static bool IsOperand(string token)
  {
    // Everything that is not a function name or a one-character operator counts as an operand,
    // including empty strings and reference tokens.
    return GetFunctionLength(token) == 0 && !IsOperator(token);
  }

  private static bool IsOperator(char ch)
  {
    return ch == '+' || ch == '-' || ch == '*' || ch == '/';
  }

  private static bool IsOperator(string token)
  {
    // Only one-character strings can be operators, so longer tokens that begin with an operator
    // character are not.
    if(token.Length == 1)
      return IsOperator(token[0]);
    return false;
  }

  /// <summary>
  /// Stack items can be chars (operators, parentheses) or strings (function names), and this
  /// overload dispatches on which one it holds.
  /// </summary>
  private static bool IsOperator(object item)
  {
    if(item is char)
      return IsOperator((char)item);
    if(item is string)
      return IsOperator((string)item);
    return false;
  }

  /// <summary>
  /// A function name on top means there is nothing to pop, and the method returns. Otherwise it
  /// emits operators down to '(' and throws if the stack runs out first, which happens with
  /// unbalanced parentheses.
  /// </summary>
  private static void PopUntilParen(Stack stack, StringBuilder output, bool isComma)
  {
    int key = 2;
    if(!(stack.Peek() is char))
      return;
    // A comma only peeks, so the '(' stays on the stack; a ')' pops every entry, including the '('
    // itself on the last pass.
    char top = isComma ? (char)stack.Peek() : (char)stack.Pop();
    while(top != '(')
    {
      if(isComma)
        stack.Pop();
      output.AppendFormat(BookmarkStart.b("", key), top);
      if(stack.Count == 0)
        throw new InvalidOperationException(BookmarkStart.b("", key));
      top = isComma ? (char)stack.Peek() : (char)stack.Pop();
    }
    if(isComma)
      output.Append(' ');
  }

  private static int GetPrecedence(char op)
  {
    if(op == '+' || op == '-')
      return 1;
    if(op == '*' || op == '/')
      return 2;
    // Any other character gets 0, which is lower than all four operators.
    return 0;
  }

  /// <summary>
  /// Returns the length of the first constant name, in check order, that the text starts with, or
  /// 0. Only the first two checks ignore case.
  /// </summary>
  private static int GetConstantLength(string text)
  {
    int key = 16;
    if(text.ToLower().StartsWith(BookmarkStart.b("", key)))
      return 2;
    if(text.ToLower().StartsWith(BookmarkStart.b("", key)))
      return 3;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 4;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 5;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 5;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 6;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 6;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 7;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 8;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 8;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 8;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 9;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 9;
    return 0;
  }

  /// <summary>
  /// Returns the length of the first function name, in check order, that the text starts with, or
  /// 0. The same test also tells function tokens from operands during evaluation.
  /// </summary>
  private static int GetFunctionLength(string text)
  {
    int key = 1;
    if(text.ToLower().StartsWith(BookmarkStart.b("", key)))
      return 3;
    if(text.ToLower().StartsWith(BookmarkStart.b("", key)))
      return 3;
    if(text.ToLower().StartsWith(BookmarkStart.b("", key)))
      return 2;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 3;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 3;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 3;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 3;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 3;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 3;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 5;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 4;
    if(text.StartsWith(BookmarkStart.b("", key)))
      return 4;
    return 0;
  }

  private static bool IsCommandToken(object token)
  {
    int key = 18;
    // Only char entries from TokenizePath can be commands, and only when they appear in this
    // string; operand strings never count.
    return token is char && BookmarkStart.b("", key).IndexOf((char)token) != -1;
  }
}
