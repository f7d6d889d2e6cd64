/*
 * Wraps a DesignerHost so a live ContainerControl can be edited at run time. It holds grid, tip
 * and quiet-mode options, forwards layout, clipboard, undo and selection commands to the host's
 * services, and reads or writes the designed form as XML. StartDesign and StopDesign switch edit
 * mode through EnableEdit, which reloads or clears the design surface, attaches or detaches the
 * stored mouse, key, component-change and selection handlers, and points an optional PropertyGrid
 * at the form or the current selection. An isDirty flag is set by component add and change
 * notifications. Loading, saving, reading XMLForm and switching edit mode clear it. A separate
 * group of members decrypts a key vector and records whether it matches a supplied key.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Resources;
using System.Text;
using System.Collections;
using System.Security.Cryptography;

using Spire.Designer;
using Spire.Designer.License;

namespace Spire.Designer
{    
	/// <summary>
	/// Component placed on a form, whose license, design-time designer and toolbox image come from
	/// the types named in these attributes.
	/// </summary>
	[LicenseProvider(typeof(FormDesignerLicenseProvider)),
    DesignerAttribute(typeof(FormComponentDesigner), typeof(IDesigner)),
    ToolboxBitmapAttribute(typeof(FormDesigner))]
    public class FormDesigner : Component 
    {              
        #region Field
        /// <summary>
        /// True only between a StartDesign that found a designed form and the next StopDesign;
        /// layout, delete and selection-to-grid handling do nothing while it is false.
        /// </summary>
        private bool InDataDesign=false;        
        /// <summary>
        /// The designer host that owns the design surface, services, undo stack and XML reading and
        /// writing. The constructor links it back to this component.
        /// </summary>
        DesignerHost core;    
        bool showTip=false;
        Size gridSize=new Size(8,8);
        bool snapToGrid=true;
        bool showGrid=true;
        MouseDesignerEventHandler doubleClick;
        MouseDesignerEventHandler mouseDown;
        MouseDesignerEventHandler mouseUp;
        MouseDesignerEventHandler mouseMoved;
        KeyEventHandler keyDown;
        KeyEventHandler keyUp;
        ComponentEventHandler componentAdded;
        ComponentEventHandler componentAdding;
        ComponentChangedEventHandler componentChanged;
        ComponentChangingEventHandler componentChaning;
        ComponentEventHandler componentRemoved;
        ComponentEventHandler componentRemoving;
        ComponentRenameEventHandler componentRename;
        EventHandler selectionChanged;
        EventHandler selectionChanging;
        internal DesignerMessageHandle messageHandle;
        bool isQuiteMode=false;
        bool isDirty=false;
        PropertyGrid propertyGrid;
        string userName;
        string passWord;
        /// <summary>
        /// Holds one boolean per comparison made by VerifyLicense; HasValidEntry scans it for any
        /// true entry.
        /// </summary>
        ArrayList verified;
        bool keyCheck=true;
        System.ComponentModel.License license;
        bool allowEdit;
        #endregion

        /// <summary>
        /// Creates the host before anything else, because every property and method here reaches
        /// the designed form and the services through it.
        /// </summary>
        public FormDesigner()
        {
            core=new DesignerHost();
            core.SetFormDesigner(this);
            verified=new ArrayList();
        }

        #region Designer Property
        [Browsable(false)]
        [Description("Gets a value that indicates design mode is on.")]
        public bool InDesign{
            get{return InDataDesign;}
        }
        /// <summary>
        /// Setting hands the control to the host and subscribes to its Disposed event, so disposing
        /// the designed form calls StopDesign. Setting null skips the subscription.
        /// </summary>
        [Description("Gets or sets the form to be designed .")]
        public ContainerControl DesignedForm{
            get{return core.DesignedForm;}
            set{
                core.SetHostControl(value);
                if(value!=null)
                    value.Disposed+= new EventHandler(DesignedForm_Disposed);
            }
        }
        /// <summary>
        ///     <para>
        ///         Gets or sets the size of each square of the grid that is drawn
        ///         when the designer
        ///         is in grid draw mode.
        ///         
        ///         HorizontalPitch and VerticalPitch must have a positive value.
        ///         
        ///     </para>
        /// </summary>
        [
        Description("Gets or sets the size of each square of the grid that is drawn when the designer" +
             "is in grid draw mode."), 
        DefaultValue(524296)
        ]
        public Size GridSize {
            get {
                return gridSize;
            } 
            // Both pitches must be at least 2 pixels. For example, (8,8) and (2,10) are accepted,
            // while (1,8) throws for HorizontalPitch, and the grid size stays as it was.
            set {
                if (value.Width < 2) {
                    throw new ArgumentOutOfRangeException("HorizontalPitch", "HorizontalPitch InvalidArgument");
                }
                if (value.Height < 2) {
                    throw new ArgumentOutOfRangeException("VerticalPitch", "VerticalPitch InvalidArgument");
                }
                gridSize = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether Snaping to the grid.
        /// </summary>
        [
        Description("Gets or sets a value indicating whether Snaping to the grid."), 
        DefaultValue(true)
        ]
        public bool SnapToGrid {
            get {
                return snapToGrid;
            }
            set {
                snapToGrid = value;
            }
        }
        /// <summary>
        /// Indicates whether show message of designer.
        /// </summary>
        [
        Description("Indicates whether show message of designer."), 
        DefaultValue(false)
        ]
        public bool QuiteMode{
            get{
                return this.isQuiteMode;
            }
            set{
                isQuiteMode=value;
            }
        }
        /// <summary>
        ///  <para>
        ///      Gets or sets a value indicating whether a grid should be drawn on the control 
        ///      for this designer.
        ///  </para>
        /// </summary>
        [
        Description("Gets or sets a value indicating whether a grid should be drawn on the control for this designer."), 
        DefaultValue(true)
        ]
        public bool ShowGrid {
            get {
                return showGrid;
            }
            set {
                showGrid = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether tips of a control can shown for 
        /// this designer.
        /// </summary>
        [Description("Gets or sets a value indicating whether tips of a control can shown for this designer."),
        DefaultValue(true)]
        public bool ShowTip{            
            get{
                return showTip;
            }
            // Also pushes the new value straight to the active GridDocumentDesigner when a form is
            // set. Otherwise it takes effect at the next EnableEdit(true).
            set{
                showTip=value;
                if(core.DesignedForm!=null)
                    ((GridDocumentDesigner)core.GetDesigner(core.DesignedForm)).optionServiceEnabled=showTip;
            }
        }
        [Browsable(false)]
        public string XMLForm{
            // Serializes the whole form to UTF-8 XML in memory, passing true for the same flag
            // that the two-argument SaveToFile exposes. Reading this property also clears the
            // dirty flag, as a save does.
            get{
                MemoryStream mStream=new MemoryStream();
                Encoding encoding=new System.Text.UTF8Encoding();				
                XmlWriter w = new XmlTextWriter(mStream,encoding);
                core.WriteXmlDocument(ref w,true);
                isDirty=false;
                return encoding.GetString(mStream.ToArray());
            }
            set{
                // Loading through the setter leaves isDirty unchanged, unlike LoadFromFile.
                core.LoadFromText(value);
            }
        }
        [Browsable(false)]
        public IDesignerHost Host{
            get{
                return core;
            }
        }
        [Browsable(false)]
        public bool IsDirty{
            get{
                return isDirty;
            }
        }
        /// <summary>
        /// Both counts come from the host's undo stack; Undo and Redo return false through the host
        /// when nothing is left.
        /// </summary>
        [Browsable(false)]
        public int UndoCount{
            get{
                return core.UndoCount;
            }
        }
        [Browsable(false)]
        public int RedoCount{
            get{
                return core.GetRedoCount();
            }
        }
        #endregion
			#region WindowEvent
        /// <summary>
        /// Each event only stores its delegate in a field. BindEvent and EnableEdit copy these
        /// fields to the services and designer when design starts, so handlers added later reach
        /// them only after the next StartDesign.
        /// </summary>
        public event KeyEventHandler KeyUp{
            add{
                this.keyUp+=value;
            }
            remove{
                this.keyUp-=value;
            }
        }
        public event KeyEventHandler KeyDown{
            add{
                this.keyDown+=value;
            }
            remove{
                this.keyDown-=value;
            }
        }
        public event MouseDesignerEventHandler DoubleClick{
            add{
                doubleClick+=value;
            }
            remove{
                doubleClick-=value;
            }
        }
        public event MouseDesignerEventHandler MouseDown{
            add{
                this.mouseDown+=value;
            }
            remove{
                this.mouseDown-=value;
            }
        }
        public event MouseDesignerEventHandler MouseUp{
            add{
                this.mouseUp+=value;
            }
            remove{
                this.mouseUp-=value;
            }
        }
        public event MouseDesignerEventHandler MouseMove{
            add{
                mouseMoved+=value;
            }
            remove{
                mouseMoved-=value;
            }
        }
        public event ComponentEventHandler ComponentAdded{
            add{
                this.componentAdded+=value;
            }
            remove{
                this.componentAdded-=value;
            }
        }
        public event ComponentEventHandler ComponentAdding{
            add{
                this.componentAdding+=value;
            }
            remove{
                this.componentAdding-=value;
            }
        }
        public event ComponentChangedEventHandler ComponentChanged{
            add{
                this.componentChanged+=value;
            }
            remove{
                this.componentChanged-=value;
            }
        }
        public event ComponentChangingEventHandler ComponentChaning{
            add{
                this.componentChaning+=value;
            }
            remove{
                this.componentChaning-=value;
            }
        }
        public event ComponentEventHandler ComponentRemoved{
            add{
                this.componentRemoved+=value;
            }
            remove{
                this.componentRemoved-=value;
            }
        }
        public event ComponentEventHandler ComponentRemoving{
            add{
                this.componentRemoving+=value;
            }
            remove{
                this.componentRemoving-=value;
            }
        }
        public event ComponentRenameEventHandler ComponentRename{
            add{
                this.componentRename+=value;
            }
            remove{
                this.componentRename-=value;
            }
        }
        public event EventHandler SelectionChanged{
            add{
                this.selectionChanged+=value;
            }
            remove{
                this.selectionChanged-=value;
            }
        }
        public event EventHandler SelectionChanging{
            add{
                this.selectionChanging+=value;
            }
            remove{
                this.selectionChanging-=value;
            }
        }
        /// <summary>
        /// Gets or sets a value that is used associate with designer.
        /// </summary>
        [Description("Gets or sets a value that is used associate with designer.")]
        public PropertyGrid PropertyGrid{
            get{
                return this.propertyGrid;
            }
            set{
                this.propertyGrid=value;
            }
        }
        /// <summary>
        /// Both selection properties ask the host's ISelectionService on each call rather than
        /// caching a selection.
        /// </summary>
        [Browsable(false)]
        public object PrimarySelection{
            get{
                ISelectionService selectionService=(ISelectionService)Host.GetService(typeof(ISelectionService));
                return selectionService.PrimarySelection;
            }
        }
        [Browsable(false)]
        public int SelectionCount{
            get{
                ISelectionService selectionService=(ISelectionService)Host.GetService(typeof(ISelectionService));
                return selectionService.SelectionCount;
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Publishes allowEdit to LicenseUtil and may show the license dialog even when design mode
        /// is already on. A second call is a no-op, and so is a call with no DesignedForm.
        /// </summary>
        public void StartDesign(){
            LicenseUtil.licenseEnabled=this.allowEdit;
            if(allowEdit)
                Spire.Designer.Forms.LicenseInfoForm.ShowLicenseDialog(false);
            if(InDataDesign)
                return;
            if(core.DesignedForm==null)
                return;
            EnableEdit(true);
            InDataDesign=true;
        }
        /// <summary>
        /// Clears the flag only after EnableEdit(false) has removed handlers, so a second call does
        /// nothing.
        /// </summary>
        public void StopDesign(){
            if(this.InDataDesign)
            {            
                EnableEdit(false);        
                InDataDesign=false;
            }
        }
		
        public bool IsComponentSelected(object component) {
            ISelectionService selService = (ISelectionService)Host.GetService(typeof(ISelectionService));
            return selService.GetComponentSelected(component);
        }

        public System.Collections.ICollection GetSelectedComponents() {
            ISelectionService selService = (ISelectionService)Host.GetService(typeof(ISelectionService));
            return selService.GetSelectedComponents();
        }

        public void SetSelectedComponents(System.Collections.ICollection components) {
            ISelectionService selService = (ISelectionService)Host.GetService(typeof(ISelectionService));
            selService.SetSelectedComponents(components);
        }

        public void SetSelectedComponents(System.Collections.ICollection components, SelectionTypes selectionType) {
            ISelectionService selService = (ISelectionService)Host.GetService(typeof(ISelectionService));
            selService.SetSelectedComponents(components, selectionType);
        }
		
        /// <summary>
        /// With nothing selected the grid shows the designed form itself; otherwise every selected
        /// component is copied into an array so the grid edits them together. The public
        /// SelectionChanged event is raised afterwards, even when not in design mode.
        /// </summary>
        private void Component_SelectionChanged(object sender,EventArgs e){
            if(this.InDesign && propertyGrid!=null)
            {
                ISelectionService service=(ISelectionService)Host.GetService(typeof(ISelectionService));
                if(service.SelectionCount==0)
                {
                    this.propertyGrid.SelectedObject=this.DesignedForm;
                }
                else
                {
                    object[] objs=new object[service.SelectionCount];
                    service.GetSelectedComponents().CopyTo(objs,0);
                    this.propertyGrid.SelectedObjects=objs;
                }
            }
            if(this.selectionChanged!=null)
                this.selectionChanged(sender,e);
        }
        /// <summary>
        /// Reads the whole file as text before handing it to the host, and then treats the loaded
        /// form as unmodified.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            StreamReader sr = System.IO.File.OpenText(fileName);
            string s = sr.ReadToEnd();	
            sr.Close();
            core.LoadFromText(s);
            this.isDirty=false;
            
        }
        /// <summary>
        /// These private overloads pass an existing XML reader or writer straight to the host and
        /// reset the dirty flag the same way as the public ones.
        /// </summary>
        void LoadFromFile(ref XmlReader r)
        {
            this.core.LoadFromXmlReader(ref r);
            this.isDirty=false;
        }
        void SaveToFile(ref XmlWriter r)
        {
            this.core.WriteDocument(ref r);
            this.isDirty=false;
        }
        /// <summary>
        /// Writes with the flag set to true, the same as the two-argument overload with
        /// saveNoBrowseProperty true.
        /// </summary>
        public void SaveToFile(string fileName)
        {                       
            Encoding encoding=new System.Text.UTF8Encoding();
            XmlWriter w = new XmlTextWriter(fileName,encoding);
            w.Flush();
            core.WriteXmlDocument(ref w,true);	
            // Closing flushes the buffered XML to disk and releases the file handle; without it
            // the file can be truncated or stay locked.
            w.Close();//这一句很关键，不然后果很严重，切记！
            isDirty=false;
        }
        public void SaveToFile(string fileName,bool saveNoBrowseProperty)
        {                       
            Encoding encoding=new System.Text.UTF8Encoding();
            XmlWriter w = new XmlTextWriter(fileName,encoding);
            w.Flush();
            core.WriteXmlDocument(ref w,saveNoBrowseProperty);	
            w.Close();//这一句很关键，不然后果很严重，切记！
            isDirty=false;
        }
        //clipboard operation
        public void Copy(){
            // Builds the XML in a StringBuilder through a StringWriter, so the clipboard receives
            // plain text. An empty selection returns before anything is serialized.
            StringBuilder sb = new StringBuilder();
            TextWriter tw = new StringWriter(sb);
            XmlWriter w = new XmlTextWriter(tw);
            w.Flush();
            XmlDocument xmldoc=new XmlDocument();
            ControlXmlSerializer cgen=new ControlXmlSerializer();
            ICollection controls=((ISelectionService)core.GetService(typeof(ISelectionService))).GetSelectedComponents();
            if(controls.Count==0)
                return;
            // The serialized element belongs to the temporary document without being its root. The
            // document is emptied, a new root with the same name is added, and each child is
            // imported into it, so the saved text has one root holding all the copied controls.
            XmlElement element=cgen.SerializeCollection(xmldoc,controls,true);
            xmldoc.RemoveAll();
            xmldoc.AppendChild(xmldoc.CreateElement(element.Name));
            foreach(XmlNode node in element.ChildNodes)
                ((XmlNode)xmldoc.DocumentElement).AppendChild(xmldoc.ImportNode(node,true));
            xmldoc.Save(w);
            Clipboard.SetDataObject(sb.ToString());
        }
        public void Paste(){
            IDataObject iData=Clipboard.GetDataObject();
            if(iData.GetDataPresent(typeof(string)))
            {
                ((ISelectionService)core.GetService(typeof(ISelectionService))).SetSelectedComponents(null);
                // The selection is cleared first. The clipboard text is then parsed by
                // ClipboardPaster and its controls are added as children of the designed form.
                ClipboardPaster adder=new ClipboardPaster(Host);
                adder.desComponent=DesignedForm;
                adder.AppendChildTree(DesignedForm,(string)iData.GetData(typeof(string)));
            }
        }
        /// <summary>
        /// Does nothing outside design mode or with an empty selection.
        /// </summary>
        public void Delete(){
            if(!this.InDesign)
                return;
            ISelectionService selectionService=(ISelectionService)Host.GetService(typeof(ISelectionService));
            if(selectionService.SelectionCount==0)
                return;
            // Each selected component is removed from the host before it is disposed.
            foreach(object com in selectionService.GetSelectedComponents())
            {
                core.Remove((IComponent)com);
                ((IComponent)com).Dispose();
            }
            // The selection is cleared afterwards so no disposed component stays selected.
            selectionService.SetSelectedComponents(null);
        }
        //layout operation
        public void SameSize(SameSizeType sameSize)
        {
            // Needs design mode and at least two selected controls, because the primary selection
            // is the size every other one copies.
            if(!InDataDesign)
                return;
            ISelectionService selectionService=(ISelectionService)Host.GetService(typeof(ISelectionService));
            if(selectionService.SelectionCount<2)
                return;
            ICollection coll=selectionService.GetSelectedComponents();
            // The changes are grouped in one transaction under a fresh unique name, so they can be
            // undone as a single step once committed.
            DesignerTransaction tran=core.CreateTransaction(Guid.NewGuid().ToString());
            try
            {
                Control primaryCom=(Control)selectionService.PrimarySelection;
                Size size=primaryCom.Size;
                // The selection is cleared while sizes change and is restored from the saved
                // collection afterwards.
                selectionService.SetSelectedComponents(null);
                foreach(Control control in coll)
                {
                    if(control==primaryCom)
                        continue;

                    Size controlSize=control.Size;
                    // Width and Height are flags and can be combined. For example, with primary
                    // 100x40 and another control 60x20, Width alone gives 100x20 and both give
                    // 100x40.
                    if((sameSize&SameSizeType.Width)!=0)
                    {
                        controlSize.Width=size.Width;
                    }
                    if((sameSize&SameSizeType.Height)!=0)
                    {
                        controlSize.Height=size.Height;
                    }
                    control.Size=controlSize;
                }
                selectionService.SetSelectedComponents(coll);
                tran.Commit();
            }
            finally
            {
                if(tran!=null)
                {
                    tran=null;
                }
            }            
        }
        public void Align(AlignType align){
            // The same preconditions and transaction pattern as SameSize apply: design mode, at
            // least two controls, and the primary selection as the reference.
            if(!InDataDesign)
                return;
            ISelectionService selectionService=(ISelectionService)Host.GetService(typeof(ISelectionService));
            if(selectionService.SelectionCount<2)
                return;
            ICollection coll=selectionService.GetSelectedComponents();//copy
            DesignerTransaction tran=core.CreateTransaction(Guid.NewGuid().ToString());
            try
            {
                Control primaryCom=(Control)selectionService.PrimarySelection;
                Point location=primaryCom.Location;
                Size size=primaryCom.Size;
                selectionService.SetSelectedComponents(null);

                foreach(Control control in coll)
                {
                    if(control==primaryCom)
                        continue;

                    Point controlLocation=control.Location;
                    // Horizontal flags are tested in the order left, right, center, so only the
                    // first set one applies. Example: primary X=10 and width 100, control width
                    // 40. Right gives 10+60=70 and center gives 10+30=40. An odd difference such
                    // as 35 halves to 17 by integer division.
                    if((align&AlignType.AlignLeft)!=0)
                    {
                        controlLocation.X=location.X;
                    }
                    else if((align&AlignType.AlignRight)!=0)
                    {
                        Size csize=control.Size;
                        controlLocation.X=location.X+(size.Width-csize.Width);
                    }
                    else if((align&AlignType.AlignCenter)!=0)
                    {
                        Size csize=control.Size;
                        controlLocation.X=location.X+(size.Width-csize.Width)/2;
                    }
                    // The vertical choice is made independently in the order top, bottom, middle,
                    // so one call can align on both axes.
                    if((align&AlignType.AlignTop)!=0)
                    {
                        controlLocation.Y=location.Y;
                    }
                    else if((align&AlignType.AlignBottom)!=0)
                    {
                        Size csize=control.Size;
                        controlLocation.Y=location.Y+(size.Height-csize.Height);
                    }
                    else if((align&AlignType.AlignMiddle)!=0)
                    {
                        Size csize=control.Size;
                        controlLocation.Y=location.Y+(size.Height-csize.Height)/2;
                    }
                    control.Location=controlLocation;
                }
                selectionService.SetSelectedComponents(coll);
                tran.Commit();
            }
            finally
            {
                if(tran!=null)
                {
                    tran=null;
                }
            }            
        }      
        /// <summary>
        /// Undo Operation
        /// </summary>
        /// <returns>Boolean,Undo is successful is true</returns>
        public bool Undo(){
            // Undo and Redo return the host's result, which reports whether a step was applied.
            return core.Undo();
        }
        public bool Redo()
        {
            return core.Redo();
        }
        #endregion
        #region Add DesignVerb
        /// <summary>
        /// Adds a verb to the host's menu command service, for example an entry in the designer's
        /// context menu, that runs the handler when chosen.
        /// </summary>
        public void AddDesignVerb(string caption,EventHandler eventHandler){
            if(Host==null)
            {
                return;
            }
            IMenuCommandService service=(IMenuCommandService)Host.GetService(typeof(IMenuCommandService));
            service.AddVerb(new DesignerVerb(caption,eventHandler));
        }
        #endregion
        #region License
        /// <summary>
        /// Only stores the credentials; nothing in the shown code reads these fields.
        /// </summary>
        public void License(string userName, string passWord)
        {
            this.userName = userName;
            this.passWord = passWord;
        }
        #endregion
        #region Copyright
        /// <summary>
        /// Decrypts Text
        /// </summary>
        /// <param name="cipherText">The text to decrypt</param>
        /// <param name="passPhrase">The secret key used to encrypt the text.</param>
        /// <param name="saltValue">The salt for the encryption</param>
        /// <param name="hashAlgorithm">The hash Algorithm for the encryption</param>
        /// <param name="passIterations">How many times to itterate</param>
        /// <param name="initVector">init Vector</param>
        /// <param name="keySize">The size of the key</param>
        /// <returns>Decrypted String</returns>
        internal static string DecryptText(string cipherText, string passPhrase, string saltValue, string hashAlgorithm,
            int passIterations, string initVector, int keySize)
        {
            // Convert strings defining encryption key characteristics into byte
            // arrays. Let us assume that strings only contain ASCII codes.
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8
            // encoding.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            // The initialization vector and salt are taken as ASCII bytes, and the cipher text
            // must be valid Base64 or Convert throws.
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            // Convert our ciphertext into a byte array.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

            // First, we must create a password, from which the key will be 
            // derived. This password will be generated from the specified 
            // passphrase and salt value. The password will be created using
            // the specified hash algorithm. Password creation can be done in
            // several iterations.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passIterations);

            // Use the password to generate pseudo-random bytes for the encryption
            // key. Specify the size of the key in bytes (instead of bits).
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Create uninitialized Rijndael encryption object.
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // It is reasonable to set encryption mode to Cipher Block Chaining
            // (CBC). Use default options for other symmetric key parameters.
            symmetricKey.Mode = CipherMode.CBC;

            // Generate decryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key 
            // bytes.
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

            // Define crypto stream which will be used to read the decrypted data.
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            // Since at this point we don't know what the size of decrypted data
            // will be, allocate the buffer long enough to hold ciphertext;
            // plaintext is never longer than ciphertext.
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            // Start decrypting.
            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
            // Close both streams.
            memoryStream.Close();
            // The plaintext length is whatever the single Read returned, so only that many bytes
            // are decoded as UTF-8.
            cryptoStream.Close();

            // Convert decrypted data into a string. 
            // Let us assume that the original plaintext string was UTF8-encoded.
            string plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

            // Return decrypted string.   
            return plainText;
        }
        /// <summary>
        /// A key that is empty or only whitespace returns before any decryption, and any exception,
        /// including one from a null key or a failed decryption, is swallowed. In both cases
        /// verified is left as it was.
        /// </summary>
        internal void VerifyLicense(string key,string keyVector)
        {
            int itor;
            try
            {
                if (key.Trim().Length <= 0)
                {
                    return;
                }
                // The key vector is decrypted with fixed derivation parameters: SHA1, 2 iterations
                // and a 128-bit key.
                string txt = DecryptText(keyVector, "PLACEHOLDER_PASSPHRASE", "PLACEHOLDER_SALT", "SHA1",
                    2,
                    "PLACEHOLDER_IV16", 128);
                itor = 0;
                // Appends the same comparison result 100 times, so one call adds 100 identical
                // entries.
                do
                {
                    if (itor >= 100)
                    {
                        break;
                    }
                    verified.Add(txt == key);
                    itor++;
                } while (true);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns true as soon as one stored entry is true. It returns false when the list is
        /// empty, as it is before any VerifyLicense call or after calls that returned early.
        /// </summary>
        internal bool HasValidEntry()
        {
            int i;
            for(i=0;i<verified.Count;i++)
            {
                if((bool)verified[i])
                    break;
            }
            if(i>=verified.Count)
                return false;
            return true;
        }
        #endregion
        #region Opration
        /// <summary>
        /// Only delegates to Component.Dispose, so edit mode is not stopped here.
        /// </summary>
        protected override void Dispose(bool disposing){
            base.Dispose(disposing);            
        }
        /// <summary>
        /// Turning on resets the dirty flag, rebuilds the design surface, gives the PropertyGrid a
        /// DesignSite over the host so it can use designer services, and subscribes to service
        /// events before touching the form's designer.
        /// </summary>
        protected void EnableEdit(bool enable)
        {
            if(enable){
                this.isDirty=false;
                core.ReloadDesignSurface();
                if(propertyGrid!=null)
                {
                    propertyGrid.SelectedObject=this.DesignedForm;
                    propertyGrid.Site=new DesignSite(Host);
                }
                BindEvent();
                // Without a designed form the surface and service events are set up but no mouse
                // or key handlers are attached.
                if(core.DesignedForm==null)
                    return;
                GridDocumentDesigner designer=(GridDocumentDesigner)core.GetDesigner(core.DesignedForm);
                // The stored mouse and key delegates are handed to the form's GridDocumentDesigner
                // and its keyboard controller, and ResetState is called last.
                designer.AddClick(doubleClick);
                designer.AddMouseEnter(mouseDown);
                designer.AddDoubleClick(mouseUp);
                designer.AddToolTipRequested(mouseMoved);
                designer.GetKeyboardController().AddKeyUp(keyUp);
                designer.GetKeyboardController().AddKeyDown(keyDown);
                designer.optionServiceEnabled=showTip;
                designer.ResetState();
            }
            else{                
                // Turning off detaches the same delegates from the form's designer, then clears
                // the surface. The PropertyGrid is released only if it still exists, because it
                // may already be disposed along with its form.
                if(core.DesignedForm!=null)
                {
                    GridDocumentDesigner designer=(GridDocumentDesigner)core.GetDesigner(core.DesignedForm);
                    designer.RemoveClick(doubleClick);
                    designer.RemoveMouseEnter(mouseDown);
                    designer.RemoveDoubleClick(mouseUp);
                    designer.RemoveToolTipRequested(mouseMoved);
                    designer.GetKeyboardController().RemoveKeyUp(keyUp);
                    designer.GetKeyboardController().RemoveKeyDown(keyDown);
                    designer.ClearToolTips();
                }
                core.ClearDesignSurface();
                if(propertyGrid!=null && !propertyGrid.IsDisposed)
                {
                    propertyGrid.SelectedObject=null;
                    propertyGrid.Site=null;
                }
                this.isDirty=false;
                // Service handlers are removed last, after the surface is cleared.
                RemoveEvent();
            }
        }
        /// <summary>
        /// Lets other designer classes in the assembly flag unsaved changes not seen by the add and
        /// change handlers below.
        /// </summary>
        internal void MarkDirty()
        {
            this.isDirty=true;
        }
        #endregion
        #region Event
        /// <summary>
        /// The internal handlers mark the form dirty and drive the PropertyGrid. The public event
        /// fields are added as they are at this moment; a null field adds nothing.
        /// </summary>
        private void BindEvent()
        {
            IComponentChangeService changeService=(IComponentChangeService)core.GetService(typeof(IComponentChangeService));
            changeService.ComponentAdded+= new ComponentEventHandler(ComponentAdded_Design);
            changeService.ComponentChanged+= new ComponentChangedEventHandler(ComponentChanged_Design);
            changeService.ComponentAdded+=componentAdded;
            changeService.ComponentAdding+=componentAdding;
            changeService.ComponentChanged+=componentChanged;
            changeService.ComponentChanging+=componentChaning;
            changeService.ComponentRemoved+=componentRemoved;
            changeService.ComponentRemoving+=componentRemoving;
            changeService.ComponentRename+=componentRename;
            ISelectionService selectionService=(ISelectionService)Host.GetService(typeof(ISelectionService));
            selectionService.SelectionChanged+= new EventHandler(Component_SelectionChanged);
            selectionService.SelectionChanging+= new EventHandler(Component_SelectionChanging);
        }

        private void Component_SelectionChanging(object sender, EventArgs e)
        {
            if(this.selectionChanging!=null)
                this.selectionChanging(sender,e);
        }

        private void DesignedForm_Disposed(object sender, EventArgs e)
        {
            StopDesign();
        }
        /// <summary>
        /// Detaching with new delegate instances works because delegates compare equal by target
        /// and method. The public fields are removed with their current values, so handlers added
        /// after BindEvent are not the ones detached.
        /// </summary>
        private void RemoveEvent()
        {
            IComponentChangeService changeService=(IComponentChangeService)core.GetService(typeof(IComponentChangeService));
            changeService.ComponentAdded-= new ComponentEventHandler(ComponentAdded_Design);
            changeService.ComponentChanged-= new ComponentChangedEventHandler(ComponentChanged_Design);
            changeService.ComponentAdded-=componentAdded;
            changeService.ComponentAdding-=componentAdding;
            changeService.ComponentChanged-=componentChanged;
            changeService.ComponentChanging-=componentChaning;
            changeService.ComponentRemoved-=componentRemoved;
            changeService.ComponentRemoving-=componentRemoving;
            changeService.ComponentRename-=componentRename;
            ISelectionService selectionService=(ISelectionService)Host.GetService(typeof(ISelectionService));
            selectionService.SelectionChanged-= new EventHandler(Component_SelectionChanged);
            selectionService.SelectionChanging-= new EventHandler(Component_SelectionChanging);
        }
        /// <summary>
        /// Only additions and property changes set the dirty flag. Removals and renames do not,
        /// unless other code calls MarkDirty.
        /// </summary>
        private void ComponentAdded_Design(object sender, ComponentEventArgs e)
        {
            this.isDirty=true;
        }
        private void ComponentChanged_Design(object sender, ComponentChangedEventArgs e)
        {
            this.isDirty=true;
        }
        #endregion
    }
}
