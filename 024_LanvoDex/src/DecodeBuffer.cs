/// <summary>
/// Holds thirty-two float fields and twelve byte fields as plain mutable state with no methods, so
/// any code in the same assembly can read or write each field directly.
/// </summary>
internal class DecodeBuffer {
/// <summary>
/// The floats are separate fields rather than an array, so they are reached by name and cannot be
/// looped over by index.
/// </summary>
internal float Measure01;
internal float Measure02;
internal float Measure03;
internal float Measure04;
internal float Measure05;
internal float Measure06;
internal float Measure07;
internal float Measure08;
internal float Measure09;
internal float Measure10;
internal float Measure11;
internal float Measure12;
internal float Measure13;
internal float Measure14;
internal float Measure15;
internal float Measure16;
internal float Measure17;
internal float Measure18;
internal float Measure19;
internal float Measure20;
internal float Measure21;
internal float Measure22;
internal float Measure23;
internal float Measure24;
internal float Measure25;
internal float Measure26;
internal float Measure27;
internal float Measure28;
internal float Measure29;
internal float Measure30;
internal float Measure31;
internal float Measure32;
/// <summary>
/// Each channel is a byte, limited to 0 through 255.
/// </summary>
internal byte Channel01;
internal byte Channel02;
internal byte Channel03;
internal byte Channel04;
internal byte Channel05;
internal byte Channel06;
internal byte Channel07;
internal byte Channel08;
internal byte Channel09;
internal byte Channel10;
internal byte Channel11;
internal byte Channel12;
/// <summary>
/// The constructor assigns nothing, so every field starts at zero until a caller sets it.
/// </summary>
public DecodeBuffer() {
}
}
