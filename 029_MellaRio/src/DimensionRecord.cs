/// <summary>
/// Builds an 8-byte record with tag 248 holding a span's start, end and interval; bytes 4–5 stay
/// zero.
/// </summary>
internal class FormulaPairRecord : PacketBase
{
	internal FormulaPairRecord(GridSpan span)
	{
		Tag(248);
		Size(8);
		data = new byte[Size()];
		System.Array.Copy(System.BitConverter.GetBytes(span.StartValue), 0, data, 0, 2);
		System.Array.Copy(System.BitConverter.GetBytes(span.EndValue), 0, data, 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes(span.Interval), 0, data, 6, 2);
	}
}
