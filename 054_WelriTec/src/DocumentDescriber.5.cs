/*
 * Turns texture styles and section settings into strings of control tokens. Each token joins the
 * shared controlPrefix to a string decoded by ClipboardData.b. GetTexturePattern is a pure lookup
 * that returns one such token for a texture style. WriteSectionProperties gathers the tokens for
 * one section in a local TextBuffer in a fixed order, inserts the text from WritePageSetup, and
 * then copies the result and a line break into the buffer returned by GetTableBuffer. Nothing is
 * kept between calls apart from what is written into that buffer.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
	/// <summary>
	/// Returns the token for one texture style, or an empty string for any style without a case. A
	/// caller can therefore append the result without first checking for a match. Each call builds
	/// a new string and caches nothing.
	/// </summary>
	private string GetTexturePattern(TextureStyle textureStyle)
	{
		// Whole percentages, the dark and plain line patterns and the half-step percentages such
		// as 2.5 or 97.5 each have their own case. A TextureStyle member with no case here falls
		// to the empty result.
		switch (textureStyle)
		{
		case TextureStyle.Texture5Percent:
			return controlPrefix + ClipboardData.b("\u0369ᤘ㔚兜㹞Ⱡᵢᅤ㑦彨押䝬Ɱ౮䥰偲䅴┶း㱺䕼⥾灀歂ᡄ䵆Ȉ喊祌䅎㙐噒獔̖蝘^", 5);
		case TextureStyle.Texture10Percent:
			return controlPrefix + ClipboardData.b("᱑ᥓ㔕冗㸙ⱤⰞᵠᅢ㑤廦按䝪Ƭ౰䥲側", 5);
		case TextureStyle.Texture20Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓㠕儗㴙ப⡜䵞偠㝢䩤唦嵨乪୬叮८慰料᡼吾畀求᥄㉆ገ楊桌剎", 5);
		case TextureStyle.Texture25Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ა冗㸙Ʀⱜⵞᵠᅢ㑤廦按䝪Ƭ౰䥲側䅶ါ㹸区歼ᡀើ求᥄㉆ገ楊桌剎^", 5);
		case TextureStyle.Texture30Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓㠕冗㸙ƨ", 5);
		case TextureStyle.Texture40Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓㠕冗㸙ƨⱜⴞᵠᅢ㑤廦ʨ౪噬呮", 5);
		case TextureStyle.Texture50Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓㠕冗㸙ƨⱜⴞᵠᅢͤ", 5);
		case TextureStyle.Texture60Percent:
			return controlPrefix + ClipboardData.b("℩ᵱ㠕儗㴙ƨⱜⴞᵠᅢ㑤廦按䝪Ƭ౰䥲側", 5);
		case TextureStyle.Texture70Percent:
			return controlPrefix + ClipboardData.b("℩ᵱ㠕儗㴙ப⡜䵞偠㝢䩤唦嵨乪୬叮८慰料᡼吾畀求᥄㉆ገ楊桌剎", 5);
		case TextureStyle.Texture75Percent:
			return controlPrefix + ClipboardData.b("℩ᵱ㠕儗㴙ப᭜其⽠剢㥄嬦䑨", 5);
		case TextureStyle.Texture80Percent:
			return controlPrefix + ClipboardData.b("℩ᵱ㠕儗㴙ும䥜䵞偠Ƣ", 5);
		case TextureStyle.Texture90Percent:
			return controlPrefix + ClipboardData.b("℩ᵱ㠕儗㴙䭛㙝䝟ⵡ嵣⍥൨乪୬叮८慰", 5);
		case TextureStyle.TextureDarkHorizontal:
			return controlPrefix + ClipboardData.b("ℑ᱓ᰕ儗丙ƨⴜ䵞䝠呢䩤唦", 5);
		case TextureStyle.TextureDarkVertical:
			return controlPrefix + ClipboardData.b("℩ᵱᰕ儗丙ƨⴜ䵞偠㝢呤癦嵨乪୬叮८慰料᡼吾畀求᥄㉆ገ楊桌剎", 5);
		case TextureStyle.TextureDarkDiagonalDown:
			return controlPrefix + ClipboardData.b("ℕᵱ㠕儗さⱜᵞݠԢ", 5);
		case TextureStyle.TextureDarkDiagonalUp:
			return controlPrefix + ClipboardData.b("ℕᵱᤕ准法笜乞㝠䭢䍤", 5);
		case TextureStyle.TextureDarkCross:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ儗丙Ƨ⭛䵝䍟䵡嵣౥䥧偩䭫䝭䩯ಱ噳ɵ౷", 5);
		case TextureStyle.TextureDarkDiagonalCross:
			return controlPrefix + ClipboardData.b("ℕᵱᤕ准丙Ƨ⭛䵝㕟呡幣崥൧嵩⍫Ԭ", 5);
		case TextureStyle.TextureHorizontal:
			return controlPrefix + ClipboardData.b("ℑ᱓ጕᙗ⁙♛≝ܟ⽡", 5);
		case TextureStyle.TextureVertical:
			return controlPrefix + ClipboardData.b("℩ᵱጕᙗ⁙♛≝ܟ⽡⁣‥ၧ楩", 5);
		case TextureStyle.TextureDiagonalDown:
			return controlPrefix + ClipboardData.b("ℕᵱᤕᙗάマ㡞ԠԢ", 5);
		case TextureStyle.TextureDiagonalUp:
			return controlPrefix + ClipboardData.b("ℕᵱᤕᙗάマ㡞០", 5);
		case TextureStyle.TextureCross:
			return controlPrefix + ClipboardData.b("ℑ᱓ጕᙗά㥛ܝ⽟乡兣⅕ꍧ⑩䕬༮ȯ", 5);
		case TextureStyle.TextureDiagonalCross:
			return controlPrefix + ClipboardData.b("ℕᵱᤕᙗά㥛ܝ⽟乡兣⅕ꍧ", 5);
		// The half-step percentages are grouped after the line patterns rather than sorted among
		// the whole percentages, so look in both places before adding a value.
		case TextureStyle.Texture2Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张抙㵛⑝", 5);
		case TextureStyle.Texture7Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张扙㱛⑝噟ᝡ", 5);
		case TextureStyle.Texture12Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ长抙㵛⑝噟ᑡ源∥⑧䝪乬⹮ग़", 5);
		case TextureStyle.Texture15Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ长丙㙛⽝", 5);
		case TextureStyle.Texture17Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ长坙⭛㱝Ɵⱡᵣᙥ■", 5);
		case TextureStyle.Texture27Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ长坙㭛㵝៟ℤ⍦≨⭪", 5);
		case TextureStyle.Texture32Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ长坙㥛㵝៟⍡≣算⍷噹", 5);
		case TextureStyle.Texture35Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ᡡ≣", 5);
		case TextureStyle.Texture37Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟算⍷噹⅛", 5);
		case TextureStyle.Texture42Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ℤㅦ⅚شഢ㹬̮ح", 5);
		case TextureStyle.Texture45Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ℤݦ⽚୩㹬乮掰㑲ᥴ๶舸⥼挾㙀㝂┄㕆ై㙊㱌噎癐ᥒ㙔㥖嵘࡚︜佞儠匢䱤匦器", 5);
		case TextureStyle.Texture47Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ℤㅦ≨⍪چ⍮买㥲״", 5);
		case TextureStyle.Texture52Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ℤㅦ≨⭪⅚ˬ嵮䝰ٲਵ⽷ᙹ⽻≽≿⁁┃┅┇┉㉋㑍㕏", 5);
		case TextureStyle.Texture55Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ᡡ⅛籦ﵨㅪ乬⭮≰", 5);
		case TextureStyle.Texture57Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ℤ⽦≨歪ܬ乮鵰㹲", 5);
		case TextureStyle.Texture62Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ℤウ≨⽪⍬෮俰⍲", 5);
		case TextureStyle.Texture65Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ᡡ⅛籦ﵨㅪ", 5);
		case TextureStyle.Texture67Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟⍡≣算⍷噹⅛籦ﵨㅪ乬", 5);
		case TextureStyle.Texture72Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ᡡ≣", 5);
		case TextureStyle.Texture77Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟∠⍣", 5);
		case TextureStyle.Texture82Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ℤ∦⑨公⹮ग़ݰቲ⭴ቶ⭸乺⥼∾⅀", 5);
		case TextureStyle.Texture85Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ℤウ⭚歜㙞㥠ꅢ", 5);
		case TextureStyle.Texture87Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ℤウ≨歪乬⽮佰⑲", 5);
		case TextureStyle.Texture92Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ᡡ⅛籦ﵨㅪ乬⭮≰蹲叴⍶", 5);
		case TextureStyle.Texture95Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟∠⍣祦、兪ᵬ", 5);
		case TextureStyle.Texture97Pt5Percent:
			return controlPrefix + ClipboardData.b("ℑ᱓ᤕ张坙㭛㵝៟ᡡ≣⽦≨歪乬⽮", 5);
		// Any TextureStyle value without a case above lands here. Concatenating the empty string
		// adds nothing, so the caller's output simply lacks a texture token.
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Appends one section's properties to the table buffer as a single line. The order of the
	/// appends is the order of the tokens in the output, so moving a step changes the written text.
	/// </summary>
	private void WriteSectionProperties(Section section)
	{
		using TextBuffer stringBuilder = new TextBuffer();
		// Every section starts with this fixed token, ahead of all the conditional ones.
		stringBuilder.AppendText(controlPrefix + ClipboardData.b("㹑冓⽕", 2));
		// Only these four break kinds write a token. Any other SectionBreakType value writes none,
		// and the output then has no break token at all.
		switch (section.BreakCode)
		{
		case SectionBreakType.NoBreak:
			stringBuilder.AppendText(controlPrefix + ClipboardData.b("ﹱ", 2));
			break;
		case SectionBreakType.NewColumn:
			stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳䭵☷㥹", 2));
			break;
		case SectionBreakType.EvenPage:
			stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳䭵☷៹", 2));
			break;
		case SectionBreakType.Oddpage:
			stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳䭵☷ḃ", 2));
			break;
		}
		// Portrait writes nothing here. Only landscape adds a token.
		if (section.PageSetup.Orientation == PageOrientation.Landscape)
		{
			stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳奵⽷㹹䕻", 2));
		}
		// The else branch writes its own token for TopToBottom, and RightToLeft writes a different
		// one. Every other direction writes no direction token.
		if (section.TextDirection != TextDirection.TopToBottom)
		{
			if (section.TextDirection == TextDirection.RightToLeft)
			{
				stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳受?Uᑹ㙻%彽≿", 2));
			}
		}
		else
		{
			stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳䭵㱷㕹㱻᥽ᑿ", 2));
		}
		// These three tokens are written for every section, whatever its settings.
		stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳卵⽷㹹噻ᙽ=Ɀℿ乁", 2));
		stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳卵⽷㹹噻⅍", 2));
		stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳厵㑷㙹数", 2));
		// The page setup text goes after the fixed tokens and before the compatibility-dependent
		// ones, so it sits in the middle of the line.
		stringBuilder.AppendText(WritePageSetup(section.PageSetup));
		// This check is negated: the token is written when lvv reports DontVertAlignInTxbx as not
		// set.
		if (!section.Document.Settings.lvs().lvv(CompatibilityOptions.DontVertAlignInTxbx))
		{
			stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳叵", 2));
		}
		// Unlike the check above, this one writes its token when lvv reports the option as set.
		if (section.Document.Settings.lvs().lvv(CompatibilityOptions.DontBlnSbDbWid))
		{
			stringBuilder.AppendText(controlPrefix + ClipboardData.b("劳䭵㱷㹹≻≽㍿", 2));
		}
		// ToString is read here, inside the using scope, before the TextBuffer is disposed at the
		// end of the method.
		GetTableBuffer().AppendText(stringBuilder.ToString());
		// The newline follows the section text, so each call ends its own line in the table
		// buffer. GetTableBuffer is fetched again for this append.
		GetTableBuffer().AppendText(Environment.NewLine);
	}
}
