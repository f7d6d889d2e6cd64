/*
 * A list of mail addresses that refuses null entries. It can be built from one address or from
 * text parsed by AddressParser. It holds one Encoding that Add(MailAddress) applies to each
 * address it stores, and SetEncoding reapplies it to the stored ones. All text input goes through
 * ParseAndAdd, which walks an index along the string. Three string forms join the items with ", ":
 * ToString uses each address's ToString, ToDisplayString its encoded header, and ToAddressString
 * only its Address.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;

namespace RenvoNex
{
	public class MailAddressCollection : Collection<MailAddress>
	{
		/// <summary>
		/// A null address gives an empty collection rather than an exception.
		/// </summary>
		public static implicit operator MailAddressCollection(MailAddress address)
		{
			MailAddressCollection retval = new MailAddressCollection();
			if (address != null)
				retval.Add(address);
			return retval;
		}

		public static implicit operator MailAddressCollection(String addresses)
		{
			// Both null and "" throw here; any other text is parsed in strict mode.
			if (String.IsNullOrEmpty(addresses)) throw new ArgumentNullException("addresses");
			MailAddressCollection retval = new MailAddressCollection();
			retval.AddFromText(addresses);
			return retval;
		}

		public void Add(String addresses)
		{
			// Parses in strict mode. A null argument throws ArgumentNullException and "" throws
			// ArgumentException.
			AddAddresses(addresses, true);
		}

		public void Add(MailAddress address)
		{
			// The encoding is applied before storing, so every item added this way carries the
			// collection's current encoding. The field stays null until SetEncoding or Duplicate
			// assigns it.
			address.ApplyEncoding(encoding);
			base.Add(address);
		}

		public MailAddressCollection Copy()
		{
			return Duplicate();
		}

		public override String ToString()
		{
			Boolean first = true;
			StringBuilder buffer = new StringBuilder();
			foreach (MailAddress address in this)
			{
				if (!first)
					buffer.Append(", ");
				buffer.Append(address.ToString());
				first = false;
			}
			return buffer.ToString();
		}

		#region Internal
		internal void AddAddresses(String addresses, bool strict)
		{
            if (addresses != null)
            {
                if (addresses != String.Empty)
                {
                    ParseAndAdd(addresses, strict);
                }
                else
                {
                    throw new ArgumentException(String.Format("'{0}' can not be an empty string.", "addresses"), "addresses");
                }
            }
            else
            {
                throw new ArgumentNullException("addresses");
            }
		}

		internal MailAddressCollection Duplicate()
		{
			MailAddressCollection retval = new MailAddressCollection();
			// The encoding is copied before the clones are added, so Add applies that same
			// encoding to each clone.
			retval.encoding = encoding;
			for (int i = 0; i < Count; i++)
				retval.Add(base[i].Clone());
			return retval;
		}

		internal void SetEncoding(Encoding value)
		{
			encoding = value;
			// Items already stored are updated here; later additions pick up the value through
			// Add.
			foreach (MailAddress addr in Items)
				addr.ApplyEncoding(value);
		}

		internal void AddFromArray(String[] addresses)
		{
			for (int i = 0; i < addresses.Length; i++)
			{
				// Each array element is parsed on its own from index 0. The first element that
				// yields null stops the loop, and the elements before it stay added.
				Int32 startIndex = 0;
				MailAddress item = AddressParser.Parse(addresses[i], ref startIndex, true);
				if (item == null)
					return;
				this.Add(item);
			}
		}
		internal void AddFromText(String text)
		{
			this.ParseAndAdd(text, true);
		}
		internal void ParseAndAdd(String text, Boolean strict)
		{
			MailAddress address = null;
			Boolean separatorSkipped = false;
			Boolean spaceSkipped = false;
			Int32 index = 0;
			while (index < text.Length)
			{
				address = AddressParser.Parse(text, ref index, strict);
				if (address != null)
				{
					this.Add(address);
					separatorSkipped = AddressParser.SkipSpaceAndSeparator(text, ref index);
					spaceSkipped = AddressParser.SkipSpace(text, ref index);
					if (!separatorSkipped && !spaceSkipped)
						index++;
				}
				else
					break;
            }
		}
		internal String ToDisplayString()
		{
			Boolean first = true;
			StringBuilder buffer = new StringBuilder();
			foreach (MailAddress address in this)
			{
				if (!first)
					buffer.Append(", ");
				buffer.Append(address.ToEncodedHeader());
				first = false;
			}
			return buffer.ToString();
		}
		internal void AddAll(MailAddressCollection addresses)
		{
			// A null argument is a no-op. Each item goes through Add, so it takes on this
			// collection's encoding.
			if (addresses != null)
			{
				for (int i = 0; i < addresses.Count; i++)
					this.Add(addresses[i]);
			}
		}

		internal String ToAddressString()
		{
			Boolean first = true;
			StringBuilder buffer = new StringBuilder();
			foreach (MailAddress address in this)
			{
				if (!first)
					buffer.Append(", ");
				buffer.Append(address.Address);
				first = false;
			}
			return buffer.ToString();
		}
		#endregion

		#region Protected
		/// <summary>
		/// The Collection&lt;T&gt; indexer setter routes through SetItem, so null cannot replace an
		/// item.
		/// </summary>
		protected override void SetItem(Int32 index, MailAddress item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			base.SetItem(index, item);
		}

		/// <summary>
		/// Collection&lt;T&gt;.Add and Insert both route through InsertItem, so null entries are
		/// rejected here.
		/// </summary>
		protected override void InsertItem(Int32 index, MailAddress item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			base.InsertItem(index, item);
		}
		#endregion

		Encoding encoding;
	}
}
