internal partial class NumberedListGroup : ElementBase
{
	/// <summary>
	/// The list type is captured once from A_1.asfi(), so assigning ListInfo later changes neither
	/// ListType nor Name.
	/// </summary>
	internal NumberedListGroup(string A_0, ListInfo A_1)
	{
		listName = A_0;
		listType = A_1.asfi();
		listInfo = A_1;
		itemCount = 0;
	}

	internal void BuildNumberedItems(ListAttributes A_0, ListInfo A_1)
	{
		// Only numbered lists get the per-level items; other list types add just the single final
		// item below.
		if (A_1.asfi() == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.NumberedList)
		{
			// Adds one item per outer level, each holding the first num + 1 entries of asfg():
			// with asff() = 3 and asfg() = [1, 2, -5], prefixes [1] and [1, 2] start at 1 and 2,
			// and the final item starts at 5.
			for (int num = 0; num < A_1.asff() - 1; num++)
			{
				System.Collections.ArrayList arrayList = new System.Collections.ArrayList(num);
				for (int num2 = 0; num2 <= num; num2++)
				{
					arrayList.Add(A_1.asfg()[num2]);
				}

				ListInfo pdfListModel = new ListInfo(A_1.asfh(), arrayList);
				ListAttributes paragraphFormat = new ListAttributes();
				// Entries must be boxed ints or the cast throws; Abs turns a negative last entry
				// into a positive start value.
				paragraphFormat.anse(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListStartAt, (object)System.Math.Abs((int)arrayList[arrayList.Count - 1]));
				ListItem flowContentBlockListItem = new ListItem(paragraphFormat, pdfListModel);
				Add(flowContentBlockListItem);
			}

			// A_0 is changed in place, so the caller's attributes carry the last entry's start
			// value afterwards.
			A_0.anse(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListStartAt, (object)System.Math.Abs((int)A_1.asfg()[A_1.asfg().Count - 1]));
		}

		ListItem flowContentBlockListItem2 = new ListItem(A_0, A_1);
		Add(flowContentBlockListItem2);
	}

	internal override void Add(ElementBase A_0)
	{
		int actionCodeInt = 9;
		// The count rises before the type check, so an element rejected with the exception still
		// increments itemCount.
		itemCount++;
		if (A_0 is ListItem)
		{
			base.Add(A_0);
			return;
		}

		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", actionCodeInt));
	}

	internal override void Accept(IListVisitor A_0)
	{
		// Opens the list on the visitor, visits the items in insertion order and then closes it;
		// the ListItem cast depends on Add accepting nothing else.
		A_0.__n5feceb66ffc86f38d952786c(listType, listName);
		System.Collections.IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListItem flowContentBlockListItem = (ListItem)enumerator.Current;
				flowContentBlockListItem.__n5feceb66ffc86f38d952786c(A_0);
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		A_0.__n2c624232cdd221771294dfbb();
	}

	internal string Name
	{
		get
		{
			return listName;
		}
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType ListType
	{
		get
		{
			return listType;
		}
	}

	internal ListInfo ListInfo
	{
		get
		{
			return listInfo;
		}
		set
		{
			listInfo = value;
		}
	}
}
