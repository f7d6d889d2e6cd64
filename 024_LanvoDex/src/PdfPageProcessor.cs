/// <summary>
/// Interprets a stack-based glyph outline program one operator at a time. ProcessOperator maps an
/// operator name to an index through a dictionary built once and kept in the static
/// KeywordTable.Operators, then calls the matching handler. The handlers share the operand stack
/// from the base class. Drawing handlers pop or copy operands and append moves, lines and Bezier
/// curves built by CurveFactory to pathWriter, while the arithmetic, comparison and stack-shuffling
/// handlers push results back for later operators. Two handlers splice subroutine bytes into the
/// program through subroutineBuffer, and ProcessCommand can merge two other glyphs' outlines before
/// finishing the path; InitializeState must have run before any operator, which the constructor
/// ensures.
/// </summary>
internal class PdfPageProcessor : OperatorBase {
    /// <summary>
    /// Reused for every subroutine call. It is loaded with one slice of the subroutine data, handed
    /// to Add, and reset in a finally block, so each call starts from an empty buffer.
    /// </summary>
    private CharStringBuffer subroutineBuffer;
    /// <summary>
    /// Supplies the global subroutine index through Cmap, the set of character codes currently
    /// being composed (Items), and Encode, which turns a glyph code into a viewport whose outline
    /// DrawGlyphs merges.
    /// </summary>
    private FontInstance font;
    /// <summary>
    /// Source of the nominal width that SetWidth adds to a width operand, and of the local
    /// subroutine index and its bias used by DrawFormXObject.
    /// </summary>
    private PrivateDictionary privateData;
    /// <summary>
    /// Target the path writer is built over; DrawGlyphs reads its origin through Canvas to position
    /// the accent outline.
    /// </summary>
    private Viewport viewport;
    /// <summary>
    /// Receives every segment the handlers build. Only ProcessCommand calls Finish, and
    /// InitializeState replaces it, which drops earlier segments and any advance already set.
    /// </summary>
    private PathWriter pathWriter;
    /// <summary>
    /// Scratch copy of the stack filled by MoveStackToArgs, with the bottom value at index 0. It
    /// has 48 slots, so the stack depth at any MoveStackToArgs call has to fit in 48.
    /// </summary>
    private double[] arguments;
    /// <summary>
    /// Thirty-two numbered slots written by StoreMatrix and read by LoadMatrix. An out-of-range
    /// index is ignored on store and reads as zero on load.
    /// </summary>
    private double[] transientArray;
    /// <summary>
    /// Counts operand pairs consumed by ApplyTextScale, ShowText, MoveTextLine and NextTextLine;
    /// ApplyTextState and ApplyTextMatrix discard pairs without counting. It is reset to zero only
    /// by InitializeState.
    /// </summary>
    private int stemCount;
    /// <summary>
    /// Wraps the same stack object; its HasOne, HasTwo and Has(n) checks guard handlers before they
    /// pop.
    /// </summary>
    private OperandReader operandReader;
    /// <summary>
    /// Created on the first RandomValue call and kept for the life of this instance, including
    /// across InitializeState.
    /// </summary>
    private System.Random random;
    /// <summary>
    /// Shared by all instances and loaded once by the static constructor; DrawGlyphs uses its
    /// Lookup to turn the two popped character codes into glyph codes.
    /// </summary>
    static ColorTables2 standardEncoding;
    /// <summary>
    /// Stores the collaborators, then calls InitializeState so a new instance is ready for its
    /// first operator without another call.
    /// </summary>
    public PdfPageProcessor(IDocumentModel document, FontInstance fontInstance, PrivateDictionary privateDictionary, Viewport targetViewport) : base(document) {
        subroutineBuffer = new CharStringBuffer();
        font = fontInstance;
        privateData = privateDictionary;
        viewport = targetViewport;
        InitializeState();
    }
    /// <summary>
    /// Resets the per-glyph state: origin, path writer, argument scratch array, transient slots and
    /// stem count. The random generator, the subroutine buffer and the static lookup table are kept
    /// as they are.
    /// </summary>
    public void InitializeState() {
        // Puts the state's origin back at (0, 0) before any segment is added.
        State().Origin().Set(new Point3(0.0d, 0.0d));
        // A new writer each time, so segments and an advance from the previous glyph cannot leak
        // into the next.
        pathWriter = new PathWriter(viewport);
        arguments = new double[48];
        transientArray = new double[32];
        stemCount = 0;
        // The reader is bound to whatever object Stack() returns now; all guards later check that
        // same stack.
        operandReader = new OperandReader(Stack());
    }
    /// <summary>
    /// Runs once per process before the first use of the class, so the lookup table is loaded
    /// before any DrawGlyphs call.
    /// </summary>
    static PdfPageProcessor() {
        standardEncoding = new ColorTables2();
        standardEncoding.Load();
    }
    /// <summary>
    /// Returns the target viewport; DrawGlyphs reads the origin through this accessor rather than
    /// the field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public Viewport Canvas() {
        return viewport;
    }
    /// <summary>
    /// Dispatches one operator by name. A null name returns at once, and a name not in the table
    /// reaches no handler, so its operands stay on the stack for the next operator.
    /// </summary>
    public override void ProcessOperator(string operatorName) {
        System.Collections.Generic.Dictionary<string, int> d;
        // The same key is passed to DecodeString for every entry of the table.
        int key = 18;
        int index;
        // Checked before the table is touched, so a null name never reaches TryGetValue, which
        // would throw on a null key.
        if (operatorName == null) {
            return;
        }
        // The table is built on the first call from any instance and then reused, because it lives
        // in a static field.
        if (KeywordTable.Operators == null) {
            // Each entry pairs a decoded operator name with the index the switch dispatches on,
            // covering 0 to 47 with no gaps. The collection initializer calls Add, so every
            // decoded name must be distinct or the build throws; a new entry also needs a matching
            // case below.
            d = new System.Collections.Generic.Dictionary<string, int>(48) {
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜬ','᜷','ᜠ','ᜨ',
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ',
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜥ','᜵','ᜣ','᜻','ᜟ',
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ'}), key), 0},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ',
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜝','᜵','ᜬ','᜞',
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜝','᜵','ᜬ','᜞','᜵',
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜜','ᜢ','ᜭ',' ','᜵'}), key), 1},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜜','ᜢ','ᜭ',' ',
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜝','ᜭ','᜞',
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜝','ᜭ','᜞','ᜤ',
        'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜛','᜻','ᜭ',' '}), key), 2},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0165',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0170','\u0167','\u0729',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0165',' ','\u0165',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0165',' ','\u0167','ᜤ'}), key), 3},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0170','\u0167','\u0729',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0170','\u0167','\u0729','ᜤ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0170','\u0167','\u0729','ᜤ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0170','\u0167','\u0729','ᜤ'}), key), 4},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0170','\u0167','\u0729','ᜤ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0170','\u0167','\u0729','ᜤ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0170','ᜤ',' ','ᜤ'}), key), 5},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','\u0170','\u0167','\u0729','ᜤ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ','ᜥ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ','ᜥ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ','ᜥ'}), key), 6},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ','ᜥ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ','ᜥ',' '}), key), 7},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ','ᜥ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ','ᜥ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ','ᜥ'}), key), 8},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ','ᜥ',' ',
        '\u0720','\u0723','\u0716','\u0714','\u0712','\u0722','\u0710','\u0728',' ','ᜤ',' ','ᜤ',' ','\u072e','ᜥ'}), key), 9},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜡ','ᜠ','᜞','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ'}), key), 10},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜛','ᜲ','ᜟ','ᜲ','ᜟ'}), key), 11},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜛','ᜲ','ᜟ','ᜲ','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜟ',' ','ᜟ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜛','ᜲ','ᜟ','ᜲ','ᜟ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜛','ᜲ','ᜟ','ᜲ','ᜟ'}), key), 12},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜛','ᜲ','ᜟ','ᜲ','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜛','ᜲ','ᜟ','ᜲ','ᜟ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜛','ᜲ','ᜟ','ᜲ','ᜟ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜠ','ᜤ','\u0711','\u0714'}), key), 13},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜠ','ᜤ','\u0711','\u0714',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','\u0723','ᜤ',' ','ᜟ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜠ','ᜤ','\u0711','\u0714',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜯ','\u0716','ᜭ',' ','᜵'}), key), 14},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜯ','\u0716','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜭ','᜵','᜶','᜵',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜛','᜵','᜵','ᜠ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜝','᜵','ᜬ','᜞','᜵'}), key), 15},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜝','᜵','ᜬ','᜞','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜝','᜵','ᜬ','᜞','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜝','᜵','ᜬ','᜞','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜜','ᜢ','ᜭ',' ','᜵'}), key), 16},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜜','ᜢ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜜','ᜢ','ᜭ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜜','ᜢ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ'}), key), 17},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ'}), key), 18},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','᜞','ᜭ','ᜢ','ᜟ'}), key), 19},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜣ','᜻',' ','ᜭ','ᜠ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜤ','ᜭ',' ','᜞','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜭ','ᜢ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ'}), key), 20},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵'}), key), 21},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵'}), key), 22},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵'}), key), 23},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜢ','ᜭ','ᜡ','ᜠ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' '}), key), 24},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜭ','᜵','᜴','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜡ','ᜬ','᜞','ᜤ'}), key), 25},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜡ','ᜬ','᜞','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴'}), key), 26},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' '}), key), 27},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 28},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 29},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 30},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 31},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 32},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 33},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 34},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜡ','ᜬ','᜞','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜤ','ᜭ',' ','᜞','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜡ','ᜬ','᜞','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜤ','ᜭ','ᜬ','ᜤ'}), key), 35},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','ᜡ','ᜬ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','ᜢ','᜴','ᜟ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵','ᜟ','᜵',' '}), key), 36},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','᜙','ᜤ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵'}), key), 37},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','᜙','ᜤ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵'}), key), 38},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','᜙','ᜤ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵'}), key), 39},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','᜙','ᜤ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵'}), key), 40},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','᜙','ᜤ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵'}), key), 41},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','᜙','ᜤ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵'}), key), 42},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','᜙','ᜤ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵'}), key), 43},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','᜙','ᜤ','ᜭ',' ','᜵',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ᜭ','᜵','᜴','ᜤ',' ','᜵'}), key), 44},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴',' ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 45},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 46},
    {LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ',
        '\u0728','ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ',' ','ȩ','᜷','ᜩ','᜴','ᜥ'}), key), 47},
};
            // Stored only after all 48 entries were added; if a decode or Add throws, the field
            // stays null and the next call tries again.
            KeywordTable.Operators = d;
        }
        // An unknown name leaves both index and stack untouched and falls out of the method.
        if (KeywordTable.Operators.TryGetValue(operatorName, out index)) {
            // Each case calls exactly one handler and returns, so the meaning of an index is fixed
            // by this switch; reordering the table entries changes which handler a name reaches.
            switch (index) {
                // Indices 0 and 1 discard operand pairs without counting them, 10 and 15 count
                // each pair in stemCount, and 11 and 12 count pairs and then push the byte count
                // derived from stemCount.
                case 0:
                    ApplyTextState();
                    return;
                case 1:
                    ApplyTextMatrix();
                    return;
                // Indices 2, 13 and 14 each start a new contour with one move: 2 takes only the
                // second coordinate, 14 only the first, 13 both.
                case 2:
                    StrokeLineTo();
                    return;
                // Index 3 draws lines from coordinate pairs; 4 and 5 draw lines that alternate
                // between the two axes and differ only in which axis comes first.
                case 3:
                    ClosePath();
                    return;
                case 4:
                    EnableStroke();
                    return;
                case 5:
                    DisableStroke();
                    return;
                // Index 6 draws curves in groups of six; 16 draws curves then one final line, and
                // 17 draws lines then one final curve.
                case 6:
                    ResetDash();
                    return;
                // Indices 7 and 20 run a local and a global subroutine; 8 does nothing and 9 ends
                // the glyph.
                case 7:
                    DrawFormXObject();
                    return;
                case 8:
                    NoOp();
                    return;
                case 9:
                    ProcessCommand();
                    return;
                case 10:
                    ApplyTextScale();
                    return;
                case 11:
                    MoveTextLine();
                    return;
                case 12:
                    NextTextLine();
                    return;
                case 13:
                    DrawLineSegment();
                    return;
                case 14:
                    DrawVerticalLine();
                    return;
                case 15:
                    ShowText();
                    return;
                case 16:
                    StrokeRectangle();
                    return;
                case 17:
                    FillRectangle();
                    return;
                // Indices 18, 19, 21 and 22 read curves in groups of four, with the remaining
                // control components set to zero and an optional extra value at the start or end.
                case 18:
                    DrawQuadCurve();
                    return;
                case 19:
                    DrawBezierSegment();
                    return;
                case 20:
                    DrawImageXObject();
                    return;
                case 21:
                    EndPath();
                    return;
                case 22:
                    FillPathAndStroke();
                    return;
                case 23:
                    SetClipRule();
                    return;
                // Indices 23 to 40 only compute on the stack: logic, comparison, arithmetic,
                // random, storage slots, selection and duplication; none of them touches the path.
                case 24:
                    SetMiterLimit();
                    return;
                case 25:
                    SetLineJoin();
                    return;
                case 26:
                    SetLineWidth();
                    return;
                case 27:
                    SetColorRgb();
                    return;
                case 28:
                    SetColorCmyk();
                    return;
                case 29:
                    SetStrokeColor();
                    return;
                case 30:
                    SetGray();
                    return;
                case 31:
                    SetFlatness();
                    return;
                case 32:
                    SkipOperand();
                    return;
                case 33:
                    StoreMatrix();
                    return;
                case 34:
                    LoadMatrix();
                    return;
                case 35:
                    SetDashPattern();
                    return;
                case 36:
                    RandomValue();
                    return;
                case 37:
                    SetFillColor();
                    return;
                case 38:
                    SetGrayFill();
                    return;
                case 39:
                    DuplicateTop();
                    return;
                case 40:
                    SwapStackTop();
                    return;
                // Indices 41 and 42 index into and rotate the stack, 43 to 46 each draw two curves
                // from a fixed operand count, and 47 only clears the stack.
                case 41:
                    PushArrayValues();
                    return;
                case 42:
                    RenderSamples();
                    return;
                case 43:
                    DrawArc();
                    return;
                case 44:
                    DrawCurvesFromStack();
                    return;
                case 45:
                    DrawEllipse();
                    return;
                case 46:
                    DrawTextRun();
                    return;
                case 47:
                    RestoreState();
                    return;
            }
        }
    }
    /// <summary>
    /// Ends the glyph. It closes any open contour first, then with four or more operands draws a
    /// composite from the top four, and then takes a single remaining value as the width. For stack
    /// [w, dx, dy, b, a], DrawGlyphs pops four, w is left, and SetWidth(w) runs. With two or three
    /// values neither branch applies and they stay on the stack. Finish is called last, so
    /// composite outlines and the width reach the writer before it is finished.
    /// </summary>
    public void ProcessCommand() {
        BeginSegment();
        if (Stack().Count() >= 4) {
            DrawGlyphs();
        }
        if (Stack().Count() == 1) {
            SetWidth(Stack().Pop());
        }
        pathWriter.Finish();
    }
    /// <summary>
    /// Pops the accent code (top), the base code, the second offset and the first offset, in that
    /// order. If either code is already in font.Items, it returns with the four operands already
    /// consumed, which stops a composite from drawing a glyph that is still being composed. Both
    /// codes are added before encoding and removed in finally, so the guard holds across nested
    /// Encode calls and is undone even when Encode throws.
    /// </summary>
    public void DrawGlyphs() {
        int accentChar = (int)Stack().Pop();
        int baseChar = (int)Stack().Pop();
        double offsetY = Stack().Pop();
        double offsetX = Stack().Pop();
        if (font.Items.Contains(accentChar) || font.Items.Contains(baseChar)) {
            return;
        }
        font.Items.Add(accentChar);
        font.Items.Add(baseChar);
        try {
            // The cast through ushort keeps only the low 16 bits of the code before the table
            // lookup, so 65601 is looked up as 65.
            ChangeInfo accentCode = new GlyphCode(standardEncoding.Lookup((int)(ushort)accentChar));
            Viewport accent = font.Encode(accentCode);
            ChangeInfo baseCode = new GlyphCode(standardEncoding.Lookup((int)(ushort)baseChar));
            Viewport baseGlyph = font.Encode(baseCode);
            double x = 0.0d;
            double y = 0.0d;
            // The offset applies only when the base glyph encodes; otherwise the accent is placed
            // at (0, 0). With origin (10, 0) and offsets (50, 200), the accent lands at (60, 200).
            if (baseGlyph != null) {
                x = Canvas().OriginX() + offsetX;
                y = Canvas().OriginY() + offsetY;
            }
            if (accent != null) {
                // The accent goes in first at the translated position, and the base outline is
                // added after it with no offset.
                pathWriter.AddPath(accent.Outline(), x, y);
            }
            if (baseGlyph != null) {
                pathWriter.AddPath(baseGlyph.Outline());
            }
        } finally {
            font.Items.Remove(accentChar);
            font.Items.Remove(baseChar);
        }
    }
    /// <summary>
    /// Needs two operands. The top is popped into a and the next into b, and the move is built as
    /// (b, a), so the deeper operand becomes the first coordinate. For [w, 30, 40], the width is w
    /// and the move is (30, 40). With too few operands it only logs a warning. The stack is cleared
    /// in every case, so anything below the width slot is dropped.
    /// </summary>
    public void DrawLineSegment() {
        // Closes the current contour before the new move starts another.
        BeginSegment();
        if (operandReader.HasTwo()) {
            double a = Stack().Pop();
            double b = Stack().Pop();
            if (Stack().Count() == 1) {
                SetWidth(Stack().Pop());
            }
            ISizeSource move = CurveFactory.Move(this, b, a);
            pathWriter.Add(move);
        } else {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻'}), 5));
        }
        Stack().Clear();
    }
    /// <summary>
    /// Needs one operand, which becomes the first coordinate of the move while the second is zero;
    /// a value left below it is the width.
    /// </summary>
    public void DrawVerticalLine() {
        BeginSegment();
        if (operandReader.HasOne()) {
            double a = Stack().Pop();
            if (Stack().Count() == 1) {
                SetWidth(Stack().Pop());
            }
            ISizeSource move = CurveFactory.Move(this, a, 0.0d);
            pathWriter.Add(move);
        } else {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {'ᜤ','᜻','ᜟ'}), 12));
        }
        Stack().Clear();
    }
    /// <summary>
    /// The advance is the private dictionary's nominal width plus the operand, with the second
    /// component zero. With nominal 500 and operand -20, the advance is 480.
    /// </summary>
    private void SetWidth(double A_0) {
        double a = privateData.Metrics().NominalWidth + A_0;
        pathWriter.SetAdvance(a, 0.0d);
    }
    /// <summary>
    /// Mirror of DrawVerticalLine: the single operand becomes the second coordinate and the first
    /// is zero.
    /// </summary>
    public void StrokeLineTo() {
        BeginSegment();
        if (operandReader.HasOne()) {
            double a = Stack().Pop();
            if (Stack().Count() == 1) {
                SetWidth(Stack().Pop());
            }
            ISizeSource move = CurveFactory.Move(this, 0.0d, a);
            pathWriter.Add(move);
        } else {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {'‚','Ԩ','ȣ','᜞','᜶'}), 13));
        }
        Stack().Clear();
    }
    /// <summary>
    /// Draws every pair on the stack as a line, with nothing held back, then empties the stack.
    /// </summary>
    public void ClosePath() {
        DrawPolyline(0);
        Stack().Clear();
    }
    /// <summary>
    /// Copies the stack into arguments and reads (dx, dy) pairs as lines, stopping before the last
    /// A_0 values, which are pushed back in their original order for the next step. With count 10
    /// and A_0 6, two lines come from arguments 0 to 3 and arguments 4 to 9 go back on the stack.
    /// count minus A_0 is expected to be even.
    /// </summary>
    public void DrawPolyline(int A_0) {
        int count = MoveStackToArgs();
        int index = 0;
        while (index < count - A_0) {
            double dx = arguments[index++];
            double dy = arguments[index++];
            LineSegment line = CurveFactory.Line(this, dx, dy);
            pathWriter.Add(line);
        }
        if (A_0 > 0) {
            // Pushes arguments[count - A_0] through arguments[count - 1] in ascending order;
            // indices that would fall below zero are skipped when fewer than A_0 values were
            // present.
            for (int remaining = A_0; remaining > 0; remaining--) {
                if (count - remaining >= 0) {
                    Stack().Push(arguments[count - remaining]);
                }
            }
        }
    }
    public void EnableStroke() {
        DrawAlternatingLines(true);
        Stack().Clear();
    }
    public void DisableStroke() {
        DrawAlternatingLines(false);
        Stack().Clear();
    }
    /// <summary>
    /// Each value is one line along a single axis, and the axis flips after every value. With A_0
    /// true and values [10, 20, 30], the lines are (10, 0), (0, 20) and (30, 0).
    /// </summary>
    private void DrawAlternatingLines(bool A_0) {
        int count = MoveStackToArgs();
        int index = 0;
        while (index < count) {
            double delta = arguments[index++];
            LineSegment line;
            if (A_0) {
                line = CurveFactory.Line(this, delta, 0.0d);
            } else {
                line = CurveFactory.Line(this, 0.0d, delta);
            }
            pathWriter.Add(line);
            A_0 = !A_0;
        }
    }
    public void ResetDash() {
        DrawCurveSegments(0);
        Stack().Clear();
    }
    /// <summary>
    /// Reads groups of six values, two control offsets and an end offset, each as one curve,
    /// stopping before the last A_0 values, which go back on the stack in order. StrokeRectangle
    /// passes 2: with eight values it draws one curve from arguments 0 to 5, pushes 6 and 7 back,
    /// and DrawPolyline then draws them as one line.
    /// </summary>
    public void DrawCurveSegments(int A_0) {
        int count = MoveStackToArgs();
        int index = 0;
        while (index < count - A_0) {
            double b = arguments[index++];
            double c = arguments[index++];
            double d = arguments[index++];
            double e = arguments[index++];
            double f = arguments[index++];
            double g = arguments[index++];
            BezierCurve curve = CurveFactory.Curve(this, b, c, d, e, f, g);
            pathWriter.Add(curve);
        }
        if (A_0 > 0) {
            for (int remaining = A_0; remaining > 0; remaining--) {
                if (count - remaining >= 0) {
                    Stack().Push(arguments[count - remaining]);
                }
            }
        }
    }
    /// <summary>
    /// Reads groups of four. When the count is not a multiple of four, the first value is an extra
    /// lead that becomes the second argument of the first curve only. Each group fills the first,
    /// third, fourth and fifth arguments, and the sixth is always zero. For [7, 1, 2, 3, 4], the
    /// curve is (1, 7, 2, 3, 4, 0).
    /// </summary>
    public void DrawBezierSegment() {
        int count = MoveStackToArgs();
        int index = 0;
        while (index < count) {
            double a = 0.0d;
            double f = 0.0d;
            if (index == 0 && count % 4 > 0) {
                a = arguments[index++];
            }
            double b = arguments[index++];
            double c = arguments[index++];
            double d = arguments[index++];
            double e = arguments[index++];
            BezierCurve curve = CurveFactory.Curve(this, b, a, c, d, e, f);
            pathWriter.Add(curve);
        }
        Stack().Clear();
    }
    /// <summary>
    /// Runs the alternating curve reader starting with the horizontal form, then empties the stack.
    /// </summary>
    public void FillPathAndStroke() {
        DrawCurveSequence(true);
        Stack().Clear();
    }
    /// <summary>
    /// Draws curves whose orientation alternates every four values. When exactly six values are
    /// present, the bottom one is discarded before the curves are read.
    /// </summary>
    public void DrawCurveSequence(bool A_0) {
        if (Stack().Count() == 6) {
            double[] saved = new double[5];
            for (int k = 0; k < saved.Length; k++) {
                saved[k] = Stack().Pop();
            }
            Stack().Pop();
            for (int k = 0; k < saved.Length; k++) {
                Stack().Push(saved[k]);
            }
        }
        int count = MoveStackToArgs();
        int index = 0;
        while (index < count) {
            // A_0 true makes the first group horizontal and A_0 false makes it vertical, and the
            // form flips with each group of four. With A_0 true and [1..8], the curves are (1, 0,
            // 2, 3, 0, 4) and then (0, 5, 6, 7, 8, 0).
            bool vertical = A_0 ? index / 4 % 2 != 0 : index / 4 % 2 == 0;
            double a, b, c, d, e, f;
            if (vertical) {
                a = 0.0d;
                f = 0.0d;
                b = arguments[index++];
                c = arguments[index++];
                d = arguments[index++];
                e = arguments[index++];
                // The optional fifth value is taken only when it is the single value left and the
                // count is not a multiple of four; it fills the component that would otherwise
                // stay zero.
                if (index == count - 1 && count % 4 > 0) {
                    f = arguments[index++];
                }
            } else {
                b = 0.0d;
                e = 0.0d;
                a = arguments[index++];
                c = arguments[index++];
                d = arguments[index++];
                f = arguments[index++];
                if (index == count - 1 && count % 4 > 0) {
                    e = arguments[index++];
                }
            }
            BezierCurve curve = CurveFactory.Curve(this, a, b, c, d, e, f);
            pathWriter.Add(curve);
        }
    }
    /// <summary>
    /// Curves in groups of six except the last two values, then one line from those two.
    /// </summary>
    public void StrokeRectangle() {
        DrawCurveSegments(2);
        DrawPolyline(0);
        Stack().Clear();
    }
    /// <summary>
    /// Lines from all but the last six values, then one curve from those six. With ten values, this
    /// gives two lines and then one curve.
    /// </summary>
    public void FillRectangle() {
        DrawPolyline(6);
        DrawCurveSegments(0);
        Stack().Clear();
    }
    /// <summary>
    /// Same alternating reader as FillPathAndStroke, but the first group is vertical.
    /// </summary>
    public void EndPath() {
        DrawCurveSequence(false);
        Stack().Clear();
    }
    /// <summary>
    /// Counterpart of DrawBezierSegment. An extra lead value goes into the first argument, each
    /// group of four fills the second, third, fourth and sixth, and the fifth is zero. For [7, 1,
    /// 2, 3, 4], the curve is (7, 1, 2, 3, 0, 4).
    /// </summary>
    public void DrawQuadCurve() {
        int count = MoveStackToArgs();
        int index = 0;
        while (index < count) {
            double b = 0.0d;
            double e = 0.0d;
            if (index == 0 && count % 4 > 0) {
                b = arguments[index++];
            }
            double a = arguments[index++];
            double c = arguments[index++];
            double d = arguments[index++];
            double f = arguments[index++];
            BezierCurve curve = CurveFactory.Curve(this, b, a, c, d, e, f);
            pathWriter.Add(curve);
        }
        Stack().Clear();
    }
    /// <summary>
    /// Needs thirteen operands. The top one is discarded, and the next twelve form two curves of
    /// six values each, the deeper six giving the first curve. Anything below the thirteen is
    /// cleared.
    /// </summary>
    public void DrawCurvesFromStack() {
        if (operandReader.Has(13)) {
            Stack().Pop();
            double n = Stack().Pop();
            double m = Stack().Pop();
            double l = Stack().Pop();
            double i = Stack().Pop();
            double h = Stack().Pop();
            double g = Stack().Pop();
            double f = Stack().Pop();
            double e = Stack().Pop();
            double d = Stack().Pop();
            double c = Stack().Pop();
            double b = Stack().Pop();
            double a = Stack().Pop();
            BezierCurve curve = CurveFactory.Curve(this, a, b, c, d, e, f);
            pathWriter.Add(curve);
            curve = CurveFactory.Curve(this, g, h, i, l, m, n);
            pathWriter.Add(curve);
        } else {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {'ᜳ','᜶','ᜩ','ᜧ','ȩ','ᜭ','ᜬ','ᜤ'}), 11));
        }
        Stack().Clear();
    }
    /// <summary>
    /// Needs seven operands, bottom to top a, c, d, e, g, i, m. The first curve is (a, 0, c, d, e,
    /// 0) and the second is (g, 0, i, 0, m, 0), so both start and end on the same axis.
    /// </summary>
    public void DrawArc() {
        if (operandReader.Has(7)) {
            double n = 0.0d;
            double m = Stack().Pop();
            double l = 0.0d;
            double i = Stack().Pop();
            double h = 0.0d;
            double g = Stack().Pop();
            double f = 0.0d;
            double e = Stack().Pop();
            double d = Stack().Pop();
            double c = Stack().Pop();
            double b = 0.0d;
            double a = Stack().Pop();
            BezierCurve curve = CurveFactory.Curve(this, a, b, c, d, e, f);
            pathWriter.Add(curve);
            curve = CurveFactory.Curve(this, g, h, i, l, m, n);
            pathWriter.Add(curve);
        } else {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ','ᜬ','᜷','ᜠ','ᜨ'}), 17));
        }
        Stack().Clear();
    }
    /// <summary>
    /// Needs nine operands, bottom to top a, b, c, d, e, g, i, l, m. The first curve is (a, b, c,
    /// d, e, 0) and the second is (g, 0, i, l, m, 0).
    /// </summary>
    public void DrawEllipse() {
        if (operandReader.Has(9)) {
            double n = 0.0d;
            double m = Stack().Pop();
            double l = Stack().Pop();
            double i = Stack().Pop();
            double h = 0.0d;
            double g = Stack().Pop();
            double f = 0.0d;
            double e = Stack().Pop();
            double d = Stack().Pop();
            double c = Stack().Pop();
            double b = Stack().Pop();
            double a = Stack().Pop();
            BezierCurve curve = CurveFactory.Curve(this, a, b, c, d, e, f);
            pathWriter.Add(curve);
            curve = CurveFactory.Curve(this, g, h, i, l, m, n);
            pathWriter.Add(curve);
        } else {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {'ᜳ','᜶','ᜩ','ᜧ','ᜥ','᜵','ᜣ','᜻',' ',' ','ᜬ','᜷','ᜠ','ᜨ'}), 19));
        }
        Stack().Clear();
    }
    /// <summary>
    /// Pops the last value before checking for ten more, so eleven operands are needed in all. The
    /// first-axis components a, c, e, g, i and the second-axis components b, d, f, h, l are summed,
    /// and the last value goes on the axis with the larger absolute sum while the other end
    /// component stays zero. If the first-axis sum is 100 and the second is 20, the last value
    /// becomes the first end component.
    /// </summary>
    public void DrawTextRun() {
        double last = Stack().Pop();
        if (operandReader.Has(10)) {
            double n = 0.0d;
            double m = 0.0d;
            double l = Stack().Pop();
            double i = Stack().Pop();
            double h = Stack().Pop();
            double g = Stack().Pop();
            double f = Stack().Pop();
            double e = Stack().Pop();
            double d = Stack().Pop();
            double c = Stack().Pop();
            double b = Stack().Pop();
            double a = Stack().Pop();
            double sumX = a + c + e + g + i;
            double sumY = b + d + f + h + l;
            if (System.Math.Abs(sumX) > System.Math.Abs(sumY)) {
                m = last;
            } else {
                n = last;
            }
            BezierCurve curve = CurveFactory.Curve(this, a, b, c, d, e, f);
            pathWriter.Add(curve);
            curve = CurveFactory.Curve(this, g, h, i, l, m, n);
            pathWriter.Add(curve);
        } else {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18));
        }
        Stack().Clear();
    }
    /// <summary>
    /// Discards operand pairs from the top while at least two remain. A single value left over is
    /// the width: [w, 1, 2, 3, 4] drops two pairs and calls SetWidth(w), while an even count never
    /// sets a width.
    /// </summary>
    public void ApplyTextState() {
        if (operandReader.HasTwo()) {
            Stack().Pop();
            Stack().Pop();
            while (Stack().Count() >= 2) {
                Stack().Pop();
                Stack().Pop();
            }
        }
        if (Stack().Count() == 1) {
            SetWidth(Stack().Pop());
        }
        Stack().Clear();
    }
    /// <summary>
    /// Same pair discarding and width rule as ApplyTextState, with no stem counting.
    /// </summary>
    public void ApplyTextMatrix() {
        if (operandReader.HasTwo()) {
            Stack().Pop();
            Stack().Pop();
            while (Stack().Count() >= 2) {
                Stack().Pop();
                Stack().Pop();
            }
        }
        if (Stack().Count() == 1) {
            SetWidth(Stack().Pop());
        }
        Stack().Clear();
    }
    /// <summary>
    /// Like ApplyTextState, but each discarded pair adds one to stemCount. For [w, 10, 20, 30, 40],
    /// stemCount rises by 2 and w is the width.
    /// </summary>
    public void ApplyTextScale() {
        if (operandReader.HasTwo()) {
            Stack().Pop();
            Stack().Pop();
            stemCount++;
            while (Stack().Count() >= 2) {
                Stack().Pop();
                Stack().Pop();
                stemCount++;
            }
        }
        if (Stack().Count() == 1) {
            SetWidth(Stack().Pop());
        }
        Stack().Clear();
    }
    /// <summary>
    /// Same counting and width rule as ApplyTextScale.
    /// </summary>
    public void ShowText() {
        if (operandReader.HasTwo()) {
            Stack().Pop();
            Stack().Pop();
            stemCount++;
            while (Stack().Count() >= 2) {
                Stack().Pop();
                Stack().Pop();
                stemCount++;
            }
        }
        if (Stack().Count() == 1) {
            SetWidth(Stack().Pop());
        }
        Stack().Clear();
    }
    /// <summary>
    /// Counts remaining pairs into stemCount, takes a leftover single value as the width, then
    /// leaves only the number of bytes needed for one bit per counted pair. Addition binds tighter
    /// than the shift, so the result is (stemCount + 7) &gt;&gt; 3: a stemCount of 9 gives 2.
    /// </summary>
    public void MoveTextLine() {
        while (Stack().Count() > 1) {
            Stack().Pop();
            Stack().Pop();
            stemCount++;
        }
        if (Stack().Count() == 1) {
            SetWidth(Stack().Pop());
        }
        Stack().Clear();
        Stack().Push((double)(stemCount + 7 >> 3));
    }
    /// <summary>
    /// Same as MoveTextLine: it counts pairs, takes the width, then pushes the same byte count as
    /// the only stack value.
    /// </summary>
    public void NextTextLine() {
        while (Stack().Count() > 1) {
            Stack().Pop();
            Stack().Pop();
            stemCount++;
        }
        if (Stack().Count() == 1) {
            SetWidth(Stack().Pop());
        }
        Stack().Clear();
        Stack().Push((double)(stemCount + 7 >> 3));
    }
    /// <summary>
    /// Only empties the operand stack; path, width and stem count are untouched.
    /// </summary>
    public void RestoreState() {
        Stack().Clear();
    }
    /// <summary>
    /// Replaces the top value with Arithmetic.Abs of it. With an empty stack it logs a warning and
    /// pushes nothing.
    /// </summary>
    public void SetLineWidth() {
        if (operandReader.HasOne()) {
            double a = Stack().Pop();
            Stack().Push(Arithmetic.Abs(a));
            return;
        }
        Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 7));
    }
    /// <summary>
    /// Pops the top into a and the next into b and pushes Add(b, a). The deeper operand comes
    /// first, which matters for the non-commutative variants that follow.
    /// </summary>
    public void SetColorRgb() {
        if (operandReader.HasTwo()) {
            double a = Stack().Pop();
            double b = Stack().Pop();
            double c = Arithmetic.Add(b, a);
            Stack().Push(c);
            return;
        }
        Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString(new string(new[] {'ᜰ','᜺','᜷','ᜰ',' ',' ','᜵','ᜢ',' ','᜶',' ',' ','ᜥ','ᜰ','᜺','᜷','ᜰ',' ',' ','᜵','ᜤ',' ','ᜯ',' ',' ','ᜤ','ᜰ','᜺','᜷','ᜰ',' ',' ','᜵','ᜥ','ᜠ','᜞','ᜭ'}), 16));
    }
    /// <summary>
    /// Pushes Subtract(b, a) with b the deeper value, so [10, 4] leaves 6.
    /// </summary>
    public void SetColorCmyk() {
        if (operandReader.HasTwo()) {
            double a = Stack().Pop();
            double b = Stack().Pop();
            double c = Arithmetic.Subtract(b, a);
            Stack().Push(c);
            return;
        }
        Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
    }
    /// <summary>
    /// Pushes Divide(b, a) with b the deeper value, so [12, 4] leaves 3.
    /// </summary>
    public void SetStrokeColor() {
        if (operandReader.HasTwo()) {
            double a = Stack().Pop();
            double b = Stack().Pop();
            double c = Arithmetic.Divide(b, a);
            Stack().Push(c);
            return;
        }
        Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
    }
    /// <summary>
    /// Replaces the top value with Arithmetic.Negate of it.
    /// </summary>
    public void SetGray() {
        if (operandReader.HasOne()) {
            double a = Stack().Pop();
            double b = Arithmetic.Negate(a);
            Stack().Push(b);
            return;
        }
        Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
    }
    /// <summary>
    /// NextDouble returns values in [0, 1), and the loop retries on zero, so the pushed value is
    /// always strictly between 0 and 1.
    /// </summary>
    public void RandomValue() {
        if (random == null) {
            random = new System.Random();
        }
        double value = 0.0d;
        while (value == 0.0d) {
            value = random.NextDouble();
        }
        Stack().Push(value);
    }
    /// <summary>
    /// Pushes Multiply(b, a) of the top two values.
    /// </summary>
    public void SetFillColor() {
        if (operandReader.HasTwo()) {
            double a = Stack().Pop();
            double b = Stack().Pop();
            double c = Arithmetic.Multiply(b, a);
            Stack().Push(c);
            return;
        }
        Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 2));
    }
    /// <summary>
    /// Replaces the top value with Arithmetic.Sqrt of it.
    /// </summary>
    public void SetGrayFill() {
        if (operandReader.HasOne()) {
            double a = Stack().Pop();
            double b = Arithmetic.Sqrt(a);
            Stack().Push(b);
            return;
        }
        Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13));
    }
    /// <summary>
    /// Drops the top value without checking the depth.
    /// </summary>
    public void SkipOperand() {
        Stack().Pop();
    }
    /// <summary>
    /// Exchanges the top two values: [1, 2] becomes [2, 1].
    /// </summary>
    public void SwapStackTop() {
        double a = Stack().Pop();
        double b = Stack().Pop();
        Stack().Push(a);
        Stack().Push(b);
    }
    /// <summary>
    /// The top value n selects an element counted from the top, with 0 meaning the topmost
    /// remaining one. If n is not below the remaining depth, zero is pushed and the stack is
    /// otherwise left alone. Otherwise the stack is copied out, pushed back unchanged, and a copy
    /// of the chosen element is pushed: [5, 6, 7] with n 0 gives [5, 6, 7, 7], and with n 2 it
    /// gives [5, 6, 7, 5].
    /// </summary>
    public void PushArrayValues() {
        long a = (long)Stack().Pop();
        if (a >= Stack().Count()) {
            Stack().Push(0.0d);
            return;
        }
        int count = MoveStackToArgs();
        double c = arguments[count - 1 - a];
        for (int f = 0; f < count; f++) {
            double d = (double)arguments[f];
            Stack().Push(d);
        }
        Stack().Push(c);
    }
    /// <summary>
    /// Pops a shift a and a group size b; when b is not positive, it returns with only those two
    /// consumed. The values up to index d = c - 1 - b go back unchanged, and the top b values are
    /// rotated. With [1, 2, 3, 4, 5], b 3 and a 0, the group [3, 4, 5] becomes [5, 3, 4].
    /// </summary>
    public void RenderSamples() {
        long a = (long)Stack().Pop();
        long b = (long)Stack().Pop();
        if (b <= 0L) {
            return;
        }
        int c = MoveStackToArgs();
        long d = c - 1 - b;
        for (long e = 0L; e <= d; e++) {
            Stack().Push(arguments[e]);
        }
        // For a non-negative a, the last a + 1 values of the group move to its front. For a
        // negative a, the first |a| values of the group move to its end.
        if (a >= 0L) {
            for (long h = c - 1 - a; h < c; h++) {
                Stack().Push(arguments[h]);
            }
            for (long i = d + 1L; i < c - 1 - a; i++) {
                Stack().Push(arguments[i]);
            }
        } else {
            for (long f = d + (int)System.Math.Abs(a) + 1L; f < c; f++) {
                Stack().Push(arguments[f]);
            }
            for (long g = d + 1L; g < d + (int)System.Math.Abs(a) + 1L; g++) {
                Stack().Push(arguments[g]);
            }
        }
    }
    /// <summary>
    /// Pushes a second copy of the top value.
    /// </summary>
    public void DuplicateTop() {
        double a = Stack().Pop();
        Stack().Push(a);
        Stack().Push(a);
    }
    /// <summary>
    /// Pops a slot index, truncated toward zero so 2.9 is slot 2, and then the value beneath it. An
    /// index outside 0 to 31 drops the value with both operands already consumed.
    /// </summary>
    public void StoreMatrix() {
        if (!operandReader.HasOne()) {
            return;
        }
        int a = (int)Stack().Pop();
        double b = Stack().Pop();
        if (a < 0 || a >= transientArray.Length) {
            return;
        }
        transientArray[a] = b;
    }
    /// <summary>
    /// Replaces a slot index with that slot's stored value, or with zero when the index is out of
    /// range. Slots never written read as zero because a new array is made in InitializeState.
    /// </summary>
    public void LoadMatrix() {
        if (!operandReader.HasOne()) {
            return;
        }
        int a = (int)Stack().Pop();
        if (a < 0 || a >= transientArray.Length) {
            Stack().Push(0.0d);
            return;
        }
        Stack().Push(transientArray[a]);
    }
    /// <summary>
    /// Pushes 1 only when both popped values are nonzero, and 0 otherwise. With too few operands it
    /// logs a warning and leaves the stack as it was.
    /// </summary>
    public void SetClipRule() {
        if (!operandReader.HasTwo()) {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 7));
            return;
        }
        double a = Stack().Pop();
        double b = Stack().Pop();
        if (b == 0.0d || a == 0.0d) {
            Stack().Push(0.0d);
            return;
        }
        Stack().Push(1.0d);
    }
    /// <summary>
    /// Pushes 1 when either popped value is nonzero, and 0 only when both are zero.
    /// </summary>
    public void SetMiterLimit() {
        if (!operandReader.HasTwo()) {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 8));
            return;
        }
        double a = Stack().Pop();
        double b = Stack().Pop();
        if (b != 0.0d || a != 0.0d) {
            Stack().Push(1.0d);
            return;
        }
        Stack().Push(0.0d);
    }
    /// <summary>
    /// Pushes 1 for a zero operand and 0 for any other value, NaN included.
    /// </summary>
    public void SetLineJoin() {
        if (!operandReader.HasOne()) {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17));
            return;
        }
        double a = Stack().Pop();
        if (a == 0.0d) {
            Stack().Push(1.0d);
            return;
        }
        Stack().Push(0.0d);
    }
    /// <summary>
    /// Pushes 1 only when the two values compare exactly equal as doubles, so 0.1 + 0.2 against 0.3
    /// yields 0.
    /// </summary>
    public void SetFlatness() {
        if (!operandReader.HasTwo()) {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19));
            return;
        }
        double a = Stack().Pop();
        double b = Stack().Pop();
        if (b != a) {
            Stack().Push(0.0d);
            return;
        }
        Stack().Push(1.0d);
    }
    /// <summary>
    /// With four values, bottom to top d, c, b, a, it pushes d when b &lt;= a and c otherwise.
    /// Because the test is negated, a NaN comparison selects c.
    /// </summary>
    public void SetDashPattern() {
        if (!operandReader.Has(4)) {
            Log().Warn(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18));
            return;
        }
        double a = Stack().Pop();
        double b = Stack().Pop();
        double c = Stack().Pop();
        double d = Stack().Pop();
        if (!(b <= a)) {
            Stack().Push(c);
            return;
        }
        Stack().Push(d);
    }
    /// <summary>
    /// Pops a subroutine number and adds the local bias before range-checking it against the local
    /// index. With a bias of 107, the operand -107 selects entry 0. An out-of-range result returns
    /// silently with the operand consumed. The selected bytes go through subroutineBuffer into Add,
    /// and the buffer is reset in finally even if Add throws.
    /// </summary>
    public void DrawFormXObject() {
        int offset, length;
        if (!operandReader.HasOne()) {
            return;
        }
        int a = (int)Stack().Pop();
        a += privateData.LocalBias().Value();
        if (a < 0 || a >= privateData.LocalSubrs().Count()) {
            return;
        }
        try {
            privateData.LocalSubrs().GetRange(a, out offset, out length);
            subroutineBuffer.Load(privateData.LocalSubrs().Data(), offset, length);
            Add(subroutineBuffer);
        } finally {
            subroutineBuffer.Reset();
        }
    }
    /// <summary>
    /// Same flow as DrawFormXObject, but the bias, the index and the data come from the font's
    /// global subroutines.
    /// </summary>
    public void DrawImageXObject() {
        int offset, length;
        if (!operandReader.HasOne()) {
            return;
        }
        int a = (int)Stack().Pop();
        a += font.Cmap.GlobalBias().Value();
        if (a < 0 || a >= font.Cmap.GlobalSubrs().Count()) {
            return;
        }
        try {
            font.Cmap.GlobalSubrs().GetRange(a, out offset, out length);
            subroutineBuffer.Load(font.Cmap.GlobalSubrs().Data(), offset, length);
            Add(subroutineBuffer);
        } finally {
            subroutineBuffer.Reset();
        }
    }
    public void NoOp() {
    }
    /// <summary>
    /// Pops each value into the slot equal to the remaining depth minus one, so order is preserved
    /// with the bottom at index 0: [1, 2, 3] gives arguments 1, 2, 3 and returns 3. The stack is
    /// left empty, and an empty stack returns 0 with the array untouched.
    /// </summary>
    private int MoveStackToArgs() {
        int count = Stack().Count();
        while (Stack().Count() > 0) {
            arguments[Stack().Count() - 1] = Stack().Pop();
        }
        return count;
    }
    /// <summary>
    /// CurveFactory.Close returns a closing segment or null, and only a non-null result reaches the
    /// writer, so starting a segment with no open contour adds nothing.
    /// </summary>
    public void BeginSegment() {
        Point2D a = CurveFactory.Close(this);
        if (a != null) {
            pathWriter.Add(a);
        }
    }
}
