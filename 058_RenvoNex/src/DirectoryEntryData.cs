/// <summary>
/// Holds a link address pair, a size, a name length and two codes typed as CustomPropertyId. Kind
/// and Color store the enum as a single byte, so the cast keeps only the low byte of larger values.
/// </summary>
class DirectoryEntryData 
{
	private byte m_byFlag;
	private byte m_tpeType;
	private ushort m_shtAlignmentPadding;
	private uint m_objSectionIndex;
	private AddressPair m_iSectionProp;
	public AddressPair Link {
		set {
			m_iSectionProp = value;
		}
		get {
			return m_iSectionProp;
		}
	}
	public uint Size {
		set {
			m_objSectionIndex = value;
		}
		get {
			return m_objSectionIndex;
		}
	}
	public ushort NameLength {
		set {
			m_shtAlignmentPadding = value;
		}
		get {
			return m_shtAlignmentPadding;
		}
	}
	public CustomPropertyId Kind {
		set {
			m_tpeType = (byte)value;
		}
		get {
			return (CustomPropertyId)m_tpeType;
		}
	}
	public CustomPropertyId Color {
		set {
			m_byFlag = (byte)value;
		}
		get {
			return (CustomPropertyId)m_byFlag;
		}
	}
}
