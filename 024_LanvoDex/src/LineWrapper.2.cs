/*
 * Steps index agxg through the span list agxj while adding each span's width to the running total
 * agxf and comparing it with the limit agxh. A break-line span is consumed and reports true. A
 * wider span first triggers the agxh overload before its width is added. SplitToken cuts a word
 * where its measured width first passes the limit, and the fit test allows 0.02 above the limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
internal partial class LineWrapper : LineLayoutBase
{
    public LineWrapper(LayoutContext3 A_0) : base(A_0)
    {
    }
    protected override void __n5feceb66ffc86f38d952786c()
    {
        // Once the running total already exceeds the limit, the base step is skipped.
        if (agxf > agxh)
        {
            return;
        }
        base.__n5feceb66ffc86f38d952786c();
    }
    protected override bool AdvanceSpan()
    {
        LayoutSpan span = (LayoutSpan)agxj[agxg];
        if (span.__n670671cd97404156226e5079() == LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.BreakLine)
        {
            agxf += span.__ne7f6c011776e8db7cd330b54();
            agxg++;
            return true;
        }
        if (span.__ne7f6c011776e8db7cd330b54() > agxh)
        {
            __n6b86b273ff34fce19d6b804e(agxh);
        }
        LayoutSpan current = (LayoutSpan)agxj[agxg];
        agxf += current.__ne7f6c011776e8db7cd330b54();
        agxg++;
        return false;
    }

	private static TextToken[] SplitToken(TextToken A_0, double A_1)
	{
		// Space tokens are never split: they come back in the first slot with null in the second.
		if (A_0.__n4ec9599fc203d176a301536c() == LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.Space)
		{
			TextToken[] unchanged = new TextToken[2];
			unchanged[0] = A_0;
			return unchanged;
		}
		System.Text.StringBuilder headBuilder = new System.Text.StringBuilder();
		System.Text.StringBuilder tailBuilder = new System.Text.StringBuilder();
		bool overflow = false;
		System.Collections.IEnumerator enm = new CharEnumerable(A_0.ToString()).GetEnumerator();
		try
		{
			while (enm.MoveNext())
			{
				int num = (int)enm.Current;
				if (overflow)
				{
					tailBuilder.Append(CharUtil.aeqf(num));
					continue;
				}
				// The head plus the next character is measured. If each character measured 4
				// against a limit of 10, "abcd" would give head "ab" and tail "cd". A first
				// character that alone is too wide still goes to the head, so the head is never
				// empty.
				TextToken candidate = CreateToken(A_0, headBuilder + CharUtil.aeqf(num));
				double num2 = candidate.__n2c624232cdd221771294dfbb();
				if (num2 > A_1)
				{
					if (headBuilder.Length == 0)
					{
						headBuilder.Append(CharUtil.aeqf(num));
					}
					else
					{
						tailBuilder.Append(CharUtil.aeqf(num));
					}
					overflow = true;

					continue;
				}

				headBuilder.Append(CharUtil.aeqf(num));
			}
		}
		finally
		{
			System.IDisposable disposable = enm as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}

		}

		TextToken[] parts = new TextToken[2];
		parts[0] = CreateToken(A_0, headBuilder.ToString());
		TextToken tail = null;
		// The tail stays null when every character fits.
		if (tailBuilder.Length != 0)
		{
			tail = CreateToken(A_0, tailBuilder.ToString());
		}

		parts[1] = tail;
		return parts;
	}

	private static TextToken CreateToken(TextToken A_0, string A_1)
	{
		// Each piece keeps the original token's wax() value and token type.
		WordToken token = new WordToken(A_0.wax(), A_1, A_0.__n4ec9599fc203d176a301536c());
		return token;
	}

	protected override bool __n5feceb66ffc86f38d952786c(double A_0)
    {
        // With a limit of 100, a total of 99.99 plus 0.02 gives 100.01, which still fits because
        // of the 0.02 allowance.
        return agxf + A_0 > agxh + 0.02;
    }
}
