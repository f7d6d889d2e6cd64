/// <summary>
/// Turns entries read through an ActionReader into style values: Parse loops over entries and
/// passes each recognized one to ParseNamedObject, which picks one of six builder methods by name.
/// Each builder reads its own attributes with obd and then fills a list of operand objects from
/// ReadOperands. Names are matched through three lookup tables kept in ActionTables fields, each
/// built on first use and reused afterwards. Every loop reads a node type with obc, repeats while
/// obh accepts it, and hands null or unknown names to ogz. The builders and ReadOperands read only
/// from the ogu field, so it must hold the current reader before they run.
/// </summary>
internal class ActionTreeParser : ActionBase, IActionBuilder {
    public ActionTreeParser(ActionContext context) 
        : base(context) {
    }
    
    /// <summary>
    /// Returns the last non-null value that ParseNamedObject builds during the loop, or null when
    /// no entry is recognized or the loop runs zero times. For example, if three recognized entries
    /// yield A, null and B, the result is B. After ogx(reader), the loop reads from the ogu field,
    /// not from the reader parameter directly.
    /// </summary>
    public IStyleValue Parse(ActionReader reader) {
        ogx(reader);
        string nodeType = ogu.obc();
        IStyleValue action = null;
        // The node type is read once before the loop, and each pass that obh accepts reads one
        // name with obc.
        while (ogu.obh(nodeType)) {
            string name = ogu.obc();
            // A null name is handed to ogz and the loop goes on, so one bad entry does not end
            // parsing.
            if (name == null) {
                ogz();
                continue;
            }
            
            // The table is static state in ActionTables: the first call builds it, and every later
            // call from any instance reuses it unchanged.
            if (ActionTables.atno == null) {
                System.Collections.Generic.Dictionary<string, int> kinds = new System.Collections.Generic.Dictionary<string, int>(6);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 0);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 1);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 2);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 3);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 4);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 5);
                ActionTables.atno = kinds;
            }
            
            int e;
            // Names that are not in the table go to ogz instead of to ParseNamedObject.
            if (!ActionTables.atno.TryGetValue(name, out e)) {
                ogz();
                continue;
            }
            
            // All six table values take the same path; the default case is reached only for a
            // value that the table as built never holds.
            switch (e) {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                IStyleValue parsed = ParseNamedObject(ogu);
                // A null result leaves an earlier value in place instead of erasing it.
                if (parsed != null) {
                    action = parsed;
                }
                break;
            default:
                ogz();
                break;
            }
        }
        
        return action;
    }
    
    /// <summary>
    /// Sets ogu to reader first, because the builder methods below read only ogu. Returns null,
    /// after handing the name to ogz, when the name read by obc is null or unknown. Otherwise it
    /// returns the object from the builder chosen by the table value; for example, value 2 goes to
    /// ReadColorState.
    /// </summary>
    public IStyleValue ParseNamedObject(ActionReader reader) {
        ogu = reader;
        string n = reader.obc();
        if (n == null) {
            ogz();
            return null;
        }
        
        // Built once and stored in ActionTables.atnp, like the table in Parse; it maps six names
        // to the builder indices 0 through 5.
        if (ActionTables.atnp == null) {
            System.Collections.Generic.Dictionary<string, int> kinds = new System.Collections.Generic.Dictionary<string, int>(6);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 0);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 1);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 2);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 3);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 4);
            kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 5);
            ActionTables.atnp = kinds;
        }
        
        if (!ActionTables.atnp.TryGetValue(n, out int ac)) {
            ogz();
            return null;
        }
        
        switch (ac) {
        case 0:
            return ReadNumberedArray();
        case 1:
            return ReadSimpleString();
        case 2:
            return ReadColorState();
        case 3:
            return ReadTripleString();
        case 4:
            return ReadCssValue();
        case 5:
            return ReadNameValuePair();
        }
        
        // Reached only if the table held a value outside 0 to 5, which it never does as built
        // here.
        ogz();
        return null;
    }
    
    /// <summary>
    /// Reads name and value as strings with an empty-string default, in that order, then attaches
    /// the operand list.
    /// </summary>
    private ActionObject ReadNameValuePair() {
        NameValuePair pair = new NameValuePair();
        pair.SetName(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 14), string.Empty));
        pair.SetValue(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 14), string.Empty));
        pair.__n6b86b273ff34fce19d6b804e(ReadOperands());
        return pair;
    }
    
    /// <summary>
    /// Collects operands in the order their names are read, and returns an empty list when obh
    /// rejects the node type at once. Null or unknown names go to ogz and add nothing, so the list
    /// can be shorter than the number of entries.
    /// </summary>
    private System.Collections.ArrayList ReadOperands() {
        System.Collections.ArrayList fields = new System.Collections.ArrayList();
        string nodeType = ogu.obc();
        while (ogu.obh(nodeType)) {
            string name = ogu.obc();
            if (name == null) {
                ogz();
                continue;
            }
            
            // Twenty-eight names, built once into ActionTables.atnq and shared by every caller.
            if (ActionTables.atnq == null) {
                System.Collections.Generic.Dictionary<string, int> kinds = new System.Collections.Generic.Dictionary<string, int>(28);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 0);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 1);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 2);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 3);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 4);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 5);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 6);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 7);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 8);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 9);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 10);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 11);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 12);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 13);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 14);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 15);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 16);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 17);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 18);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 19);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 20);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 21);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 22);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 23);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 24);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 25);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 26);
                kinds.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 27);
                ActionTables.atnq = kinds;
            }
            
            int ac;
            if (!ActionTables.atnq.TryGetValue(name, out ac)) {
                ogz();
                continue;
            }
            
            // Most kinds get an Amount from WithAmount. Kinds 6, 7, 8, 15 and 16 are added with no
            // value read, and kinds 12 and 14 go through helpers that read a RealValue instead.
            switch (ac) {
            case 0:
                fields.Add(WithAmount(new TintEffect()));
                break;
            case 1:
                fields.Add(WithAmount(new ScaleStep()));
                break;
            case 2:
                fields.Add(WithAmount(new RealOperand()));
                break;
            case 3:
                fields.Add(WithAmount(new PatternOperand()));
                break;
            case 4:
                fields.Add(WithAmount(new ColorOperand()));
                break;
            case 5:
                fields.Add(WithAmount(new MatrixOperand()));
                break;
            case 6:
                fields.Add(new SeparatorOperand());
                break;
            case 7:
                fields.Add(new NullOperand());
                break;
            case 8:
                fields.Add(new ClosePathMarker());
                break;
            case 9:
                fields.Add(WithAmount(new OpacityEffect()));
                break;
            case 10:
                fields.Add(WithAmount(new XObjectOperand()));
                break;
            case 11:
                fields.Add(WithAmount(new AlphaModulationEffect()));
                break;
            case 12:
                AddIntegerValue(fields);
                break;
            case 13:
                fields.Add(WithAmount(new DictionaryOperand()));
                break;
            case 14:
                AddRotation(fields);
                break;
            case 15:
                fields.Add(new InvertFilter());
                break;
            case 16:
                fields.Add(new EmptyOperand());
                break;
            case 17:
                fields.Add(WithAmount(new AnnotationOperand()));
                break;
            case 18:
                fields.Add(WithAmount(new StreamOperand()));
                break;
            case 19:
                fields.Add(WithAmount(new BooleanOperand()));
                break;
            case 20:
                fields.Add(WithAmount(new OutlineOperand()));
                break;
            case 21:
                fields.Add(WithAmount(new EncodingOperand()));
                break;
            case 22:
                fields.Add(WithAmount(new TintFilter()));
                break;
            case 23:
                fields.Add(WithAmount(new NameOperand()));
                break;
            case 24:
                fields.Add(WithAmount(new ResourceOperand()));
                break;
            case 25:
                fields.Add(WithAmount(new TextOperand()));
                break;
            case 26:
                fields.Add(WithAmount(new PageOperand()));
                break;
            case 27:
                fields.Add(WithAmount(new ArrayOperand()));
                break;
            default:
                ogz();
                break;
            }
        }
        
        return fields;
    }
    
    /// <summary>
    /// Reads one number with a default of 0.0, wraps it in an Amount and passes it to ilv. It
    /// returns the same filter so the caller can add it in one expression.
    /// </summary>
    private ColorFilter WithAmount(ColorFilter filter) {
        filter.ilv(new Amount(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 19), 0.0)));
        return filter;
    }
    
    private void AddRotation(System.Collections.ArrayList fields) {
        RotationTransform rotation = new RotationTransform();
        // The angle defaults to 0.0 when obd supplies no value.
        rotation.Rotation(new RealValue(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 6), 0.0)));
        fields.Add(rotation);
    }
    
    private void AddIntegerValue(System.Collections.ArrayList fields) {
        IntegerValue value = new IntegerValue();
        // The value is stored as a RealValue built from a double read with default 0.0, not as an
        // integer.
        value.ily(new RealValue(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 19), 0.0)));
        fields.Add(value);
    }
    
    /// <summary>
    /// Reads one string with an empty default into agse, and only then reads and attaches the
    /// operand list.
    /// </summary>
    private ActionObject ReadCssValue() {
        CssValueFactory cssValue = new CssValueFactory();
        cssValue.agse(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 0), string.Empty));
        cssValue.__n6b86b273ff34fce19d6b804e(ReadOperands());
        return cssValue;
    }
    
    /// <summary>
    /// Reads three strings in turn with empty defaults, wraps each in a StringValue and sets them
    /// through aegy, aegz and aeha, then attaches operands.
    /// </summary>
    private ActionObject ReadTripleString() {
        TripleStringObject triple = new TripleStringObject();
        triple.aegy(new StringValue(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 8), string.Empty)));
        triple.aegz(new StringValue(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 8), string.Empty)));
        triple.aeha(new StringValue(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 8), string.Empty)));
        triple.__n6b86b273ff34fce19d6b804e(ReadOperands());
        return triple;
    }
    
    /// <summary>
    /// Returns one of two types depending on the flags string. When flags equals the value compared
    /// on the next line, it builds an EmptyPathObject; otherwise it builds a ThemeColorState whose
    /// state comes from NameConverter.aabv(flags). Both then receive the operand list.
    /// </summary>
    private IStyleValue ReadColorState() {
        string flags = ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 2), string.Empty);
        if (flags == LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 2))
            {
                EmptyPathObject emptyPath = new EmptyPathObject();
                emptyPath.__n6b86b273ff34fce19d6b804e(ReadOperands());
                return emptyPath;
            }
            else
            {
                ThemeColorState colorState = new ThemeColorState();
                colorState.uau(NameConverter.aabv(flags));
                colorState.__n6b86b273ff34fce19d6b804e(ReadOperands());
                return colorState;
            }
    }
    
    /// <summary>
    /// Stores one string, defaulting to empty, through ych and then attaches operands.
    /// </summary>
    private ActionObject ReadSimpleString() {
        SimpleStringObject simpleString = new SimpleStringObject();
        simpleString.ych(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 14), string.Empty));
        simpleString.__n6b86b273ff34fce19d6b804e(ReadOperands());
        return simpleString;
    }
    
    /// <summary>
    /// Sets aady twice, first with a number and then with a string, before setting aadw with a
    /// second string and attaching operands.
    /// </summary>
    private ActionObject ReadNumberedArray() {
        NumberedArrayObject action = new NumberedArrayObject();
        // The default is the integer 0, and the result is cast to double before it becomes a
        // RealValue.
        action.aady(new RealValue((double)ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 16), 0)));
        action.aady(new StringValue(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 16), string.Empty)));
        action.aadw(new StringValue(ogu.obd(LanvoDex.Actions.PdfNamedAction.b("\u200F\u200D\u2062\u2061\r\u202C\u2069\u200E\u206F\u200F\u200D\u2062\u2061\r", 16), string.Empty)));
        action.__n6b86b273ff34fce19d6b804e(ReadOperands());
        return action;
    }
}
