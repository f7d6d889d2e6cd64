// Written from its callers (WelriTec.ShapeObject2.cs CloneImpl/CloneRelationsTo) for WT160 (session 26): the mark a clone
// carries until it is taken into a document (the twins' IsCloned / IsCloning; the .doc picture writer reads it as aea).
internal partial class ShapeObject2
{
	private bool isDirty;
}
