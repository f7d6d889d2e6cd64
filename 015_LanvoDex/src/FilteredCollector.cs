/*
 * Collects builder items that are not yet in the target collection. LayoutBlock items become
 * ElementAcceptor spans on the context and are not collected. Other items are collected only if
 * the handler chain built from the context accepts them; otherwise an InvalidOperationException is
 * thrown. Afterwards, each LayoutItem2 among builder.Items() is passed to AddPageBreak. Collect
 * always returns true.
 */
using System;
using System.Security;
using LanvoDex.Actions;

internal class FilteredCollector : PageLayoutBase
{
	private ElementHandler handler;

	internal FilteredCollector(LayoutContext2 context)
		: base(context)
	{
		handler = DecoratorChainFactory.BuildChain(context);
	}

	protected override bool Collect(PageLayoutBuilder builder, ElementCollection3 collected)
	{
		bool result = true;
		PageLayoutBase.ProcessContents(builder, collected);
		foreach (ItemLocation item in builder)
		{
			// Items already collected are skipped, so duplicates across passes are not handled
			// twice.
			if (!collected.ContainsItem(item))
			{
				LayoutBlock block = item.get_Item() as LayoutBlock;
				if (block != null)
				{
					AddBlock(block);
					continue;
				}
				if (!handler.Handle(item.get_Item()))
				{
					throw new InvalidOperationException(PdfNamedAction.b("뢏ᇊ臟ꎶ횫礯㮆◗䊓戝粟ᐑ᛫䫟듎느뺳㾵92ꐄ烆蹈덊௬Ⰴ浖咘倚㦜输ヲ迤ꚦꦨᵪᇬꬮ녰ꢲힴ䞶戸㾺Ꮌ挾꠴쒆좈㪊行免웎볐␒└蚖蚘㪚苜蒞ᤠអ礤㦦묨ⶪ숬䆮墰ॲ澴渶券뾺ꆼ첾쓀䳂Ⳅⷆ磈锊竌秎ꪐ뮒媔뺖㞘掚禜졞捠ㆢ⓴⋶㛸箺灼蚾뢀쓂ࢄ쒆脈缊⒌㧎㸐⚒絔Ⱙक़ᅚ驜㸞㻠烢폤ཆ᷈席㾬듮僰崲ࡴ끶涸쾺㖼걾甀瞂䧄鯆뎈勊톌坎粐帒㪔댖䚘垚⚜畞滠뵢皤蚦と憪昬즮켰峲剴脶㢸痺跼ྂ㢄㟆㽈詊䯌᷎쿐⇒誔켖䣘㻚턜ῐ⿒贔겖ᗘ默У曤幦䍨է忪њ֬⯮엠귢다뿦稨쏪섬턮隰ꬲ㷴霶䇸㳺Ẽ謾鷀젂㫄ẆᯈᏊ皌罎䡐휒㷔ถ䋘탚᳜㫞骠씢鷤苦㮨Ԫ⪬⺮ተ屲嗴䇶쫸찺޼㏾풀Ⴂ䧄窆烈䫊颌碎떐ᔒ研苖ᘘ莚浜࡞⻠脢楤ﭦﯨ莪味夬샮돰慲靴密剸㨺㪼Ꞟ覠꺢䪤÷Ἢ᳨㫪饬씮淰틲㪴髶浸퓺⻼놾闀沂ᧄࣆ너Җ뎌鏎걐苒欔穖湘삚떜滞䮠׽㞤㷦⧨橪⻬᪮⅐䰒Ṕ閖垘籚Қ箞稠톢狄羦瞨数瞪潬㓮买䚲纴諷ૺ꾼⪾纀诂攄뫆㷈뉊䁌䳎드늒妔蟖⚘㿚痜㟞놠햢네鎦뒨鞪Ꞡ鹮⃰➲◴塶巸룺ΩΙ䳾縀Ⱂ媄㥆挈勊盌啎㎐撒뷔땖ຘ筚ᱜ፞풠僢盤퇦轨繪㚬羮", 18));
				}
				collected.Add(item);
			}
		}
		if (builder.Items() != null)
		{
			foreach (ItemLocation item2 in builder.Items())
			{
				if (!(item2.get_Item() is LayoutItem2 sec))
				{
					continue;
				}
				AddPageBreak(sec);
			}
		}
		return result;
	}

	private void AddBlock(LayoutBlock block)
	{
		Context.Spans().Add(new ElementAcceptor(block));
	}
}
