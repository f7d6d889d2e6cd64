/// <summary>
/// Holds an element's extent, metrics, owner and container, and decides how a LayoutVisitor walks
/// it. Accept wraps base.fhx between two visitor calls, and the MetricSet checks decide whether
/// that walk happens and whether the owner is cleared afterward. CreateSnapshot starts from the
/// base snapshot, then gives the copy its own owner and container copies.
/// </summary>
class LayoutElement : Element, IVisitable {
  private Bounds2 extent;
  private MetricSet metrics;
  private LabelLocation owner;
  private Panel container;

  public Bounds2 Extent() {
    return this.extent;
  }

  public void SetExtent(Bounds2 value) {
    this.extent = value;
  }

  public MetricSet Metrics() {
    return this.metrics;
  }

  public void SetMetrics(MetricSet value) {
    this.metrics = value;
  }

  public LabelLocation Owner() {
    return this.owner;
  }

  public void SetOwner(LabelLocation value) {
    this.owner = value;
  }

  public Panel Container() {
    return this.container;
  }

  public void SetContainer(Panel value) {
    this.container = value;
  }

  public override void Accept(LayoutVisitor visitor) {
    // With no metrics, the element is always walked and its owner is kept.
    if (this.Metrics() == null) {
      visitor.__n4ec9599fc203d176a301536c(this);
      base.fhx(visitor);
      visitor.__n9400f1b21cb527d7fa3d3eab(this);
      return;
    }

    if (this.Metrics().smc(visitor.ezs)) {
      visitor.__n4ec9599fc203d176a301536c(this);
      base.fhx(visitor);
      visitor.__n9400f1b21cb527d7fa3d3eab(this);
      if (LabelLocation.ybp(this.Owner(), null)) {
        this.SetOwner((LabelLocation)null);
      }
      return;
    }

    // When sme fails, the element is skipped entirely, and only the owner may be cleared.
    if (!this.Metrics().sme(visitor.ezs)) {
      if (LabelLocation.ybp(this.Owner(), null)) {
        this.SetOwner((LabelLocation)null);
      }
      return;
    }

    // An sma of zero triggers setup: an smd count of 0 or 1 gives sma 1 and smb 1, while a count
    // of 3 gives sma 3, smb 1 and adds the element to ezr.
    if (this.Metrics().sma == 0) {
      int count = this.Metrics().smd(visitor.ezs);
      if (count <= 1) {
        this.Metrics().sma = 1;
        this.Metrics().smb = 1;
      } else {
        this.Metrics().sma = count;
        this.Metrics().smb = 1;
        visitor.ezr.Add((object)this);
      }
    }

    visitor.__n4ec9599fc203d176a301536c(this);
    base.fhx(visitor);
    visitor.__n9400f1b21cb527d7fa3d3eab(this);

    // The owner survives while sma exceeds smb, as with 3 over 1 right after setup.
    if (this.Metrics().sma > this.Metrics().smb) {
      return;
    }
    if (LabelLocation.ybp(this.Owner(), null)) {
      this.SetOwner((LabelLocation)null);
    }
  }

  /// <summary>
  /// MemberwiseClone shares the referenced extent, metrics, owner and container with the original.
  /// </summary>
  public LayoutElement ShallowCopy() {
    return (LayoutElement)this.MemberwiseClone();
  }

  public override ChartElement CreateSnapshot() {
    LayoutElement copy = (LayoutElement)base.CreateSnapshot();
    if (LabelLocation.ybp(this.Owner(), null)) {
      // The copy gets the result of ybz on the owner rather than the same owner object.
      copy.SetOwner(this.Owner().ybz());
    }
    if (this.Container() != null) {
      copy.SetContainer((Panel)this.Container().CreateSnapshot());
    }
    return copy;
  }

  public LayoutElement() {
  }
}
