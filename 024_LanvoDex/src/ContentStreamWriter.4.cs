/*
 * Interprets named operators against a shared AnnotationData. DispatchOperator maps each name to a
 * case number and calls one handler. That handler pulls its operands through
 * __n4a44dc15364204a80fe80e90().uku() and stores them, cast to the field's type, into
 * annotationData. A few handlers also append encoded bytes to the MemoryStream exposed as Buffer
 * and raise FlushPending, but only when emitOperators is set. The encoding adds an offset read
 * from Options, which the constructor does not assign, so Options has to be set before any
 * emitting handler runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal partial class ContentStreamWriter : ActionHandlerBase, IContentWriter
{
  /// <summary>
  /// The emit flag is fixed for the instance's lifetime; with it false, the handlers here update
  /// annotationData but write nothing to Buffer.
  /// </summary>
  public ContentStreamWriter(DocumentContext2 context, AnnotationData data, bool emit)
    : base(context)
  {
    this.annotationData = data;
    // Buffer and OperandList hand out these same instances, so outside code sees and can change
    // what accumulates here.
    this.buffer = new MemoryStream();
    this.operands = new ArrayList();
    this.emitOperators = emit;
  }

  /// <summary>
  /// A null name, or one the table does not contain, returns without reading any operand.
  /// </summary>
  public override void DispatchOperator(string name)
  {
    string key;
    int num;
    if ((key = name) == null)
      return;
    // The table is built on the first call only and cached in a static field, so every instance
    // shares it.
    if (OperatorTable.afyg == null)
    {
      OperatorTable.afyg = new Dictionary<string, int>(34)
      {
        {
          "",
          0
        },
        {
          "",
          1
        },
        {
          "",
          2
        },
        {
          "",
          3
        },
        {
          "",
          4
        },
        {
          "",
          5
        },
        {
          "",
          6
        },
        {
          "",
          7
        },
        {
          "",
          8
        },
        {
          "",
          9
        },
        {
          "",
          10
        },
        {
          "",
          11
        },
        {
          "",
          12
        },
        {
          "",
          13
        },
        {
          "",
          14
        },
        {
          "",
          15
        },
        {
          "",
          16
        },
        {
          "",
          17
        },
        {
          "",
          18
        },
        {
          "",
          19
        },
        {
          "",
          20
        },
        {
          "",
          21
        },
        {
          "",
          22
        },
        {
          "",
          23
        },
        {
          "",
          24
        },
        {
          "",
          25
        },
        {
          "",
          26
        },
        {
          "",
          27
        },
        {
          "",
          28
        },
        {
          "",
          29
        },
        {
          "",
          30
        },
        {
          "",
          31
        },
        {
          "",
          32
        },
        {
          "",
          33
        }
      };
    }
    if (!OperatorTable.afyg.TryGetValue(key, out num))
      return;
    // Case numbers come only from the table above, so a new operator needs both a table entry and
    // a case here.
    switch (num)
    {
      case 0:
        this.ApplyUintMjm();
        break;
      case 1:
        this.ApplyUintMjn();
        break;
      case 2:
        this.ApplyUintMjp();
        break;
      case 3:
        this.ApplyUintMjq();
        break;
      case 4:
        this.ApplyUintMjr();
        break;
      case 5:
        this.ApplyRectangle();
        break;
      case 6:
        this.ApplyLongMka();
        break;
      case 7:
        this.ApplyDoubleArray();
        break;
      case 8:
        this.WriteLongMke();
        break;
      case 9:
        this.WriteLongMkf();
        break;
      case 10:
        this.WriteLongMkg();
        break;
      case 11:
        this.WriteLongMkh();
        break;
      case 12:
        this.ApplyUintMjo();
        break;
      case 13:
        this.ApplyBoolMjs();
        break;
      case 14:
        this.ApplyLongMjt();
        break;
      case 15:
        this.ApplyLongMju();
        break;
      case 16:
        this.ApplyLongMjv();
        break;
      case 17:
        this.ApplyIntMjw();
        break;
      case 18:
        this.ApplyIntMjx();
        break;
      case 19:
        this.ApplyMatrix();
        break;
      case 20:
        this.ApplyLongMkc();
        break;
      case 21:
        this.ApplyUintMjo2();
        break;
      case 22:
        this.ApplyUintMkm();
        break;
      case 23:
        this.ApplyUintMkk();
        break;
      case 24:
        this.ApplyNoOperand();
        break;
      case 25:
        this.ApplyColorTriple();
        break;
      case 26:
        this.ApplyLongMkq();
        break;
      case 27:
        this.ApplyLongMkr();
        break;
      case 28:
        this.ApplyLongMks();
        break;
      case 29:
        this.ApplyLongMkt();
        break;
      case 30:
        this.ApplyLongMku();
        break;
      case 31:
        this.WriteOperatorTwelve();
        break;
      case 32:
        this.WriteOperatorTwelveAlt();
        break;
      case 33:
        this.ApplyUintMkx();
        break;
    }
  }

  /// <summary>
  /// Single-operand setters like this take the next value and cast it; double-to-integer casts
  /// truncate toward zero, so 7.9 is stored as 7.
  /// </summary>
  public void ApplyUintMjm() => this.annotationData.mjm = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyUintMjn() => this.annotationData.mjn = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyUintMjp() => this.annotationData.mjp = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyUintMjq() => this.annotationData.mjq = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyUintMjr() => this.annotationData.mjr = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  /// <summary>
  /// Operands reach the constructor in reverse read order: reading 1, 2, 3, 4 builds new
  /// RectangleValue(4, 3, 2, 1).
  /// </summary>
  public void ApplyRectangle()
  {
    double num1 = this.__n4a44dc15364204a80fe80e90().uku();
    double num2 = this.__n4a44dc15364204a80fe80e90().uku();
    double num3 = this.__n4a44dc15364204a80fe80e90().uku();
    double num4 = this.__n4a44dc15364204a80fe80e90().uku();
    this.annotationData.mkb = new RectangleValue(num4, num3, num2, num1);
  }

  public void ApplyLongMka() => this.annotationData.mka = (long) this.__n4a44dc15364204a80fe80e90().uku();

  /// <summary>
  /// The count comes first via ukp, then that many values, and reversing flips their order: count 3
  /// followed by a, b, c stores [c, b, a]. A count of zero or less stores an empty array.
  /// </summary>
  public void ApplyDoubleArray()
  {
    int count = this.__n4a44dc15364204a80fe80e90().ukp();
    List<double> values = new List<double>();
    for (int index = 0; index < count; ++index)
      values.Add(this.__n4a44dc15364204a80fe80e90().uku());
    values.Reverse();
    this.annotationData.mkd = values.ToArray();
  }

  /// <summary>
  /// The field is updated whether or not emission is on; only the byte output depends on
  /// emitOperators.
  /// </summary>
  public void WriteLongMke()
  {
    double value = this.__n4a44dc15364204a80fe80e90().uku();
    this.annotationData.mke = (long) value;
    if (!this.emitOperators)
      return;
    // The value is truncated to int before the offset is added, so 4.6 with dgm at 10 encodes 14.
    // The encoded bytes are then followed by the single trailing byte 15.
    byte[] numArray = ByteConverter.dgg((int) value + this.Options.dgm);
    this.Buffer.Write(numArray, 0, numArray.Length);
    this.Buffer.WriteByte((byte) 15);
    // Nothing in this file clears FlushPending; it only marks that Buffer has received new bytes.
    this.FlushPending = true;
  }

  /// <summary>
  /// Follows the same steps as WriteLongMke, differing only in the offset field dgl and the
  /// trailing byte 16.
  /// </summary>
  public void WriteLongMkf()
  {
    double value = this.__n4a44dc15364204a80fe80e90().uku();
    this.annotationData.mkf = (long) value;
    if (!this.emitOperators)
      return;
    byte[] numArray = ByteConverter.dgg((int) value + this.Options.dgl);
    this.Buffer.Write(numArray, 0, numArray.Length);
    this.Buffer.WriteByte((byte) 16);
    this.FlushPending = true;
  }

  public void WriteLongMkg()
  {
    double value = this.__n4a44dc15364204a80fe80e90().uku();
    this.annotationData.mkg = (long) value;
    if (!this.emitOperators)
      return;
    byte[] numArray = ByteConverter.dgg((int) value + this.Options.dgo);
    this.Buffer.Write(numArray, 0, numArray.Length);
    this.Buffer.WriteByte((byte) 18);
    this.FlushPending = true;
  }

  /// <summary>
  /// Of the two operands, the first read goes to mki and is the one encoded, while the second goes
  /// only to mkh. Reading 5 then 9 sets mki to 5 and mkh to 9, and encodes 5 plus dgq.
  /// </summary>
  public void WriteLongMkh()
  {
    double value = this.__n4a44dc15364204a80fe80e90().uku();
    double num = this.__n4a44dc15364204a80fe80e90().uku();
    this.annotationData.mkh = (long) num;
    this.annotationData.mki = (uint) value;
    if (!this.emitOperators)
      return;
    byte[] numArray = ByteConverter.dgg((int) value + this.Options.dgq);
    this.Buffer.Write(numArray, 0, numArray.Length);
    this.Buffer.WriteByte((byte) 18);
    this.FlushPending = true;
  }

  public void ApplyUintMjo() => this.annotationData.mjo = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  /// <summary>
  /// Convert.ToBoolean yields false only for exactly 0.0 and true for any other value, so 0.5 is
  /// stored as true.
  /// </summary>
  public void ApplyBoolMjs() => this.annotationData.mjs = Convert.ToBoolean(this.__n4a44dc15364204a80fe80e90().uku());

  public void ApplyLongMjt() => this.annotationData.mjt = (long) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyLongMju() => this.annotationData.mju = (long) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyLongMjv() => this.annotationData.mjv = (long) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyIntMjw() => this.annotationData.mjw = (int) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyIntMjx() => this.annotationData.mjx = (int) this.__n4a44dc15364204a80fe80e90().uku();

  /// <summary>
  /// The six operands are stored in reverse read order, as in ApplyRectangle: reading v1 to v6
  /// passes [v6, v5, v4, v3, v2, v1] to CacheKey.
  /// </summary>
  public void ApplyMatrix()
  {
    double num1 = this.__n4a44dc15364204a80fe80e90().uku();
    double num2 = this.__n4a44dc15364204a80fe80e90().uku();
    double num3 = this.__n4a44dc15364204a80fe80e90().uku();
    double num4 = this.__n4a44dc15364204a80fe80e90().uku();
    double num5 = this.__n4a44dc15364204a80fe80e90().uku();
    double num6 = this.__n4a44dc15364204a80fe80e90().uku();
    this.annotationData.mjy = new CacheKey(new double[6]
    {
      num6,
      num5,
      num4,
      num3,
      num2,
      num1
    });
  }

  public void ApplyLongMkc() => this.annotationData.mkc = (long) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyUintMjo2() => this.annotationData.mjo = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyUintMkm() => this.annotationData.mkm = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyUintMkk() => this.annotationData.mkk = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  /// <summary>
  /// Consumes no operand and leaves annotationData unchanged.
  /// </summary>
  public void ApplyNoOperand()
  {
  }

  /// <summary>
  /// The third value read goes to mkn, the second to mko and the first to mkp. mjl is set to true
  /// each time this handler runs.
  /// </summary>
  public void ApplyColorTriple()
  {
    double num1 = this.__n4a44dc15364204a80fe80e90().uku();
    double num2 = this.__n4a44dc15364204a80fe80e90().uku();
    double num3 = this.__n4a44dc15364204a80fe80e90().uku();
    this.annotationData.mkn = (uint) num3;
    this.annotationData.mko = (uint) num2;
    this.annotationData.mkp = (uint) num1;
    this.annotationData.mjl = true;
  }

  public void ApplyLongMkq() => this.annotationData.mkq = (long) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyLongMkr() => this.annotationData.mkr = (long) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyLongMks() => this.annotationData.mks = (long) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyLongMkt() => this.annotationData.mkt = (long) this.__n4a44dc15364204a80fe80e90().uku();

  public void ApplyLongMku() => this.annotationData.mku = (long) this.__n4a44dc15364204a80fe80e90().uku();

  /// <summary>
  /// This writer follows the encoded value with two trailing bytes, 12 then 36.
  /// WriteOperatorTwelveAlt instead uses dgn as its offset and writes 12 then 37.
  /// </summary>
  public void WriteOperatorTwelve()
  {
    double value = this.__n4a44dc15364204a80fe80e90().uku();
    this.annotationData.mkv = (long) value;
    if (!this.emitOperators)
      return;
    byte[] numArray = ByteConverter.dgg((int) value + this.Options.dgp);
    this.Buffer.Write(numArray, 0, numArray.Length);
    this.Buffer.WriteByte((byte) 12);
    this.Buffer.WriteByte((byte) 36);
    this.FlushPending = true;
  }

  public void WriteOperatorTwelveAlt()
  {
    double value = this.__n4a44dc15364204a80fe80e90().uku();
    this.annotationData.mkw = (long) value;
    if (!this.emitOperators)
      return;
    byte[] numArray = ByteConverter.dgg((int) value + this.Options.dgn);
    this.Buffer.Write(numArray, 0, numArray.Length);
    this.Buffer.WriteByte((byte) 12);
    this.Buffer.WriteByte((byte) 37);
    this.FlushPending = true;
  }

  public void ApplyUintMkx() => this.annotationData.mkx = (uint) this.__n4a44dc15364204a80fe80e90().uku();

  public MemoryStream Buffer => this.buffer;

  public ArrayList OperandList => this.operands;

  /// <summary>
  /// Each emitting handler sets this to true after writing; resetting it is left to callers.
  /// </summary>
  public bool FlushPending
  {
    get => this.flushPending;
    set => this.flushPending = value;
  }

  /// <summary>
  /// Read only on the emitting path of the Write handlers, which take their offsets from it.
  /// </summary>
  public WriterOptions Options
  {
    get => this.options;
    set => this.options = value;
  }
}
