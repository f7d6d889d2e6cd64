/*
 * Reads and writes a record with a required leading block and camera set, plus eleven optional
 * member blocks in one fixed order. ReadContent checks the stream against the CreateDefault token
 * and throws on a mismatch. It then creates and reads each optional member only when that member's
 * guard test on the reader passes. WriteContent emits the same sequence and skips null members, so
 * null means absent in both directions. Afterwards it seeks back and rewrites the leading block
 * with the record's byte length.
 */
using System.IO;
using LanvoDex.Annotations;

internal class ActivationData : RecordBase2
{
	private FormatBlock geometry;

	private ComplexFlags lighting;

	private CameraSet camera;

	private BackgroundSet background;

	private LinkReference rendering;

	private TextureSet texture;

	private SizedRecord material;

	private LightSet light;

	private FontProperties mesh;

	private NodeSet2 node;

	private AnimationSet animation;

	private TextureSet decal;

	private SizedRecord skeleton;

	public FormatBlock Geometry()
	{
		return geometry;
	}

	public void Geometry(FormatBlock value)
	{
		geometry = value;
	}

	public ComplexFlags Lighting()
	{
		return lighting;
	}

	public void Lighting(ComplexFlags value)
	{
		lighting = value;
	}

	public CameraSet Camera()
	{
		return camera;
	}

	public void Camera(CameraSet value)
	{
		camera = value;
	}

	public BackgroundSet Background()
	{
		return background;
	}

	public void Background(BackgroundSet value)
	{
		background = value;
	}

	public LinkReference Rendering()
	{
		return rendering;
	}

	public void Rendering(LinkReference value)
	{
		rendering = value;
	}

	public TextureSet Texture()
	{
		return texture;
	}

	public void Texture(TextureSet value)
	{
		texture = value;
	}

	public SizedRecord Material()
	{
		return material;
	}

	public void Material(SizedRecord value)
	{
		material = value;
	}

	public LightSet Light()
	{
		return light;
	}

	public void Light(LightSet value)
	{
		light = value;
	}

	public FontProperties Mesh()
	{
		return mesh;
	}

	public void Mesh(FontProperties value)
	{
		mesh = value;
	}

	public NodeSet2 Node()
	{
		return node;
	}

	public void Node(NodeSet2 value)
	{
		node = value;
	}

	public AnimationSet Animation()
	{
		return animation;
	}

	public void Animation(AnimationSet value)
	{
		animation = value;
	}

	public TextureSet Decal()
	{
		return decal;
	}

	public void Decal(TextureSet value)
	{
		decal = value;
	}

	public SizedRecord Skeleton()
	{
		return skeleton;
	}

	public void Skeleton(SizedRecord value)
	{
		skeleton = value;
	}

