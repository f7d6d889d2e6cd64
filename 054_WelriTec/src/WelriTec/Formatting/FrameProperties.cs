namespace WelriTec.Formatting
{
	/// <summary>
	/// The text frame of a paragraph (w:framePr), kept inside the paragraph format under the keys the docx frame
	/// writer and the binary paragraph readers use; positions, sizes and distances in twips.
	/// </summary>
	public partial class FrameProperties : WordAttrCollection
	{
		internal const int XKey = 3;
		internal const int YKey = 4;
		internal const int AnchorLockKey = 5;
		internal const int HeightKey = 6;
		internal const int HeightRuleKey = 7;
		internal const int HorizontalPositionKey = 8;
		internal const int HorizontalDistanceKey = 9;
		internal const int HorizontalAnchorKey = 11;
		internal const int VerticalAnchorKey = 12;
		internal const int VerticalPositionKey = 15;
		internal const int VerticalDistanceKey = 16;
		internal const int WidthKey = 17;
		internal const int WrapTypeKey = 18;

		internal FrameProperties(FormatBase parent, int key)
			: base(parent, key)
		{
		}

		/// <summary>
		/// True while no frame property is set: the paragraph is not in a frame.
		/// </summary>
		internal override bool IsDefault
		{
			get { return Count == 0; }
		}

		protected override object GetDefValue(int key)
		{
			switch (key)
			{
				case XKey:
				case YKey:
				case HeightKey:
				case WidthKey:
				case HorizontalDistanceKey:
				case VerticalDistanceKey:
					return (short)0;
				case AnchorLockKey:
					return false;
				case HeightRuleKey:
					return FrameSizeRule.Auto;
				case HorizontalPositionKey:
					return HorizontalPosition.None;
				case VerticalPositionKey:
					return VerticalPosition.None;
				case HorizontalAnchorKey:
					return default(WelriTec.Documents.FrameHorzAnchor);
				case VerticalAnchorKey:
					return default(WelriTec.Documents.FrameVertAnchor);
				case WrapTypeKey:
					return FrameTextWrap.Auto;
			}
			return base.GetDefValue(key);
		}
	}
}
