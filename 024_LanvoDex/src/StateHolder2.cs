/// <summary>
/// Creates one PipelineConfig on construction and returns that same instance from every State call.
/// </summary>
class StateHolder2


{
	private PipelineConfig state;

	public StateHolder2()
	{
		state = new PipelineConfig();
	}

	public PipelineConfig State()
	{
		return state;
	}
}
