/*
 * Builds a PDF signature dictionary, reserves space for its signature value and byte range while
 * the document is being written, and fills that space in once the whole file exists. During the
 * write, OnDictionarySaving fills in the entries and calls WriteContents, WriteByteRange and, for
 * certified signatures, WriteReference. These calls record stream offsets in the instance fields.
 * Later, OnDocumentSaved reads those offsets back to patch the byte range and optional digests
 * into the finished stream. It then signs every byte outside the reserved contents gap and
 * optionally appends a time stamp fetched over HTTP. The two handlers must run in that order,
 * because the second one depends entirely on offsets the first one stored.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Exposes its signature dictionary through IBrushProvider.GetBrush, so the writer emits it like
/// any other PDF object and triggers the dictionary-saving callback.
/// </summary>
internal class PdfSignatureHandler : IBrushProvider
{
	/// <summary>
	/// Holds the signature entries. Its save notification drives the placeholder writing, and
	/// GetBrush hands out this same instance.
	/// </summary>
	private PdfDictionary dictionary = new PdfDictionary();

	private const string SignatureType = "Sig";

	private const string SubFilterName = "adbe.pkcs7.detached";

	private const string TransformMethodName = "DocMDP";

	private const string TransformParamsName = "TransformParams";

	private LanvoDex.PdfDocumentBase document;

	private LanvoDex.Security.PdfSignature signature;

	private LanvoDex.Security.PdfCertificate certificate;

	/// <summary>
	/// Stream offset just after the contents prefix. Everything before it forms the first signed
	/// segment, and the signature bytes are later written here.
	/// </summary>
	private int contentsStart;

	/// <summary>
	/// Stream offset after the reserved contents bytes. Everything from here to the end of the
	/// stream forms the second signed segment.
	/// </summary>
	private int contentsEnd;

	/// <summary>
	/// Offset where the byte-range placeholder text begins. OnDocumentSaved overwrites the numbers
	/// starting here.
	/// </summary>
	private int byteRangeOffset;

	/// <summary>
	/// Offset of the zero-filled document-digest placeholder written in WriteReference. It is
	/// filled only for certified signatures that are the catalog's current permission entry.
	/// </summary>
	private int documentDigestOffset;

	private int pageDigestOffset;

	/// <summary>
	/// Forwards to the dictionary's IsLoaded state. It carries no logic of its own.
	/// </summary>
	public bool IsSigningEnabled()
	{
		return dictionary.IsLoaded();
	}

	public void SetSigningEnabled(bool value)
	{
		dictionary.IsLoaded(value);
	}

	/// <summary>
	/// Constructor for signing with a certificate. Each argument is checked for null before any
	/// state is stored, so a failed check leaves no event subscriptions behind.
	/// </summary>
	internal PdfSignatureHandler(LanvoDex.PdfDocumentBase A_0, LanvoDex.Security.PdfSignature A_1, LanvoDex.Security.PdfCertificate A_2)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr7155.spr1311(new byte[16]
			{
				85,
				166,
				57,
				209,
				51,
				232,
				84,
				186,
				29,
				46,
				105,
				26,
				109,
				71,
				227,
				158
			}, new byte[16]
			{
				86,
				166,
				57,
				209,
				51,
				232,
				84,
				186,
				29,
				46,
				109,
				26,
				109,
				71,
				227,
				158
			}));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(spr7155.spr1311(new byte[7]
			{
				101,
				191,
				56,
				211,
				33,
				245,
				123
			}, new byte[7]
			{
				102,
				191,
				56,
				211,
				33,
				245,
				123
			}));
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException(spr7155.spr1311(new byte[5]
			{
				246,
				49,
				240,
				165,
				230
			}, new byte[5]
			{
				247,
				49,
				240,
				165,
				230
			}));
		}
		this.document = A_0;
		this.signature = A_1;
		this.certificate = A_2;
		// Only this constructor subscribes to DocumentSaved, so the post-save patching and signing
		// runs only for handlers that own a certificate.
		A_0.DocumentSaved += OnDocumentSaved;
		// Registers OnDictionarySaving so that placeholder offsets are captured at the moment the
		// dictionary is serialized.
		this.dictionary.ObjectChanged2(new DictionaryChangedHandler(OnDictionarySaving));
	}

	/// <summary>
	/// Constructor without a certificate. Here WriteContents reserves room only if the dictionary
	/// already holds a contents string, and no post-save signing is wired up.
	/// </summary>
	internal PdfSignatureHandler(LanvoDex.PdfDocumentBase A_0, LanvoDex.Security.PdfSignature A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr7155.spr1311(new byte[6]
			{
				172,
				65,
				188,
				182,
				86,
				153
			}, new byte[6]
			{
				173,
				65,
				188,
				182,
				86,
				153
			}));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(spr7155.spr1311(new byte[12]
			{
				164,
				120,
				201,
				172,
				64,
				153,
				151,
				95,
				215,
				149,
				224,
				1
			}, new byte[12]
			{
				165,
				120,
				201,
				172,
				64,
				153,
				151,
				95,
				215,
				149,
				224,
				1
			}));
		}
		this.document = A_0;
		this.signature = A_1;
		this.dictionary.ObjectChanged2(new DictionaryChangedHandler(OnDictionarySaving));
	}

	/// <summary>
	/// Fills the required entries. The DocMDP reference comes first for certified signatures.
	/// SetIssuerName dereferences the certificate, so this runs only from the certificate branch of
	/// OnDictionarySaving.
	/// </summary>
	private void SetSignatureEntries()
	{
		if (signature.Certificated)
		{
			SetDocMdpReference();
		}
		SetType();
		SetIssuerName();
		SetDate();
		SetFilter();
		SetSubFilter();
	}

	/// <summary>
	/// Each optional entry is written only when the matching signature property is non-null. A null
	/// value leaves any existing entry untouched.
	/// </summary>
	private void SetOptionalEntries()
	{
		SetReason();
		SetLocation();
		SetContactInfo();
	}

	private void SetLocation()
	{
		if (signature.LocationInfo != null)
		{
			dictionary.SetValue(spr7155.spr1311(new byte[4]
			{
				66,
				222,
				97,
				157
			}, new byte[4]
			{
				64,
				222,
				97,
				157
			}), (PdfObject)new PdfString(signature.LocationInfo));
		}
	}

	private void SetContactInfo()
	{
		if (signature.ContactInfo != null)
		{
			dictionary.SetValue(spr7155.spr1311(new byte[10]
			{
				251,
				65,
				141,
				138,
				39,
				211,
				136,
				210,
				32,
				216
			}, new byte[10]
			{
				250,
				65,
				141,
				138,
				39,
				211,
				136,
				210,
				32,
				216
			}), (PdfObject)new PdfString(signature.ContactInfo));
		}
	}

	private void SetType()
	{
		dictionary.SetName(spr7155.spr1311(new byte[9]
		{
			220,
			236,
			81,
			217,
			247,
			144,
			178,
			130,
			213
		}, new byte[9]
		{
			222,
			236,
			81,
			217,
			247,
			144,
			178,
			130,
			213
		}), spr7155.spr1311(new byte[9]
		{
			65,
			71,
			187,
			81,
			99,
			48,
			54,
			114,
			191
		}, new byte[9]
		{
			65,
			70,
			187,
			81,
			99,
			48,
			54,
			114,
			191
		}));
	}

	private void SetIssuerName()
	{
		dictionary.SetValue(spr7155.spr1311(new byte[7]
		{
			201,
			61,
			1,
			39,
			106,
			145,
			1
		}, new byte[7]
		{
			203,
			61,
			1,
			39,
			106,
			145,
			1
		}), (PdfObject)new PdfString(certificate.IssuerName.Name));
	}

	/// <summary>
	/// Writes the signing date as a formatted string. The format arguments differ only in which
	/// timestamp they receive.
	/// </summary>
	private void SetDate()
	{
		string date = string.Empty;
		// A default (MinValue) date means no date was set, so the current local time is used
		// instead.
		if (signature == null || signature.Date == DateTime.MinValue)
		{
			date = string.Format(spr7155.spr1311(new byte[6]
			{
				26,
				90,
				60,
				225,
				109,
				47
			}, new byte[6]
			{
				26,
				91,
				60,
				225,
				109,
				47
			}), DateTime.Now);
		}
		else
		{
			date = string.Format(spr7155.spr1311(new byte[6]
			{
				198,
				65,
				226,
				34,
				227,
				235
			}, new byte[6]
			{
				198,
				64,
				226,
				34,
				227,
				235
			}), signature.Date);
		}
		dictionary.SetValue(spr7155.spr1311(new byte[4]
		{
			200,
			236,
			86,
			147
		}, new byte[4]
		{
			201,
			236,
			86,
			147
		}), (PdfObject)new PdfString(date));
	}

	private void SetReason()
	{
		if (signature.Reason != null)
		{
			dictionary.SetValue(spr7155.spr1311(new byte[5]
			{
				205,
				204,
				89,
				24,
				93
			}, new byte[5]
			{
				207,
				204,
				89,
				24,
				93
			}), (PdfObject)new PdfString(signature.Reason));
		}
	}

	private void SetSubFilter()
	{
		dictionary.SetName(spr7155.spr1311(new byte[3]
		{
			173,
			217,
			124
		}, new byte[3]
		{
			175,
			217,
			124
		}), spr7155.spr1311(new byte[3]
		{
			39,
			217,
			40
		}, new byte[3]
		{
			36,
			217,
			40
		}));
	}

	private void SetFilter()
	{
		dictionary.SetName(spr7155.spr1311(new byte[16]
		{
			16,
			82,
			184,
			223,
			187,
			211,
			183,
			227,
			166,
			236,
			186,
			231,
			249,
			161,
			183,
			211
		}, new byte[16]
		{
			16,
			83,
			184,
			223,
			187,
			211,
			183,
			227,
			166,
			236,
			186,
			231,
			249,
			161,
			183,
			211
		}), spr7155.spr1311(new byte[16]
		{
			16,
			82,
			184,
			223,
			187,
			211,
			183,
			227,
			166,
			236,
			186,
			231,
			249,
			161,
			183,
			211
		}, new byte[16]
		{
			16,
			83,
			184,
			223,
			187,
			211,
			183,
			227,
			166,
			236,
			186,
			231,
			249,
			161,
			183,
			211
		}));
	}

	/// <summary>
	/// Writes the contents prefix and then a run of zero bytes whose length is the space the
	/// finished signature may occupy. It records contentsStart and contentsEnd around that run.
	/// </summary>
	private void WriteContents(IDocumentStream A_0)
	{
		uint num = 0u;
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[14]
		{
			44,
			184,
			80,
			81,
			113,
			231,
			250,
			249,
			126,
			246,
			145,
			186,
			78,
			239
		}, new byte[14]
		{
			46,
			184,
			80,
			81,
			113,
			231,
			250,
			249,
			137,
			246,
			145,
			186,
			78,
			239
		}));
		// The stream position after the prefix marks where the signature bytes will later be
		// written.
		contentsStart = (int)A_0.__n4e07408562bedb8b60ce05c1();
		if (certificate != null)
		{
			// Reserves twice the size reported by the certificate plus two. For example, a
			// reported size of 4096 reserves 8194 bytes.
			num = certificate.dss() * 2 + 2;
			// A configured time stamp server adds 10000 bytes of headroom. With the example above,
			// the total becomes 18194 bytes.
			int num6 = (signature.TimeStampServer == null) ? 0 : 10000;
			byte[] buffer2 = new byte[num + num6];
			A_0.__n4e07408562bedb8b60ce05c1(buffer2);
		}
		else if (dictionary.ContainsKey3(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 8))))
		{
			// Without a certificate, the existing contents string decides the reservation. Its
			// length is doubled and two is added, the same rule as the certificate branch.
			PdfString obj = dictionary.kis(new PdfName(spr7155.spr1311(new byte[8]
			{
				229,
				144,
				172,
				146,
				204,
				148,
				129,
				136
			}, new byte[8]
			{
				232,
				144,
				172,
				146,
				204,
				148,
				129,
				136
			}))) as PdfString;
			uint num5 = (uint)(obj.mqt().Length * 2 + 2);
			byte[] buffer = new byte[num5];
			A_0.__n4e07408562bedb8b60ce05c1(buffer);
		}
		// The position after the reserved run becomes the start of the second signed segment.
		// Nothing written between contentsStart and here is covered by the signature.
		contentsEnd = (int)A_0.__n4e07408562bedb8b60ce05c1();
		A_0.__n4e07408562bedb8b60ce05c1(LanvoDex.Actions.PdfNamedAction.b("", 8));
	}

	/// <summary>
	/// Writes the byte-range prefix followed by 33 copies of a fixed filler string. This leaves
	/// room for the four numbers that OnDocumentSaved writes over it in place.
	/// </summary>
	private void WriteByteRange(IDocumentStream A_0)
	{
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[19]
		{
			165,
			240,
			220,
			70,
			115,
			153,
			163,
			229,
			219,
			70,
			126,
			163,
			230,
			211,
			198,
			87,
			58,
			214,
			222
		}, new byte[19]
		{
			165,
			240,
			222,
			70,
			116,
			177,
			163,
			229,
			218,
			70,
			114,
			177,
			229,
			215,
			196,
			87,
			58,
			196,
			222
		}));
		// Records where the filler begins. WriteAt later starts overwriting from this exact
		// offset.
		byteRangeOffset = (int)A_0.__n4e07408562bedb8b60ce05c1();
		// Thirty-two passes plus the single write after the loop give 33 filler copies. Shrinking
		// this could leave too little room for four large offsets.
		for (int i = 0; i < 32; i++)
		{
			A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[14]
			{
				171,
				196,
				221,
				81,
				117,
				144,
				170,
				232,
				198,
				81,
				107,
				181,
				153,
				216
			}, new byte[14]
			{
				171,
				196,
				221,
				81,
				117,
				144,
				170,
				232,
				198,
				81,
				107,
				181,
				153,
				216
			}));
		}
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[14]
		{
			171,
			196,
			221,
			81,
			117,
			144,
			170,
			232,
			198,
			81,
			107,
			181,
			153,
			216
		}, new byte[14]
		{
			171,
			196,
			221,
			81,
			117,
			144,
			170,
			232,
			198,
			81,
			107,
			181,
			153,
			216
		}));
	}

	/// <summary>
	/// Reports whether the catalog's permissions entry resolves to this handler's own dictionary.
	/// Equals compares the resolved object with the dictionary instance.
	/// </summary>
	private bool IsCurrentPermission()
	{
		// Both lookups go through ObjectResolver, so an indirect reference stored in the catalog
		// is resolved before it is compared.
		PdfDictionary permissions = ObjectResolver.aibd(document.Catalog.kiu(spr7155.spr1311(new byte[5]
		{
			161,
			80,
			159,
			214,
			103
		}, new byte[5]
		{
			161,
			80,
			159,
			214,
			103
		}))) as PdfDictionary;
		PdfObject reference = ObjectResolver.aibd(permissions.kiu(spr7155.spr1311(new byte[5]
		{
			146,
			170,
			99,
			93,
			142
		}, new byte[5]
		{
			146,
			170,
			99,
			93,
			142
		})));
		PdfObject current = dictionary;
		return current.Equals(reference);
	}

	/// <summary>
	/// Writes the reference entries of a certified signature directly into the stream. These
	/// include the transform parameters, a document-digest placeholder and a second, field-level
	/// block with a page-digest placeholder.
	/// </summary>
	private void WriteReference(IDocumentStream A_0)
	{
		// When another signature holds the catalog permission, nothing is written. OnDocumentSaved
		// applies the same check before filling digests, so the two stay consistent.
		if (!IsCurrentPermission())
		{
			return;
		}
		PdfDictionary spr = A_0.__nef2d127de37b942baad06145()
			.Catalog;
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[2]
		{
			162,
			162
		}, new byte[2]
		{
			165,
			162
		})));
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[5]
		{
			240,
			28,
			43,
			111,
			161
		}, new byte[5]
		{
			242,
			28,
			43,
			111,
			161
		}));
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[16]
		{
			217,
			79,
			16,
			242,
			237,
			123,
			10,
			188,
			90,
			213,
			145,
			255,
			149,
			244,
			217,
			201
		}, new byte[16]
		{
			219,
			79,
			16,
			242,
			237,
			123,
			10,
			188,
			90,
			213,
			145,
			255,
			149,
			242,
			217,
			201
		}));
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[15]
		{
			238,
			31,
			241,
			183,
			84,
			231,
			1,
			200,
			204,
			120,
			57,
			2,
			139,
			154,
			180
		}, new byte[15]
		{
			236,
			31,
			241,
			183,
			84,
			231,
			1,
			200,
			204,
			120,
			57,
			2,
			137,
			154,
			180
		}));
		PdfDictionary spr2 = new PdfDictionary();
		// The enum value is written as a plain number inside the transform parameters.
		int num2 = (int)signature.DocumentPermissions;
		spr2.SetValue2(spr7155.spr1311(new byte[2]
		{
			246,
			194
		}, new byte[2]
		{
			249,
			194
		}), new PdfName(spr7155.spr1311(new byte[2]
		{
			225,
			212
		}, new byte[2]
		{
			227,
			212
		})));
		spr2.SetValue2(spr7155.spr1311(new byte[2]
		{
			227,
			194
		}, new byte[2]
		{
			225,
			194
		}), new PdfNumber(num2));
		spr2.SetValue2(spr7155.spr1311(new byte[2]
		{
			227,
			206
		}, new byte[2]
		{
			225,
			206
		}), new PdfName(spr7155.spr1311(new byte[3]
		{
			246,
			202,
			42
		}, new byte[3]
		{
			246,
			202,
			42
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)spr2);
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[10]
		{
			224,
			204,
			73,
			215,
			153,
			71,
			232,
			174,
			91,
			151
		}, new byte[10]
		{
			227,
			204,
			73,
			215,
			153,
			71,
			232,
			174,
			91,
			151
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[10]
		{
			238,
			184,
			30,
			8,
			161,
			254,
			254,
			164,
			199,
			236
		}, new byte[10]
		{
			236,
			184,
			30,
			8,
			161,
			254,
			254,
			164,
			199,
			236
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[15]
		{
			229,
			77,
			104,
			18,
			154,
			128,
			219,
			209,
			29,
			141,
			237,
			186,
			212,
			219,
			250
		}, new byte[15]
		{
			231,
			77,
			104,
			18,
			154,
			128,
			219,
			209,
			29,
			141,
			237,
			186,
			212,
			219,
			250
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[18]
		{
			227,
			69,
			88,
			162,
			144,
			252,
			118,
			5,
			74,
			190,
			150,
			107,
			98,
			209,
			195,
			34,
			31,
			162
		}, new byte[18]
		{
			229,
			69,
			88,
			162,
			144,
			252,
			118,
			5,
			74,
			190,
			150,
			107,
			98,
			209,
			195,
			34,
			31,
			162
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[12]
		{
			213,
			61,
			178,
			199,
			18,
			84,
			141,
			244,
			172,
			220,
			222,
			165
		}, new byte[12]
		{
			215,
			61,
			178,
			199,
			18,
			84,
			141,
			244,
			172,
			220,
			222,
			165
		})));
		// The current stream position becomes documentDigestOffset. OnDocumentSaved seeks here to
		// replace the 16 zero bytes written next with the computed document hash.
		num2 = (int)A_0.__n4e07408562bedb8b60ce05c1();
		documentDigestOffset = num2;
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfString(new byte[16]));
		// Pairs the digest offset with the fixed length 34 as a two-number array, locating the
		// placeholder inside the file.
		PdfArray spr3 = new PdfArray();
		spr3.Add(new PdfNumber(num2));
		spr3.Add(new PdfNumber(34));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[16]
		{
			203,
			71,
			213,
			34,
			138,
			45,
			238,
			179,
			145,
			82,
			247,
			191,
			188,
			70,
			228,
			188
		}, new byte[16]
		{
			201,
			71,
			213,
			34,
			138,
			45,
			238,
			179,
			145,
			82,
			247,
			191,
			188,
			70,
			228,
			188
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)spr3);
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[14]
		{
			24,
			232,
			227,
			251,
			52,
			253,
			185,
			188,
			94,
			14,
			222,
			225,
			204,
			148
		}, new byte[14]
		{
			26,
			232,
			227,
			251,
			52,
			253,
			185,
			188,
			94,
			14,
			222,
			225,
			204,
			148
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[2]
		{
			168,
			52
		}, new byte[2]
		{
			171,
			52
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[17]
		{
			205,
			142,
			175,
			69,
			212,
			233,
			164,
			180,
			153,
			250,
			172,
			178,
			167,
			193,
			210,
			167,
			131
		}, new byte[17]
		{
			203,
			142,
			175,
			69,
			212,
			233,
			164,
			180,
			153,
			250,
			172,
			178,
			167,
			193,
			210,
			167,
			131
		})));
		// Both reference blocks point at the same catalog object, taken from the stream's document
		// rather than from the handler's document field.
		IndirectReference catalogReference = new IndirectReference((PdfObject)spr);
		A_0.__n4e07408562bedb8b60ce05c1(LanvoDex.Actions.PdfNamedAction.b("", 8));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)catalogReference);
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[9]
		{
			244,
			122,
			117,
			156,
			26,
			115,
			94,
			96,
			20
		}, new byte[9]
		{
			247,
			122,
			117,
			156,
			26,
			115,
			94,
			96,
			20
		}));
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[8]
		{
			34,
			166,
			101,
			112,
			86,
			216,
			101,
			33
		}, new byte[8]
		{
			36,
			166,
			101,
			112,
			86,
			216,
			101,
			33
		}));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[19]
		{
			44,
			246,
			201,
			34,
			143,
			66,
			6,
			170,
			241,
			90,
			163,
			136,
			188,
			64,
			11,
			138,
			200,
			220,
			222
		}, new byte[19]
		{
			44,
			247,
			201,
			34,
			141,
			78,
			6,
			170,
			240,
			90,
			165,
			148,
			189,
			65,
			15,
			144,
			200,
			247,
			222
		})));
		PdfDictionary spr4 = new PdfDictionary();
		spr4.SetValue2(spr7155.spr1311(new byte[2]
		{
			212,
			206
		}, new byte[2]
		{
			214,
			206
		}), new PdfName(spr7155.spr1311(new byte[5]
		{
			166,
			234,
			120,
			17,
			144
		}, new byte[5]
		{
			164,
			234,
			120,
			17,
			144
		})));
		PdfArray spr5 = new PdfArray();
		// Lists the signature field's name in the field-level parameters. The field must therefore
		// be set before a certified save.
		spr5.Add(new PdfString(signature.Field.Name));
		spr4.SetValue2(spr7155.spr1311(new byte[2]
		{
			155,
			229
		}, new byte[2]
		{
			153,
			229
		}), spr5);
		spr4.SetValue2(spr7155.spr1311(new byte[4]
		{
			138,
			38,
			85,
			59
		}, new byte[4]
		{
			139,
			38,
			85,
			59
		}), new PdfName(spr7155.spr1311(new byte[12]
		{
			210,
			212,
			146,
			92,
			117,
			253,
			105,
			193,
			20,
			110,
			175,
			176
		}, new byte[12]
		{
			212,
			212,
			146,
			92,
			117,
			253,
			105,
			193,
			20,
			110,
			175,
			176
		})));
		spr4.SetValue2(spr7155.spr1311(new byte[9]
		{
			88,
			166,
			100,
			80,
			46,
			196,
			48,
			153,
			98
		}, new byte[9]
		{
			89,
			166,
			100,
			80,
			46,
			196,
			48,
			153,
			98
		}), new PdfName(spr7155.spr1311(new byte[6]
		{
			234,
			21,
			128,
			21,
			201,
			72
		}, new byte[6]
		{
			235,
			21,
			128,
			21,
			201,
			72
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)spr4);
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[9]
		{
			98,
			166,
			85,
			103,
			216,
			252,
			242,
			192,
			24
		}, new byte[9]
		{
			96,
			166,
			85,
			103,
			216,
			252,
			242,
			192,
			24
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[8]
		{
			188,
			188,
			73,
			109,
			138,
			103,
			149,
			118
		}, new byte[8]
		{
			188,
			188,
			73,
			109,
			138,
			103,
			149,
			118
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[14]
		{
			181,
			187,
			110,
			50,
			78,
			214,
			135,
			127,
			113,
			17,
			35,
			11,
			62,
			160
		}, new byte[14]
		{
			179,
			187,
			110,
			50,
			78,
			214,
			135,
			127,
			113,
			17,
			35,
			11,
			62,
			160
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[17]
		{
			153,
			178,
			90,
			5,
			41,
			146,
			0,
			11,
			222,
			54,
			80,
			247,
			31,
			128,
			133,
			97,
			255
		}, new byte[17]
		{
			155,
			178,
			90,
			5,
			41,
			146,
			0,
			11,
			222,
			54,
			78,
			247,
			31,
			141,
			133,
			97,
			255
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 8)));
		// Records a second placeholder offset for the page digest. It uses the same 16-byte and
		// 34-length scheme as the document digest.
		num2 = (int)A_0.__n4e07408562bedb8b60ce05c1();
		pageDigestOffset = num2;
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfString(new byte[16]));
		spr3 = new PdfArray();
		spr3.Add(new PdfNumber(num2));
		spr3.Add(new PdfNumber(34));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[16]
		{
			188,
			186,
			205,
			30,
			200,
			170,
			149,
			28,
			140,
			3,
			194,
			59,
			28,
			186,
			198,
			81
		}, new byte[16]
		{
			188,
			186,
			205,
			30,
			200,
			170,
			149,
			28,
			140,
			3,
			194,
			59,
			28,
			186,
			198,
			81
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)spr3);
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[14]
		{
			187,
			183,
			176,
			26,
			168,
			156,
			182,
			110,
			158,
			33,
			163,
			51,
			228,
			210
		}, new byte[14]
		{
			187,
			183,
			176,
			26,
			168,
			156,
			182,
			110,
			158,
			33,
			163,
			51,
			228,
			210
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[2]
		{
			156,
			6
		}, new byte[2]
		{
			159,
			6
		})));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new PdfName(spr7155.spr1311(new byte[17]
		{
			157,
			14,
			96,
			37,
			177,
			28,
			124,
			212,
			252,
			114,
			148,
			81,
			254,
			54,
			125,
			227,
			18
		}, new byte[17]
		{
			159,
			14,
			96,
			37,
			177,
			28,
			124,
			212,
			252,
			114,
			146,
			81,
			254,
			62,
			125,
			227,
			18
		})));
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[11]
		{
			34,
			98,
			104,
			45,
			9,
			229,
			167,
			173,
			7,
			228,
			163
		}, new byte[11]
		{
			36,
			98,
			104,
			45,
			9,
			227,
			167,
			173,
			7,
			228,
			163
		}));
		A_0.__n4e07408562bedb8b60ce05c1((PdfObject)new IndirectReference((PdfObject)spr));
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[9]
		{
			203,
			53,
			177,
			120,
			151,
			156,
			124,
			150,
			77
		}, new byte[9]
		{
			204,
			53,
			177,
			120,
			151,
			156,
			124,
			150,
			77
		}));
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[8]
		{
			187,
			52,
			177,
			140,
			151,
			144,
			126,
			182
		}, new byte[8]
		{
			185,
			52,
			177,
			140,
			151,
			144,
			126,
			182
		}));
		A_0.__n4e07408562bedb8b60ce05c1(spr7155.spr1311(new byte[2]
		{
			193,
			220
		}, new byte[2]
		{
			195,
			220
		}));
	}

	/// <summary>
	/// Runs after the full document is in the stream. It patches the byte range and the digests,
	/// then signs the two segments around the contents gap and writes the result into that gap.
	/// </summary>
	private void OnDocumentSaved(object A_0, ISignatureStreamContext A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr7155.spr1311(new byte[5]
			{
				204,
				144,
				183,
				173,
				75
			}, new byte[5]
			{
				204,
				144,
				183,
				173,
				75
			}));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(spr7155.spr1311(new byte[12]
			{
				26,
				119,
				42,
				86,
				102,
				45,
				7,
				134,
				177,
				181,
				205,
				136
			}, new byte[12]
			{
				27,
				119,
				42,
				86,
				102,
				45,
				7,
				134,
				177,
				181,
				205,
				136
			}));
		}
		// Security is switched off while raw bytes are patched and read, and the original flag is
		// restored at the end.
		bool flag = document.Security.Enabled;
		document.Security.Enabled = false;
		PdfStreamWriter writer = A_1.abxg();
		byte[] array3 = new byte[contentsStart];
		// The second segment runs from contentsEnd to the end of the stream. For example, with
		// contentsStart 1200, contentsEnd 9400 and length 12000, it is 2600 bytes long.
		int num4 = (int)A_1.abxg().Length - contentsEnd;
		byte[] array4 = new byte[num4];
		string text = spr7155.spr1311(new byte[4]
		{
			88,
			126,
			219,
			29
		}, new byte[4]
		{
			88,
			125,
			219,
			29
		});
		string text2 = contentsStart.ToString() + spr7155.spr1311(new byte[5]
		{
			176,
			195,
			140,
			103,
			161
		}, new byte[5]
		{
			176,
			196,
			140,
			103,
			161
		});
		string s = contentsEnd.ToString() + spr7155.spr1311(new byte[5]
		{
			240,
			20,
			209,
			49,
			99
		}, new byte[5]
		{
			240,
			20,
			209,
			49,
			99
		});
		string text3 = num4.ToString();
		// Each WriteAt returns the offset after its text, so the four values are laid into the
		// reserved filler back to back. For example, a first value written at 500 followed by
		// "1200" plus its separator continues right after it.
		int position = WriteAt(writer, text, byteRangeOffset);
		position = WriteAt(writer, text2, position);
		position = WriteAt(writer, s, position);
		WriteAt(A_1.abxg(), text3, position);
		// Digests are written before the segments are read, because they lie outside the contents
		// gap and must be part of the signed bytes.
		if (signature != null && signature.Certificated && IsCurrentPermission())
		{
			DocumentHasher hasher = new DocumentHasher();
			byte[] buffer = hasher.ComputeDocumentHash(A_1.abxg().__nef2d127de37b942baad06145());
			A_1.abxg().Position = documentDigestOffset;
			A_1.abxg().WriteObject(new PdfString(buffer));
			hasher = new DocumentHasher();
			buffer = hasher.ComputePageHash(signature.Field.Page as LanvoDex.PdfNewPage);
			A_1.abxg().Position = pageDigestOffset;
			A_1.abxg().WriteObject(new PdfString(buffer));
		}
		// Reads the two signed segments straight from the base stream: bytes 0 to contentsStart,
		// and contentsEnd to the end. The byte-range numbers patched above are therefore included.
		Stream stream = writer.GetBaseStream();
		writer.Position = 0L;
		stream.Read(array3, 0, array3.Length);
		writer.Position = contentsEnd;
		stream.Read(array4, 0, array4.Length);
		byte[][] data = new byte[2][]
		{
			array3,
			array4
		};
		// With a certificate, the signature is computed over both segments and written at
		// contentsStart. Otherwise an existing contents string is copied back to the same place.
		if (certificate != null)
		{
			byte[] value = certificate.dss(data);
			PdfString obj = new PdfString(value);
			A_1.abxg().Position = contentsStart;
			A_1.abxg().WriteBytes(obj.mqs(writer.__nef2d127de37b942baad06145()));
		}
		else if (dictionary.ContainsKey2(spr7155.spr1311(new byte[5]
		{
			176,
			108,
			169,
			114,
			74
		}, new byte[5]
		{
			176,
			108,
			169,
			114,
			74
		})))
		{
			PdfString contents = dictionary.kiu(spr7155.spr1311(new byte[5]
			{
				239,
				31,
				54,
				96,
				30
			}, new byte[5]
			{
				239,
				31,
				54,
				96,
				30
			})) as PdfString;
			A_1.abxg().Position = contentsStart;
			A_1.abxg().WriteBytes(contents.mqs(writer.__nef2d127de37b942baad06145()));
		}
		// The time stamp request hashes the same two segments, joined in file order.
		byte[] array = new byte[array3.Length + array4.Length];
		array3.CopyTo(array, 0);
		array4.CopyTo(array, array3.Length);
		byte[] timeStamp = RequestTimeStamp(array);
		if (timeStamp != null)
		{
			string value2 = PdfString.mqw(timeStamp);
			PdfStreamWriter obj2 = A_1.abxg();
			// Steps back one byte from the current position so that the time stamp text continues
			// directly after the signature just written.
			obj2.Position = obj2.__n4e07408562bedb8b60ce05c1() - 1L;
			A_1.abxg().WriteString(value2);
			// The gap left before contentsEnd is halved to get a byte count for padding. For
			// example, a position of 9000 with contentsEnd at 9400 yields 200 zero bytes.
			int num3 = (contentsEnd - (int)A_1.abxg().__n4e07408562bedb8b60ce05c1()) / 2;
			A_1.abxg().WriteString(PdfString.mqw(new byte[num3]));
			A_1.abxg().WriteString(spr7155.spr1311(new byte[5]
			{
				177,
				185,
				155,
				94,
				160
			}, new byte[5]
			{
				177,
				185,
				155,
				94,
				160
			}));
		}
		// Restores the security flag captured at entry.
		document.Security.Enabled = flag;
	}

	/// <summary>
	/// Writes UTF-8 text at an absolute offset through the base stream and returns the offset after
	/// it. For example, writing "1200 " at 500 returns 505.
	/// </summary>
	private int WriteAt(PdfStreamWriter A_0, string A_1, int A_2)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(A_1);
		A_0.Position = A_2;
		Stream stream = A_0.GetBaseStream();
		stream.Write(bytes, 0, bytes.Length);
		return A_2 + A_1.Length;
	}

	/// <summary>
	/// Builds one reference dictionary containing transform parameters with the permission number
	/// and stores it in a one-element array under the signature dictionary.
	/// </summary>
	private void SetDocMdpReference()
	{
		PdfDictionary spr = new PdfDictionary();
		PdfDictionary spr2 = new PdfDictionary();
		PdfArray spr3 = new PdfArray();
		int num = (int)signature.DocumentPermissions;
		spr.SetValue2(spr7155.spr1311(new byte[2]
		{
			72,
			162
		}, new byte[2]
		{
			75,
			162
		}), new PdfName(spr7155.spr1311(new byte[2]
		{
			0,
			190
		}, new byte[2]
		{
			3,
			190
		})));
		spr.SetValue2(spr7155.spr1311(new byte[2]
		{
			55,
			212
		}, new byte[2]
		{
			53,
			212
		}), new PdfNumber(num));
		spr.SetValue2(spr7155.spr1311(new byte[2]
		{
			174,
			34
		}, new byte[2]
		{
			169,
			34
		}), new PdfName(spr7155.spr1311(new byte[3]
		{
			96,
			64,
			251
		}, new byte[3]
		{
			96,
			64,
			251
		})));
		spr2.SetValue2(spr7155.spr1311(new byte[2]
		{
			252,
			113
		}, new byte[2]
		{
			254,
			113
		}), new PdfName(spr7155.spr1311(new byte[2]
		{
			225,
			151
		}, new byte[2]
		{
			227,
			151
		})));
		spr2.SetValue2(spr7155.spr1311(new byte[2]
		{
			251,
			120
		}, new byte[2]
		{
			249,
			120
		}), new PdfName(spr7155.spr1311(new byte[4]
		{
			225,
			156,
			216,
			231
		}, new byte[4]
		{
			227,
			156,
			216,
			231
		})));
		spr2.SetValue2(spr7155.spr1311(new byte[2]
		{
			200,
			156
		}, new byte[2]
		{
			202,
			156
		}), spr);
		spr3.Add(spr2);
		dictionary.SetValue(spr7155.spr1311(new byte[2]
		{
			133,
			224
		}, new byte[2]
		{
			130,
			224
		}), (PdfObject)spr3);
	}

	/// <summary>
	/// Returns null when no server is configured or no data is given. Otherwise it posts a request
	/// containing the SHA-1 hash of the data and returns the raw response body.
	/// </summary>
	private byte[] RequestTimeStamp(byte[] A_0)
	{
		string bytes = spr7155.spr1311(new byte[19]
		{
			233,
			99,
			208,
			61,
			199,
			86,
			239,
			99,
			208,
			61,
			205,
			86,
			230,
			103,
			209,
			46,
			202,
			234,
			240
		}, new byte[19]
		{
			233,
			99,
			208,
			61,
			197,
			86,
			239,
			99,
			208,
			61,
			198,
			86,
			230,
			103,
			209,
			46,
			200,
			234,
			240
		});
		string bytes2 = spr7155.spr1311(new byte[5]
		{
			238,
			46,
			114,
			121,
			9
		}, new byte[5]
		{
			238,
			46,
			114,
			121,
			11
		});
		if (signature.TimeStampServer == null)
		{
			return null;
		}
		if (A_0 == null)
		{
			return null;
		}
		string text = spr7155.spr1311(new byte[19]
		{
			202,
			230,
			193,
			195,
			141,
			209,
			192,
			228,
			238,
			245,
			1,
			177,
			158,
			238,
			190,
			206,
			141,
			232,
			205
		}, new byte[19]
		{
			202,
			230,
			193,
			195,
			141,
			209,
			192,
			228,
			238,
			245,
			1,
			177,
			158,
			238,
			190,
			206,
			141,
			230,
			205
		});
		WebRequest val = WebRequest.Create(signature.TimeStampServer);
		SHA1 val2 = SHA1.Create();
		val.ContentType = text;
		val.Method = bytes;
		byte[] array = val2.ComputeHash(A_0);
		// The declared length matches what WriteTimeStampRequest writes: an 18-byte prefix, a
		// 20-byte SHA-1 hash and a 3-byte suffix, totalling 41.
		val.ContentLength = 41L;
		Stream stream = val.GetRequestStream();
		WriteTimeStampRequest(array, stream);
		stream.Close();
		WebResponse obj = val.GetResponse();
		// The response type is compared in upper case against two accepted values. Any other type
		// yields null, and the signature is left without a time stamp.
		string text2 = obj.ContentType.ToUpper();
		if (text2 != bytes2 && text2 != LanvoDex.Actions.PdfNamedAction.b("", 0))
		{
			return null;
		}
		Stream stream2 = obj.GetResponseStream();
		// The buffer is sized from the declared content length. The loop stops early if the stream
		// ends, and any unread bytes stay zero.
		int num = (int)obj.ContentLength;
		byte[] array2 = new byte[num];
		int read = 0;
		while (read < num)
		{
			int count = stream2.Read(array2, read, num - read);
			if (count <= 0)
			{
				break;
			}
			read += count;
		}
		stream2.Close();
		return array2;
	}

	/// <summary>
	/// Writes the fixed prefix, the hash and the fixed suffix in that order, and returns the total
	/// number of bytes written.
	/// </summary>
	private int WriteTimeStampRequest(byte[] A_0, Stream A_1)
	{
		byte[] value = new byte[18]
		{
			48,
			39,
			2,
			1,
			1,
			48,
			31,
			48,
			7,
			6,
			5,
			43,
			14,
			3,
			2,
			26,
			4,
			20
		};
		byte[] value2 = new byte[3]
		{
			1,
			1,
			255
		};
		A_1.Write(value, 0, value.Length);
		A_1.Write(A_0, 0, A_0.Length);
		A_1.Write(value2, 0, value2.Length);
		return value.Length + A_0.Length + value2.Length;
	}

	/// <summary>
	/// Called while the dictionary is serialized. It fills entries for certificate-based signatures
	/// and then writes the placeholders whose offsets OnDocumentSaved needs.
	/// </summary>
	private void OnDictionarySaving(object A_0, ISignatureContext A_1)
	{
		bool flag = document.Security.Enabled;
		// Passes the document's current security flag to the dictionary before security is
		// switched off for the placeholder writes.
		dictionary.IsDirect(flag);
		if (certificate != null)
		{
			SetSignatureEntries();
			SetOptionalEntries();
		}
		// Security stays off while the contents, byte range and reference blocks are written, and
		// the original flag is restored afterwards.
		document.Security.Enabled = false;
		WriteContents(A_1.zmr());
		WriteByteRange(A_1.zmr());
		// Reference blocks are written only for certified signatures. WriteReference applies a
		// further check against the catalog before writing anything.
		if (signature != null && signature.Certificated)
		{
			WriteReference(A_1.zmr());
		}
		document.Security.Enabled = flag;
	}

	/// <summary>
	/// Returns the live signature dictionary instance rather than a copy, so entries set later
	/// still reach the writer.
	/// </summary>
	PdfObject IBrushProvider.GetBrush()
	{
		return dictionary;
	}
}
