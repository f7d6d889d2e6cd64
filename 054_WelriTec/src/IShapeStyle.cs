internal interface IShapeStyle {
    float Scale {
        get;
        set;
    }
    ScaleKind ScaleKind {
        get;
        set;
    }
    float Spacing {
        get;
        set;
    }
    System.Drawing.RectangleF GetBounds(object shape);
    System.Drawing.RectangleF GetInnerBounds(object shape);
    System.Drawing.RectangleF GetOuterBounds(object shape);
    System.Drawing.PointF GetOrigin(object shape);
    int GetCount(object shape);
    object Create(global::ShapeObject shape, IShapeMeasurer measurer);
#if WELRITEC_ISHAPESTYLE_BUILD_UNUSED // implemented and called by nothing built; CompositeShape is declared nowhere and settled by no twin
    CompositeShape Build(object shape, System.Drawing.SizeF size, float width, System.Drawing.Color color);
#endif
    bool IsSupported(global::ShapeObject shape);
    bool IsEnabled {
        get;
    }
}
