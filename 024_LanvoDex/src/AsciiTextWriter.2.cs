/*
 * Collects the bytes passed to AppendByte as ASCII characters in a builder; Finish turns the
 * builder into the string that Text returns, and the reset override clears both.
 */
using System.Text;




internal class AsciiTextWriter : ByteFilter
	{
		private string text;
		private StringBuilder builder;

		public AsciiTextWriter(ByteFilter parent, byte[] data) : base(parent, data)
		{
			iav = new byte[1][];
			iav[0] = Encoding.ASCII.GetBytes("0");
			iau = new byte[1][];
			iau[0] = Encoding.ASCII.GetBytes("1");
			builder = new StringBuilder();
		}

		public string Text()
		{
			return text;
		}

		public void Text(string value)
		{
			text = value;
		}

		
		public override void __n0e17daca5f3e175f448bacac()
		{
			text = null;
			builder = new StringBuilder();
			ibo();
		}

		protected override void AppendByte(int index)
		{
			builder.Append(Encoding.ASCII.GetString(new byte[1] { iax[index] }));
			ibj(index);
		}

		
		protected override void Finish()
		{
			// Text stays null after a reset until Finish runs.
			text = builder.ToString();
			ibq();
		}
	}
