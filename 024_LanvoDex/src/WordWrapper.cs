/*
 * Breaks layout spans into lines no wider than agyl. ConsumeLineBreak adds the width of the span
 * at spanIndex and advances past it, returning true only for explicit line breaks. SplitToken cuts
 * a text token into the longest measured prefix that fits a width and the remainder.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordWrapper : LineLayouter {
  public WordWrapper(IRouter router)
  : base(router) {
  }

  protected override void __n5feceb66ffc86f38d952786c() {
    // The base step runs only while the accumulated width is still within agyl.
    if (currentWidth <= agyl) {
      base.__n5feceb66ffc86f38d952786c();
    }
  }

  protected override bool ConsumeLineBreak() {
    var textToken = (LayoutSpan) agyn[spanIndex];
    if (textToken.__n670671cd97404156226e5079() == BasicLayoutSpanType.BreakLine) {
      currentWidth += textToken.__ne7f6c011776e8db7cd330b54();
      spanIndex++;
      return true;
    }

    // A span wider than the line is handed to __n6b86b273ff34fce19d6b804e, and the span at
    // spanIndex is read again afterward, so any change made by that call is what gets counted.
    if (textToken.__ne7f6c011776e8db7cd330b54() > agyl) {
      __n6b86b273ff34fce19d6b804e(agyl);
    }

    var nextToken = (LayoutSpan) agyn[spanIndex];
    currentWidth += nextToken.__ne7f6c011776e8db7cd330b54();
    spanIndex++;
    return false;
  }

  private static TextToken[] SplitToken(TextToken token, double maxWidth) {
    // Space tokens are never split; they come back whole with a null second part.
    if (token.__n4ec9599fc203d176a301536c() == TextTokenType.Space) {
      var spaceResult = new TextToken[2];
      spaceResult[0] = token;
      return spaceResult;
    }

    var fittingText = new StringBuilder();
    var restText = new StringBuilder();
    var fillRestText = false;

    foreach (int code in new CharEnumerator(token.ToString())) {
      if (fillRestText) {
        restText.Append(CharCodeMapper.aerk(code));
        continue;
      }

      // Each step measures the whole prefix plus the next character; with maxWidth 20 and each
      // character measuring 8, "ab" (16) fits and "abc" (24) does not, leaving "c" as the rest.
      var width = CreateToken(token, string.Concat(fittingText, CharCodeMapper.aerk(code))).__n2c624232cdd221771294dfbb();
      if (width <= maxWidth) {
        fittingText.Append(CharCodeMapper.aerk(code));
        continue;
      }

      // At least one character always goes into the first part, even if it alone is too wide, so
      // each split makes progress.
      if (fittingText.Length == 0) {
        fittingText.Append(CharCodeMapper.aerk(code));
      } else {
        restText.Append(CharCodeMapper.aerk(code));
      }

      fillRestText = true;
    }

    var result = new TextToken[2];
    result[0] = CreateToken(token, fittingText.ToString());
    // The second entry is null when the entire token fits.
    result[1] = restText.Length != 0
    ? CreateToken(token, restText.ToString())
    : null;
    return result;
  }

  private static TextToken CreateToken(TextToken source, string text) {
    return new TextWordToken(source.wcc(), text, source.__n4ec9599fc203d176a301536c());
  }

  protected override bool __n5feceb66ffc86f38d952786c(double width) {
    // Overflow is reported only beyond a 0.02 tolerance: with agyl 100, a total of 100.01 fits but
    // 100.03 does not.
    return currentWidth + width > agyl + 0.02;
  }
}
