/// <summary>
/// Names a set of actions as shared static instances, each built by passing an encoded literal and
/// the number 4 to PdfNamedAction.DecodeString and handing the decoded text to NamedItem as its
/// name. The static initializers run in textual order when the type is first used, so every literal
/// is decoded then. If any call throws, the type fails to initialize and no member of it can be
/// used afterwards. Besides the actions, the class holds mutable static ints and bools and a
/// per-instance ActionName.
/// </summary>
internal class NamedAction : NamedItem
{
    public static NamedAction StandardAction01 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜪᜨᜮᜫᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜭᜧ", 4));
    public static NamedAction StandardAction02 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜪᜨᜮᜫᜤᜮᜩᜭᜰ", 4));
    public static NamedAction StandardAction03 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜪᜨᜮᜫᜤᜰᜧᜱᜰᜨᜱᜨ", 4));
    public static NamedAction StandardAction04 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜪᜨᜮᜫ᜘ᜱᜨᜱ", 4));
    public static NamedAction StandardAction05 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜧᜫᜱᜭ", 4));
	public static NamedAction StandardAction06 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜦ", 4));
    public static NamedAction StandardAction07 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜦᜰᜨᜰ", 4));
    public static NamedAction StandardAction08 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜦᜰᜨᜰ᜜ᜰᜱᜫᜰᜯ", 4));
    public static NamedAction StandardAction09 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜦᜰᜬᜥᜭᜰ", 4));
    public static NamedAction StandardAction10 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜦᜱᜨᜬᜳ", 4));
    public static NamedAction StandardAction11 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜢᜰᜲᜭ", 4));
    public static NamedAction StandardAction12 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜥᜮᜪᜱ", 4));
    public static NamedAction StandardAction13 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜣᜰᜧᜳ", 4));
    public static NamedAction StandardAction14 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜨᜮᜦᜮᜲᜰᜨ", 4));
    public static NamedAction StandardAction15 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜩᜰ", 4));
    public static NamedAction StandardAction16 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜨᜥᜮᜭᜰᜫᜧᜫᜢᜪᜳ", 4));
    /// <summary>
    /// StandardAction17, ExtendedAction01 and ExtendedAction03 decode the same literal, but each is
    /// its own instance, so reference comparisons between them fail even though their names match.
    /// </summary>
    public static NamedAction StandardAction17 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜱᜭᜭᜰᜨᜮᜧᜮᜩ᜴ᜢᜫᜥ᜴ᜥᜮᜭᜳᜫ᜵ᜫᜪ᜴ᜪᜭᜩᜱᜢᜢᜳ", 4));
	public static NamedAction ExtendedAction01 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜱᜭᜭᜰᜨᜮᜧᜮᜩ᜴ᜢᜫᜥ᜴ᜥᜮᜭᜳᜫ᜵ᜫᜪ᜴ᜪᜭᜩᜱᜢᜢᜳ", 4));
    public static NamedAction ExtendedAction02 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜧᜫᜱᜭ᜴ᜋᜳᜥᜰᜨ", 4));
    public static NamedAction ExtendedAction03 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜱᜭᜭᜰᜨᜮᜧᜮᜩ᜴ᜢᜫᜥ᜴ᜥᜮᜭᜳᜫ᜵ᜫᜪ᜴ᜪᜭᜩᜱᜢᜢᜳ", 4));
	/// <summary>
	/// ExtendedAction04, 05 and 06 share one literal, and ExtendedAction09 and 10 share another;
	/// each still makes a separate instance.
	/// </summary>
	public static NamedAction ExtendedAction04 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜑᜥᜱᜰ᜴ᜭᜱᜫᜮᜤ᜴ᜨᜪᜡᜰ᜴ᜫᜱᜫᜱᜨᜬᜯ᜴ᜬᜰᜨᜰ", 4));
	public static NamedAction ExtendedAction05 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜑᜥᜱᜰ᜴ᜭᜱᜫᜮᜤ᜴ᜨᜪᜡᜰ᜴ᜫᜱᜫᜱᜨᜬᜯ᜴ᜬᜰᜨᜰ", 4));
    public static NamedAction ExtendedAction06 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜑᜥᜱᜰ᜴ᜭᜱᜫᜮᜤ᜴ᜨᜪᜡᜰ᜴ᜫᜱᜫᜱᜨᜬᜯ᜴ᜬᜰᜨᜰ", 4));
    public static NamedAction ExtendedAction07 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜑᜥᜱᜰ᜴ᜭᜱᜫᜮᜤ᜴ᜫᜨᜰ᜴ᜫᜱᜫᜱᜨᜬᜯ᜴ᜬᜰᜨᜰ", 4));
    public static NamedAction ExtendedAction08 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜑᜥᜱᜰ᜴ᜭᜱᜫᜮᜤ᜴ᜭᜮᜳᜥᜪᜰ᜵ᜱᜨ᜴ᜫᜰᜬᜰᜢ᜴ᜫᜱᜫᜱᜨᜬᜯ᜴ᜬᜰᜨᜰ", 4));
    public static NamedAction ExtendedAction09 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜑᜥᜱᜰ᜴ᜭᜱᜫᜮᜤ᜴ᜤᜬᜳᜭ᜵᜴ᜨᜪᜡᜰ᜴ᜫᜱᜫᜪᜮᜨᜬᜰᜧ᜴ᜧᜰᜱᜪᜧᜮᜲᜳ", 4));
    public static NamedAction ExtendedAction10 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜑᜥᜱᜰ᜴ᜭᜱᜫᜮᜤ᜴ᜤᜬᜳᜭ᜵᜴ᜨᜪᜡᜰ᜴ᜫᜱᜫᜪᜮᜨᜬᜰᜧ᜴ᜧᜰᜱᜪᜧᜮᜲᜳ", 4));
    public static NamedAction ExtendedAction11 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜑᜥᜱᜰ᜴ᜭᜱᜫᜮᜤ᜴ᜣᜮᜰᜨᜤ᜴ᜱᜣ᜴ᜥᜮᜭᜳᜫ᜵ᜫᜪ᜴ᜫᜱᜫᜱᜨᜬᜯ᜴ᜬᜰᜨᜰ", 4));
    public static NamedAction ExtendedAction12 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜢᜰᜨᜮᜫᜤ᜴ᜧᜫᜱᜭ᜴ᜢᜮᜦ᜴ᜥᜰᜬᜤᜫᜳᜨᜢ", 4));
    public static NamedAction ExtendedAction13 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜰᜣᜮᜤᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨ᜴ᜨᜰᜣ᜴ᜦᜪᜱᜯᜮ᜴ᜱᜫ᜴ᜢᜰ", 4));

