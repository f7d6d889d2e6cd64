/*
 * Holds text bounds per page (one dictionary per page, mapping text to its rectangle), three
 * flags, and an optional source. The interface call forwards to the source, or returns a fixed
 * default when there is none. GetTextByLocation lazily builds and caches a reverse map from each
 * rectangle's top-left corner to its text. Dispose clears both collections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class TextBoundsContext : sprḟ, IDisposable {
	public TextBoundsContext()
		: this(null) {
	}

	public void Dispose() {
		// The setter keeps the caller's list reference, so this empties that same list.
		if (this.boundsByPage != null) {
			this.boundsByPage.Clear();
		}
		if (this.textByLocation != null) {
			this.textByLocation.Clear();
			this.textByLocation = null;
		}
	}

	public TextBoundsContext(sprḟ A_0) {
		this.source = A_0;
	}

	[SpecialName]
	public bool GetFirstFlag() {
		return this.firstFlag;
	}

	[SpecialName]
	public void SetFirstFlag(bool A_0) {
		this.firstFlag = A_0;
	}

	[SpecialName]
	public bool GetSecondFlag() {
		return this.secondFlag;
	}

	[SpecialName]
	public void SetSecondFlag(bool A_0) {
		this.secondFlag = A_0;
	}

	[SpecialName]
	public bool GetThirdFlag() {
		return this.thirdFlag;
	}

	[SpecialName]
	public void SetThirdFlag(bool A_0) {
		this.thirdFlag = A_0;
	}

	[SpecialName]
	public List<Dictionary<string, RectangleF>> GetBoundsByPage() {
		return this.boundsByPage;
	}

	[SpecialName]
	public void SetBoundsByPage(List<Dictionary<string, RectangleF>> A_0) {
		this.boundsByPage = A_0;
	}

	[SpecialName]
	public Dictionary<PointF, string> GetTextByLocation() {
		// Once built, the cached map is returned even if the page bounds are later replaced; only
		// Dispose resets it.
		if (this.textByLocation != null) {
			return this.textByLocation;
		}
		// Without page bounds this returns null and caches nothing, so a call after
		// SetBoundsByPage still builds the map.
		if (this.boundsByPage == null) {
			return this.textByLocation;
		}
		this.textByLocation = new Dictionary<PointF, string>();
		for (int i = 0; i < this.GetBoundsByPage().Count; i++) {
			using (Dictionary<string, RectangleF>.Enumerator enumerator = this.GetBoundsByPage()[i].GetEnumerator()) {
				while (enumerator.MoveNext()) {
					KeyValuePair<string, RectangleF> current = enumerator.Current;
					RectangleF value = current.Value;
					string key = current.Key;
					PointF key2 = new PointF(value.X, value.Y);
					// When several texts share a top-left corner, the one from the earliest page,
					// and first in that page's enumeration, is kept.
					if (!this.textByLocation.ContainsKey(key2)) {
						this.textByLocation.Add(key2, key);
					}
				}
			}
		}
		return this.textByLocation;
	}

	public sprᤠ GetSource() {
		if (this.source == null) {
			return sprᩆ.iqn;
		}
		return this.source.ᜀ();
	}

	sprᤠ sprḟ.ᜀ() {
		return this.GetSource();
	}

	private readonly sprḟ source;
	private List<Dictionary<string, RectangleF>> boundsByPage;
	private Dictionary<PointF, string> textByLocation;
	private bool firstFlag;
	private bool secondFlag;
	private bool thirdFlag;
}
