/*
 * Wraps lines by walking Spans from Cursor and adding each span's width to CurrentWidth. A word
 * wider than MaxWidth is cut into two spans, and the remainder is inserted right after it. Cutting
 * goes token by token, then code point by code point inside the token that overflows, measuring
 * each candidate.
 */
using System.Text;

using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class LineWrapper : sprᾊ {
	protected override void SkipLeadingSpaces() {
		if (this.CurrentWidth > this.MaxWidth) {
			return;
		}
		base.SkipLeadingSpaces();
	}

	/// <summary>
	/// Tokens go to the first half while the running width stays within A_0. The overflowing token
	/// is split at the remaining width, and later tokens go to the second half. If the second half
	/// stays empty, Spans is left as it was.
	/// </summary>
	private void SplitSpan(double A_0) {
		sprᾙ span = (sprᾙ)this.Spans[this.Cursor];
		if (span.SpanType() != BasicLayoutSpanType.Word) {
			return;
		}
		um word = (um)span;
		if (word.Width() <= this.MaxWidth) {
			return;
		}
		um first = new um();
		um second = new um();
		double width = 0.0;
		bool full = false;
		foreach (TextTokenBase token in word.Content()) {
			if (full) {
				second.Add((sprẶ)token);
				continue;
			}
			if (width + token.Width() <= A_0) {
				first.Add((sprẶ)token);
				width += token.Width();
				continue;
			}
			TextTokenBase[] parts = LineWrapper.SplitToken(token, A_0 - width);
			first.Add((sprẶ)parts[0]);
			if (parts[1] != null) {
				second.Add((sprẶ)parts[1]);
			}
			full = true;
		}
		if (second.Content().Count == 0) {
			return;
		}
		this.Spans[this.Cursor] = first;
		this.Spans.Insert(this.Cursor + 1, second);
	}

	/// <summary>
	/// A space token is never cut; it returns as the first part with a null second part. Otherwise
	/// the first part always keeps at least one code point, even when that code point alone is
	/// wider than A_1, so each split makes progress.
	/// </summary>
	private static TextTokenBase[] SplitToken(TextTokenBase A_0, double A_1) {
		if (A_0.Depth() == TextTokenType.Space) {
			TextTokenBase[] result = new TextTokenBase[2];
			result[0] = A_0;
			return result;
		}
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilder2 = new StringBuilder();
		bool split = false;
		foreach (int codePoint in new CodePointEnumerator(A_0.ToString())) {
			if (split) {
				stringBuilder2.Append(sprḽ.FromCodePoint(codePoint));
				continue;
			}
			TextTokenBase candidate = LineWrapper.CreateToken(A_0, stringBuilder.ToString() + sprḽ.FromCodePoint(codePoint));
			if (candidate.Width() <= A_1) {
				stringBuilder.Append(sprḽ.FromCodePoint(codePoint));
				continue;
			}
			if (stringBuilder.Length != 0) {
				stringBuilder2.Append(sprḽ.FromCodePoint(codePoint));
			}
			else {
				stringBuilder.Append(sprḽ.FromCodePoint(codePoint));
			}
			split = true;
		}
		TextTokenBase[] array = new TextTokenBase[2];
		array[0] = LineWrapper.CreateToken(A_0, stringBuilder.ToString());
		array[1] = (stringBuilder2.Length == 0) ? null : LineWrapper.CreateToken(A_0, stringBuilder2.ToString());
		return array;
	}

	private static TextTokenBase CreateToken(TextTokenBase A_0, string A_1) {
		return new TextToken(A_0.Context(), A_1, A_0.Depth());
	}

	protected override bool Fits(double A_0) {
		// Returns true when adding A_0 would exceed MaxWidth by more than 0.02.
		return this.CurrentWidth + A_0 > this.MaxWidth + 0.02;
	}

	protected override bool SkipSpace() {
		sprᾙ span = (sprᾙ)this.Spans[this.Cursor];
		// A break-line span is consumed and reported as true. Any other span is cut first if too
		// wide, then its possibly shortened width is added and false is returned.
		if (span.SpanType() == BasicLayoutSpanType.BreakLine) {
			this.CurrentWidth += span.SpanWidth();
			this.Cursor++;
			return true;
		}
		if (span.SpanWidth() > this.MaxWidth) {
			this.SplitSpan(this.MaxWidth);
		}
		sprᾙ current = (sprᾙ)this.Spans[this.Cursor];
		this.CurrentWidth += current.SpanWidth();
		this.Cursor++;
		return false;
	}
}
