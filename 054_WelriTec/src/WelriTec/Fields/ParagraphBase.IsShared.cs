// Written from its callers: the mark a copy carries until it is taken into a document. The shape class sets
// it in CloneImpl and clears it in CloneRelationsTo (WelriTec.ShapeObject2.cs; twins 055 ShapeItem.cs:70/58 and 054
// ShapeParagraph.4.cs:134/123 set it on ParagraphBase), and the .doc writer's ChunkWriter.SavePicture reads it to reuse the
// shape of a picture whose image it shares (the same statement in DocumentBase.cs:536 ShareImage, 055
// FirebirdSql.Data.FirebirdClient.cs:578 ((ParagraphBase)picture).IsShared, 055 WordWriterBase.cs:696 ParagraphBase.ᜁ).
namespace WelriTec.Fields
{
	public abstract partial class ParagraphBase
	{
		internal bool IsShared { get; set; }
	}
}
