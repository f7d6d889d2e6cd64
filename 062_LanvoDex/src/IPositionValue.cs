// Written from its one implementer, 062 PageCoordinate (a row/column cell position of the view layer's page grid): a marker interface no caller reads a member of.
internal interface IPositionValue
{
}
