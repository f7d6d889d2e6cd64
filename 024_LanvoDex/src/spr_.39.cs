/*
 * Two file-specification types keep a path string and write a file-name entry into their
 * dictionary when saved. The URL variant stores the path exactly as given. The path variant either
 * resolves the path to an absolute form or keeps it as relative, depending on the path type fixed
 * at construction, and formats the saved name with that same relative flag. Both setters reject
 * null or empty values before storing anything.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Primitives;

internal partial class UrlFileSpecification : PdfFileSpecificationBase
{
	[System.Security.SecurityCritical]
	public UrlFileSpecification(string fileName)
		: base(fileName)
	{
		// The path stays empty until SetFullPath receives a non-empty value.
		this.path = string.Empty;
	}

	public override string GetFilePath()
	{
		return this.path;
	}

	public override void SetFullPath(string value)
	{
		const int key = 11;
		if(value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("㱚孜㑞㵠ᙢⱤ㽦㙨扪ө䭬䱮", key));
		}
		if(value.Length == 0)
		{
			throw new ArgumentException(PdfNamedAction.b("", key));
		}
		// The field is assigned only when the new value differs from the stored one.
		if(this.path != value)
		{
			this.path = value;
		}
	}

	protected override void Initialize()
	{
		const int key = 2;
		// Base initialization runs before this type adds its own dictionary entry.
		base.Initialize();
		this.Dictionary.SetProperty(PdfNamedAction.b("ŉ㑑⠓㍕㍗ݙ☛ड☟☡☣㕥㑧⵩㵫㵭㱯㍱㽳㙵㵷㙹㕻ᅽ☿㝁᥃ᙶ߸≺⅜〾䄀䉂㹄㥆㩈䥊ఌ଎≐≒⍔⍖⍘㡚斜㑞╠⭢⡤㉦ㅨ㥪㽬୮㩰᭲楴㵶ᱸⱣѿ㽁഼㵾㉀Ꮀ䙂ᡄ獆㡈Ὂ㵌Ί䵐㱒㽔㭖㭘㱚", key), new NameEntry(PdfNamedAction.b("_䱷㝹ё㵻ࡽⱿ㥁⭃╅ට⡇㉉㍋Ѝㅏ㱑㑓㕕㑗集兙㑛㉝㡟㕡㭣㽥㕧ݥ⭩㑫♭㍯⍱㥳㍵乷㕹㍻╽㭿㑁㱃ࡅᅇ☉⼋★≍⅏⽑㩓⽕ㅗ⹙ᙛ㥝㝟㱡㩣", key)));
	}

	protected override void Save()
	{
		const int key = 17;
		// The entry is built from FileName, not from the stored path.
		this.Dictionary.SetProperty(PdfNamedAction.b("ㅉ䑋㡍㑏⭑⹓㱕 ․ ┨⡪☬▮╰☲ᡴ☶☸♺☼ⅾⅠ⑂➄斆㡈㜊㐌㼎☐㽒぀㕔㍖㹘", key), new FileNameEntry(this.FileName));
	}
}

internal partial class PathFileSpecification : PdfFileSpecificationBase
{
	[System.Security.SecurityCritical]
	public PathFileSpecification(string fileName, PdfFilePathType pathType)
		: base(fileName)
	{
		this.filePath = string.Empty;
		this.pathType = pathType;
		this.FileName = fileName;
	}

	public override string GetFullPath()
	{
		return this.filePath;
	}

	public override void SetFullPath(string value)
	{
		const int key = 7;
		if(value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		}
		if(value.Length == 0)
		{
			throw new ArgumentException(PdfNamedAction.b("", key));
		}
		if(this.pathType == PdfFilePathType.Absolute)
		{
			// In absolute mode the value is resolved with Path.GetFullPath, so a relative value
			// such as "a.pdf" becomes a rooted path.
			this.filePath = Path.GetFullPath(value);
			return;
		}
		// Any other path type leaves filePath unchanged.
		if(this.pathType == PdfFilePathType.Relative)
		{
			this.filePath = value;
		}
	}

	protected override void Save()
	{
		const int key = 16;
		// FormatFileName receives the relative flag, so the saved name follows the path type
		// chosen at construction.
		bool isRelative = this.pathType == PdfFilePathType.Relative;
		string fileName = this.FormatFileName(this.FileName, isRelative);
		this.Dictionary.SetProperty(PdfNamedAction.b("㥆㝈㱊斌╎牐㥒㹔❖㭘畚ἜⱞⱠⱢⱤ⅖╨Ὺⱬ⍮㕰 ⅲ㩴ℶ㐸❺㱼㥾㩀㩂Ⱔ⍆㭈ﵚ㹜㱞㥠ⱢⱤ", key), new FileNameEntry(fileName));
	}
}
