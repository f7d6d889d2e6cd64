/// <summary>
/// Processes an XML stream reader into DML output.
/// </summary>
internal interface IPairHandler
{
	void CreatePostScript(XmlStreamReader ps, DmlOutput metafile);
}
