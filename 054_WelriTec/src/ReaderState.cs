/*
 * Holds a bundle of mutable state as plain get/set pairs on top of BodyElement2, with no logic
 * beyond storing values. The constructor creates the border layout, cache and margins and starts
 * disabled, while the host and both output targets stay null until they are set.
 */
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Xml.Serialization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class ReaderState : BodyElement2
{
	private SectionProperties host;

	private BorderLayout options;

	private BorderMargins layout;

	private BorderSet2 cache;

	private OutputTarget primary;

	private OutputTarget secondary;

	private bool enabled;

	/// <summary>
	/// Callers that read the host, primary or secondary before setting them get null.
	/// </summary>
	internal ReaderState()
	{
		options = new BorderLayout();
		cache = new BorderSet2();
		layout = new BorderMargins();
		enabled = false;
	}

	[SpecialName]
	internal SectionProperties GetHost()
	{
		return host;
	}

	[SpecialName]
	internal void SetHost(SectionProperties value)
	{
		host = value;
	}

	[SpecialName]
	internal BorderLayout GetOptions()
	{
		return options;
	}

	[SpecialName]
	internal void SetOptions(BorderLayout value)
	{
		options = value;
	}

	[SpecialName]
	internal BorderSet2 GetCache()
	{
		// Returns the stored instance, so changes made by a caller show up in later calls.
		return cache;
	}

	[SpecialName]
	internal void SetCache(BorderSet2 value)
	{
		cache = value;
	}

	[SpecialName]
	internal BorderMargins GetLayout()
	{
		return layout;
	}

	[SpecialName]
	internal void SetLayout(BorderMargins value)
	{
		layout = value;
	}

	[SpecialName]
	internal OutputTarget GetPrimary()
	{
		return primary;
	}

	[SpecialName]
	internal void SetPrimary(OutputTarget value)
	{
		primary = value;
	}

	[SpecialName]
	internal OutputTarget GetSecondary()
	{
		return secondary;
	}

	[SpecialName]
	internal void SetSecondary(OutputTarget value)
	{
		secondary = value;
	}

	[SpecialName]
	internal bool GetEnabled()
	{
		return enabled;
	}

	[SpecialName]
	internal void SetEnabled(bool value)
	{
		enabled = value;
	}
}
