/// <summary>
/// Holds a PdfArray and an ObjectResolver as a DestinationObject. The array constructor calls the
/// Refresh hook, and reading State calls the OnChanged hook before returning the array.
/// </summary>
internal class PageScalingHandler : DestinationObject
{
	private ObjectResolver resolver;

	private PdfArray array;

	public bool IsReady
	{
		get
		{
			return true;
		}
	}

	internal PageScalingHandler(ObjectResolver A_0)
	{
		resolver = A_0;
		array = new PdfArray();
	}

	internal PageScalingHandler(PdfArray A_0, ObjectResolver A_1)
	{
		resolver = A_1;
		array = A_0;
		Refresh();
	}

	PdfObject2 DestinationObject.State
	{
		get
		{
			OnChanged();
			return array;
		}
	}

	protected virtual void OnChanged()
	{
	}

	protected virtual void Refresh()
	{
	}
}
