/// <summary>
/// Holds two Color2 values whose setters throw ArgumentNullException on null; the constructor
/// stores its first argument in Second and its second argument in First.
/// </summary>
class NodePair
{
	private Color2 first;

	private Color2 second;

	public NodePair(Color2 firstValue, Color2 secondValue)
	{
		Second = firstValue;
		First = secondValue;
	}

	public Color2 Second
	{
		get
		{
			return second;
		}
		set
		{
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
			}
			this.second = value;
		}
	}

	public Color2 First
	{
		get
		{
			return first;
		}
		set
		{
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
			}
			this.first = value;
		}
	}
}
