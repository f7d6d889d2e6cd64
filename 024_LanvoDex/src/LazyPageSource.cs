internal partial class LazyPageSource : SourceBase, IPageSource {

	public LazyPageSource(EmbeddedFontSource fontSource) {
		// Bounds and count share lockBounds, while size has its own lock.
		this.lockBounds = new object();
		this.lockSize = new object();
		// double.MinValue marks the zoom and depth caches as not yet read, so a read value that is
		// itself double.MinValue is fetched again on every call.
		this.zoomCache = double.MinValue;
		this.depthCache = double.MinValue;
		this.source = fontSource;
	}

	public string GetTitle() {
		return this.title;
	}

	public void SetTitle(string value) {
		this.title = value;
	}

	public string GetSubject() {
		return this.subject;
	}

	public void SetSubject(string value) {
		this.subject = value;
	}

	public string GetAuthor() {
		return this.author;
	}

	public void SetAuthor(string value) {
		this.author = value;
	}

	public double GetWidth() {
		return this.width;
	}

	public void SetWidth(double value) {
		this.width = value;
	}

	public double GetHeight() {
		return this.height;
	}

	public void SetHeight(double value) {
		this.height = value;
	}

	public double GetX() {
		return this.x;
	}

	public void SetX(double value) {
		this.x = value;
	}

	public double GetY() {
		return this.y;
	}

	public void SetY(double value) {
		this.y = value;
	}

	public double GetOpacity() {
		return this.opacity;
	}

	public void SetOpacity(double value) {
		this.opacity = value;
	}

	/// <summary>
	/// Reads kzy from the helper result once and caches it; no lock is taken, so concurrent first
	/// calls may each read it.
	/// </summary>
	public override double GetZoom() {
		if ((this.zoomCache == double.MinValue)) {
			this.zoomCache = this.__n4fc82b26aecb47d2868c4efb().kzy;
		}
		return this.zoomCache;
	}

	/// <summary>
	/// Same caching as GetZoom, using kzw.
	/// </summary>
	public override double GetDepth() {
		if ((this.depthCache == double.MinValue)) {
			this.depthCache = this.__n4fc82b26aecb47d2868c4efb().kzw;
		}
		return this.depthCache;
	}

	public double GetLeft() {
		return this.left;
	}

	public void SetLeft(double value) {
		this.left = value;
	}

	public double GetRight() {
		return this.right;
	}

	public void SetRight(double value) {
		this.right = value;
	}

	/// <summary>
	/// Double-checked locking: the outer null test skips the lock once bounds exist, and the inner
	/// one stops a thread that waited on the lock from building them again. A ReadOnlySource yields
	/// an empty Rect; otherwise elements 0 to 3 of the qmg array become the four Rect arguments in
	/// that order. Setting bounds to null makes the next call build them again.
	/// </summary>
	public override Rect GetBounds() {
		if ((this.bounds == null)) {
			object lockObject = this.lockBounds;
			System.Threading.Monitor.Enter(lockObject);
			try {
				if ((this.bounds == null)) {
					if ((this.source is ReadOnlySource)) {
						this.bounds = new Rect();
					}
					else {
						this.bounds = new Rect(this.source.__n98a3ab7c340e8a033e7b37b6().agif().qmg()[0], this.source.__n98a3ab7c340e8a033e7b37b6().agif().qmg()[1], this.source.__n98a3ab7c340e8a033e7b37b6().agif().qmg()[2], this.source.__n98a3ab7c340e8a033e7b37b6().agif().qmg()[3]);
					}
				}
			}
			finally {
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		return this.bounds;
	}

	public override void SetBounds(Rect value) {
		this.bounds = value;
	}

	/// <summary>
	/// Same pattern as GetBounds under its own lock, built from the amat result.
	/// </summary>
	public override Dimensions GetSize() {
		if ((this.size == null)) {
			object lockObject = this.lockSize;
			System.Threading.Monitor.Enter(lockObject);
			try {
				if ((this.size == null)) {
					if ((this.source is ReadOnlySource)) {
						this.size = new Dimensions();
					}
					else {
						this.size = new Dimensions(this.source.__n98a3ab7c340e8a033e7b37b6().agie().amat());
					}
				}
			}
			finally {
				System.Threading.Monitor.Exit(lockObject);
			}
		}
		
		return this.size;
	}

	public override void SetSize(Dimensions value) {
		this.size = value;
	}

	public override uint GetCount() {
		if ((this.count == 0))
		{
			object lockObject = this.lockBounds;
			System.Threading.Monitor.Enter(lockObject);
			try
			{
				if ((this.count == 0))
				{
					if ((this.source is ReadOnlySource))
					{
						this.count = 1000;
					}
					else
					{
						// The count is the truncated reciprocal of amat()[0]: 0.001 gives 1000 and
						// 0.3 gives 3. Any value above 1 gives 0, which leaves the cache looking
						// unset, so the next call computes it again.
						this.count = ((uint)(1D / this.source.__n98a3ab7c340e8a033e7b37b6().agie().amat()[0]));
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(lockObject);
			}
		}

		return this.count;
	}

	public override void SetCount(uint value) {
		this.count = value;
	}

	/// <summary>
	/// Tags are identified by the hash of their tqe value and anything else by its own hash; a null
	/// argument throws on GetHashCode.
	/// </summary>
	public override int Identify(Equatable other) {
		FontTableTags tags = (other as FontTableTags);
		if ((tags == null)) {
			return other.GetHashCode();
		}
		return tags.tqe().GetHashCode();
	}

	/// <summary>
	/// A nonzero base comparison wins. Otherwise a handle found for other supplies the result, and
	/// a read-only source or a missing handle leaves it at zero.
	/// </summary>
	public override double Compare(Equatable other) {
		double result = base.__n0b918943df0962bc7a1824c0(other);
		if ((result != 0D)) {
			return result;
		}
		if ((this.source is ReadOnlySource)) {
			return result;
		}
		Handle handle = this.source.__n6b51d431df5d7f141cbececc(other);
		if ((handle == null)) {
			return result;
		}
		return handle.trd();
	}
}
