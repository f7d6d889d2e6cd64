 /*
  * Formats a positive integer in bijective base N, where N is the size of the rule's symbol list;
  * zero and negative numbers go to the rule's fallback formatter.
  */
 using LanvoDex.General.Paper.Converters;

internal class BaseNumberFormatter : CounterStyle3
{
	// Constructors
	public BaseNumberFormatter(CounterStyle2 textTransform)
		: base(textTransform)
	{}

	// Public Methods

	public override string Format(int item)
	{
		int count;
		System.Text.StringBuilder builder = new System.Text.StringBuilder();

		if (item <= 0) return this.GetRule().ResolveAction.Format(item);

		count = this.GetRule().Symbols.Count;
		
		while (item != 0)
		{
			// Decrementing first means there is no zero digit: with three symbols, 4 becomes digit
			// 0 twice.
			item--;
			int digit = item % count;
			builder.Insert(0, this.GetRule().Symbols[digit]);
			item = item / count;
		}

		return builder.ToString();
	}
}
