/*
 * Builds a lookup from the base's Source. The constructor fills the base Cache with one
 * left-to-top pair per character-map entry. Resolve passes each value through unchanged. Load
 * writes the source's data to a caller's stream, either through a DeflateWriter or by copying the
 * raw glyph stream.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class DictionaryWriter : LookupBase
{
	public DictionaryWriter(FontMetrics metrics) : base(metrics)
	{
		// Initialize is called before FillCache, which reads base.Source and base.Cache.
		Initialize();
		FillCache();
	}

	public override bool IsReady
	{
		get
		{
			// Always true, whatever state the source is in.
			return true;
		}
	}

	private void FillCache()
	{
		foreach (Bounds3 bounds in base.Source.CharMap.GetEntries())
		{
			// One pair per entry: the key is GetLeft() and the value is GetTop().
			base.Cache.Add(bounds.GetLeft(), bounds.GetTop());
		}
	}

	protected override int Resolve(int value)
	{
		// Identity mapping: Resolve(42) returns 42.
		return value;
	}

	public override void Load(Stream stream)
	{
		// There are two paths. A ready source is written whole by DeflateWriter and the method
		// returns. Otherwise the glyph source's stream is copied into the destination and then
		// disposed by the using block, while the caller's stream is not disposed here.
		if (base.Source.IsReady)
		{
			DeflateWriter writer = new DeflateWriter();
			writer.Write(base.Source, stream);
			return;
		}
		using (Stream glyphStream = base.Source.GlyphSource.OpenStream())
		{
			Utils.CopyStream(glyphStream, stream);
		}
	}

	public override Hashtable Build()
	{
		// Always throws InvalidOperationException. The message comes from
		// PdfNamedAction.DecryptString.
		throw new InvalidOperationException(PdfNamedAction.DecryptString("since | amiable | bed-bug | bahrain | bakhtiari | amine | bickiness | aesculus | allocable | abdominal | annuity | baluchithere | accentuate | bancus | apetalous | beslime | bearishness | basketball | amorino | aballster | baptistry | bifurcative | amphigoral | bottcherite | bushel | ampholyte | bioplast | bronzeless | bemonster | abciscion | bounteousness | beetling | basilitoxine | anthophytous | afteryears | anteriority | befist | adenectomy | alecithal | aglucone | bioseston | astelic | anacatharsis | bathotonic | belabor | bancus | bizonal | battailous | agathaumas | ascigerous | acrodactyl | aplodontia | anthrone | benevolence | apostem | abecedarium | ascetical | aponic | acquest | anthus | accersitor | bairnie | alloisomerism | bhil | aquamanale | aplacentalia | alphabetically | apophysis | bowness | angarep | afforest | appose | botheration | backless | ashlin | airworthy | abienita | asp | aeromedically | adscriptitious | ascot | bailee | abutment | ashake | blah | apomict | bockey | analyst | appreciation | anthropophobia | adjacent | blackball | biunivocal | backstar | assurer | amphiphysis | bream | aerotaxis | bergama | assessor | befret | bastel | azeotropically | battlebore | aeschylean | alderwoman | antepenult | anserous | absterge | bicorporate | acclaimer | antipathic | amazon | broach | antilunary | agitatedly | baption | bread | briquet | animize | benzhydroxamic | automorphic | adjoining | brear | accipitrine | bunghole | antineutrino | aleut | balker | abyssinia | blastodermic | amnesiac | altarist | aftershaft | adynamic | artamidae | anemophily | basalt | biter | afferential | brendan | altruist | analabos | barcelona | absentee | blarney | ascension | antiproliferation | bastlle | asthenopic | amphibian | agreeableness | alpha | boniface | appendicular | amylose | beobachter | accretion | apuleius | aleph | amateurism | agastroneuria | bocage | agn | atrabilious | ague | amalgam | areca | basi-occiput | assurgent | beastliness | bingle | angiotasis | abogado | backslider | atomist | alkalimeter | apithy", 13));
	}
}
