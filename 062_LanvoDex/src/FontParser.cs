/*
 * Picks a concrete parser from the runtime type of the font face, then gives that parser the face
 * and the stream. Parse is left to the subclass, so callers create a parser through Create and
 * then call Parse.
 */
using System.IO;


internal abstract class FontParser
{
    // Fields
    protected IFontFace context;
    protected System.IO.Stream stream;

    // Methods
    public abstract void Parse();
    public static FontParser Create(IFontFace A_0, Stream A_1)
    {
        FontParser ib;
        // Checks run in order and the first match wins, so a type that fits more than one test
        // gets the earliest parser.
        if (A_0 is SyncedProxy)
        {
            ib=new ResourceWalker();
        }
        else if (A_0 is sprᩨ)
        {
            ib=new ActionWriter();
        }
        else if (A_0 is PageFontBase)
        {
            ib=new sprẮ();
        }
        else if (A_0 is FontBase2)
        {
            ib=new spr៓();
        }
        else
        {
            // Any type not listed stops creation with a ParseException.
            throw new ParseException("All MIF objects must inherit from sprᣣ");
        }
        ib.context = A_0;
        ib.stream = A_1;
        return ib;
    }

}
