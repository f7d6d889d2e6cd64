#if LANVODEX_015_UNNAMED_COPIES // JpegSource: named by no compiled file, on types or members held nowhere
internal abstract class JpegSource {
private byte[] buffer;
private int bytesInBuffer;
private int position;
public abstract void InitSource();
public abstract bool FillBuffer();
protected void InitBuffer(byte[] data, int length) {
bytesInBuffer = length;
buffer = data;
position = 0;
}
public virtual void SkipBytes(int count) {
if (count <= 0) {
return;
}
while (count > bytesInBuffer) {
count -= bytesInBuffer;
FillBuffer();
}
position += count;
bytesInBuffer -= count;
}
public virtual bool ResyncToRestart(JpegDecompressInfo info, int desired) {
info.Warn(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JWRN_MUST_RESYNC, new object[]{info.UnreadMarker, desired});
while (true) {
int action;
int marker = info.UnreadMarker;
if (marker < 192) {
action = 2;
} else if (marker < 208 || marker > 215) {
action = 3;
} else if (marker == 208 + (desired + 1 & 7) || marker == 208 + (desired + 2 & 7)) {
action = 3;
} else if (marker == 208 + (desired - 1 & 7) || marker == 208 + (desired - 2 & 7)) {
action = 2;
} else {
action = 1;
}
info.Trace(4, LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JTRC_RECOVERY_ACTION, new object[]{info.UnreadMarker, action});
switch (action) {
case 1:
info.UnreadMarker = 0;
return true;
case 2:
if (!info.MarkerReader.NextMarker()) {
return false;
}
break;
case 3:
return true;
}
}
}
public virtual void TermSource() {
}
public virtual bool GetTwoBytes(out int value) {
if (!MakeByteAvailable()) {
value = 0;
return false;
}
bytesInBuffer--;
value = buffer[position] << 8;
position++;
if (!MakeByteAvailable()) {
return false;
}
bytesInBuffer--;
value = value + buffer[position];
position++;
return true;
}
public virtual bool GetByte(out int value) {
if (!MakeByteAvailable()) {
value = 0;
return false;
}
bytesInBuffer--;
value = buffer[position];
position++;
return true;
}
public virtual int GetBytes(byte[] destination, int count) {
int available = count;
if (available > bytesInBuffer) {
available = bytesInBuffer;
}
for (int i = 0; i < available; i++) {
destination[i] = buffer[position];
position++;
bytesInBuffer--;
}
return available;
}
public virtual bool MakeByteAvailable() {
if (bytesInBuffer != 0) {
return true;
}
return FillBuffer();
}
protected JpegSource() {
}
}
#endif
internal class ArrayStatistics {
internal static double MaxWithIndex(System.Collections.ArrayList values, out int index) {
ValidateList(values);
index = -1;
double max = double.NegativeInfinity;
for (int i = 0; i < values.Count; i++) {
if ((double)values[i] > max) {
max = (double)values[i];
index = i;
}
}
return max;
}
internal static void ValidateList(System.Collections.ArrayList values) {
if (values == null || values.Count == 0) {
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
}
}
internal static double Max(System.Collections.ArrayList values) {
int index;
return MaxWithIndex(values, out index);
}
internal static double Min(System.Collections.ArrayList values) {
int index;
return MinWithIndex(values, out index);
}
internal static double MinWithIndex(System.Collections.ArrayList values, out int index) {
ValidateList(values);
index = -1;
double min = double.PositiveInfinity;
for (int i = 0; i < values.Count; i++) {
if ((double)values[i] < min) {
min = (double)values[i];
index = i;
}
}
return min;
}
internal static double MinWithIndex(double[] values, out int index) {
index = -1;
double min = double.PositiveInfinity;
for (int i = 0; i < values.Length; i++) {
if (values[i] < min) {
min = values[i];
index = i;
}
}
return min;
}
public ArrayStatistics() {
}
}
#if LANVODEX_015_UNNAMED_COPIES // CompositeNode (a node list visited through ElementVisitor, on NodeContext held nowhere): its one built namer, 062 VisitNode (Accept(Visitor)), means 062 CompositeNode.cs, which is built
internal abstract class CompositeNode : System.Collections.IEnumerable, System.Collections.IEnumerator {
private System.Collections.IEnumerator enumerator;
private NodeContext context;
internal abstract void Visit(ElementVisitor visitor);
private readonly System.Collections.ArrayList children = new System.Collections.ArrayList();
internal CompositeNode(NodeContext context) {
this.context = context;
}
internal CompositeNode() {
context = new NodeContext();
}
internal virtual void AddChild(CompositeNode child) {
children.Add(child);
}
internal int GetChildCount() {
return children.Count;
}
public void Reset() {
enumerator.Reset();
}
public bool MoveNext() {
return enumerator.MoveNext();
}
public System.Collections.IEnumerator GetEnumerator() {
enumerator = children.GetEnumerator();
Reset();
return enumerator;
}
internal virtual CompositeNode this[int index] {
get {
return (CompositeNode)children[index];
}
}
internal NodeContext GetOwner() {
return context;
}
object System.Collections.IEnumerator.Current {
get {
return enumerator.Current;
}
}
}
#endif
internal class CodeRecord : BinaryRecord {
private short code;
internal short GetCode() {
return code;
}
internal void SetCode(short value) {
code = value;
}
protected override void ReadContent(System.IO.BinaryReader reader) {
SetCode(reader.ReadInt16());
reader.ReadBytes(6);
}
protected override void WriteContent(System.IO.BinaryWriter writer) {
writer.Write(GetCode());
writer.Write(new byte[6]);
}
public CodeRecord() {
}
}
#if LANVODEX_015_UNNAMED_COPIES // ObjectRecord: named by no built file; its payload type RecordPayload is held nowhere
internal class ObjectRecord : BinaryRecord {
private ushort objectType;
public RecordPayload GetPayload() {
return payload;
}
public void SetPayload(RecordPayload value) {
payload = value;
}
protected override void ReadContent(System.IO.BinaryReader reader) {
objectType = reader.ReadUInt16();
payload.SetObjectType(objectType);
payload.Read(reader);
}
protected override void WriteContent(System.IO.BinaryWriter writer) {
writer.Write(objectType);
payload.Write(writer);
}
private RecordPayload payload = new RecordPayload();
public ObjectRecord() {
}
}
#endif
internal class RangeInfo {
private int first;
private int second;
private bool flag;
public RangeInfo(int first, int second, bool flag) {
this.first = first;
this.second = second;
this.flag = flag;
}
}
internal class FixedMath {
public static uint AlignDown(uint value, uint alignment) {
return value & ~(alignment - 1u);
}
public static uint AlignUp(uint value, uint alignment) {
return AlignDown(value + (alignment - 1u), alignment);
}
public static long FloorTo64(long value) {
return value & -64L;
}
public static long RoundTo64(long value) {
return FloorTo64(value + 32L);
}
public static long CeilTo64(long value) {
return FloorTo64(value + 63L);
}
public static long MultiplyFixed(long left, long right) {
int sign = 1;
if (left < 0L) {
left = -left;
sign = -1;
}
if (right < 0L) {
right = -right;
sign = -sign;
}
long result = left * right + 32768L >> 16;
return sign > 0 ? result : -result;
}
public static long DivideFixed(long dividend, long divisor) {
int sign = 1;
if (dividend < 0L) {
dividend = -dividend;
sign = -1;
}
if (divisor < 0L) {
divisor = -divisor;
sign = -sign;
}
long result;
if (divisor != 0L) {
result = ((dividend << 16) + (divisor >> 1)) / divisor;
} else {
result = 2147483647L;
}
return sign < 0 ? -result : result;
}
public FixedMath() {
}
}
#if LANVODEX_015_UNNAMED_COPIES // Operation: named by no compiled file (no subclass, no user); on OperationTarget held nowhere
internal abstract class Operation {
public abstract void Apply(OperationTarget target);
public abstract Operation Copy();
protected Operation() {
}
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // ContentElement (content node resolved through its parents): named by no compiled file in this sense, on NodeBase/IResolvable held nowhere; the compiled ContentElement is 015 InternalTypes.cs's path-element interface
internal abstract class ContentElement : NodeBase, IResolvable {
private ContentNode2 content;
public ContentNode2 GetContent() {
if (content == null) {
content = new DefaultContent();
}
return content;
}
public void SetContent(ContentNode2 value) {
content = value;
}
ContentNode2 IResolvable.Resolve() {
if (GetContent() is ContentReference) {
IResolvable parent = GetParent() as IResolvable;
if (parent == null) {
return null;
}
return parent.Resolve();
}
return GetContent();
}
protected ContentElement() {
}
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // Bar3DChartGroup: named by no compiled file, on types or members held nowhere
internal class Bar3DChartGroup : DmlChartBase, IChartModel {
internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType GetChartType() {
return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart;
}
internal int GetGapDepth() {
return (int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth);
}
internal void SetGapDepth(int value) {
GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth, value);
}
internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape GetShape() {
return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape);
}
internal void SetShape(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape value) {
GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape, value);
}
public ChartAxis GetZAxis() {
return GetAxes().GetAxis((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
}
public Bar3DChartGroup() {
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class QuotedNameList : CssValue {
private System.Collections.Generic.IList<string> names;
private System.Collections.Generic.IList<TokenReader> tokens;
internal QuotedNameList(System.Collections.Generic.IList<TokenReader> tokens) : base(TokenReader.GetValueType()) {
names = new System.Collections.Generic.List<string>();
this.tokens = tokens;
foreach (TokenReader token in tokens) {
names.Add(token.GetText());
}
SetNames(names);
}
internal QuotedNameList(System.Collections.Generic.IList<string> names) : base(TokenReader.GetValueType()) {
SetNames(names);
}
private void SetNames(System.Collections.Generic.IList<string> values) {
for (int i = 0; i < values.Count; i++) {
values[i] = values[i].Trim(new char[]{'\'', '"'});
}
names = values;
}
public System.Collections.Generic.IList<string> GetNames() {
return names;
}
protected override string BuildText() {
if (GetNames().Count == 0) {
return string.Empty;
}
System.Text.StringBuilder builder = new System.Text.StringBuilder();
if (tokens == null) {
foreach (string name in names) {
builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 4), name);
}
} else {
foreach (TokenReader token in tokens) {
builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 4), token.GetRawText());
}
}
return builder.ToString(0, builder.Length - 2);
}
public static QuotedNameList CreateEmpty() {
return new QuotedNameList(new TokenReader[0]);
}
}
#endif
