/*
 * Writes error and message text to the standard error writer, putting the context first when one
 * is given. The two Details methods have empty bodies and write nothing, and none of the methods
 * reads its helper argument.
 */
using System;




using System.IO;



internal class ErrorReporter2

{



public virtual   void WriteError ( PdfByteHelper helper ,  string context ,  string format ,   params  object [ ] args  )

{

using ( TextWriter writer = Console.Error )

{

if ( context != null )

{

writer.Write ( LanvoDex.Actions.PdfNamedAction.b( "", 7 ), context ) ;

}



writer.Write ( format , args ) ;



writer.Write ( LanvoDex.Actions.PdfNamedAction.b( "", 7 ) ) ;

}

}



public virtual   void WriteErrorDetails ( PdfByteHelper helper ,  object source ,  string context ,  string format ,   params  object [ ] args  )

{

}



/// <summary>
/// Unlike WriteError, this writes an extra piece between the context and the formatted text.
/// </summary>
public virtual   void WriteMessage ( PdfByteHelper helper ,  string context ,  string format ,   params  object [ ] args  )

{

using ( TextWriter writer = Console.Error )

{

if ( context != null )

{

writer.Write ( LanvoDex.Actions.PdfNamedAction.b( "", 1 ), context ) ;

}



writer.Write ( LanvoDex.Actions.PdfNamedAction.b( "", 1 ) ) ;



writer.Write ( format , args ) ;



writer.Write ( LanvoDex.Actions.PdfNamedAction.b( "", 1 ) ) ;

}

}



public virtual   void WriteMessageDetails ( PdfByteHelper helper ,  object source ,  string context ,  string format ,   params  object [ ] args  )

{

}



}
