using System;
using System.Linq;
using System.IO;

internal class EllipseArc
{
    private const double MaxSegmentAngle = 45;

    private System.Drawing.PointF center;

    private System.Drawing.SizeF radii;

    private double startAngle;

    private double sweepAngle;

    public EllipseArc(){
    }

    public EllipseArc(System.Drawing.RectangleF bounds, double startAngle, double sweepAngle){
      this.Center = bounds.Location;
      this.Radii = bounds.Size;
      this.StartAngle = startAngle;
      this.SweepAngle = sweepAngle;
    }

    public EllipseArc(System.Drawing.RectangleF bounds) :
                this(bounds, 0, 360){
    }

    public System.Drawing.PointF Center{
      get {
        return this.center;
      }
      set {
        this.center = value;
      }
    }

    public System.Drawing.SizeF Radii{
      get {
        return this.radii;
      }
      set {
        this.radii = value;
      }
    }

    public double StartAngle{
      get {
        return this.startAngle;
      }
      set {
        this.startAngle = value;
      }
    }

    public double SweepAngle{
      get {
        return this.sweepAngle;
      }
      set {
        this.sweepAngle = value;
      }
    }

    public System.Drawing.SizeF HalfRadii{
      get {
        return new System.Drawing.SizeF(this.Radii.Width / 2, this.Radii.Height / 2);
      }
    }

    public System.Drawing.PointF MaxCorner{
      get {
        return new System.Drawing.PointF(this.Center.X + this.HalfRadii.Width, this.Center.Y + this.HalfRadii.Height);
      }
    }

    public System.Drawing.PointF StartPoint(){
      return this.GetPoint(MathUtil.DegreesToRadians(this.StartAngle));
    }

    public System.Drawing.PointF EndPoint(){
      return this.GetPoint(MathUtil.DegreesToRadians(this.StartAngle + this.SweepAngle));
    }

    public CubicBezier[] ToBezierCurves(){
      int count = (int)(System.Math.Abs(this.SweepAngle) / 45);
      if (this.SweepAngle % 45 != 0){
        count++;
      }
      count = System.Math.Min(count, 8);
      CubicBezier[] curves = new CubicBezier[count];
      double angle = this.StartAngle;
      double sign = System.Math.Sign(this.SweepAngle);
      int index = 0;
      while (index < count){
        double sweep = System.Math.Min(45, System.Math.Abs(this.StartAngle + this.SweepAngle - angle));
        sweep *= sign;
        curves[index] = this.CreateSegment(angle, sweep);
        angle += sweep;
        index++;
      }
      return curves;
    }

    private CubicBezier CreateSegment(double startAngle, double sweepAngle){
      startAngle = MathUtil.DegreesToRadians(startAngle);
      sweepAngle = MathUtil.DegreesToRadians(sweepAngle);
      double start = this.GetParametricAngle(startAngle);
      double end = this.GetParametricAngle(startAngle + sweepAngle);
      double delta = end - start;
      double halfDelta = delta / 2;
      double factor = System.Math.Sin(delta) * (System.Math.Sqrt(4 + 3 * System.Math.Pow(System.Math.Tan(halfDelta), 2)) - 1) / 3;
      CubicBezier curve;
      curve = default(CubicBezier);
      curve.StartPoint = this.GetPoint(startAngle);
      curve.EndPoint = this.GetPoint(startAngle + sweepAngle);
      curve.FirstControl = new System.Drawing.PointF((float)(curve.StartPoint.X - factor * this.HalfRadii.Width * System.Math.Sin(start)), (float)(curve.StartPoint.Y + factor * this.HalfRadii.Height * System.Math.Cos(start)));
      curve.SecondControl = new System.Drawing.PointF((float)(curve.EndPoint.X + factor * this.HalfRadii.Width * System.Math.Sin(end)), (float)(curve.EndPoint.Y - factor * this.HalfRadii.Height * System.Math.Cos(end)));
      return curve;
    }

    private System.Drawing.PointF GetPoint(double angle){
      double parametric = this.GetParametricAngle(angle);
      System.Drawing.PointF corner = this.MaxCorner;
      return new System.Drawing.PointF((float)(corner.X + this.HalfRadii.Width * System.Math.Cos(parametric)), (float)(this.MaxCorner.Y + this.HalfRadii.Height * System.Math.Sin(parametric)));
    }

    private double GetParametricAngle(double angle){
      return System.Math.Atan2(1.0 / this.HalfRadii.Height * System.Math.Sin(angle), 1.0 / this.HalfRadii.Width * System.Math.Cos(angle));
    }
}



