/*
 * Wraps a page together with one dictionary and, once at construction, pulls three further
 * dictionaries out of it, which the three accessors then return unchanged.
 */
using LanvoDex;
using LanvoDex.Actions;

internal class ActionNode
{
	private PdfPageBase page;

	private PdfDictionary2 dictionary;

	private PdfDictionary2 next;

	private PdfDictionary2 previous;

	private PdfDictionary2 first;

	internal ActionNode(PdfPageBase page, PdfDictionary2 dictionary)
	{
		checked
		{
			this.page = page;
			this.dictionary = dictionary;
			// A null dictionary leaves next, previous and first all null, and any looked-up value
			// that is not a PdfDictionary2 also ends up null through the as cast.
			if (this.dictionary != null)
			{
				next = this.dictionary.ᜈ(PdfNamedAction.b("ǂȄṆ̘ᙊᤎ᩾₲ゴ㈶㕸㙺㑼㕾㉀搂㉄ⴆ湈摊こ唾ねけ崲猴", 18)) as PdfDictionary2;
				if (this.dictionary != null)
				{
					previous = this.dictionary.ᜈ(PdfNamedAction.b("ǂȄṆ̘ᙊᤎ᩾₲ゴ㈶㕸㙺㑼㕾㉀搂㉄ⴆ湈摊こ唾ねけ崲猴", 18)) as PdfDictionary2;
					if (this.dictionary != null)
					{
						first = this.dictionary.ᜈ(PdfNamedAction.b("ǂȄṆ̘ᙊᤎ᩾₲ゴ㈶㕸㙺㑼㕾㉀搂㉄ⴆ湈摊こ唾ねけ崲猴", 18)) as PdfDictionary2;
					}
				}
			}
		}
	}

	internal PdfDictionary2 NextAction()
	{
		return next;
	}

	internal PdfDictionary2 PreviousAction()
	{
		return previous;
	}

	internal PdfDictionary2 FirstAction()
	{
		return first;
	}
}
