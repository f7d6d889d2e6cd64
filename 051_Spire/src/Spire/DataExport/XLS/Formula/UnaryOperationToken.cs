/*
 * Holds, in a static table, the text for the two prefix and two postfix hyperlink token codes,
 * plus a list of operator characters; each instance's a() looks its own code up in that table.
 */
using System.Collections.Generic;
using Spire.DataExport.XLS.Formula;
using Spire.DataExport.CollectionEditors;

namespace Spire.DataExport.XLS.Formula
{
	/// <summary>
	/// Unary operation
	/// </summary>
	internal class UnaryOperationToken : sprds
	{
		public static readonly System.Collections.Hashtable OperationTexts;
		public static readonly System.Collections.ArrayList OperatorChars;

		static UnaryOperationToken()
		{
			int val = 8;

			OperationTexts = new System.Collections.Hashtable();

			OperatorChars = new System.Collections.ArrayList();

            // Keys are stored as int, and both prefix codes share one text while both postfix
            // codes share the closing one.
            OperationTexts[(int)FormulaTokenCode.PrefixHyperlink] = HyperlinksCollectionEditor.b("HYPERLINK(", val);
            OperationTexts[(int)FormulaTokenCode.PrefixHyperlink2] = HyperlinksCollectionEditor.b("HYPERLINK(", val);
            OperationTexts[(int)FormulaTokenCode.PostfixHyperlink] = HyperlinksCollectionEditor.b(")", val);
            OperationTexts[(int)FormulaTokenCode.PostfixHyperlink2] = HyperlinksCollectionEditor.b(")", val);

            OperatorChars.AddRange(new char[] { '+', '-', '%', '(', ')' });
		}

		public UnaryOperationToken(FormulaTokenCode c)
			: base(c, 1, FormulaTokenType.Unary)
		{
		}

		public override string a()
		{
			// Yields null for a code that has no entry.
			return (OperationTexts[n()] as string);
		}
	}
}