    /// <summary>
    /// These are plain static fields, not constants, so any code can reassign them and every reader
    /// sees the change.
    /// </summary>
    public static int ModeOne = 1;
    public static int ModeTwo = 2;
    public static int ModeThree = 3;
    public static int ScopeOne = 1;
    public static int ScopeTwo = 2;
    public static bool IsEnabled = false;
    /// <summary>
    /// The index settings start at 0 for the minimum and for the reset value, 1 for the default and
    /// 16 for the maximum.
    /// </summary>
    public static int MinimumIndex = 0;
    public static int DefaultIndex = 1;
    public static int MaximumIndex = 16;
    public static int ResetIndex = 0;
    /// <summary>
    /// IsEnabled and IsLocked both start false.
    /// </summary>
    public static bool IsLocked = false;

    /// <summary>
    /// The alternate actions use the same decoding call and the same second argument as the groups
    /// above.
    /// </summary>
    public static NamedAction AlternateAction01 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜤᜮᜣᜱᜯᜨᜰᜯ᜵ᜱᜭᜭᜮᜥᜫᜢ᜴ᜤᜱᜦᜮᜫᜢ᜴ᜣᜥᜫᜮᜳᜨᜫᜱᜪᜠ᜴ᜯ᜞ᜯ᜞᜗", 4));
    public static NamedAction AlternateAction02 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜋᜳ᜴ᜢᜰᜥ᜴", 4));
    public static NamedAction AlternateAction03 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜫ᜴᜴", 4));
    public static NamedAction AlternateAction04 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜢᜫ᜴᜴᜶", 4));
    public static NamedAction AlternateAction05 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜲᜮᜭ᜵ᜳᜥᜥ᜴ᜱ᜴ᜫᜳᜲᜰᜨᜰ᜴ᜣᜮᜰᜱᜨᜮᜯᜪ᜴ᜦᜮᜫᜠ᜴ᜥᜳᜪᜰᜨᜫᜢᜪ᜴ᜥᜱᜧᜱᜨᜱᜨᜢ᜞ᜳ᜶′ᜱᜥᜥᜳ᜴ᜱᜫᜪᜥᜱᜧᜪᜫᜦᜳᜲᜰᜫᜪᜱ᜴ᜨᜱᜠ᜴ᜰᜪᜣᜥᜪᜳᜨ᜵ᜳᜥᜥᜪᜳᜫ᜵᜵ᜭᜥᜠ᜞ᜫᜨᜮ᜴ᜨᜱ᜴ᜧᜥᜮᜣᜥᜮᜣᜯᜮᜪᜬᜰᜲ᜵ᜢᜰᜧᜰᜨᜱ᜴ᜪ᜴ᜩᜩᜢᜢ᜗ᜪ᜵ᜱᜰᜨᜰᜰᜫᜯᜪ᜴ᜳ᜴ᜱᜪᜣᜮᜬᜤᜪᜱᜭ᜴ᜨᜪᜡᜰ᜴ᜫᜱᜫᜱᜨᜬᜰ᜴ᜰᜪᜣᜥᜫᜱᜲᜫᜳᜧᜰᜨ᜴ᜪᜥ᜴ᜧᜪᜬ᜷᜴ᜮᜨ᜴ᜮᜨᜭ᜞ᜲᜮᜭ᜵ᜳᜥᜥ᜴ᜱ᜴᜺᜶", 4));
    public static NamedAction AlternateAction06 = new NamedAction(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));

    /// <summary>
    /// The constructor never sets this field, so every instance, including each static one above,
    /// starts with an empty ActionName whatever name it got.
    /// </summary>
    public string ActionName = "";

    /// <summary>
    /// The name goes straight to the NamedItem constructor; nothing here checks it.
    /// </summary>
    public NamedAction(string name) : base(name)
    {
    }
}
