internal partial class ReferenceState : StateBase, IReferenceState
{
	public Snapshot Reference
	{
		get { return reference; }
		set { reference = value; }
	}

	protected override Color Evaluate(EvalContext context)
	{
		if (Reference != null)
		{
			// Evaluation is delegated to the referenced snapshot with null as the second argument;
			// with no reference the result is Color.Empty.
			return Reference.Evaluate(context, null);
		}
		return Color.Empty;
	}

	public override Snapshot DeepCopy()
	{
		ReferenceState copy = new ReferenceState();
		if (Reference != null)
		{
			// The referenced snapshot is deep-copied rather than shared with the copy.
			copy.Reference = Reference.DeepCopy();
		}
		base.CopyStateTo(copy);
		return copy;
	}

	public override void SetReference(Snapshot snapshot)
	{
		// A null snapshot is accepted and makes Evaluate return Color.Empty.
		Reference = snapshot;
	}
}
