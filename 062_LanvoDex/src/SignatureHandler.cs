using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Security;

/// <summary>
/// PDF 签名构建器.
/// </summary>
internal class SignatureHandler : IPdfSignatureBuilder
{
	#region 常量

	private const string SIG = "Sig";
	private const string ADBE_PKCS7_DETACHED = "adbe.pkcs7.detached";
	private const string DOCMDP = "DocMDP";
	private const string TRANSFORM_PARMS = "TransformParams";
	/// <summary>
	/// 为时间戳预留的占位符大小.
	/// </summary>
	private const int SIG_SIZE = 10000;

	#endregion

	#region 字段

	/// <summary>
	/// PDF 文档对象.
	/// </summary>
	private PdfDocumentBase _pdfDoc;
	/// <summary>
	/// PDF 签名域.
	/// </summary>
	private PdfSignature _pdfSignature;
	/// <summary>
	/// PDF 证书.
	/// </summary>
	private PdfCertificate _pdfCertificate;
	/// <summary>
	/// 签名内容占位符的起始位置.
	/// </summary>
	private int _certSizeHolderIndex;
	/// <summary>
	/// 签名内容占位符的结束位置.
	/// </summary>
	private int _sigSizeHolderIndex;
	/// <summary>
	/// 字节范围占位符的起始位置.
	/// </summary>
	private int _sigTimeHolderIndex;
	/// <summary>
	/// 文档标识占位符的位置.
	/// </summary>
	private int _sigRectHolderIndex;
	/// <summary>
	/// 页面标识占位符的位置.
	/// </summary>
	private int _sigAtrributesIndex;
	/// <summary>
	/// 签名词典.
	/// </summary>
	private PdfDictionary _signatureDict = new PdfDictionary();

	#endregion

	#region 属性

	public bool SecurityEnabled
	{
		get
		{
			return this._signatureDict.GetEncrypt();
		}
		set
		{
			this._signatureDict.SetEncrypt(value);
		}
	}

	#endregion

	#region 构造函数

	/// <summary>
	/// Initializes a new instance of the <see cref="SignatureHandler"/> class.
	/// </summary>
	/// <param name="pdfDoc">The PDF document.</param>
	/// <param name="pdfSignature">The PDF signature.</param>
	/// <param name="pdfCertificate">The PDF certificate.</param>
	internal SignatureHandler(PdfDocumentBase pdfDoc, PdfSignature pdfSignature, PdfCertificate pdfCertificate)
	{
		if (pdfDoc == null)
		{
			throw new ArgumentNullException("pdfDoc");
		}
		else if (pdfSignature == null)
		{
			throw new ArgumentNullException("pdfSignature");
		}
		else if (pdfCertificate == null)
		{
			throw new ArgumentNullException("pdfCertificate");
		}

		this._pdfDoc = pdfDoc;
		this._pdfSignature = pdfSignature;
		this._pdfCertificate = pdfCertificate;

		pdfDoc.DocumentSaved += new DocumentSavedHandler(this.OnDocumentSaved);
		this._signatureDict.AddBeginSaveHandler(new ChangeHandler(this.OnBeginSave));
	}

	#endregion

	#region 私有方法

	/// <summary>
	/// 根据需要设置签名词典中的域.
	/// </summary>
	private void CreateSignatureDictionary()
	{
		if (this._pdfSignature.Certificated && this.IsFirstSignature())
		{
			this.CreateDocMDP();
		}

		this.CreateFilter();
		this.CreateName();
		this.CreateSigningTime();
		this.CreateSubFilter();
		this.CreateType();
	}

	/// <summary>
	/// 设置签名原因、位置和联系方式.
	/// </summary>
	private void CreateSignerInfo()
	{
		this.CreateReason();
		this.CreateLocation();
		this.CreateContact();
	}

	private void CreateLocation()
	{
		int key = 15;

		if (this._pdfSignature.LocationInfo == null)
		{
			return;
		}

		this._signatureDict.SetItem(PdfNamedAction.DecryptString("", key), new PdfString(this._pdfSignature.LocationInfo));
	}

	private void CreateContact()
	{
		int key = 4;

		if (this._pdfSignature.ContactInfo == null)
		{
			return;
		}

		this._signatureDict.SetItem(PdfNamedAction.DecryptString("", key), new PdfString(this._pdfSignature.ContactInfo));
	}