	/// <summary>
	/// Returns a new token on each call. ReadContent uses it as the expected opening and
	/// WriteContent derives the leading block from it, so changing these values affects both
	/// directions.
	/// </summary>
	public static CommandToken CreateDefault()
	{
		CommandToken result = new CommandToken();
		result.srs((short)15);
		result.srr(0);
		result.srs(61444);
		return result;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// Nothing is read until this check passes, and a stream without the expected opening
		// raises an exception.
		if (!CommandToken.srq(CreateDefault(), reader))
		{
			throw new global::System.Exception(Pdf3DActivation.b("============", 6));
		}
		Geometry().__n5feceb66ffc86f38d952786c(reader);
		if (CommandToken.srq(ComplexFlags.wer(), reader))
		{
			Lighting(new ComplexFlags());
			Lighting().__n5feceb66ffc86f38d952786c(reader);
		}
		Camera().__n5feceb66ffc86f38d952786c(reader);
		// Background is read only when the camera reports wfo() true and wfl() false. WriteContent
		// writes it whenever it is set, so it must stay null in any other camera state.
		if (Camera().wfo() && !Camera().wfl())
		{
			Background(new BackgroundSet());
			Background().__n5feceb66ffc86f38d952786c(reader);
		}
		if (CommandToken.srq(LinkReference.wgc(), reader))
		{
			Rendering(new LinkReference());
			Rendering().__n5feceb66ffc86f38d952786c(reader);
		}
		// Texture and Decal share the same guard, as do Material and Skeleton, so only their
		// position in this sequence tells them apart; reordering these blocks changes which field
		// receives the data.
		if (CommandToken.srq(TextureSet.ogj(), reader))
		{
			Texture(new TextureSet());
			Texture().__n5feceb66ffc86f38d952786c(reader);
		}
		if (CommandToken.srq(SizedRecord.CreateSignature(), reader))
		{
			Material(new SizedRecord());
			Material().__n5feceb66ffc86f38d952786c(reader);
		}
		if (CommandToken.srq(LightSet.lcz(), reader))
		{
			Light(new LightSet());
			Light().__n5feceb66ffc86f38d952786c(reader);
		}
		if (CommandToken.srq(FontProperties.lcp(), reader))
		{
			Mesh(new FontProperties());
			Mesh().__n5feceb66ffc86f38d952786c(reader);
		}
		if (CommandToken.srq(NodeSet2.hrz(), reader))
		{
			Node(new NodeSet2());
			Node().__n5feceb66ffc86f38d952786c(reader);
		}
		if (CommandToken.srq(AnimationSet.zmt(), reader))
		{
			Animation(new AnimationSet());
			Animation().__n5feceb66ffc86f38d952786c(reader);
		}
		if (CommandToken.srq(TextureSet.ogj(), reader))
		{
			Decal(new TextureSet());
			Decal().__n5feceb66ffc86f38d952786c(reader);
		}
		if (CommandToken.srq(SizedRecord.CreateSignature(), reader))
		{
			Skeleton(new SizedRecord());
			Skeleton().__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		Geometry(CreateDefault().srs());
		// This start position lets the leading block be rewritten once the length is known, so the
		// stream must support setting Position.
		long position = writer.BaseStream.Position;
		Geometry().__n353767b239099863e13ca954(writer);
		if (Lighting() != null)
		{
			Lighting().__n353767b239099863e13ca954(writer);
		}
		// No null check is needed because the constructor creates camera.
		Camera().__n353767b239099863e13ca954(writer);
		if (Background() != null)
		{
			Background().__n353767b239099863e13ca954(writer);
		}
		if (Rendering() != null)
		{
			Rendering().__n353767b239099863e13ca954(writer);
		}
		if (Texture() != null)
		{
			Texture().__n353767b239099863e13ca954(writer);
		}
		if (Material() != null)
		{
			Material().__n353767b239099863e13ca954(writer);
		}
		if (Light() != null)
		{
			Light().__n353767b239099863e13ca954(writer);
		}
		if (Mesh() != null)
		{
			Mesh().__n353767b239099863e13ca954(writer);
		}
		if (Node() != null)
		{
			Node().__n353767b239099863e13ca954(writer);
		}
		if (Animation() != null)
		{
			Animation().__n353767b239099863e13ca954(writer);
		}
		if (Decal() != null)
		{
			Decal().__n353767b239099863e13ca954(writer);
		}
		if (Skeleton() != null)
		{
			Skeleton().__n353767b239099863e13ca954(writer);
		}
		long position2 = writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		// The stored value is the bytes written since the start, minus 8: start 100 and end 160
		// give 52. The second write of the block must match the first in size, or it would
		// overwrite the data that follows.
		Geometry().eqn(position2 - position - 8);
		Geometry().__n353767b239099863e13ca954(writer);
		writer.BaseStream.Position = position2;
	}

	/// <summary>
	/// Only geometry and camera are created here because both are read and written unconditionally;
	/// the others stay null until read or assigned.
	/// </summary>
	public ActivationData()
	{
		geometry = new FormatBlock();
		camera = new CameraSet();
	}
}
