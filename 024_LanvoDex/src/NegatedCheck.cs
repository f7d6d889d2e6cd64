/*
 * Inverts a wrapped check, accepting exactly the fit contexts the inner check rejects.
 */
using LanvoDex.Actions;

internal partial class NegatedCheck : CompositeCheckBase, ICheck
	{
		public NegatedCheck(ICheck A_0)
		{
			this.inner = A_0;
		}

		public override bool Accepts(FitContext A_0)
		{
			return !this.inner.Accepts(A_0);
		}

		public override string ToString()
		{
			int index = 17;
			// Text is a looked-up prefix plus the inner check's text.
			return PdfNamedAction.GetString(string.Empty, index) + this.inner;
		}
	}
