using LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D;

/// <summary>Represents camera settings of a 3D scene</summary>
internal class CameraSettings
{
	//
	// Сводка:
	//     Represents preset shape of camera
	private DmlPresetCameraType cameraPreset;

	//
	// Сводка:
	//     Represents camera rotation
	private Angle rotation = Angle.FromRadians(180d);

	//
	// Сводка:
	//     Represents camera zoom
	private ScaleValue zoom = ScaleValue.ᜀ(1d);

	//
	// Сводка:
	//     Represents light
	private LightRig lighting;

	//
	// Сводка:
	//     Represents camera rotation
	internal Angle Rotation
	{
		// Unless set, this returns the value built by Angle.FromRadians(180d).
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
		}
	}

	//
	// Сводка:
	//     Represents preset shape of camera
	internal DmlPresetCameraType CameraPreset
	{
		// If never set, the preset keeps the enum's default value.
		get
		{
			return cameraPreset;
		}
		set
		{
			cameraPreset = value;
		}
	}

	//
	// Сводка:
	//     Represents camera zoom
	internal ScaleValue Zoom
	{
		// Unless set, this returns the value from ScaleValue.ᜀ(1d).
		get
		{
			return zoom;
		}
		set
		{
			zoom = value;
		}
	}

	//
	// Сводка:
	//     Represents light
	internal LightRig Lighting
	{
		// Lighting stays null until it is assigned.
		get
		{
			return lighting;
		}
		set
		{
			lighting = value;
		}
	}
}
