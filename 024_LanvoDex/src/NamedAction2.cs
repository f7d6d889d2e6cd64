/// <summary>
/// Exposes a fixed set of shared NamedAction2 instances and a few static int and bool settings, all
/// assigned once by the static constructor in textual order. Each instance passes its string from
/// PdfNamedAction.b to the Canvas7 constructor and carries its own Text2 string. Because a static
/// constructor is declared, it runs before the first access to any static member or the first
/// instance creation. If it throws, every later use of the type fails with
/// TypeInitializationException.
/// </summary>
internal class NamedAction2 : Canvas7
{
    // Fields
    public static NamedAction2 NamedAction1;
    /// <summary>
    /// NamedAction22 keeps its odd name as it stands; it is the second instance assigned, right
    /// after NamedAction1, and NamedAction222 sits between NamedAction21 and NamedAction23.
    /// </summary>
    public static NamedAction2 NamedAction22;
    public static NamedAction2 NamedAction3;
    public static NamedAction2 NamedAction4;
    public static NamedAction2 NamedAction5;
    public static NamedAction2 NamedAction6;
    public static NamedAction2 NamedAction7;
    public static NamedAction2 NamedAction8;
    public static NamedAction2 NamedAction9;
    public static NamedAction2 NamedAction10;
    public static NamedAction2 NamedAction11;
    public static NamedAction2 NamedAction12;
    public static NamedAction2 NamedAction13;
    public static NamedAction2 NamedAction14;
    public static NamedAction2 NamedAction15;
    public static NamedAction2 NamedAction16;
    public static NamedAction2 NamedAction17;
    public static NamedAction2 NamedAction18;
    public static NamedAction2 NamedAction19;
    public static NamedAction2 NamedAction20;
    public static NamedAction2 NamedAction21;
    public static NamedAction2 NamedAction222;
    public static NamedAction2 NamedAction23;
    public static NamedAction2 NamedAction24;
    public static NamedAction2 NamedAction25;
    public static NamedAction2 NamedAction26;
    public static NamedAction2 NamedAction27;
    public static NamedAction2 NamedAction28;
    public static NamedAction2 NamedAction29;
    public static NamedAction2 NamedAction30;
    /// <summary>
    /// KindOne, KindTwo and KindThree get 1, 2 and 3 in the static constructor. They are public and
    /// not readonly, so any code can overwrite them for the whole process, and every reader sees
    /// the change.
    /// </summary>
    public static int KindOne;
    public static int KindTwo;
    public static int KindThree;
    public static int ModeOne;
    public static int ModeTwo;
    /// <summary>
    /// IsEnabled and IsLocked are set to false and StartIndex and MinIndex to 0, which match the
    /// defaults the fields would have anyway.
    /// </summary>
    public static bool IsEnabled;
    public static int StartIndex;
    public static int StepIndex;
    /// <summary>
    /// BufferSize is set to 16 and StepIndex to 1; like the other settings, nothing in this class
    /// reads them.
    /// </summary>
    public static int BufferSize;
    public static int MinIndex;
    public static bool IsLocked;
    public static NamedAction2 NamedAction31;
    public static NamedAction2 NamedAction32;
    public static NamedAction2 NamedAction33;
    public static NamedAction2 NamedAction34;
    public static NamedAction2 NamedAction35;
    public static NamedAction2 NamedAction36;
    /// <summary>
    /// Text2 is per instance and starts empty; the constructor does not set it and does not pass it
    /// to Canvas7.
    /// </summary>
    public string Text2 = "";
    // Constructors
    public NamedAction2(string rawValue)
	: base(rawValue)
    {   }
    // Methods
    static NamedAction2()
	{   var key = 11;
    // Each instance is built from PdfNamedAction.b with the same empty first argument and the same
    // key 11, so these arguments do not tell the instances apart.
    NamedAction1 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction22 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction3 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction4 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction5 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction6 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction7 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction8 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction9 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction10 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction11 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction12 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction13 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction14 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction15 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction16 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction17 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction18 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction19 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction20 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction21 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction222 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction23 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction24 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction25 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction26 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction27 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction28 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction29 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction30 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    // The scalar settings are assigned between the two groups of instances, so at this point in
    // the constructor NamedAction31 through NamedAction36 are still null.
    KindOne = 1;
    KindTwo = 2;
    KindThree = 3;
    ModeOne = 1;
    ModeTwo = 2;
    IsEnabled = false;
    StartIndex = 0;
    StepIndex = 1;
    BufferSize = 16;
    MinIndex = 0;
    IsLocked = false;
    // The remaining instances are created after the settings with the same call, so they are built
    // last.
    NamedAction31 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction32 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction33 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction34 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    NamedAction35 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
            // NamedAction36 is the last assignment, and initialization is complete only once it
            // has run.
            NamedAction36 = new NamedAction2(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
}
