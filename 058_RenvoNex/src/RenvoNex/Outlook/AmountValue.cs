/*
 * Immutable pair of a decimal amount and an arbitrary tag object, both set once by the
 * constructor.
 */
namespace RenvoNex.Outlook
{
	internal class AmountValue
	{
		private readonly decimal amount;

		private readonly object tag;

		public AmountValue(decimal amount, object tag)
		{
			this.amount = amount;
			this.tag = tag;
		}

		public decimal GetAmount()
		{
			return this.amount;
		}

		public object GetTag()
		{
			return this.tag;
		}
	}
}
