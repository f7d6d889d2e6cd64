// Written from its callers: how TextureFill (Mpo.cs) lays its picture over a shape: Stretch (its default) draws
// the picture once over the bounds, Tile repeats it at the bounds' width (CreateBrush); Scale is the mode whose aspect
// ratio Equals compares. The out twin ImageFillOptions names such modes over another type also held nowhere. No number
// of these reaches a file (nothing sets WrapStyle from read data): fresh values.
internal enum TileWrap
{
	Stretch,
	Scale,
	Tile
}