// Part of the small PDF writer of 062 (ContentStreamWriter/PdfDocument2), which nothing constructs: not built (LanvoDex.Front.props).
#if LANVODEX_062_SMALL_WRITER
internal class OutlineNode : PdfObject2
{
    internal System.String ActionName;

    internal int PageIndex;

    internal IndexedPoint Destination;

    internal OutlineNode Parent;

    internal OutlineNode Previous;

    internal OutlineNode Next;

    internal OutlineNode FirstChild;

    internal OutlineNode LastChild;

    internal bool IsOpen;

    internal OutlineNode(FontContext2 context,
                System.String actionName,
                int pageIndex,
                IndexedPoint destination,
                bool isOpen) :
                base(
                context){
      this.ActionName = actionName;
      this.PageIndex = pageIndex;
      this.Destination = destination;
      this.IsOpen = isOpen;
    }

    public override void Write(CrossReferenceWriter writer){
      writer.RecordObjectOffset(this);
      writer.WriteDelimiter();
      writer.WriteUnicodeString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), this.ActionName);
      writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), this.Parent.ResourceKey);
      if (this.Previous != null){
        writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), this.Previous.ResourceKey);
      }
      if (this.Next != null){
        writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), this.Next.ResourceKey);
      }
      if (this.FirstChild != null){
        writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), this.FirstChild.ResourceKey);
      }
      if (this.LastChild != null){
        writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), this.LastChild.ResourceKey);
      }
      if (this.FirstChild != null){
        int count = this.GetOutlineCount();
        writer.WriteInteger(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), count);
      }
      writer.WriteRaw(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16));
      this.Destination.WriteTo(writer);
      writer.WriteSeparator();
      writer.WriteXrefHeader();
      OutlineNode child = this.FirstChild;
      while (child != null){
        child.Write(writer);
        child = child.Next;
      }
    }

    internal void AddChild(OutlineNode child){
      if (this.FirstChild == null){
        this.FirstChild = child;
      }
      else {
        this.LastChild.Next = child;
        child.Previous = this.LastChild;
      }
      this.LastChild = child;
      child.Parent = this;
    }

    private int GetOutlineCount(){
      int count = 0;
      OutlineNode child = this.FirstChild;
      while (child != null){
        count++;
        child = child.Next;
      }
      if (this.IsOpen){
        return count;
      }
      return -count;
    }
}
#endif



#if LANVODEX_015_XREF_WRITER
// Out with 015 XrefWriter (LanvoDex.Front.props): an LZW encoding stream and its filter over a writer StreamFilter (CreateTransform/FilterName), named by nothing.
internal class LzwEncoder : FilterStream
{
    private const int TableSize = 5021;

    private const int ClearCode = 256;

    private const int EndOfData = 257;

    private const int EmptyEntry = -1;

    private const int MaxCodeBits = 12;

    private System.IO.MemoryStream input;

    private RasterSize[] table;

    private int currentByte;

    private byte bitMask;

    private int codeBits;

    public LzwEncoder(System.IO.Stream stream) :
                base(
                stream){
      this.output = stream;
      this.table = new RasterSize[5021];
    }

    public override void Write(byte[] buffer, int offset, int count){
      this.input = new System.IO.MemoryStream(buffer, offset, count);
      this.Reset();
      this.ClearTable();
      this.Encode();
    }

    private void Reset(){
      this.currentByte = 0;
      this.bitMask = 128;
      this.codeBits = 9;
    }

    private void ClearTable(){
      int index = 0;
      while (index < this.table.Length){
        this.table[index].Width = -1;
        index++;
      }
    }

    private void FlushBits(){
      if (this.bitMask != 128){
        this.output.WriteByte((byte)this.currentByte);
      }
    }

    private void WriteBit(bool bit){
      if (bit){
        this.currentByte |= this.bitMask;
      }
      this.bitMask >>= 1;
      if (this.bitMask == 0){
        this.output.WriteByte((byte)this.currentByte);
        this.currentByte = 0;
        this.bitMask = 128;
      }
    }

    private void WriteCode(int code){
      int mask = 1 << this.codeBits - 1;
      while (mask != 0){
        this.WriteBit(!((mask & code) == 0));
        mask >>= 1;
      }
    }

