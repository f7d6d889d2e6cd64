/// <summary>
/// Forwards the factory and application object unchanged to its base settings class.
/// </summary>
internal class ExternBookCollectionView : BuiltInStylesSettings
{

  #region Constructors

  internal ExternBookCollectionView( ExcelObjectFactory book, object app )
    : base( book, app )
  {
  }

  #endregion

} // end of class
