/*
 * Builds SceneSettings and Scene3DDefinition objects from a stream through the helpers of
 * EffectParserBase. Each public entry point hands its reader to oks, then loops over names taken
 * from okq().oey() and sends each name to a setter, a nested reader or a skip call. The nested
 * readers take no reader of their own and read only through okq(), so they are reached only from
 * the two public methods after oks has received the reader. Preset strings go through five static
 * EnumLookup tables, which the static constructor fills once, and are cast to the matching Dml
 * enum, each enum with a fixed fallback member. The Context property creates a FillContext from
 * okr() on first use, and ReadScene3DDefinition reads it in two of its branches.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D;

/// <summary>
/// Implements ISceneConverter on top of EffectParserBase; the only per-instance state is the
/// context field, while the five lookup tables are static and shared by all instances.
/// </summary>
internal class Scene3DReader : EffectParserBase, ISceneConverter
{
	/// <summary>
	/// Backing field for Context: it stays null until the getter first runs or the setter assigns a
	/// value, and assigning null makes the next get build a new FillContextImpl.
	/// </summary>
	private FillContext context;
	/// <summary>
	/// These five table references are set once in the static constructor and then filled by the
	/// Init methods, so they are ready before any instance or static parse method can read them.
	/// </summary>
	private static readonly EnumLookup presetCameraLookup;
	private static readonly EnumLookup lightRigDirectionLookup;
	private static readonly EnumLookup lightRigTypeLookup;
	private static readonly EnumLookup presetMaterialLookup;
	private static readonly EnumLookup bevelPresetLookup;

	/// <summary>
	/// Only forwards host to the base constructor, so Context is still unset when construction
	/// finishes.
	/// </summary>
	public Scene3DReader( DmlParseHost host ) : base( host )
	{
	}

	/// <summary>
	/// Returns a new SceneSettings even when the loop body never runs; in that case it holds only
	/// what its own constructor sets.
	/// </summary>
	public SceneSettings ReadSceneSettings( IStreamReader reader )
	{
		// The reader parameter is used only in this call; every later read in this method and in
		// the nested readers it calls goes through okq().
		oks( reader );
		SceneSettings settings = new SceneSettings();
		// The loop keeps going while okq().ofd returns true for the given key; each pass takes one
		// name from oey and hands it to exactly one branch, with oku as the catch-all.
		while ( okq().ofd( LanvoDex.Actions.PdfNamedAction.b("", 2) ) )
		{
			string name = okq().oey();
			if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				// ReadScene3DCamera runs its own ofd loop to completion before its result is
				// passed to iov here.
				settings.iov( ReadScene3DCamera() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				// The return type of iou picks the ReadProperties overload (ShapeProperties or
				// MaterialProperties) at compile time, so changing that type silently switches
				// which parser this branch uses.
				ReadProperties( settings.iou() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				// This call to iov takes no argument, unlike the camera call above, and its
				// declared return type picks the ReadProperties overload in the same compile-time
				// way.
				ReadProperties( settings.iov() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				// okt handles this one listed name, unlike the oku catch-all below.
				okt();
			}
			else
			{
				oku();
			}
		}
		return settings;
	}

	/// <summary>
	/// Fills one definition in two phases: a first loop driven by ofi() sets values from ofc or a
	/// parsed preset material, then, after a single ofh() call, a second loop driven by ofd()
	/// attaches depth objects and values produced through Context.
	/// </summary>
	public Scene3DDefinition ReadScene3DDefinition( IStreamReader reader )
	{
		oks( reader );
		Scene3DDefinition definition = new Scene3DDefinition();
		while ( okq().ofi() )
		{
			string name = okq().oey();
			if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				definition.agxl( okq().ofc() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				definition.agxn( okq().ofc() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				definition.agxk( okq().ofc() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				// ofa supplies the string, and ParsePresetMaterial returns WarmMatte whenever
				// EnumLookup.lng is true for the looked-up index.
				definition.agxl( ParsePresetMaterial( okq().ofa(), okr() ) );
			}
			else
			{
				// Names with no match in this first loop go to okw, while the second loop below
				// sends them to oku.
				okw();
			}
		}
		// ofh runs exactly once, after the ofi loop has ended, so the ofd loop below starts only
		// when the first phase is finished.
		okq().ofh();
		while ( okq().ofd( LanvoDex.Actions.PdfNamedAction.b("", 2) ) )
		{
			string name = okq().oey();
			if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				// Each depth branch builds a separate SceneDepth through ReadSceneDepth rather
				// than sharing one instance.
				definition.agxl( ReadSceneDepth() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				definition.agxk( ReadSceneDepth() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				// Reading Context here creates the FillContextImpl on first use, so a context
				// assigned beforehand through the setter is the one these two branches use.
				definition.agxk( Context.__n6b86b273ff34fce19d6b804e( okq() ) );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				definition.agxl( Context.__n6b86b273ff34fce19d6b804e( okq() ) );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 2) )
			{
				okt();
			}
			else
			{
				oku();
			}
		}
		return definition;
	}

	/// <summary>
	/// Fills ShapeProperties in the same two-phase shape as ReadScene3DDefinition: an ofi loop sets
	/// the light-rig direction and type through akmz, then one ofh call, then an ofd loop attaches
	/// bevel settings.
	/// </summary>
	private void ReadProperties( ShapeProperties properties )
	{
		while ( okq().ofi() )
		{
			string name = okq().oey();
			if ( name == LanvoDex.Actions.PdfNamedAction.b("", 10) )
			{
				// When lng is true for the index that lnk returns for the direction string, the
				// value passed on is Top rather than a cast of that index.
				properties.akmz( ParseLightRigDirection( okq().ofa(), okr() ) );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 10) )
			{
				properties.akmz( ParseLightRigType( okq().ofa(), okr() ) );
			}
			else
			{
				okw();
			}
		}
		// Like the other two-phase readers, ofh comes between the loops, after ofi has returned
		// false.
		okq().ofh();
		while ( okq().ofd( LanvoDex.Actions.PdfNamedAction.b("", 10) ) )
		{
			string name = okq().oey();
			if ( name == LanvoDex.Actions.PdfNamedAction.b("", 10) )
			{
				properties.akmz( ReadBevelSettings() );
			}
			else
			{
				oku();
			}
		}
	}

	/// <summary>
	/// Fills MaterialProperties in the same two-phase shape; every value goes through aohn, either
	/// wrapped as a ColorValueNode or ColorScaleNode from ofc or parsed by ParsePresetCamera.
	/// </summary>
	private void ReadProperties( MaterialProperties properties )
	{
		while ( okq().ofi() )
		{
			string name = okq().oey();
			if ( name == LanvoDex.Actions.PdfNamedAction.b("", 8) )
			{
				properties.aohn( new ColorValueNode( okq().ofc() ) );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 8) )
			{
				properties.aohn( ParsePresetCamera( okq().ofa(), okr() ) );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 8) )
			{
				properties.aohn( new ColorScaleNode( okq().ofc() ) );
			}
			else
			{
				okw();
			}
		}
		okq().ofh();
		while ( okq().ofd( LanvoDex.Actions.PdfNamedAction.b("", 8) ) )
		{
			string name = okq().oey();
			if ( name == LanvoDex.Actions.PdfNamedAction.b("", 8) )
			{
				// The bevel settings come from the same ReadBevelSettings that the ShapeProperties
				// overload uses, so both overloads produce the same kind of Bevel3DSettings.
				properties.aohn( ReadBevelSettings() );
			}
			else
			{
				oku();
			}
		}
	}

	/// <summary>
	/// Runs its own ofd loop on the current okq() position and returns when ofd is false; a point
	/// read goes to udo, and two direction reads go to udn and udp.
	/// </summary>
	private Scene3DCamera ReadScene3DCamera()
	{
		Scene3DCamera camera = new Scene3DCamera();
		while ( okq().ofd( LanvoDex.Actions.PdfNamedAction.b("", 6) ) )
		{
			string name = okq().oey();
			if ( name == LanvoDex.Actions.PdfNamedAction.b("", 6) )
			{
				camera.udo( ReadPoint() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 6) )
			{
				camera.udn( ReadDirection() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 6) )
			{
				camera.udp( ReadDirection() );
			}
			else if ( name == LanvoDex.Actions.PdfNamedAction.b("", 6) )
			{
				okt();
			}
			else
			{
				oku();
			}
		}
		return camera;
	}

	/// <summary>
	/// Reads three values by key with a default for each: the first two use the numeric default 0d,
	/// and the third uses a string default and is passed through ParseBevelPreset.
	/// </summary>
	private SceneDepth ReadSceneDepth()
	{
		SceneDepth depth = new SceneDepth();
		depth.apvn( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 11), 0d ) );
		depth.apvm( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 11), 0d ) );
		// The string read here goes straight into ParseBevelPreset, which yields Circle whenever
		// lng flags the looked-up index.
		depth.apvm( ParseBevelPreset( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 11), "" ), okr() ) );
		return depth;
	}

	/// <summary>
	/// Each of the three numeric reads defaults to 0d and is wrapped in its own ColorValueNode
	/// before it goes to aikc, aikd and aike, in that order.
	/// </summary>
	private Bevel3DSettings ReadBevelSettings()
	{
		Bevel3DSettings settings = new Bevel3DSettings();
		settings.aikc( new ColorValueNode( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 5), 0d ) ) );
		settings.aikd( new ColorValueNode( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 5), 0d ) ) );
		settings.aike( new ColorValueNode( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 5), 0d ) ) );
		return settings;
	}

	/// <summary>
	/// Starts from default(Vector3D) and sets the three components with apvg, apvh and apvi from
	/// numeric reads that each default to 0d.
	/// </summary>
	private Vector3D ReadPoint()
	{
		Vector3D vector = default( Vector3D );
		vector.apvg( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 14), 0d ) );
		vector.apvh( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 14), 0d ) );
		vector.apvi( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 14), 0d ) );
		return vector;
	}

	/// <summary>
	/// Uses the same three steps and setters as ReadPoint, with its own key; ReadScene3DCamera
	/// calls it for both udn and udp.
	/// </summary>
	private Vector3D ReadDirection()
	{
		Vector3D vector = default( Vector3D );
		vector.apvg( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 16), 0d ) );
		vector.apvh( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 16), 0d ) );
		vector.apvi( okq().oez( LanvoDex.Actions.PdfNamedAction.b("", 16), 0d ) );
		return vector;
	}

	/// <summary>
	/// Maps a string to DmlPresetCameraType through presetCameraLookup: lnk returns an integer
	/// index, and when EnumLookup.lng is true for that index the result is OrthographicFront.
	/// Otherwise the index is cast directly with no range check, so an index of 4 becomes whatever
	/// member has the underlying value 4, and an integer with no matching member still yields an
	/// enum value.
	/// </summary>
	private static DmlPresetCameraType ParsePresetCamera( string value, DmlParseHost host )
	{
		int index = presetCameraLookup.lnk( value );
		if ( EnumLookup.lng( index ) )
		{
			return DmlPresetCameraType.OrthographicFront;
		}
		return (DmlPresetCameraType) index;
	}

	/// <summary>
	/// Same steps as ParsePresetCamera, using lightRigTypeLookup and Balanced as the fallback.
	/// </summary>
	private static DmlLightRigType ParseLightRigType( string value, DmlParseHost host )
	{
		int index = lightRigTypeLookup.lnk( value );
		if ( EnumLookup.lng( index ) )
		{
			return DmlLightRigType.Balanced;
		}
		return (DmlLightRigType) index;
	}

	/// <summary>
	/// Same steps, using lightRigDirectionLookup and Top as the fallback.
	/// </summary>
	private static DmlLightRigDirection ParseLightRigDirection( string value, DmlParseHost host )
	{
		int index = lightRigDirectionLookup.lnk( value );
		if ( EnumLookup.lng( index ) )
		{
			return DmlLightRigDirection.Top;
		}
		return (DmlLightRigDirection) index;
	}

	/// <summary>
	/// Same steps, using presetMaterialLookup and WarmMatte as the fallback.
	/// </summary>
	private static DmlPresetMaterialType ParsePresetMaterial( string value, DmlParseHost host )
	{
		int index = presetMaterialLookup.lnk( value );
		if ( EnumLookup.lng( index ) )
		{
			return DmlPresetMaterialType.WarmMatte;
		}
		return (DmlPresetMaterialType) index;
	}

	/// <summary>
	/// Same steps, using bevelPresetLookup and Circle as the fallback.
	/// </summary>
	private static DmlBevelPresetType ParseBevelPreset( string value, DmlParseHost host )
	{
		int index = bevelPresetLookup.lnk( value );
		if ( EnumLookup.lng( index ) )
		{
			return DmlBevelPresetType.Circle;
		}
		return (DmlBevelPresetType) index;
	}

	/// <summary>
	/// All five tables are constructed before any Init method runs, because each Init method calls
	/// lng on its table field and would hit a null reference if the order were reversed. The
	/// runtime runs this static constructor once, before the type is first used.
	/// </summary>
	static Scene3DReader()
	{
		presetCameraLookup = new EnumLookup();
		lightRigDirectionLookup = new EnumLookup();
		lightRigTypeLookup = new EnumLookup();
		presetMaterialLookup = new EnumLookup();
		bevelPresetLookup = new EnumLookup();
		InitPresetCameras();
		InitLightRigDirections();
		InitLightRigTypes();
		InitPresetMaterials();
		InitBevelPresets();
	}

	/// <summary>
	/// Makes 62 calls that pass the integers 0 through 61 in order; ParsePresetCamera casts the
	/// index from lnk without checking it against DmlPresetCameraType, so keep any added entry in
	/// step with a member of that enum.
	/// </summary>
	private static void InitPresetCameras()
	{
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 0 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 1 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 2 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 3 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 4 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 5 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 6 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 7 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 8 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 9 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 10 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 11 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 12 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 13 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 14 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 15 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 16 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 17 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 18 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 19 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 20 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 21 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 22 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 23 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 24 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 25 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 26 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 27 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 28 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 29 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 30 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 31 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 32 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 33 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 34 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 35 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 36 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 37 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 38 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 39 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 40 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 41 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 42 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 43 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 44 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 45 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 46 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 47 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 48 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 49 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 50 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 51 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 52 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 53 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 54 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 55 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 56 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 57 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 58 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 59 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 60 );
		presetCameraLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 61 );
	}

	/// <summary>
	/// Eight calls, with the integers 0 through 7, for the table that ParseLightRigDirection reads.
	/// </summary>
	private static void InitLightRigDirections()
	{
		lightRigDirectionLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 19), 0 );
		lightRigDirectionLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 19), 1 );
		lightRigDirectionLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 19), 2 );
		lightRigDirectionLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 19), 3 );
		lightRigDirectionLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 19), 4 );
		lightRigDirectionLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 19), 5 );
		lightRigDirectionLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 19), 6 );
		lightRigDirectionLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 19), 7 );
	}

	/// <summary>
	/// Twenty-seven calls, with the integers 0 through 26, for the table that ParseLightRigType
	/// reads.
	/// </summary>
	private static void InitLightRigTypes()
	{
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 0 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 1 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 2 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 3 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 4 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 5 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 6 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 7 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 8 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 9 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 10 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 11 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 12 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 13 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 14 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 15 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 16 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 17 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 18 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 19 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 20 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 21 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 22 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 23 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 24 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 25 );
		lightRigTypeLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 13), 26 );
	}

	/// <summary>
	/// Fifteen calls, with the integers 0 through 14, for the table that ParsePresetMaterial reads.
	/// </summary>
	private static void InitPresetMaterials()
	{
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 0 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 1 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 2 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 3 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 4 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 5 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 6 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 7 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 8 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 9 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 10 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 11 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 12 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 13 );
		presetMaterialLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 1), 14 );
	}

	/// <summary>
	/// Twelve calls, with the integers 0 through 11, for the table that ParseBevelPreset reads.
	/// </summary>
	private static void InitBevelPresets()
	{
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 0 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 1 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 2 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 3 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 4 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 5 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 6 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 7 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 8 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 9 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 10 );
		bevelPresetLookup.lng( LanvoDex.Actions.PdfNamedAction.b("", 7), 11 );
	}

	/// <summary>
	/// Built on first get from okr(); a caller may assign its own FillContext before reading
	/// starts, and ReadScene3DDefinition then uses that instance instead of creating one.
	/// </summary>
	public FillContext Context
	{
		get
		{
			if ( context == null )
			{
				// okr() is called only when the stored context is null; later gets return the
				// stored instance without calling it again.
				context = new FillContextImpl( okr() );
			}
			return context;
		}
		set
		{
			context = value;
		}
	}
}
