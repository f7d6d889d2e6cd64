/*
 * Wraps an IGraphicsState and exposes each of its properties as a getter and setter pair that
 * forwards to the wrapped state. Every setter writes the value through to the inner state first.
 * It then raises a property-change notification through the base class, passing a name that
 * PdfNamedAction.DecodeString produces from a per-property key. Clone2 clones the inner state and
 * wraps the result in a new proxy, so the copy raises its notifications from a separate proxy
 * object.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal sealed class GraphicsStateProxy : GraphicsStateBase, IGraphicsState {
   /// <summary>
   /// Builds a fresh LayerGraphicsState for the given layer type and hands it to the base as the
   /// wrapped state.
   /// </summary>
   public GraphicsStateProxy(LanvoDex.General.Render.ViewLayer.LayerType layerType): base(new LayerGraphicsState(layerType)) {
   }

   /// <summary>
   /// Wraps an existing state; Clone2 uses this constructor to wrap the cloned inner state.
   /// </summary>
   public GraphicsStateProxy(IGraphicsState state): base(state) {
   }

   /// <summary>
   /// Transform has no setter in this class, so it can only be read through the proxy.
   /// </summary>
   public BrushResource Transform() {
      return this.State().Transform();
   }

   public RenderingIntents RenderingIntent() {
      return this.State().RenderingIntent();
   }

   /// <summary>
   /// The inner state is updated before the notification is raised, so a handler that reads back
   /// through the proxy sees the new value.
   /// </summary>
   public void SetRenderingIntent(RenderingIntents value) {
      // Each setter's key is handed to PdfNamedAction.DecodeString to produce the name reported in
      // its change notification.
      int key = 13;
      this.State().SetRenderingIntent(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public BlendModes BlendMode() {
      return this.State().BlendMode();
   }

   public void SetBlendMode(BlendModes value) {
      int key = 17;
      this.State().SetBlendMode(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public double Scale() {
      return this.State().Scale();
   }

   public void SetScale(double value) {
      int key = 9;
      this.State().SetScale(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public LineCap LineCap() {
      return this.State().LineCap();
   }

   public void SetLineCap(LineCap value) {
      int key = 2;
      this.State().SetLineCap(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public LineJoin LineJoin() {
      return this.State().LineJoin();
   }

   public void SetLineJoin(LineJoin value) {
      int key = 4;
      this.State().SetLineJoin(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public float[] DashArray() {
      return this.State().DashArray();
   }

   public void SetDashArray(float[] value) {
      int key = 8;
      this.State().SetDashArray(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public float MiterLimit() {
      return this.State().MiterLimit();
   }

   public void SetMiterLimit(float value) {
      int key = 3;
      this.State().SetMiterLimit(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public float Flatness() {
      return this.State().Flatness();
   }

   public void SetFlatness(float value) {
      int key = 18;
      this.State().SetFlatness(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public bool IsEnabled() {
      return this.State().IsEnabled();
   }

   public void SetEnabled(bool value) {
      int key = 4;
      this.State().SetEnabled(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public float Alpha() {
      return this.State().Alpha();
   }

   public void SetAlpha(float value) {
      int key = 18;
      this.State().SetAlpha(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public float LineWidth() {
      return this.State().LineWidth();
   }

   public void SetLineWidth(float value) {
      int key = 8;
      this.State().SetLineWidth(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   /// <summary>
   /// Clip is read-only here as well, because no setter forwards it to the inner state.
   /// </summary>
   public ClipPath Clip() {
      return this.State().Clip();
   }

   public TextFont Font() {
      return this.State().Font();
   }

   public void SetFont(TextFont value) {
      int key = 1;
      this.State().SetFont(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public PatternPaint Pattern() {
      return this.State().Pattern();
   }

   public void SetPattern(PatternPaint value) {
      int key = 0;
      this.State().SetPattern(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public PatternPaint PatternFill() {
      return this.State().PatternFill();
   }

   public void SetPatternFill(PatternPaint value) {
      int key = 9;
      this.State().SetPatternFill(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public IColorSpace ColorSpace() {
      return this.State().ColorSpace();
   }

   public void SetColorSpace(IColorSpace value) {
      int key = 7;
      this.State().SetColorSpace(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public IColorSpace StrokeColorSpace() {
      return this.State().StrokeColorSpace();
   }

   public void SetStrokeColorSpace(IColorSpace value) {
      int key = 13;
      this.State().SetStrokeColorSpace(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public Paint Brush() {
      return this.State().Brush();
   }

   public void SetBrush(Paint value) {
      int key = 7;
      this.State().SetBrush(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   public TextureBrush TextureBrush() {
      return this.State().TextureBrush();
   }

   public void SetTextureBrush(TextureBrush value) {
      int key = 8;
      this.State().SetTextureBrush(value);
      base.OnPropertyChanged(PdfNamedAction.DecodeString("", key));
   }

   /// <summary>
   /// Casts whatever the base holds as its inner state, and every getter and setter above goes
   /// through this cast; a state that is not an IGraphicsState throws InvalidCastException.
   /// </summary>
   private IGraphicsState State() {
      return (IGraphicsState)this.InnerState();
   }

   /// <summary>
   /// Clones the inner state rather than this proxy, then wraps the clone, so the new proxy
   /// forwards to whatever Clone returned instead of to this proxy's state.
   /// </summary>
   public override object Clone2() {
      IGraphicsState clone = (IGraphicsState)this.InnerState().Clone();
      return new GraphicsStateProxy(clone);
   }
}
