/*
 * Collects the contents of one animation frame and turns them into one byte array. Public Draw,
 * Add and Remove calls build shape, image, text, sound or component objects and hand them this
 * frame, usually with a depth drawn from the owning movie's character-id counter. placeObject
 * keeps only known record types in the objects list, while AddAction fills a separate actions
 * list. build then writes the label, the general records, the actions and the remaining record
 * kinds in a fixed order of passes, and closes with an end tag. The movie must be set before any
 * drawing call, because every depth comes from it.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Spire
{
	/// <summary>
	/// Frame is one cell of animation.  All VALBEMEX files have at least one frame,
	/// and most have more.
	/// The frame contains objects that are placed on the display list.
	/// </summary>
	public class FlashFrame
	{
		/// <summary>
		/// Owning movie. nextDepth reads the next id from it, so a frame built with a null movie
		/// throws on its first drawing call.
		/// </summary>
		internal FlashMovie	movie;
		/// <summary>
		/// While this holds its default empty value, build writes no label record. Any other value
		/// is written first, ahead of every object.
		/// </summary>
		internal string label=""; //Name of the frame
		public string Name{
			get
			{
				return label;
			}
			set
			{
				this.label=value;
			}
		}
		/// <summary>
		/// Records accepted by placeObject, kept in the order they arrived. build scans this list
		/// several times and writes each record in the pass for its type. Nothing stops the same
		/// object from being added twice, and then it is written twice.
		/// </summary>
		internal ArrayList objects = new ArrayList();
		/// <summary>
		/// Holds ValbemexAction instances only, because build casts each entry to ValbemexAction.
		/// </summary>
		internal ArrayList actions = new ArrayList();
		internal ushort max_depth = 0;

		/// <summary>
		/// Frame constructor.
		/// </summary>
		public FlashFrame (FlashMovie movie)
		{
			// The movie is stored without a check, and this constructor does not register the
			// frame with the movie.
			this.movie = movie;
		}

		/// <summary>
		/// Serializes the frame. The output order is: the label record if any, the general records
		/// in list order, one RefRecord per action, the listed ItemRecords, the listed RefRecords,
		/// the FrameRecords, and finally an EndTag. Because the end tag is always written, even a
		/// frame with no label, objects or actions returns a non-empty array.
		/// </summary>
		internal Array build()
		{
			BitWriter ret = new BitWriter();
			int i;
			object o;
		
			/* set a label for this frame? */
			if (this.label != "")
				ret.WriteBytes(new StringRecord(this.label).Serialize());
		
			/* Write out the objects of the frame */
			for (i=0; i<this.objects.Count; i++) {
				o = this.objects [i];
		
				// The type tests run in this order, so an object that passes more than one of them
				// is written once, by the first matching branch. ItemRecord, RefRecord and
				// FrameRecord have no branch here and are left for their own passes below.
				if (o is RectangleTag) {
					ret.WriteBytes(((RectangleTag)o).Serialize());
				}  else if ( o is SoundStreamTag ) {
					ret.WriteBytes(((SoundStreamTag)o).Serialize());
				}  else if ( o is PaletteImage ) {
					// PaletteImage is the one type in this chain written through Encode rather
					// than Serialize.
					ret.WriteBytes(((PaletteImage)o).Encode());
				}  else if ( o is ExportTag ) {
					ret.WriteBytes(((ExportTag)o).Serialize());
				}  else if ( o is ResourceRecord ) {
					ret.WriteBytes(((ResourceRecord)o).Serialize());
				}  else if ( o is ColorRecord ) {
					ret.WriteBytes(((ColorRecord)o).Serialize());
				}  else if ( o is StringRecord ) {
					ret.WriteBytes(((StringRecord)o).Serialize());
				}  else if ( o is EndRecord ) {
					ret.WriteBytes(((EndRecord)o).Serialize());
				}  else if ( o is IdRecord ) {
					ret.WriteBytes(((IdRecord)o).Serialize());
				}  else if ( o is ContainerRecord ) {
					ret.WriteBytes(((ContainerRecord)o).Serialize());
				}  else if ( o is TextRecord ) {
					ret.WriteBytes(((TextRecord)o).Serialize());
				}  else if ( o is TextStyleRecord ) {
					ret.WriteBytes(((TextStyleRecord)o).Serialize());
				}  else if ( o is LineRecord ) {
					ret.WriteBytes(((LineRecord)o).Serialize());
				}  else if ( o is ShapeRecord ) {
					ret.WriteBytes(((ShapeRecord)o).Serialize());
				}  else if ( o is ObjectRecord ) {
					ret.WriteBytes(((ObjectRecord)o).Serialize());
				}  else if ( o is FlagsRecord ) {
					ret.WriteBytes(((FlagsRecord)o).Serialize());
				}  else if ( o is BorderRecord ) {
					ret.WriteBytes(((BorderRecord)o).Serialize());
				}  else if ( o is ListRecord ) {
					ret.WriteBytes(((ListRecord)o).Serialize());
				}
			}
		
			// Actions are written after every object of the first pass, whatever order AddAction
			// and the drawing calls were made in. Each ValbemexAction is wrapped in a new RefRecord
			// built from its actionWriter here, not taken from the objects list.
			for (int j=0; j<this.actions.Count; j++) {
				// A null entry passes the cast but fails when actionWriter is read, so a null
				// given to AddAction makes build throw here rather than when it was added.
				RefRecord a = new RefRecord(((ValbemexAction)this.actions [j]).actionWriter);
				ret.WriteBytes(a.Serialize());
			}

			// Each trailing pass rescans the whole list for a single type. Records of that type
			// keep their relative order but land after every general record and every action. For
			// example, the list [ItemRecord A, ShapeRecord B, ItemRecord C] is written as B, A, C.
			for (i=0; i<this.objects.Count; i++) {
				o = this.objects [i];
				if (o is ItemRecord) {
					ret.WriteBytes(((ItemRecord)o).Serialize());
				}
			}
			// RefRecords placed directly in the list come after every action-built RefRecord and
			// after every ItemRecord.
			for (i=0; i<this.objects.Count; i++) {
				o = this.objects [i];
				if (o is RefRecord) {
					ret.WriteBytes(((RefRecord)o).Serialize());
				}
			}
			// FrameRecords go last, just before the end tag, wherever they sit in the list.
			for (i=0; i<this.objects.Count; i++) {
				o = this.objects [i];
				if (o is FrameRecord) {
					ret.WriteBytes(((FrameRecord)o).Serialize());
				}
			}

			// The closing tag is written unconditionally and is the last thing in the buffer.
			ret.WriteBytes(new EndTag().Serialize());
			return ret.Buffer.ToArray();
		}

		/// <summary>
		/// Depth is not counted per frame. Each call asks the movie for its next character id, and
		/// max_depth is not consulted, so every drawing overload below consumes exactly one id per
		/// call.
		/// </summary>
		internal ushort nextDepth()
		{
			return movie.NextCharacterId();
		}
	
		/// <summary>
		/// Filters the objects list. Only record types that build knows how to write are added, and
		/// the method then returns true. Anything else, null included, is left out and false is
		/// returned. Every type tested here has a pass in build, so a new record type must appear
		/// in both places or it will be stored but never written, or written but never stored.
		/// </summary>
		internal bool placeObject (object obj)
		{
			bool ret = true;
		
			if (obj is RefRecord ||
			    obj is ItemRecord ||
			    obj is RectangleTag ||
			    obj is SoundStreamTag ||
			    obj is PaletteImage ||
			    obj is ExportTag ||
			    obj is ResourceRecord ||
			    obj is ColorRecord ||
			    obj is StringRecord ||
			    obj is EndRecord ||
			    obj is FrameRecord ||
			    obj is IdRecord ||
			    obj is ContainerRecord ||
			    obj is TextRecord ||
			    obj is TextStyleRecord ||
			    obj is LineRecord ||
			    obj is ShapeRecord ||
			    obj is ObjectRecord ||
			    obj is FlagsRecord ||
			    obj is BorderRecord ||
			    obj is ListRecord) {
				objects.Add(obj);
			} else {
				ret = false;
			}

			return ret;
		}
		#region Object Handling Method
		/// <summary>
		/// Adds an actionscript to be executed when the current Frame is displayed
		/// </summary>
		public void AddAction(ValbemexAction action)
		{
			// There is no null or duplicate check here. The same action added twice becomes two
			// RefRecords in build, in the order the actions were added.
			this.actions.Add (action);
		}

		public void AddSound(ValbemexSound sound){
			// The sound decides how it attaches itself. Unlike the drawing calls, no depth is
			// taken here.
			sound.AddToFrame(this);
		}

		public void PlaySound(ValbemexSound sound){
			// The frame only passes itself to Play, so what ends up in the frame depends on the
			// sound object, not on this method.
			sound.Play(this);
		}
		/// <summary>
		/// Adds a component to the frame. The component is placed on displaylist by default.
		/// </summary>
		public void AddEditBox(ValbemexEditBox Object)
		{
			// A fresh depth is taken on every call, so adding the same edit box twice consumes two
			// ids.
			Object.AddToFrame(this, this.nextDepth());
		}

		/// <summary>
		/// Removes a component from the displaylist of the frame.
		/// </summary>
		/// <param name="Object"></param>
		public void RemoveEditBox(ValbemexEditBox Object)
		{
			// Removal is left entirely to the edit box, since the frame stores nothing about which
			// depth it handed out.
			Object.RemoveFromFrame(this);
		}
		/// <summary>
		/// Internal overload for a caller-chosen depth. The int is cast to ushort without a range
		/// check, so in an unchecked context 65536 becomes 0 and -1 becomes 65535.
		/// </summary>
		internal void AddComponent(ValbemexComponent Object, int depth)
		{
			Object.AddToFrame(this, (ushort)depth);
		}
		/// <summary>
		/// Adds a component to the frame. The component is placed on displaylist by default.
		/// </summary>
		/// <param name="Object"></param>
		public void AddComponent(ValbemexComponent Object)
		{
			// Public callers cannot choose a depth here: it always comes from nextDepth.
			Object.AddToFrame(this, this.nextDepth());
		}

		/// <summary>
		/// Removes a component from the displaylist of the frame.
		/// </summary>
		/// <param name="Object"></param>
		public void RemoveComponent(ValbemexComponent Object)
		{
			Object.RemoveFromFrame(this);
		}
		#endregion

		#region Drawing Method
			#region DrawLine
			/// <summary>
			/// Each DrawLine overload builds one line and hands it a new depth. The overloads that
			/// take transparency differ only in setting Transparency before AddToFrame.
			/// </summary>
			public void DrawLine(double x1, double y1, double x2, double y2){
				ValbemexLine shape = new ValbemexLine(x1, y1, x2, y2);
				shape.AddToFrame(this, this.nextDepth());
			}
			public void DrawLine(double x1, double y1, double x2, double y2, ValbemexLineStyle lineStyle)
			{
				ValbemexLine shape = new ValbemexLine(x1, y1, x2, y2, lineStyle);
				shape.AddToFrame(this, this.nextDepth());
			}
			public void DrawLine(double x1, double y1, double x2, double y2, ValbemexLineStyle lineStyle, double transparency)
			{
				ValbemexLine shape = new ValbemexLine(x1, y1, x2, y2, lineStyle);
				shape.Transparency = transparency;
				shape.AddToFrame(this, this.nextDepth());
			}
			public void DrawLine(PointF point1, PointF point2){
				ValbemexLine shape = new ValbemexLine(point1, point2);
				shape.AddToFrame(this, this.nextDepth());
			}
			public void DrawLine(PointF point1, PointF point2, ValbemexLineStyle lineStyle)
			{
				ValbemexLine shape = new ValbemexLine(point1, point2, lineStyle);
				shape.AddToFrame(this, this.nextDepth());
			}
			public void DrawLine(PointF point1, PointF point2, ValbemexLineStyle lineStyle, double transparency)
			{
				ValbemexLine shape = new ValbemexLine(point1, point2, lineStyle);
				shape.Transparency = transparency;
				shape.AddToFrame(this, this.nextDepth());
			}
			#endregion
			#region DrawRectangle
			/// <summary>
			/// Rectangle and point overloads pass their geometry straight to the shape constructor.
			/// Only the overloads taking width and height convert sizes to corners.
			/// </summary>
			public void DrawRectangle(RectangleF rect, ValbemexLineStyle lineStyle)
			{
				ValbemexRectangle Object = new ValbemexRectangle(rect, lineStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawRectangle(RectangleF rect, ValbemexFillStyle fillStyle)
			{
				ValbemexRectangle Object = new ValbemexRectangle(rect, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawRectangle(RectangleF rect, ValbemexFillStyle fillStyle, double transparency)
			{
				ValbemexRectangle Object = new ValbemexRectangle(rect, fillStyle);
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawRectangle(RectangleF rect, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle)
			{
				ValbemexRectangle Object = new ValbemexRectangle(rect, lineStyle, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			/// <summary>
			/// Width and height are turned into the far corner. For x1=10, y1=20, width=30,
			/// height=40, the corners passed are (10,20) and (40,60). Negative sizes are added as
			/// they are, giving a far corner above or left of the first.
			/// </summary>
			public void DrawRectangle(double x1, double y1, double width, double height, ValbemexLineStyle lineStyle){
				ValbemexRectangle Object=new ValbemexRectangle(x1, y1, x1+width, y1+height, lineStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawRectangle(double x1, double y1, double width, double height, ValbemexLineStyle lineStyle, double transparency){
				ValbemexRectangle Object=new ValbemexRectangle(x1, y1, x1+width, y1+height, lineStyle);
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawRectangle(double x1, double y1, double width, double height, ValbemexFillStyle fillStyle){
				ValbemexRectangle Object=new ValbemexRectangle(x1, y1, x1+width, y1+height, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawRectangle(double x1, double y1, double width, double height, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle){
				ValbemexRectangle Object=new ValbemexRectangle(x1, y1, x1+width, y1+height, lineStyle, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawRectangle(double x1, double y1, double width, double height, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle, double transparency){
				ValbemexRectangle Object=new ValbemexRectangle(x1, y1, x1+width, y1+height, lineStyle, fillStyle);
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}
			#endregion
			#region DrawEllipse
			public void DrawEllipse(RectangleF rect, ValbemexLineStyle lineStyle)
			{
				ValbemexEllipse Object = new ValbemexEllipse(rect, lineStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawEllipse(RectangleF rect, ValbemexFillStyle fillStyle)
			{
				ValbemexEllipse Object = new ValbemexEllipse(rect, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawEllipse(RectangleF rect, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle)
			{
				ValbemexEllipse Object = new ValbemexEllipse(rect, lineStyle, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawEllipse(RectangleF rect, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle, double transparency)
			{
				ValbemexEllipse Object = new ValbemexEllipse(rect, lineStyle, fillStyle);
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}
			/// <summary>
			/// Uses the same width and height to far-corner conversion as DrawRectangle.
			/// </summary>
			public void DrawEllipse(double x1, double y1, double width, double height, ValbemexLineStyle lineStyle){
				ValbemexEllipse Object=new ValbemexEllipse(x1, y1, x1+width, y1+height, lineStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawEllipse(double x1, double y1, double width, double height, ValbemexFillStyle fillStyle){
				ValbemexEllipse Object=new ValbemexEllipse(x1, y1, x1+width, y1+height, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawEllipse(double x1, double y1, double width, double height, ValbemexFillStyle fillStyle, double transparency){
				ValbemexEllipse Object=new ValbemexEllipse(x1, y1, x1+width, y1+height, fillStyle);
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawEllipse(double x1, double y1, double width, double height, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle){
				ValbemexEllipse Object = new ValbemexEllipse(x1, y1, x1+width, y1+height, lineStyle, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawEllipse(double x1, double y1, double width, double height, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle, double transparency){
				ValbemexEllipse Object = new ValbemexEllipse(x1, y1, x1+width, y1+height, lineStyle, fillStyle);
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}
			#endregion
			#region DrawCircle
			/// <summary>
			/// Circle positions and radius are ints, so callers with fractional coordinates must
			/// round them first.
			/// </summary>
			public void DrawCircle(int centerX, int centerY, int radius, ValbemexLineStyle lineStyle){
				ValbemexCircle Object=new ValbemexCircle(centerX, centerY, radius, lineStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawCircle(Point center, int radius, ValbemexLineStyle lineStyle){
				ValbemexCircle Object=new ValbemexCircle(center, radius, lineStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawCircle(int centerX, int centerY, int radius, ValbemexFillStyle fillStyle){
				ValbemexCircle Object=new ValbemexCircle(centerX, centerY, radius, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawCircle(Point center, int radius, ValbemexFillStyle fillStyle){
				ValbemexCircle Object=new ValbemexCircle(center, radius, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawCircle(int centerX, int centerY, int radius, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle){
				ValbemexCircle Object=new ValbemexCircle(centerX, centerY, radius, lineStyle, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			#endregion
			#region DrawImage Overload
			/// <summary>
			/// Image overloads come in bitmap and file-name forms. A given bitmap is passed to
			/// ValbemexImage as it is, and quality and transparency are optional extras.
			/// </summary>
			public void DrawImage(PointF point, Bitmap bitmap)
			{
				ValbemexImage img = new ValbemexImage(point, bitmap);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(PointF point, Bitmap bitmap, short quality)
			{
				ValbemexImage img = new ValbemexImage(point, bitmap, quality);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(PointF point, Bitmap bitmap, short quality, double transparency)
			{
				ValbemexImage img = new ValbemexImage(point, bitmap, quality);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			/// <summary>
			/// The file name is passed through unchanged, and reading the file is left to
			/// ValbemexImage.
			/// </summary>
			public void DrawImage(PointF point, string fileName)
			{
				ValbemexImage img = new ValbemexImage(point, fileName);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(PointF point, string fileName, short quality)
			{
				ValbemexImage img = new ValbemexImage(point, fileName, quality);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(PointF point, string fileName, short quality, double transparency)
			{
				ValbemexImage img = new ValbemexImage(point, fileName, quality);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, Bitmap bitmap)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, bitmap);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, Bitmap bitmap, short quality)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, bitmap, quality);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, Bitmap bitmap, short quality, double transparency)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, bitmap, quality);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, string fileName)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, fileName);
				img.AddToFrame(this, this.nextDepth());
			}
			/// <summary>
			/// Quality is passed to ValbemexImage together with the bitmap loaded from the file.
			/// </summary>
			public void DrawImage(double x1, double y1, string fileName, short Quality)
			{
				// new Bitmap throws if the file cannot be opened as an image. That happens before
				// nextDepth is called, so a failed load consumes no id.
				ValbemexImage img = new ValbemexImage(x1, y1, new Bitmap(fileName), Quality);
				img.AddToFrame(this, this.nextDepth());
			}
			/// <summary>
			/// Quality is passed the same way, and transparency is applied as well.
			/// </summary>
			public void DrawImage(double x1, double y1, string fileName, short Quality, double transparency)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, new Bitmap(fileName), Quality);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(RectangleF rect, Bitmap bitmap)
			{
				ValbemexImage img = new ValbemexImage(rect, bitmap);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(RectangleF rect, Bitmap bitmap, short quality)
			{
				ValbemexImage img = new ValbemexImage(rect, bitmap, quality);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(RectangleF rect, Bitmap bitmap, short quality, double transparency)
			{
				ValbemexImage img = new ValbemexImage(rect, bitmap, quality);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(RectangleF rect, string fileName)
			{
				ValbemexImage img = new ValbemexImage(rect, fileName);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(RectangleF rect, string fileName, short quality)
			{
				ValbemexImage img = new ValbemexImage(rect, fileName, quality);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(RectangleF rect, string fileName, short quality, double transparency)
			{
				ValbemexImage img = new ValbemexImage(rect, fileName, quality);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, double width, double height, Bitmap bitmap)
			{
				// As in DrawRectangle, x1+width and y1+height give the far corner. For example,
				// (5, 5, 100, 50) becomes (5,5) to (105,55).
				ValbemexImage img = new ValbemexImage(x1, y1, x1+width, y1+height, bitmap);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, double width, double height, Bitmap bitmap, short quality)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, x1+width, y1+height, bitmap, quality);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, double width, double height, Bitmap bitmap, short quality, double transparency)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, x1+width, y1+height, bitmap, quality);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, double width, double height, string fileName)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, x1+width, y1+height, fileName);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, double width, double height, string fileName, short quality)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, x1+width, y1+height, fileName, quality);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawImage(double x1, double y1, double width, double height, string fileName, short quality, double transparency)
			{
				ValbemexImage img = new ValbemexImage(x1, y1, x1+width, y1+height, fileName, quality);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			#endregion
			#region DrawIcon
			public void DrawIcon(Rectangle rect, Icon icon)
			{
				// The icon is converted to a new Bitmap and drawn like any other image. Only the
				// bitmap, not the icon, reaches ValbemexImage.
				Bitmap bitmap = icon.ToBitmap();
				ValbemexImage img = new ValbemexImage(rect, bitmap);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawIcon(Rectangle rect, Icon icon, double transparency)
			{
				Bitmap bitmap = icon.ToBitmap();
				ValbemexImage img = new ValbemexImage(rect, bitmap);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			/// <summary>
			/// Integer coordinates are passed to the same image constructor used by the bitmap
			/// overloads that take x1 and y1.
			/// </summary>
			public void DrawIcon(int x1, int y1, Icon icon)
			{
				Bitmap bitmap = icon.ToBitmap();
				ValbemexImage img = new ValbemexImage(x1, y1, bitmap);
				img.AddToFrame(this, this.nextDepth());
			}
			public void DrawIcon(int x1, int y1, Icon icon, double transparency)
			{
				Bitmap bitmap = icon.ToBitmap();
				ValbemexImage img = new ValbemexImage(x1, y1, bitmap);
				img.Transparency = transparency;
				img.AddToFrame(this, this.nextDepth());
			}
			#endregion
			#region DrawPolyline
			/// <summary>
			/// The points array is passed as it is. An empty or null array is not checked here and
			/// is left to ValbemexPolyline.
			/// </summary>
			public void DrawPolyline(PointF[] points)
			{
				ValbemexPolyline Object = new ValbemexPolyline(points);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawPolyline(PointF[] points, ValbemexLineStyle lineStyle)
			{
				ValbemexPolyline Object = new ValbemexPolyline(points, lineStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawPolyline(PointF[] points, ValbemexLineStyle lineStyle, double transparency)
			{
				ValbemexPolyline Object = new ValbemexPolyline(points, lineStyle);
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}
			#endregion
			#region DrawPolygon
			/// <summary>
			/// The same hand-off as DrawPolyline, with added overloads for fill style and
			/// transparency.
			/// </summary>
			public void DrawPolygon(PointF[] points)
			{
				ValbemexPolygon Object = new ValbemexPolygon(points);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawPolygon(PointF[] points, ValbemexLineStyle lineStyle)
			{
				ValbemexPolygon Object = new ValbemexPolygon(points, lineStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawPolygon(PointF[] points, ValbemexFillStyle fillStyle)
			{
				ValbemexPolygon Object = new ValbemexPolygon(points, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawPolygon(PointF[] points, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle)
			{
				ValbemexPolygon Object = new ValbemexPolygon(points, lineStyle, fillStyle);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawPolygon(PointF[] points, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle, double transparency)
			{
				ValbemexPolygon Object = new ValbemexPolygon(points, lineStyle, fillStyle);
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}
			#endregion

			#region DrawString
			/// <summary>
			/// The public text calls do not touch AsBitmap. The internal drawstring overloads below
			/// set it to true and are otherwise the same.
			/// </summary>
			public void DrawString(string s, double x1, double y1)
			{
				ValbemexText Object = new ValbemexText(s, x1, y1);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawString(string s, double x1, double y1, Font font, Color color)
			{
				ValbemexText Object = new ValbemexText(s, x1, y1, font, color);
				Object.AddToFrame(this, this.nextDepth());
			}
			public void DrawString(string s, double x1, double y1, Font font, Color color, double transparency)
			{
				ValbemexText Object = new ValbemexText(s, x1, y1, font, color);
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}
			internal void drawstring(string s, double x1, double y1)
			{
				ValbemexText Object = new ValbemexText(s, x1, y1);
				// AsBitmap is set before AddToFrame is called, as Transparency is in the overloads
				// that take it.
				Object.AsBitmap = true;
				Object.AddToFrame(this, this.nextDepth());
			}
			internal void drawstring(string s, double x1, double y1, Font font, Color color)
			{
				ValbemexText Object = new ValbemexText(s, x1, y1, font, color);
				Object.AsBitmap = true;
				Object.AddToFrame(this, this.nextDepth());
			}
			internal void drawstring(string s, double x1, double y1, Font font, Color color, double transparency)
			{
				ValbemexText Object = new ValbemexText(s, x1, y1, font, color);
				Object.AsBitmap = true;
				Object.Transparency = transparency;
				Object.AddToFrame(this, this.nextDepth());
			}

			#endregion
		#endregion

		/// <summary>
		/// Remove all objects from the displaylist.
		/// </summary>
		public void Clear()
		{
			// Only entries that are ValbemexComponent are asked to remove themselves. Other
			// records, the actions list and the label are left as they are, so build still writes
			// them after Clear.
			ValbemexComponent Object = null;
			for (int i=0; i<this.objects.Count; i++)
			{
				Object = this.objects[i] as ValbemexComponent;
				if (Object==null) continue;
				Object.RemoveFromFrame(this);
			}
		}

	}
}
