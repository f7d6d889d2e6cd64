/*
 * Base part that exposes its parent settings object read-only; the constructor runs InitializePart
 * on every new instance.
 */
using System;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Reporting;
using WelriTec.Fields.OMath;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.Charts;
using WelriTec.Fields.Shapes.SmartArt;

[CLSCompliant(false)]
internal partial class PartBase
{
	#region Fields

	/// <summary>
	/// The field is protected and the property has no setter, so only this class and its subclasses
	/// can assign the parent.
	/// </summary>
	protected PictureSettingsBase parentPart;

	#endregion

	internal PictureSettingsBase ParentPart
	{
		get { return parentPart; }
	}

	#region Constructor

	internal PartBase() { InitializePart ();  }

	#endregion
}
