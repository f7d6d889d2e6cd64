	/// <summary>
	/// Attribute holder of category UserForm; setting Direction under key 15030 also passes whether
	/// it differs from Checked.
	/// </summary>
	internal class CellShadingSettings : AttributeBase
	{
		internal override AttributeCategory __n5feceb66ffc86f38d952786c()
		{
			return AttributeCategory.UserForm;
		}

		internal Alignment3 Direction()
		{
			return (Alignment3)dbg(15030);
		}

		internal void Direction(Alignment3 A_0)
		{
			SetAttr(15030, A_0, A_0 != Alignment3.Checked);
		}

		public CellShadingSettings()
		{
		}
	}
