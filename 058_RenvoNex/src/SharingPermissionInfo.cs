using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[Serializable]
[DesignerCategory("code")]
[DebuggerStepThrough]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class SharingPermissionInfo : FolderBase
{
	public ReadState2 GetFolderPermission()
	{
		return this.folderPermission;
	}

	public void SetFolderPermission(ReadState2 value)
	{
		this.folderPermission = value;
	}

	[XmlIgnore]
	public bool SharingEffectiveRightsSpecified
	{
		get
		{
			return this.sharingEffectiveRightsSpecified;
		}
		set
		{
			this.sharingEffectiveRightsSpecified = value;
		}
	}

	public SharingRightsInfo GetSharingRights()
	{
		return this.sharingRights;
	}

	public void SetSharingRights(SharingRightsInfo value)
	{
		this.sharingRights = value;
	}

	private ReadState2 folderPermission;

	private bool sharingEffectiveRightsSpecified;

	private SharingRightsInfo sharingRights;
}
