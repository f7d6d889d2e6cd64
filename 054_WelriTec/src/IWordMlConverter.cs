// Written from its callers (DocumentVisitor2, spr.2, AttributeValue4 and the model's AcceptStart/AcceptEnd):
// the model visitor's walk answer has one type; DocumentVisitor2 names it VisitResult, the model and its visitors VisitorAction.
global using VisitResult = WelriTec.VisitorAction;

// Written from its caller (WordMlWriter, the WordML writer's save through a z-order context); the
// plain rendering WordMlWriter.2 (out) names them IWriterFactory.Write(ShapeZOrderer) and WriterResult; no folder holds either.
/// <summary>
/// A writer that saves the document of a z-order context (its document, output stream and save options).
/// </summary>
internal interface IWordMlConverter
{
	ConvertedResult ᜀ(ShapeZOrderWriter context);
}

/// <summary>
/// What a writer hands back after a save: the value it names.
/// </summary>
internal class ConvertedResult
{
	private readonly string value;

	internal ConvertedResult(string value)
	{
		this.value = value;
	}
}