	private void CreateFilter()
	{
		int key = 14;

		this._signatureDict.SetName(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
	}

	private void CreateName()
	{
		int key = 3;

		this._signatureDict.SetItem(PdfNamedAction.DecryptString("", key), new PdfString(this._pdfCertificate.IssuerName.Name));
	}

	private void CreateSigningTime()
	{
		int key = 18;

		string now = String.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
		this._signatureDict.SetItem(PdfNamedAction.DecryptString("", key), new PdfString(now));
	}

	private void CreateReason()
	{
		int key = 11;

		if (this._pdfSignature.Reason == null)
		{
			return;
		}

		this._signatureDict.SetItem(PdfNamedAction.DecryptString("", key), new PdfString(this._pdfSignature.Reason));
	}

	private void CreateSubFilter()
	{
		int key = 5;

		this._signatureDict.SetName(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
	}

	private void CreateType()
	{
		int key = 0;

		this._signatureDict.SetName(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
	}

	/// <summary>
	/// 写入签名内容的占位符.
	/// </summary>
	/// <param name="writer">The writer.</param>
	private void WriteContents(IPdfWriter writer)
	{
		int key = 8;

		writer.WriteName(PdfNamedAction.DecryptString("", key));
		this._certSizeHolderIndex = (int)writer.Position;

		uint certSize = this._pdfCertificate.GetSignatureLength() * 2u + 2u;
		int timeStampSize = this._pdfSignature.TimeStampServer == null ? 0 : SIG_SIZE;

		byte[] placeholder = new byte[certSize + timeStampSize];
		writer.WriteBytes(placeholder);

		this._sigSizeHolderIndex = (int)writer.Position;
		writer.WriteName(PdfNamedAction.DecryptString("", key));
	}

	/// <summary>
	/// 写入字节范围的占位符.
	/// </summary>
	/// <param name="writer">The writer.</param>
	private void WriteByteRange(IPdfWriter writer)
	{
		int key = 0;

		writer.WriteName(PdfNamedAction.DecryptString("", key));
		this._sigTimeHolderIndex = (int)writer.Position;

		for (int i = 0; i < 32; i++)
		{
			writer.WriteName(PdfNamedAction.DecryptString("", key));
		}

		writer.WriteName(PdfNamedAction.DecryptString("", key));
	}

	private bool IsFirstSignature()
	{
		int key = 10;

		PdfDictionary crossTable = PdfDocumentWriter2.Dereference(this._pdfDoc.Catalog.GetItem(PdfNamedAction.DecryptString("", key))) as PdfDictionary;
		PdfObject refe = PdfDocumentWriter2.Dereference(crossTable.GetItem(PdfNamedAction.DecryptString("", key)));
		PdfObject signature = this._signatureDict;

		return signature.Equals(refe);
	}

	/// <summary>
	/// 写入文档标识和页面标识的占位符.
	/// </summary>
	/// <param name="writer">The writer.</param>
	private void WritePdfObject(IPdfWriter writer)
	{
		int key = 16;

		if (!this.IsFirstSignature())
		{
			return;
		}

		PdfDictionary catalog = writer.Document.Catalog;

		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteName(PdfNamedAction.DecryptString("", key));
		writer.WriteName(PdfNamedAction.DecryptString("", key));
		writer.WriteName(PdfNamedAction.DecryptString("", key));

		PdfDictionary perms = new PdfDictionary();

		int p = (int)this._pdfSignature.DocumentPermissions;
		perms.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
		perms.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(p));
		perms.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));

		writer.WriteEncoded(perms);
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));

		int position = (int)writer.Position;
		this._sigRectHolderIndex = position;

		writer.WriteEncoded(new PdfString(new byte[16]));

		PdfArray numArray = new PdfArray();
		numArray.Add(new PdfNumber(position));
		numArray.Add(new PdfNumber(34));

		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(numArray);
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));

		PdfReferenceHolder catalogRef = new PdfReferenceHolder(catalog);
		writer.WriteName(PdfNamedAction.DecryptString("", key));
		writer.WriteEncoded(catalogRef);
		writer.WriteName(PdfNamedAction.DecryptString("", key));
		writer.WriteName(PdfNamedAction.DecryptString("", key));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));

		PdfDictionary field = new PdfDictionary();
		field.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));

		PdfArray fieldNames = new PdfArray();
		fieldNames.Add(new PdfString(this._pdfSignature.Field.Name));
		field.SetProperty(PdfNamedAction.DecryptString("", key), fieldNames);
		field.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
		field.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));

		writer.WriteEncoded(field);
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));

		position = (int)writer.Position;
		this._sigAtrributesIndex = position;

		writer.WriteEncoded(new PdfString(new byte[16]));

		numArray = new PdfArray();
		numArray.Add(new PdfNumber(position));
		numArray.Add(new PdfNumber(34));

		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(numArray);
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));
		writer.WriteEncoded(new PdfName(PdfNamedAction.DecryptString("", key)));

		writer.WriteName(PdfNamedAction.DecryptString("", key));
		writer.WriteEncoded(new PdfReferenceHolder(catalog));
		writer.WriteName(PdfNamedAction.DecryptString("", key));
		writer.WriteName(PdfNamedAction.DecryptString("", key));
		writer.WriteName(PdfNamedAction.DecryptString("", key));
	}

	/// <summary>
	/// 文档保存完成后填写字节范围、标识和签名值.
	/// </summary>
	/// <param name="sender">Event raiser.</param>
	/// <param name="args">The event argument.</param>
	private void OnDocumentSaved(object sender, ElementEventArgs args)
	{
		int key = 12;

		if (sender == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		if (args == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}

		bool backupEncryption = this._pdfDoc.Security.Enabled;
		this._pdfDoc.Security.Enabled = false;

		PdfWriter writer = args.Writer;

		byte[] sigData = new byte[this._certSizeHolderIndex];

		int encryptionSize = (int)args.Writer.Length3() - this._sigSizeHolderIndex;
		byte[] encryptionData = new byte[encryptionSize];

		string cSizeHolder = PdfNamedAction.DecryptString("", key);
		string sigSize = this._certSizeHolderIndex.ToString() + PdfNamedAction.DecryptString("", key);
		string encSize = this._sigSizeHolderIndex.ToString() + PdfNamedAction.DecryptString("", key);
		string encData = encryptionSize.ToString();

		int posAppend;

		posAppend = this.WritePdfLiteral(writer, cSizeHolder, this._sigTimeHolderIndex);
		posAppend = this.WritePdfLiteral(writer, sigSize, posAppend);
		posAppend = this.WritePdfLiteral(writer, encSize, posAppend);
		this.WritePdfLiteral(args.Writer, encData, posAppend);

		if (this._pdfSignature.Certificated && this.IsFirstSignature())
		{
			DocumentIdGenerator idGenerator = new DocumentIdGenerator();
			byte[] id = idGenerator.ComputeFileId(args.Writer.Document2());
			args.Writer.Seek(this._sigRectHolderIndex);
			args.Writer.WriteEncoded(new PdfString(id));

			idGenerator = new DocumentIdGenerator();
			id = idGenerator.ComputePageId(this._pdfSignature.Field.Page as PdfNewPage);
			args.Writer.Seek(this._sigAtrributesIndex);
			args.Writer.WriteEncoded(new PdfString(id));
		}

		Stream s = writer.GetBaseStream();
		writer.Seek(0L);
		s.Read(sigData, 0, sigData.Length);
		writer.Seek(this._sigSizeHolderIndex);
		s.Read(encryptionData, 0, encryptionData.Length);

		byte[][] parts = new byte[][] { sigData, encryptionData };
		byte[] signature = this._pdfCertificate.Sign(parts);
		PdfString signatureString = new PdfString(signature);

		args.Writer.Seek(this._certSizeHolderIndex);
		args.Writer.WriteBytes(signatureString.Encrypt(writer.Document2()));

		byte[] signedContent = new byte[sigData.Length + encryptionData.Length];
		sigData.CopyTo(signedContent, 0);
		encryptionData.CopyTo(signedContent, sigData.Length);

		byte[] timeStamp = this.PerformTimeStamp(signedContent);

		if (timeStamp != null)
		{
			string timeStampHex = PdfString.EscapeString(timeStamp);
			PdfWriter output = args.Writer;
			output.Seek(output.Position2() - 1L);
			args.Writer.WriteName(timeStampHex);

			int paddingSize = (this._sigSizeHolderIndex - (int)args.Writer.Position2()) / 2;
			args.Writer.WriteName(PdfString.EscapeString(new byte[paddingSize]));
			args.Writer.WriteName(PdfNamedAction.DecryptString("", key));
		}

		this._pdfDoc.Security.Enabled = backupEncryption;
	}

	private int WritePdfLiteral(PdfWriter writer, string data, int placeholderIndex)
	{
		byte[] tmp = System.Text.Encoding.UTF8.GetBytes(data);
		writer.Seek(placeholderIndex);
		Stream s = writer.GetBaseStream();
		s.Write(tmp, 0, tmp.Length);
		int pos = placeholderIndex + data.Length;
		return pos;
	}

	private void CreateDocMDP()
	{
		int key = 19;

		PdfDictionary transformParams = new PdfDictionary();
		PdfDictionary reference = new PdfDictionary();
		PdfArray references = new PdfArray();

		int p = (int)this._pdfSignature.DocumentPermissions;
		transformParams.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
		transformParams.SetProperty(PdfNamedAction.DecryptString("", key), new PdfNumber(p));
		transformParams.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));

		reference.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
		reference.SetProperty(PdfNamedAction.DecryptString("", key), new PdfName(PdfNamedAction.DecryptString("", key)));
		reference.SetProperty(PdfNamedAction.DecryptString("", key), transformParams);

		references.Add(reference);
		this._signatureDict.SetItem(PdfNamedAction.DecryptString("", key), references);
	}

	/// <summary>
	/// 向时间戳服务器请求时间戳.
	/// </summary>
	/// <param name="signedContent">The signed content.</param>
	private byte[] PerformTimeStamp(byte[] signedContent)
	{
		int key = 1;

		if (this._pdfSignature.TimeStampServer != null && signedContent != null)
		{
			WebRequest request = WebRequest.Create(this._pdfSignature.TimeStampServer);
			var sha1 = SHA1.Create();
			request.ContentType = PdfNamedAction.DecryptString("", key);
			request.Method = PdfNamedAction.DecryptString("", key);
			byte[] sha1Hash = sha1.ComputeHash(signedContent);
			request.ContentLength = 41;

			Stream requeststream = request.GetRequestStream();
			this.WriteRequest(sha1Hash, requeststream);
			requeststream.Close();

			WebResponse response = request.GetResponse();
			string stype = response.ContentType.ToUpper();

			if (stype == PdfNamedAction.DecryptString("", key) || stype == PdfNamedAction.DecryptString("", key))
			{
				Stream str = response.GetResponseStream();
				int clen = (int)response.ContentLength;
				byte[] respBytes = new byte[clen];
				int total = 0;
				while (total < clen)
				{
					int read = str.Read(respBytes, total, clen - total);
					if (read <= 0)
					{
						break;
					}
					total += read;
				}
				str.Close();
				return respBytes;
			}
		}
		return null;
	}

	/// <summary>
	/// RFC 3161.
	/// </summary>
	/// <param name="MessageDigest"></param>
	/// <param name="stream"></param>
	private int WriteRequest(byte[] MessageDigest, Stream stream)
	{
		byte[] preamble = new byte[] { 48, 39, 2, 1, 1, 48, 31, 48, 7, 6, 5, 43, 14, 3, 2, 26, 4, 20 };
		byte[] supplemental = new byte[] { 1, 1, 255 };

		stream.Write(preamble, 0, preamble.Length);
		stream.Write(MessageDigest, 0, MessageDigest.Length);
		stream.Write(supplemental, 0, supplemental.Length);

		int totalSize = preamble.Length + MessageDigest.Length + supplemental.Length;

		return totalSize;
	}

	/// <summary>
	/// 保存签名词典时写入签名相关信息.
	/// </summary>
	/// <param name="sender">Event raiser.</param>
	/// <param name="args">The event argument.</param>
	private void OnBeginSave(object sender, ResourceEventArgs args)
	{
		bool backupEncryption = this._pdfDoc.Security.Enabled;
		this._signatureDict.SetSecurityState(backupEncryption);

		this.CreateSignatureDictionary();
		this.CreateSignerInfo();

		// 禁用密码保护
		this._pdfDoc.Security.Enabled = false;

		this.WriteContents(args.Resource());
		this.WriteByteRange(args.Resource());

		if (this._pdfSignature.Certificated)
		{
			this.WritePdfObject(args.Resource());
		}

		// 恢复密码保护
		this._pdfDoc.Security.Enabled = backupEncryption;
	}

	#endregion

	#region 接口实现

	#region IPdfSignatureBuilder 成员
	PdfObject IPdfSignatureBuilder.Element
	{
		get
		{
			return this._signatureDict;
		}
	}
	#endregion

	#endregion
}

#if LANVODEX_062_ASN1_HOLDER
// Out: an ASN.1 item holder no compiled file names (its Asn1Object.GetKind and one-argument Asn1Sequence are held nowhere).
internal sealed class Asn1Holder
{
	private readonly int _offset;
	private readonly Asn1Object _item;

	public int Offset
	{
		get
		{
			return this._offset;
		}
	}

	public Asn1Object Item
	{
		get
		{
			return this._item;
		}
	}

	public Asn1Holder(Asn1Object item)
	{
		byte kind = item.GetKind();

		switch (kind)
		{
			case 1:
				this._item = new Asn1Sequence(item);
				return;
			default:
				return;
			case 0:
			case 2:
				this._item = new Asn1Object(ASN1Tag.Null, new byte[1]);
				return;
		}
	}
}
#endif
