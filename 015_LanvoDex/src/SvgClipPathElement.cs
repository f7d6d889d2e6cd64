/*
 * Supplies a GraphicsPath and an SvgClipRule to the PdfDictionary base through overridden getters,
 * and fills ten inherited ArrayList fields with strings produced by PdfNamedAction.b at
 * construction. GetPath returns the same GraphicsPath each time, so a caller that adds figures to
 * it changes this element's path.
 */
using System.Drawing.Drawing2D;
using System.Collections;
using LanvoDex.General.Paper.Svg.Rendering;

internal class SvgClipPathElement : PdfDictionary
{
private LanvoDex.General.Paper.Svg.Rendering.SvgClipRule clipRule;

public override LanvoDex.General.Paper.Svg.Rendering.SvgClipRule GetClipRule()
{
return this.clipRule ;
}

/// <summary>
/// Created by the field initializer, before the constructor body runs, so each element owns a
/// separate GraphicsPath from the start and GetPath does not hand out a copy.
/// </summary>
private System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

public override System.Drawing.Drawing2D.GraphicsPath GetPath()
{
return this.path ;
}


public SvgClipPathElement()
{
// Each ArrayList copies the strings in array order, replacing whatever the field held before.
// Every call in this constructor passes 6 as the second argument, and all ten lists are rebuilt
// for each new instance, so the decoding runs on every construction. Entry counts are 5, 3, 7, 5,
// 2, 3, 4 and 10 for ᜊ through ggi; code that reads these lists by index depends on that order.
this.ᜊ = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("饰是޶ߺ৸୺\u0c7a۴\u0d75\u0d7c۸", 6), LanvoDex.Actions.PdfNamedAction.b("೐\u0cd0ⴒ ਒ᬒ\u1b50ᢒ㐒㤒௒", 6), LanvoDex.Actions.PdfNamedAction.b("\u10e1\u1061ᤑሡᒡᐡᘡᔡᜡᐡᘡᔡᴡᰡᠡᤡሡ", 6), LanvoDex.Actions.PdfNamedAction.b("垀好址址址垀垀址", 6), LanvoDex.Actions.PdfNamedAction.b("ㇳ㋳ㇳㇳ㏳ㇽㇽ㏳", 6)});
this.ᜋ = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("㭲㱲㽲㹲", 6), LanvoDex.Actions.PdfNamedAction.b("䭾䩾䅾義䩾䭾䱾䥾䡾䝾䙾䕾䑾\u4dbe䵾", 6), LanvoDex.Actions.PdfNamedAction.b("䁬䄬䠬䐬", 6)});
this.ᜌ = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("丏久义丏丏义义⁚⁀⁏⁂⁁的", 6), LanvoDex.Actions.PdfNamedAction.b("䣥噢䣥䣥㚥㋧䣥噢䣥", 6), LanvoDex.Actions.PdfNamedAction.b("⏽⏿╽⏝═⏝", 6), LanvoDex.Actions.PdfNamedAction.b("㲕㶕㲕㲕㲕㲕㶕\u3495㲕㶕㲕㶕㲕㲕", 6), LanvoDex.Actions.PdfNamedAction.b("\u3cd3ㄳ㘳㌳\u3cf3ㄳ㘳㌳\u3cd3ㄳ㘳㌳㜳㈳", 6), LanvoDex.Actions.PdfNamedAction.b("㔍\u3449㠍㘍ㄍ㔍\u3449㠍㘍ㄍ㼍㬍㰍㠍㘍", 6), LanvoDex.Actions.PdfNamedAction.b("㓷㛷㕷㗷㓷㛷㕷", 6)});
this.ᜍ = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("㨽㐽㜽㤽㚽㞽", 6), LanvoDex.Actions.PdfNamedAction.b("䵫寫䵫䵫䵫", 6), LanvoDex.Actions.PdfNamedAction.b("ⱷⱷⱷⱷⱷⱷⱷⱷⱷ", 6), LanvoDex.Actions.PdfNamedAction.b("⼱⬱ⰱ⨱✱円≱⸱⤱⌱极紱", 6), LanvoDex.Actions.PdfNamedAction.b("༪ༀༀ༪༪༪༪ༀༀ༪ༀ༪༪", 6)});
this.ᜎ = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("ଟ\u0b24\u0b24ୟ\u0b24ଟ\u0b24ଟୟ୬\u0b24ଟଟୟଢ଼", 6), LanvoDex.Actions.PdfNamedAction.b("衽谼褼襼裼襼裼襼裼襼裼襼谼裼襼谼", 6)});
this.ggg = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("晞滞晞曞扞晞滞晞曞扞", 6), LanvoDex.Actions.PdfNamedAction.b("⣷⣿⣷⣇⣷⣿⣷⣇⣷", 6), LanvoDex.Actions.PdfNamedAction.b("⅔⅝⅔⅜⅞⅒⅜⅝⅔⅝", 6)});
this.ggh = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("ᩢ᩹᩹ᩢ\u1a79ᩢ᩹᩹\u1a79\u1a79ᩢ᩹᩹ᩢ᩹᩹᩹᩹", 6), LanvoDex.Actions.PdfNamedAction.b("ᜌᜐᜌᜋᜐᜌᜋᜐᜌᜋᜐ", 6), LanvoDex.Actions.PdfNamedAction.b("ؽئؽ؛ئؽ؛ؽئ", 6), LanvoDex.Actions.PdfNamedAction.b("〄〆〆〆〆〆〆〄〆", 6)});
this.ggi = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("⎛⎌⚌⎛⎌⚌⎛⎌⚌⎛⚌", 6), LanvoDex.Actions.PdfNamedAction.b("㏬㗬㏬㗬㗬㏬㏬㗬㏬㏬㗬㗬㏬㗬", 6), LanvoDex.Actions.PdfNamedAction.b("\u3775㽕㳑㳑\u3775㽕㳑㳑㳑\u3775\u3775㽕㽕\u3775\u3775\u3775㳑㳑\u3775\u3775", 6), LanvoDex.Actions.PdfNamedAction.b("㼊㬊㰊㠊㘊㔊", 6), LanvoDex.Actions.PdfNamedAction.b("㔋㠋㔋㠋\u3cf2㔋㔋\u3cf2\u3cf2㠋", 6), LanvoDex.Actions.PdfNamedAction.b("㌺㜺\u3cfa㘺㄀㈺㄀", 6), LanvoDex.Actions.PdfNamedAction.b("♇❯❯", 6), LanvoDex.Actions.PdfNamedAction.b("ɕɃ\u0249ɏ\u0249ɏɏɏɏɏɏɏɏɏɏɏ", 6), LanvoDex.Actions.PdfNamedAction.b("ʟɉɉʎɉʬɉɉ\u0380ɉɉ", 6), LanvoDex.Actions.PdfNamedAction.b("द१立१", 6)});
// Most entries of this list, and every entry of the next, come from empty first arguments; each
// still takes its slot, so list lengths and indexes do not depend on what those calls return.
this.ggj = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("谿讟讟讔", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("頭ꦯ둯鎯铯\u0470넯\u0470頯궯餯쾯\u0470餯梯쾯프\u0470", 6), LanvoDex.Actions.PdfNamedAction.b("홬\uae6c홬핬숬", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6)});
this.ggk = new System.Collections.ArrayList(new string[] {LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6)});
}
}
