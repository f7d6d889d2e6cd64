// Aliases, as PathPoint and PathPoint2 name the shape-path pairs: one type under the names other renderings use.
// CoordinatePair = AttributePair: the vertex / path point (x then y) BookmarkNameParser builds from parsed coordinates and
// DocumentValueCodec/PropertyFormatter print; the alias is reached before the inaccessible LanvoDex class of that name.
global using CoordinatePair = AttributePair;
// EdgeStyle = Coordinate: a number plus the flag that it refers to a formula/adjust value ("@n"), the same two fields, constructors
// and text form (EdgeStyle.cs, out, is a repeat of Coordinate.cs); BookmarkNameParser, EdgeFlags and PropertyFormatter read it.
global using EdgeStyle = Coordinate;
