/// <summary>
/// Base for steps that take a whole node list.
/// </summary>
internal abstract class NodeProcessor
{
	internal abstract void Process(System.Collections.ArrayList nodes);
}
