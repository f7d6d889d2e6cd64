/// <summary>
/// Builds ActionNode results from descriptors, targets, specs or streams, with optional options,
/// parent node or context.
/// </summary>
internal interface IActionBuilder
{
	ActionNode Build(ActionDescriptor descriptor);

	ActionNode Build(ActionDescriptor descriptor, ActionOptions options);

	ActionNode Build(ActionTarget target, StreamSource source);

	ActionNode Build(ActionTarget target);

	ActionNode Build(ActionTarget target, ActionNode parent, ActionContext context);

	ActionNode Build(ActionSpec spec);
}
