/// <summary>
/// Walks a document tree and calls one overridable hook for each newly reached object: nested
/// composite, entering or leaving a composite, or leaf. Subclasses override the hooks and may call
/// Stop to end the walk.
/// </summary>
internal class CompositeWalker : DocumentWalker
{
	private bool stopRequested;

	protected CompositeWalker(sprㅫ node)
		: base(node, true)
	{
	}

	protected void WalkDocument()
	{
		stopRequested = false;
		bool descend = true;
		WelriTec.DocumentObject documentObject = null;
		while (!stopRequested && method_2(descend, false))
		{
			// The cast to object forces a reference comparison, so hooks fire only when method_18
			// yields a different object than on the previous pass.
			if ((object)documentObject != (object)method_18())
			{
				if (method_19().method_5())
				{
					if (method_18().IsComposite && DocumentNodes.smethod_1(method_17().method_11().method_0(), method_18()))
					{
						OnNestedComposite();
					}
				}
				else if (method_18().IsComposite)
				{
					if (DocumentNodes.smethod_1(method_17().method_12().method_0(), method_18()))
					{
						OnEnterComposite();
						descend = true;
					}
					else
					{
						OnLeaveComposite();
						// The descend value is passed to the next method_2 call.
						descend = false;
					}
				}
				else
				{
					OnLeaf();
					descend = false;
				}
				documentObject = method_18();
			}
		}
	}

	protected virtual void OnNestedComposite()
	{
	}

	protected virtual void OnLeaveComposite()
	{
	}

	protected virtual void OnEnterComposite()
	{
	}

	protected virtual void OnLeaf()
	{
	}

	protected void Stop()
	{
		// The loop checks this flag only before each step, so the walk ends after the current hook
		// returns.
		stopRequested = true;
	}
}
