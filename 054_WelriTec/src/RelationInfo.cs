/*
 * An immutable description of one relationship: an id, a type, a target and an external flag,
 * fixed at construction and exposed through read-only properties.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class RelationInfo
{
	private readonly string id;

	private readonly bool isExternal;

	private readonly string target;

	private readonly string type;

	internal string Id
	{
		get
		{
			return id;
		}
	}

	internal string Type
	{
		get
		{
			return type;
		}
	}

	internal string Target
	{
		get
		{
			return target;
		}
	}

	internal bool IsExternal
	{
		get
		{
			return isExternal;
		}
	}

	public RelationInfo(string relationId, string relationType, string relationTarget, bool external)
	{
		int key = 2;
		// The id, type and target each go through CommonHelper.ThrowIfNullOrEmpty with a message;
		// the external flag has no check.
		CommonHelper.ThrowIfNullOrEmpty(relationId, WelriTec.BookmarkStart.b("皉簝త剟ᱡ\u2de3\ua187ꆩ\u19ebử㥯\ua90d塳뽵\u1b37\u31b9离럽Å蝿ᕁ킃悅䩇證冋麍\u0e0f൑ғ５焗᱙⅛㽝시㱟訡ᑣɥ१ⅩႫክ\u206f浱\ua4f3溵♷➹㡻쩽ᑿ䝁褃媅⡇螉⑋\u13cdᅏ儑틓ԕ஗⭙燛䡝싟萡ᦣれ風촧⩩釫ᵭワ䙱颳ꙵ㝷價稻\u0ebd\u2179떿\u1541ਇ啉轋\u0fcd\ude6fᩱưᩳ◵㍷퉹輻걽뱿잁䕃῅ᕇ㕉镋濍泏㜑椓戕ﮗ\u09d9碛\u1add摟눡洣훥툧蒩䩫菭셯鵱歳음膷Ṹ醻ӽᙿ醁μ㡃စщ䥇Ɖᘋᑍⱏ慑旓룕璗ₙଛ遝縟끡딣롥㙧畩钫﵀稯幱び瑵❷⭹쩻ᝍ쭿迁⅃対묇μꭉ騋텍节パᕓ떕픗♙䝛艑ẝⵍ솃줅恇ᩉ䑋埍倏ᕑ略椓협头৕愗秙䥛駝灟歡㉣Ⅷၪး揑匓힕恗᜙ے皋融疏ੑ爁漃䡅筇⥉䭋룍斄Ệ᱈Ẋ", key));
		CommonHelper.ThrowIfNullOrEmpty(relationType, WelriTec.BookmarkStart.b("皉簝త剟ᱡ\u2de3\ua187ꆩ\u19ebử㥯\ua90d塳뽵\u1b37\u31b9离럽Å蝿ᕁ킃悅䩇證冋麍\u0e0f൑ғ５焗᱙⅛㽝시㱟訡ᑣɥ१ⅩႫክ\u206f浱\ua4f3溵♷➹㡻쩽ᑿ䝁褃媅⡇螉", key));
		CommonHelper.ThrowIfNullOrEmpty(relationTarget, WelriTec.BookmarkStart.b("皉簝త剟ᱡ\u2de3\ua187ꆩ\u19ebử㥯\ua90d塳뽵\u1b37\u31b9离럽Å蝿ᕁ킃悅䩇證冋麍\u0e0f൑ғ５焗᱙⅛㽝시㱟訡ᑣɥ१ⅩႫክ\u206f浱\ua4f3溵♷➹㡻쩽ᑿ䝁褃媅⡇螉", key));
		// Fields are assigned only after all three checks and are readonly, so an instance never
		// changes after construction.
		id = relationId; target = relationTarget; type = relationType; isExternal = external;
	}
}
