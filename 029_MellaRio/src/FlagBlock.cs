/// <summary>
/// Holds a two-byte payload tagged 4191 that is set from a TypeKind or a FunctionId. Byte 0 becomes
/// 1 for the cylinder and cone variants. Byte 1 becomes 1 for the cone and pyramid variants, or 2
/// for PyramidToMax and ConeToMax.
/// </summary>
internal class FlagBlock : PacketBase
{
	internal FlagBlock()
	{
		Tag(4191);
		Size(2);
		data = new byte[2];
	}

	/// <summary>
	/// The switch only assigns bytes and never clears them, so a later call keeps any byte an
	/// earlier call set; for example, Pyramid followed by Cylinder leaves both bytes at 1. Kinds
	/// not listed leave the payload unchanged.
	/// </summary>
	internal void SetFlagsByKind(TypeKind kind)
	{
		switch (kind)
		{
		case TypeKind.Pyramid:
			data[1] = 1;
			break;
		case TypeKind.PyramidToMax:
			data[1] = 2;
			break;
		case TypeKind.Cylinder:
			data[0] = 1;
			break;
		case TypeKind.Cone:
			data[0] = 1;
			data[1] = 1;
			break;
		case TypeKind.ConeToMax:
			data[0] = 1;
			data[1] = 2;
			break;
		}
	}

	/// <summary>
	/// Byte 1 only ever reaches 1 here, never 2.
	/// </summary>
	internal void SetFlagsByAttribute(FunctionId id)
	{
		switch (id)
		{
		case FunctionId.ConeClustered:
		case FunctionId.ConeStacked:
		case FunctionId.ConeStacked100:
		case FunctionId.ConeBarClustered:
		case FunctionId.ConeBarStacked:
		case FunctionId.ConeBarStacked100:
		case FunctionId.Cone3D:
			data[0] = 1;
			data[1] = 1;
			break;
		case FunctionId.CylinderClustered:
		case FunctionId.CylinderStacked:
		case FunctionId.CylinderStacked100:
		case FunctionId.CylinderBarClustered:
		case FunctionId.CylinderBarStacked:
		case FunctionId.CylinderBarStacked100:
		case FunctionId.Cylinder3D:
			data[0] = 1;
			break;
		case FunctionId.PyramidClustered:
		case FunctionId.PyramidStacked:
		case FunctionId.PyramidStacked100:
		case FunctionId.PyramidBarClustered:
		case FunctionId.PyramidBarStacked:
		case FunctionId.PyramidBarStacked100:
		case FunctionId.Pyramid3D:
			data[1] = 1;
			break;
		}
	}
}
