/*
 * Supplies one shared set of default text-run properties. A private constructor pairs every
 * run-property id with a starting value. The static constructor builds the single instance once,
 * and Instance returns that same object to every caller.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;



internal class RunPropertyDefaults : spr11120
{
  private static readonly RunPropertyDefaults instance;

  private RunPropertyDefaults()
  {
    // Each call passes a DmlRunPropertiesIds key and a boxed default to the inherited spr11120
    // method, so the value types are checked only where they are read.
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.AlternativeLanguage, (object)string.Empty);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Bold, (object) false);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Baseline, (object) GradientStopOffset.agdn(0.0));
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.BookmarkLinkTarget, (object) string.Empty);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Capitalization, (object) DmlCapitalization.None);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.IsDirty, (object) false);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.HasSpellingError, (object) false);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Italics, (object) false);
    // Kerning and Spacing each get their own spr9705 built without an argument, while FontSize
    // uses one built from 1800.
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Kerning, (object) new spr9705());
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Kumimoji, (object) false);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Language, (object) string.Empty);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.NoProofing, (object) false);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.NormalizeHeights, (object) false);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.SmartTagsClean, (object) true);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.SmartTagID, (object) int.MinValue);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Spacing, (object) new spr9705());
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Strikethrough, (object) DmlTextStrike.No);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.FontSize, (object) new spr9705(1800));
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Underline, (object) DmlTextUnderlineType.None);
    // The Fill and Outline objects are created once here and belong to the one shared instance.
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Fill, (object) new spr11933());
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.Outline, (object) new LineFormat());
    // Highlight color and all four font slots default to null, so readers must treat null as no
    // value.
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.HighlightColor, (object) null);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.LatinFont, (object) null);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.EastAsianFont, (object) null);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.SymbolFont, (object) null);
    this.__n6b86b273ff34fce19d6b804e((object) DmlRunPropertiesIds.ComplexScriptFont, (object) null);
  }

  public static RunPropertyDefaults Instance
  {
    get
    {
      return RunPropertyDefaults.instance;
    }
  }

  /// <summary>
  /// The runtime runs this once, before the type is first used, so instance is set before Instance
  /// can be read.
  /// </summary>
  static RunPropertyDefaults()
  {
    RunPropertyDefaults.instance = new RunPropertyDefaults();
  }
}