    private void Encode(){
      int nextCode = 258;
      int next = -1;
      int prefix = this.input.ReadByte();
      if (prefix == -1){
        prefix = 257;
      }
      this.WriteCode(256);
      while ((next = this.input.ReadByte()) != -1){
        int index = this.FindEntry(prefix, next);
        if (nextCode == 1 << this.codeBits){
          if (this.codeBits < 12){
            this.codeBits++;
          }
          else {
            nextCode = 258;
            this.ClearTable();
            this.WriteCode(256);
            this.codeBits = 9;
          }
        }
        if (this.table[index].Width != -1){
          prefix = this.table[index].Width;
          continue;
        }
        this.table[index].Width = nextCode++;
        this.table[index].Height = prefix;
        this.table[index].Depth = (byte)next;
        this.WriteCode(prefix);
        prefix = next;
      }
      this.WriteCode(prefix);
      this.WriteCode(257);
      this.FlushBits();
    }

    private int FindEntry(int prefix,
                int suffix){
      int index = (suffix << (this.codeBits - 8)) ^ prefix;
      int step = index == 0 ? 1 : 5021 - index;
      while (true){
        RasterSize entry = this.table[index];
        if (entry.Width == -1){
          return index;
        }
        if (entry.Height == prefix && entry.Depth == (byte)suffix){
          return index;
        }
        index -= step;
        if (index < 0){
          index += 5021;
        }
      }
    }
}



internal class LzwFilterFactory : StreamFilter
{
    protected override FilterStream CreateTransform(System.IO.Stream stream){
      return new LzwFilterStream(stream);
    }

    protected override System.String FilterName{
      get {
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 16);
      }
    }
}
#endif


#if LANVODEX_062_EMF_HEADER_COPY // out (LanvoDex.Graphics.props): the EMF header (bounds, frame, device and millimetre sizes) a second time, = the built 015 MetafileHeader2; its one user, 015 MetafileImage, means the WMF header 015 MetafileHeader3.cs
internal class MetafileHeader3
{
    private int millimeterHeight;

    private int deviceHeight;

    private int millimeterWidth;

    private int deviceWidth;

    private System.Drawing.Rectangle outerBounds = System.Drawing.Rectangle.Empty;

    private System.Drawing.Rectangle innerBounds = System.Drawing.Rectangle.Empty;

    internal System.Drawing.Rectangle OuterBounds{
      get {
        return this.outerBounds;
      }
    }

    internal System.Drawing.Rectangle InnerBounds{
      get {
        return this.innerBounds;
      }
    }

    internal System.Drawing.RectangleF ScaledBounds{
      get {
        return new System.Drawing.RectangleF((float)this.ToPixels((double) this.innerBounds.X, this.HorizontalPixelsPerMm), (float)this.ToPixels((double) this.innerBounds.Y, this.VerticalPixelsPerMm), (float)this.ToPixels((double) this.innerBounds.Width, this.HorizontalPixelsPerMm), (float)this.ToPixels((double) this.innerBounds.Height, this.VerticalPixelsPerMm));
      }
    }

    private double HorizontalPixelsPerMm{
      get {
        return (double) this.deviceWidth / (double) this.millimeterWidth;
      }
    }

    private double VerticalPixelsPerMm{
      get {
        return (double) this.deviceHeight / (double) this.millimeterHeight;
      }
    }

    internal float WidthMm{
      get {
        return (float)(this.HorizontalPixelsPerMm * 25.4);
      }
    }

    internal float HeightMm{
      get {
        return (float)(this.VerticalPixelsPerMm * 25.4);
      }
    }

    internal System.Drawing.SizeF PixelSize{
      get {
        return new System.Drawing.SizeF(this.deviceWidth, this.deviceHeight);
      }
    }

    internal void ReadHeader(System.IO.BinaryReader reader){
      reader.ReadUInt32();
      uint headerSize = reader.ReadUInt32();
      int left = reader.ReadInt32();
      int top = reader.ReadInt32();
      int right = reader.ReadInt32();
      int bottom = reader.ReadInt32();
      this.outerBounds = System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
      left = reader.ReadInt32();
      top = reader.ReadInt32();
      right = reader.ReadInt32();
      bottom = reader.ReadInt32();
      this.innerBounds = System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
      reader.ReadUInt32();
      reader.ReadUInt32();
      reader.ReadUInt32();
      reader.ReadUInt32();
      reader.ReadUInt16();
      reader.ReadUInt16();
      reader.ReadUInt32();
      reader.ReadUInt32();
      reader.ReadUInt32();
      this.deviceWidth = reader.ReadInt32();
      this.deviceHeight = reader.ReadInt32();
      this.millimeterWidth = reader.ReadInt32();
      this.millimeterHeight = reader.ReadInt32();
      reader.BaseStream.Position = (long) headerSize;
    }

    private int ToPixels(double value,
                double scale){
      return MathUtil.RoundToInt(value / 100 * scale);
    }
}
#endif
