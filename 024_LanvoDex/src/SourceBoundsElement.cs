internal partial class SourceBoundsElement : IElementCollection {
  /// <summary>
  /// Attaches itself to the source and stores the bounds at that moment. Bounds and Location read
  /// the source on each call, so CachedBounds can fall behind.
  /// </summary>
  internal SourceBoundsElement(IBoundsSource source) {
    this.source = source;
    this.source.Attach(this);
    cachedBounds = this.source.GetBounds();
  }
  /// <summary>
  /// After the base drawing, adds a rectangle filled with the highlight colour over the current
  /// bounds.
  /// </summary>
  internal override void Draw(DrawState state) {
    base.Draw(state);
    ShapeStyle style = ShapeStyle.FromRectangle(Bounds);
    style.SetFill(new SolidBrush(GraphicsState.Highlight));
    state.Add(style);
  }
  internal IBoundsSource Source {
    get {
      return source;
    }
  }
  internal override System.Drawing.RectangleF Bounds {
    get {
      return source.GetBounds();
    }
  }

  internal override System.Drawing.PointF Location {
    get {
      return source.GetBounds().Location;
    }
    // Assignments are ignored, so the location always follows the source.
    set {
    }
  }

  internal override bool IsEmpty {
    get {
      return false;
    }
  }
  internal System.Drawing.RectangleF CachedBounds {
    get {
      return cachedBounds;
    }
    set {
      cachedBounds = value;
    }
  }
}
