/// <summary>
/// Creates a numeric evaluator from a URI string through CreatePostScript.
/// </summary>
internal interface INameResolver
{
	INumericEvaluator CreatePostScript(string uriString);
}
