/*
 * Wraps a DirectoryEntryData together with a type code, an ordering value and a live list of child
 * providers. The constructor writes the same format code into both Color and Kind of the data. The
 * two sibling-flag methods return fixed byte values chosen by two tests: whether the ordering is
 * non-default, and whether the code is HEADER_REPAIR or the type code is non-zero.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

class DirectoryNode 
{
	private readonly DirectoryEntryData m_oPropSetPolicy;
	private readonly IList<IEndpointProvider> m_lstProp = new List<IEndpointProvider>();
	private readonly byte m_intSetsCount;
	private readonly VisibilityLevel m_order;
	private BlockHandle m_clsid;
	public DirectoryNode(CustomPropertyId formatcode, byte sectionindex, VisibilityLevel byteorder) {
		m_order = byteorder;
		m_intSetsCount = sectionindex;
		m_oPropSetPolicy = new DirectoryEntryData();
		Data.Color = formatcode;
		Data.Kind = formatcode;
	}
	public DirectoryEntryData Data {
		get {
			return m_oPropSetPolicy;
		}
	}
	public byte TypeCode {
		get {
			return m_intSetsCount;
		}
	}
	/// <summary>
	/// With a non-default ordering this returns 12 when either test holds and 16 otherwise; with
	/// the default ordering it returns 24 or 32.
	/// </summary>
	public byte GetLeftSiblingFlags() {
		if (m_order != default(VisibilityLevel)) {
			if (m_oPropSetPolicy.Color == CustomPropertyId.HEADER_REPAIR || m_intSetsCount != 0) {
				return 12;
			}
			return 16;
		}
		if (m_oPropSetPolicy.Color == CustomPropertyId.HEADER_REPAIR || m_intSetsCount != 0) {
			return 24;
		}
		return 32;
	}
	/// <summary>
	/// With a non-default ordering this returns 41 or 31; with the default ordering it returns 20
	/// or 15.
	/// </summary>
	public byte GetRightSiblingFlags() {
		if (m_order != default(VisibilityLevel)) {
			if (m_oPropSetPolicy.Color == CustomPropertyId.HEADER_REPAIR || m_intSetsCount != 0) {
				return 41;
			}
			return 31;
		}
		if (m_oPropSetPolicy.Color == CustomPropertyId.HEADER_REPAIR || m_intSetsCount != 0) {
			return 20;
		}
		return 15;
	}
	public byte ChildCount {
		get {
			// The count is cast to byte, so a list of 256 children reports 0.
			return (byte)Children.Count;
		}
	}
	public IList<IEndpointProvider> Children {
		get {
			// The returned list is the node's own list, so callers add children through it.
			return m_lstProp;
		}
	}
	public BlockHandle ContentStore {
		get {
			return m_clsid;
		}
		set {
			m_clsid = value;
		}
	}
}
