/*
 * Passes the factory and application object straight to the base collection and adds no behavior.
 */
using MellaRio.Core.Spreadsheet.Collections;


internal class ExternBookCollection : XlsExternBookCollection
{

    #region Constructors

    internal ExternBookCollection( ExcelObjectFactory book, object app )
        : base( book, app )
    {
    }

    #endregion

} // end of class
