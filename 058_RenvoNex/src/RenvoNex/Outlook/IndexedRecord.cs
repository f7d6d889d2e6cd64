/*
 * Immutable record tying an integer index and a name to the RetryPolicy that owns it; the
 * parameterless constructor leaves owner and name null and index zero.
 */
namespace RenvoNex.Outlook
{
	internal sealed class IndexedRecord
	{
		private int index;

		private RetryPolicy owner;

		private string name;

		internal IndexedRecord()
		{
		}

		internal IndexedRecord(RetryPolicy owner, int index, string name)
		{
			this.owner = owner;
			this.index = index;
			this.name = name;
		}

		public int GetIndex()
		{
			return this.index;
		}

		public RetryPolicy GetOwner()
		{
			return this.owner;
		}

		public string GetName()
		{
			return this.name;
		}
	}
}
