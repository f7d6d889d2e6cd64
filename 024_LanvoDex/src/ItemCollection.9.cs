/*
 * Holds an ordered list of ItemOption entries and renders them as text by joining each entry's
 * string form, with a separator from PdfNamedAction.b placed only between neighbours. Entries can
 * be added only inside this class, since the list is private; CreateDefault is the shown way to
 * get a populated collection.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;

internal class ItemCollection : ComponentValue
{
	private readonly List<ItemOption> items = new List<ItemOption>();

	public int Count {
		get {
			return this.items.Count;
		}
	}
	
	public ItemOption this[int index] {
		get {
			return this.items[index];
		}
	}
	
	protected override string BuildText {
		get {
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < this.items.Count; i++)
			{
				builder.Append(this.items[i]);
				// The separator is skipped after the last index, so three items get it after
				// indices 0 and 1 but not after 2.
				if (this.items.Count - 1 != i)
					builder.Append(PdfNamedAction.b("", 14));
			}
			return builder.ToString();
		}
	}

	/// <summary>
	/// Each read builds a new collection holding one enabled item, with Visible left false and
	/// Label left null.
	/// </summary>
	public static ItemCollection CreateDefault {
		get {
			ItemCollection result = new ItemCollection();
			ItemOption item = new ItemOption();
			item.Enabled = true;
			result.items.Add(item);
			return result;
		}
	}

	internal class ItemOption
	{
		private bool enabled;
		private bool visible;
		private string label;

		public bool Enabled {
			get {
				return this.enabled;
			}
			internal set {
				this.enabled = value;
			}
		}

		public bool Visible {
			get {
				return this.visible;
			}
			internal set {
				this.visible = value;
			}
		}

		public string Label {
			get {
				return this.label;
			}
			internal set {
				this.label = value;
			}
		}

		public override string ToString() {
			StringBuilder builder = new StringBuilder();
			// Visible is checked before Enabled, and both branches append the same call with the
			// same arguments; the Label is written only when both flags are false.
			if (this.Visible)
			{
				builder.Append(PdfNamedAction.b("", 12));
			}
			else if (this.Enabled)
			{
				builder.Append(PdfNamedAction.b("", 12));
			}
			else
			{
				// The label is wrapped in double quotes; a null Label formats as nothing, giving
				// just the two quotes.
				builder.AppendFormat("\"{0}\"", this.Label);
			}
			return builder.ToString();
		}
	}
}
