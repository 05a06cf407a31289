/*
 * Lists the top-level folders and files of C:\Program Files in a six-column tree list, and lets
 * the menus switch the list's look and behaviour. Each folder node gets one placeholder child so
 * it shows an expander. Expanding a folder swaps the placeholder for its real subfolders and
 * files, and collapsing it puts a single placeholder back. The Size column footer keeps a running
 * KB total: its FooterText holds the bare number, which expand adds to and collapse subtracts
 * from. Radio-style menu groups pick a value from the clicked item's Index in its parent menu, so
 * menu order and the switch cases must agree. Show Encoding rebuilds every column and node with
 * larger images and markup content.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace IntegralUITreeListExplorer
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		/// <summary>
		/// The tree list that shows the folder tree; every handler below reads or changes it, and
		/// its Columns are found by Tag text rather than by fixed position, apart from Columns[0]
		/// and the context-menu toggles.
		/// </summary>
		private LidorSystems.IntegralUI.Lists.TreeListView treeListView1;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem mnuVisualStyle;
		private System.Windows.Forms.MenuItem mnuClassic;
		private System.Windows.Forms.MenuItem mnuXP;
		private System.Windows.Forms.MenuItem mnuVista;
		private System.Windows.Forms.MenuItem mnuThemed;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnuDragDrop;
		private System.Windows.Forms.MenuItem mnuAllowColReorder;
		private System.Windows.Forms.MenuItem mnuAllowEdit;
		private System.Windows.Forms.ImageList smallImages;
		private System.Windows.Forms.ImageList treeNodeImages;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem mnuFading;
		private System.Windows.Forms.MenuItem mnuFadingDefault;
		private System.Windows.Forms.MenuItem mnuFadingOffice2007;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem menuItem18;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem menuItem21;
		private System.Windows.Forms.MenuItem mnuSelection;
		private System.Windows.Forms.MenuItem menuItem23;
		private System.Windows.Forms.MenuItem mnuSelectAll;
		private System.Windows.Forms.ImageList stateImages;
		private System.Windows.Forms.MenuItem mnuCheckBoxes;
		private System.Windows.Forms.MenuItem menuItem31;
		private System.Windows.Forms.ImageList largeImages;
		/// <summary>
		/// Its Checked state is read during every node build to choose between plain text and
		/// markup content, so it must be set before InitializeTreeListView runs.
		/// </summary>
		private System.Windows.Forms.MenuItem mnuEncoding;
		private System.Windows.Forms.MenuItem mnuAppearance;
		private System.Windows.Forms.MenuItem mnuColName;
		private System.Windows.Forms.MenuItem mnuColSize;
		private System.Windows.Forms.MenuItem mnuColType;
		private System.Windows.Forms.MenuItem mnuDateModified;
		private System.Windows.Forms.MenuItem mnuColDateCreated;
		private System.Windows.Forms.MenuItem mnuColAttributes;
		/// <summary>
		/// Column chooser menu: item i toggles Columns[i], so its six items must stay in the same
		/// order the columns are added in SetTreeListViewColumns.
		/// </summary>
		private System.Windows.Forms.ContextMenu mnuColumns;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem mnuAllowSelCheck;
		private System.Windows.Forms.MenuItem mnuThreeState;
		/// <summary>
		/// Container that owns the image lists and main menu created in InitializeComponent;
		/// Dispose releases them through it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Only the designer controls are built here; columns and nodes are added later, in the
		/// Load handler.
		/// </summary>
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is released only on an explicit Dispose (disposing true), never from the
			// finalizer path.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            LidorSystems.IntegralUI.Lists.Style.ListItemFormatStyle listItemFormatStyle1 = new LidorSystems.IntegralUI.Lists.Style.ListItemFormatStyle();
            LidorSystems.IntegralUI.Style.WatermarkImage watermarkImage1 = new LidorSystems.IntegralUI.Style.WatermarkImage();
            this.smallImages = new System.Windows.Forms.ImageList(this.components);
            this.stateImages = new System.Windows.Forms.ImageList(this.components);
            this.largeImages = new System.Windows.Forms.ImageList(this.components);
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.mnuAppearance = new System.Windows.Forms.MenuItem();
            this.mnuCheckBoxes = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.mnuVisualStyle = new System.Windows.Forms.MenuItem();
            this.mnuClassic = new System.Windows.Forms.MenuItem();
            this.mnuXP = new System.Windows.Forms.MenuItem();
            this.mnuVista = new System.Windows.Forms.MenuItem();
            this.mnuThemed = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mnuAllowColReorder = new System.Windows.Forms.MenuItem();
            this.mnuAllowEdit = new System.Windows.Forms.MenuItem();
            this.mnuDragDrop = new System.Windows.Forms.MenuItem();
            this.menuItem31 = new System.Windows.Forms.MenuItem();
            this.mnuAllowSelCheck = new System.Windows.Forms.MenuItem();
            this.mnuSelection = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.mnuSelectAll = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.mnuFading = new System.Windows.Forms.MenuItem();
            this.mnuFadingDefault = new System.Windows.Forms.MenuItem();
            this.mnuFadingOffice2007 = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.menuItem21 = new System.Windows.Forms.MenuItem();
            this.menuItem23 = new System.Windows.Forms.MenuItem();
            this.mnuEncoding = new System.Windows.Forms.MenuItem();
            this.treeNodeImages = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.treeListView1 = new LidorSystems.IntegralUI.Lists.TreeListView();
            this.mnuColumns = new System.Windows.Forms.ContextMenu();
            this.mnuColName = new System.Windows.Forms.MenuItem();
            this.mnuColSize = new System.Windows.Forms.MenuItem();
            this.mnuColType = new System.Windows.Forms.MenuItem();
            this.mnuDateModified = new System.Windows.Forms.MenuItem();
            this.mnuColDateCreated = new System.Windows.Forms.MenuItem();
            this.mnuColAttributes = new System.Windows.Forms.MenuItem();
            this.mnuThreeState = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.treeListView1)).BeginInit();
            this.SuspendLayout();
            // 
            // smallImages
            // 
            this.smallImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("smallImages.ImageStream")));
            this.smallImages.TransparentColor = System.Drawing.Color.Transparent;
            this.smallImages.Images.SetKeyName(0, "");
            this.smallImages.Images.SetKeyName(1, "");
            this.smallImages.Images.SetKeyName(2, "");
            this.smallImages.Images.SetKeyName(3, "");
            this.smallImages.Images.SetKeyName(4, "");
            this.smallImages.Images.SetKeyName(5, "");
            // 
            // stateImages
            // 
            this.stateImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("stateImages.ImageStream")));
            this.stateImages.TransparentColor = System.Drawing.Color.Transparent;
            this.stateImages.Images.SetKeyName(0, "");
            this.stateImages.Images.SetKeyName(1, "");
            this.stateImages.Images.SetKeyName(2, "");
            this.stateImages.Images.SetKeyName(3, "");
            this.stateImages.Images.SetKeyName(4, "");
            this.stateImages.Images.SetKeyName(5, "");
            // 
            // largeImages
            // 
            this.largeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("largeImages.ImageStream")));
            this.largeImages.TransparentColor = System.Drawing.Color.Transparent;
            this.largeImages.Images.SetKeyName(0, "");
            this.largeImages.Images.SetKeyName(1, "");
            this.largeImages.Images.SetKeyName(2, "");
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.mnuAppearance,
            this.menuItem4,
            this.menuItem13,
            this.menuItem23});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuExit});
            this.menuItem1.Text = "File";
            // 
            // mnuExit
            // 
            this.mnuExit.Index = 0;
            this.mnuExit.Text = "Exit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuAppearance
            // 
            this.mnuAppearance.Index = 1;
            this.mnuAppearance.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuCheckBoxes,
            this.mnuThreeState,
            this.menuItem15,
            this.mnuVisualStyle,
            this.mnuThemed,
            this.menuItem2});
            this.mnuAppearance.Text = "Appearance";
            // 
            // mnuCheckBoxes
            // 
            this.mnuCheckBoxes.Index = 0;
            this.mnuCheckBoxes.Text = "Check boxes";
            this.mnuCheckBoxes.Click += new System.EventHandler(this.mnuCheckBoxes_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 2;
            this.menuItem15.Text = "-";
            // 
            // mnuVisualStyle
            // 
            this.mnuVisualStyle.Index = 3;
            this.mnuVisualStyle.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuClassic,
            this.mnuXP,
            this.mnuVista});
            this.mnuVisualStyle.Text = "Visual Style";
            // 
            // mnuClassic
            // 
            this.mnuClassic.Index = 0;
            this.mnuClassic.Text = "Classic";
            this.mnuClassic.Click += new System.EventHandler(this.OnVisualStyleClick);
            // 
            // mnuXP
            // 
            this.mnuXP.Index = 1;
            this.mnuXP.Text = "XP";
            this.mnuXP.Click += new System.EventHandler(this.OnVisualStyleClick);
            // 
            // mnuVista
            // 
            this.mnuVista.Checked = true;
            this.mnuVista.Index = 2;
            this.mnuVista.Text = "Vista";
            this.mnuVista.Click += new System.EventHandler(this.OnVisualStyleClick);
            // 
            // mnuThemed
            // 
            this.mnuThemed.Checked = true;
            this.mnuThemed.Index = 4;
            this.mnuThemed.Text = "Themed";
            this.mnuThemed.Click += new System.EventHandler(this.mnuThemed_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 5;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem3,
            this.menuItem5,
            this.menuItem7,
            this.menuItem8});
            this.menuItem2.Text = "HighlightType";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 0;
            this.menuItem3.RadioCheck = true;
            this.menuItem3.Text = "None";
            this.menuItem3.Click += new System.EventHandler(this.mnuHighlight_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.RadioCheck = true;
            this.menuItem5.Text = "TextOnly";
            this.menuItem5.Click += new System.EventHandler(this.mnuHighlight_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 2;
            this.menuItem7.RadioCheck = true;
            this.menuItem7.Text = "Partial";
            this.menuItem7.Click += new System.EventHandler(this.mnuHighlight_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Checked = true;
            this.menuItem8.Index = 3;
            this.menuItem8.RadioCheck = true;
            this.menuItem8.Text = "Full";
            this.menuItem8.Click += new System.EventHandler(this.mnuHighlight_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuAllowColReorder,
            this.mnuAllowEdit,
            this.mnuDragDrop,
            this.menuItem31,
            this.mnuAllowSelCheck,
            this.mnuSelection,
            this.mnuSelectAll});
            this.menuItem4.Text = "Behavior";
            // 
            // mnuAllowColReorder
            // 
            this.mnuAllowColReorder.Index = 0;
            this.mnuAllowColReorder.Text = "Allow Column Reorder";
            this.mnuAllowColReorder.Click += new System.EventHandler(this.mnuAllowColReorder_Click);
            // 
            // mnuAllowEdit
            // 
            this.mnuAllowEdit.Index = 1;
            this.mnuAllowEdit.Text = "Allow Label Edit";
            this.mnuAllowEdit.Click += new System.EventHandler(this.mnuAllowEdit_Click);
            // 
            // mnuDragDrop
            // 
            this.mnuDragDrop.Index = 2;
            this.mnuDragDrop.Text = "Allow Drag-Drop";
            this.mnuDragDrop.Click += new System.EventHandler(this.mnuDragDrop_Click);
            // 
            // menuItem31
            // 
            this.menuItem31.Index = 3;
            this.menuItem31.Text = "-";
            // 
            // mnuAllowSelCheck
            // 
            this.mnuAllowSelCheck.Index = 4;
            this.mnuAllowSelCheck.Text = "Allow Selection Check";
            this.mnuAllowSelCheck.Click += new System.EventHandler(this.mnuAllowSelCheck_Click);
            // 
            // mnuSelection
            // 
            this.mnuSelection.Index = 5;
            this.mnuSelection.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem6,
            this.menuItem9,
            this.menuItem10,
            this.menuItem12});
            this.mnuSelection.Text = "Selection";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 0;
            this.menuItem6.RadioCheck = true;
            this.menuItem6.Text = "None";
            this.menuItem6.Click += new System.EventHandler(this.mnuSelectionClick);
            // 
            // menuItem9
            // 
            this.menuItem9.Checked = true;
            this.menuItem9.Index = 1;
            this.menuItem9.RadioCheck = true;
            this.menuItem9.Text = "One";
            this.menuItem9.Click += new System.EventHandler(this.mnuSelectionClick);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 2;
            this.menuItem10.RadioCheck = true;
            this.menuItem10.Text = "Multi Simple";
            this.menuItem10.Click += new System.EventHandler(this.mnuSelectionClick);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 3;
            this.menuItem12.RadioCheck = true;
            this.menuItem12.Text = "Multi Extended";
            this.menuItem12.Click += new System.EventHandler(this.mnuSelectionClick);
            // 
            // mnuSelectAll
            // 
            this.mnuSelectAll.Enabled = false;
            this.mnuSelectAll.Index = 6;
            this.mnuSelectAll.Text = "Select All";
            this.mnuSelectAll.Click += new System.EventHandler(this.mnuSelectAll_Click);
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 3;
            this.menuItem13.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFading,
            this.menuItem14});
            this.menuItem13.Text = "Fading";
            // 
            // mnuFading
            // 
            this.mnuFading.Index = 0;
            this.mnuFading.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFadingDefault,
            this.mnuFadingOffice2007});
            this.mnuFading.Text = "Effect";
            // 
            // mnuFadingDefault
            // 
            this.mnuFadingDefault.Checked = true;
            this.mnuFadingDefault.Index = 0;
            this.mnuFadingDefault.RadioCheck = true;
            this.mnuFadingDefault.Text = "Default";
            this.mnuFadingDefault.Click += new System.EventHandler(this.mnuFadingEffectClick);
            // 
            // mnuFadingOffice2007
            // 
            this.mnuFadingOffice2007.Index = 1;
            this.mnuFadingOffice2007.RadioCheck = true;
            this.mnuFadingOffice2007.Text = "Office 2007";
            this.mnuFadingOffice2007.Click += new System.EventHandler(this.mnuFadingEffectClick);
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 1;
            this.menuItem14.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem16,
            this.menuItem17,
            this.menuItem18,
            this.menuItem19,
            this.menuItem21});
            this.menuItem14.Text = "Speed";
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 0;
            this.menuItem16.RadioCheck = true;
            this.menuItem16.Text = "Very Slow";
            this.menuItem16.Click += new System.EventHandler(this.mnuFadingSpeedClick);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 1;
            this.menuItem17.RadioCheck = true;
            this.menuItem17.Text = "Slow";
            this.menuItem17.Click += new System.EventHandler(this.mnuFadingSpeedClick);
            // 
            // menuItem18
            // 
            this.menuItem18.Checked = true;
            this.menuItem18.Index = 2;
            this.menuItem18.RadioCheck = true;
            this.menuItem18.Text = "Normal";
            this.menuItem18.Click += new System.EventHandler(this.mnuFadingSpeedClick);
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 3;
            this.menuItem19.RadioCheck = true;
            this.menuItem19.Text = "Fast";
            this.menuItem19.Click += new System.EventHandler(this.mnuFadingSpeedClick);
            // 
            // menuItem21
            // 
            this.menuItem21.Index = 4;
            this.menuItem21.RadioCheck = true;
            this.menuItem21.Text = "Very Fast";
            this.menuItem21.Click += new System.EventHandler(this.mnuFadingSpeedClick);
            // 
            // menuItem23
            // 
            this.menuItem23.Index = 4;
            this.menuItem23.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuEncoding});
            this.menuItem23.Text = "XML Encoding";
            // 
            // mnuEncoding
            // 
            this.mnuEncoding.Index = 0;
            this.mnuEncoding.Text = "Show Encoding";
            this.mnuEncoding.Click += new System.EventHandler(this.mnuEncoding_Click);
            // 
            // treeNodeImages
            // 
            this.treeNodeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeNodeImages.ImageStream")));
            this.treeNodeImages.TransparentColor = System.Drawing.Color.Transparent;
            this.treeNodeImages.Images.SetKeyName(0, "");
            this.treeNodeImages.Images.SetKeyName(1, "");
            this.treeNodeImages.Images.SetKeyName(2, "");
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(2, 455);
            this.panel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(684, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(2, 455);
            this.panel2.TabIndex = 5;
            // 
            // panel3
            // 
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(2, 453);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(682, 2);
            this.panel3.TabIndex = 7;
            // 
            // treeListView1
            // 
            this.treeListView1.AfterCollapse += new LidorSystems.IntegralUI.ObjectEventHandler(this.treeListView1_AfterCollapse);
            this.treeListView1.ContentPanel.BackColor = System.Drawing.Color.Transparent;
            this.treeListView1.ContentPanel.Location = new System.Drawing.Point(3, 3);
            this.treeListView1.ContentPanel.Name = "";
            this.treeListView1.ContentPanel.Size = new System.Drawing.Size(676, 447);
            this.treeListView1.ContentPanel.TabIndex = 3;
            this.treeListView1.ContentPanel.TabStop = false;
            this.treeListView1.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListView1.ImageIndex = 0;
            this.treeListView1.Location = new System.Drawing.Point(2, 0);
            this.treeListView1.Name = "treeListView1";
            listItemFormatStyle1.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.treeListView1.NodeFormatStyle = listItemFormatStyle1;
            this.treeListView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeListView1_MouseDown);
            this.treeListView1.SelectedImageIndex = 1;
            this.treeListView1.Size = new System.Drawing.Size(682, 453);
            this.treeListView1.StateImageList = this.stateImages;
            this.treeListView1.TabIndex = 8;
            this.treeListView1.Text = "treeListView1";
            this.treeListView1.UseTheme = true;
            this.treeListView1.WatermarkImage = watermarkImage1;
            this.treeListView1.BeforeExpand += new LidorSystems.IntegralUI.ObjectCancelEventHandler(this.treeListView1_BeforeExpand);
            // 
            // mnuColumns
            // 
            this.mnuColumns.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuColName,
            this.mnuColSize,
            this.mnuColType,
            this.mnuDateModified,
            this.mnuColDateCreated,
            this.mnuColAttributes});
            this.mnuColumns.Popup += new System.EventHandler(this.mnuColumns_Popup);
            // 
            // mnuColName
            // 
            this.mnuColName.Checked = true;
            this.mnuColName.Index = 0;
            this.mnuColName.Text = "Name";
            this.mnuColName.Click += new System.EventHandler(this.mnuColumnsClick);
            // 
            // mnuColSize
            // 
            this.mnuColSize.Checked = true;
            this.mnuColSize.Index = 1;
            this.mnuColSize.Text = "Size";
            this.mnuColSize.Click += new System.EventHandler(this.mnuColumnsClick);
            // 
            // mnuColType
            // 
            this.mnuColType.Checked = true;
            this.mnuColType.Index = 2;
            this.mnuColType.Text = "Type";
            this.mnuColType.Click += new System.EventHandler(this.mnuColumnsClick);
            // 
            // mnuDateModified
            // 
            this.mnuDateModified.Index = 3;
            this.mnuDateModified.Text = "Date Modified";
            this.mnuDateModified.Click += new System.EventHandler(this.mnuColumnsClick);
            // 
            // mnuColDateCreated
            // 
            this.mnuColDateCreated.Index = 4;
            this.mnuColDateCreated.Text = "Date Created";
            this.mnuColDateCreated.Click += new System.EventHandler(this.mnuColumnsClick);
            // 
            // mnuColAttributes
            // 
            this.mnuColAttributes.Index = 5;
            this.mnuColAttributes.Text = "Attributes";
            this.mnuColAttributes.Click += new System.EventHandler(this.mnuColumnsClick);
            // 
            // mnuThreeState
            // 
            this.mnuThreeState.Index = 1;
            this.mnuThreeState.Text = "CheckBox ThreeState";
            this.mnuThreeState.Click += new System.EventHandler(this.mnuThreeState_Click);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(686, 455);
            this.Controls.Add(this.treeListView1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IntegralUI TreeListView Explorer";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.treeListView1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		// -- get attributes in string representation
		private string GetAttributeString(FileAttributes attributes)
		{
			// Flags are tested in the fixed order R, S, H, A, C, so ReadOnly|Archive gives "RA"
			// and a value with none of these flags gives an empty string.
			string attrStr = "";
			if ((attributes & FileAttributes.ReadOnly) > 0)
				attrStr += "R";
			if ((attributes & FileAttributes.System) > 0)
				attrStr += "S";
			if ((attributes & FileAttributes.Hidden) > 0)
				attrStr += "H";
			if ((attributes & FileAttributes.Archive) > 0)
				attrStr += "A";
			if ((attributes & FileAttributes.Compressed) > 0)
				attrStr += "C";

			return attrStr;
		}

		// -- get file size in KB
		private int GetFileSize(FileInfo fi)
		{
			// Integer division rounds down, so 2049 bytes gives 2 here.
			int iSize = (int)(fi.Length / 1024);
			// Any leftover bytes round the size up: 2049 bytes becomes 3 KB, exactly 2048 stays 2
			// KB, and an empty file is 0 KB.
			if (fi.Length % 1024 != 0 )
				return iSize + 1;
			return iSize;
		}

		// -- get state image index for attributes
		private int GetStateImageIndex(FileAttributes attributes)
		{	
			// Matches the whole attribute value, not single bits, so Directory|Archive or
			// ReadOnly|Archive falls to default and gives -1; index 3 is never returned.
			switch (attributes)
			{
				case FileAttributes.Archive:
					return 0;
				case FileAttributes.Directory:
					return 1;
				case FileAttributes.Directory | FileAttributes.ReadOnly:
					return 2;
				case FileAttributes.Directory | FileAttributes.System | FileAttributes.Hidden:
					return 4;
				case FileAttributes.Directory | FileAttributes.ReadOnly | FileAttributes.Hidden:
					return 5;
				case FileAttributes.Directory | FileAttributes.Hidden:
				case FileAttributes.Directory | FileAttributes.System:
				case FileAttributes.Directory | FileAttributes.ReadOnly | FileAttributes.System:
				default:
					return -1;
			}
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Application.Run blocks until the form closes; STAThread is needed for the Windows
			// Forms message loop and clipboard/drag-drop.
			Application.Run(new Form1());
		}

      /// <summary>
      /// Form Load event handler
      /// </summary>
      private void Form1_Load(object sender, EventArgs e)
      {
          // Builds columns and loads the root folder after the form and its controls exist.
          InitializeTreeListView();
      }

		private void mnuCheckBoxes_Click(object sender, System.EventArgs e)
		{
			// The menu check is the single source of state: it is flipped first and then copied to
			// the control, so both always agree.
			mnuCheckBoxes.Checked = !mnuCheckBoxes.Checked;
			treeListView1.CheckBoxes = mnuCheckBoxes.Checked;
		}

		private void mnuThreeState_Click(object sender, System.EventArgs e)
		{
			mnuThreeState.Checked = !mnuThreeState.Checked;
			// ThreeState when checked, Simple otherwise.
			if (mnuThreeState.Checked)
				treeListView1.CheckMode = LidorSystems.IntegralUI.CheckMode.ThreeState;
			else
				treeListView1.CheckMode = LidorSystems.IntegralUI.CheckMode.Simple;
		}

		private void mnuHighlight_Click(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem item = (MenuItem)sender;

				// Index is the item's position in the HighlightType submenu: 0 None, 1 TextOnly, 2
				// Partial, 3 Full; any other index falls back to Partial.
				switch (item.Index)
				{
					case 0:
						treeListView1.ItemHighlightType = LidorSystems.IntegralUI.Lists.ListItemHighlightType.None;
						break;
					case 1:
						treeListView1.ItemHighlightType = LidorSystems.IntegralUI.Lists.ListItemHighlightType.TextOnly;
						break;
					case 3:
						treeListView1.ItemHighlightType = LidorSystems.IntegralUI.Lists.ListItemHighlightType.Full;
						break;
					case 2:
					default:
						treeListView1.ItemHighlightType = LidorSystems.IntegralUI.Lists.ListItemHighlightType.Partial;
						break;
				}

				// Unchecking every sibling and then checking the clicked item gives radio-button
				// behaviour within the submenu.
				for (int i = 0; i < item.Parent.MenuItems.Count; i++)
					item.Parent.MenuItems[i].Checked = false;

				item.Checked = true;
			}
		}

		private void OnVisualStyleClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem item = (MenuItem)sender;

				// Positions in the Visual Style submenu: 0 Classic, 1 XP, 2 Vista; anything else
				// also gives Vista.
				switch (item.Index)
				{
					case 0:
						treeListView1.VisualStyle = LidorSystems.IntegralUI.Style.VisualStyle.Classic;
						break;
					case 1:
						treeListView1.VisualStyle = LidorSystems.IntegralUI.Style.VisualStyle.XP;
						break;
					case 2:
					default:
						treeListView1.VisualStyle = LidorSystems.IntegralUI.Style.VisualStyle.Vista;
						break;
				}

				// Same radio pattern; the Visual Style submenu holds only these three items.
				for (int i = 0; i < item.Parent.MenuItems.Count; i++)
					item.Parent.MenuItems[i].Checked = false;

				item.Checked = true;
			}
		}

		private void mnuThemed_Click(object sender, System.EventArgs e)
		{
			mnuThemed.Checked = !mnuThemed.Checked;
			treeListView1.UseTheme = mnuThemed.Checked;
			// Both theme flags follow the one menu check, so nodes and subitems always use the
			// same theming.
			treeListView1.UseThemeForSubItems = mnuThemed.Checked;
		}

		private void mnuAllowEdit_Click(object sender, System.EventArgs e)
		{
			mnuAllowEdit.Checked = !mnuAllowEdit.Checked;
			treeListView1.LabelEdit = mnuAllowEdit.Checked;
		}

		private void mnuAllowColReorder_Click(object sender, System.EventArgs e)
		{
			mnuAllowColReorder.Checked = !mnuAllowColReorder.Checked;
			treeListView1.AllowColumnReorder = mnuAllowColReorder.Checked;
		}

		private void mnuDragDrop_Click(object sender, System.EventArgs e)
		{
			mnuDragDrop.Checked = !mnuDragDrop.Checked;
			// Drag and drop are tied together so a node dragged out of the list can also be
			// dropped back into it.
			treeListView1.AllowDrag = mnuDragDrop.Checked;
			treeListView1.AllowDrop = mnuDragDrop.Checked;
		}

		private void mnuAllowSelCheck_Click(object sender, System.EventArgs e)
		{
			mnuAllowSelCheck.Checked = !mnuAllowSelCheck.Checked;
			treeListView1.AllowSelectionCheck = mnuAllowSelCheck.Checked;
		}

		private void mnuSelectionClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem item = (MenuItem)sender;
				
				// Radio behaviour as in the other groups: clear all siblings, then check the
				// clicked item.
				for (int i = 0; i < item.Parent.MenuItems.Count; i++)
					item.Parent.MenuItems[i].Checked = false;

				item.Checked = true;

				// Index 1 ("One") reaches the default case; Select All is enabled only for the two
				// multi-select modes (indices 2 and 3).
				SelectionMode sm = SelectionMode.One;
				switch (item.Index)
				{
					case 0:
						sm = SelectionMode.None;
						mnuSelectAll.Enabled = false;
						break;
					case 2:
						sm = SelectionMode.MultiSimple;
						mnuSelectAll.Enabled = true;
						break;
					case 3:
						sm = SelectionMode.MultiExtended;
						mnuSelectAll.Enabled = true;
						break;
					default:
						sm = SelectionMode.One;
						mnuSelectAll.Enabled = false;
						break;
				}

				treeListView1.SelectionMode = sm;
			}
		}

		private void mnuSelectAll_Click(object sender, System.EventArgs e)
		{
			// Paint is held until every node has been marked, so the list repaints once instead of
			// once per node; SuspendPaint and ResumePaint must stay paired.
			treeListView1.SuspendPaint();

			// Only loaded nodes exist, so in a collapsed folder only its "Empty" placeholder child
			// is reached and selected.
			foreach (LidorSystems.IntegralUI.Lists.TreeListViewNode node in treeListView1.Nodes)
				SelectAllNodes(node);

			treeListView1.ResumePaint();
		}

		// -- select all nodes in tree list view
		private void SelectAllNodes(LidorSystems.IntegralUI.Lists.TreeListViewNode parentNode)
		{
            // Depth-first: the parent is marked before its children are visited.
            parentNode.Selected = true;

			foreach (LidorSystems.IntegralUI.Lists.TreeListViewNode node in parentNode.Nodes)
				SelectAllNodes(node);
		}
		
		// -- show/hide column
		private void mnuColumnsClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem item = (MenuItem)sender;
				// item.Index is used directly as a column index, so this relies on the menu order
				// matching the column order.
				item.Checked = !item.Checked;
				treeListView1.Columns[item.Index].Visible = item.Checked;
			}
		}

		// -- adjust columns menubar
		private void mnuColumns_Popup(object sender, System.EventArgs e)
		{
			// Syncs each check mark from the column's current Visible value before the menu opens;
			// the loop is bounded by the column count, so extra menu items would be left
			// unchanged.
			for (int i = 0; i < treeListView1.Columns.Count; i++)
				mnuColumns.MenuItems[i].Checked = treeListView1.Columns[i].Visible;
		}

		// -- fading effect
		private void mnuFadingEffectClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem item = (MenuItem)sender;

				for (int i = 0; i < item.Parent.MenuItems.Count; i++)
					item.Parent.MenuItems[i].Checked = false;

				item.Checked = true;

				// Index 0 is Default; every other index in the Effect submenu gives Office2007.
				if (item.Index == 0)
					treeListView1.FadingEffect = LidorSystems.IntegralUI.FadingEffect.Default;
				else
					treeListView1.FadingEffect = LidorSystems.IntegralUI.FadingEffect.Office2007;
			}
		}

		// -- fading speed
		private void mnuFadingSpeedClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem item = (MenuItem)sender;

				for (int i = 0; i < item.Parent.MenuItems.Count; i++)
					item.Parent.MenuItems[i].Checked = false;

				item.Checked = true;

				// Normal is the starting value and is kept for index 2, which has no case of its
				// own.
				LidorSystems.IntegralUI.FadingSpeed speed = LidorSystems.IntegralUI.FadingSpeed.Normal;
				switch (item.Index)
				{
					case 0:
						speed = LidorSystems.IntegralUI.FadingSpeed.VerySlow;
						break;
					case 1:
						speed = LidorSystems.IntegralUI.FadingSpeed.Slow;
						break;
					case 3:
						speed = LidorSystems.IntegralUI.FadingSpeed.Fast;
						break;
					case 4:
						speed = LidorSystems.IntegralUI.FadingSpeed.VeryFast;
						break;
				}

				treeListView1.FadingSpeed = speed;
			}
		}

		// -- Exit event handler
		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			// Closing the main form ends the Application.Run loop in Main.
			Close();
		}

		private void mnuEncoding_Click(object sender, System.EventArgs e)
		{
			// Flipped first so the rebuild below reads the new state.
			mnuEncoding.Checked = !mnuEncoding.Checked;
			// Updates are held while the images, styles and every node change, then released once
			// after the rebuild; SuspendUpdate and ResumeUpdate must stay paired.
			treeListView1.SuspendUpdate();
			if (mnuEncoding.Checked)
			{
				treeListView1.ImageList = largeImages;
				// Taller padding for the two-line markup content; the else branch restores the
				// designer's 2,1,2,1.
				treeListView1.NodeFormatStyle.Padding = new Padding(2, 4, 2, 4);
				treeListView1.NodeFormatStyle.TextRendering = System.Drawing.Text.TextRenderingHint.AntiAlias;
			}
			else
			{
				treeListView1.ImageList = smallImages;
				treeListView1.NodeFormatStyle.Padding = new Padding(2, 1, 2, 1);
				treeListView1.NodeFormatStyle.TextRendering = System.Drawing.Text.TextRenderingHint.SystemDefault;
			}
			// A full rebuild is needed because each node's content and Columns[0].ContentType are
			// fixed at the time it is built.
			InitializeTreeListView();
			treeListView1.ResumeUpdate();
		}

      /// <summary>
      /// Initialize TreeListView
      /// </summary>
      private void InitializeTreeListView()
      {
          // Cleared first because this runs again on each encoding toggle; without it the six
          // columns would be added twice.
          treeListView1.Columns.Clear();

          // Column header images always come from smallImages (six images, indices 0–5); the Name
          // column uses index 4.
          treeListView1.ColumnImageList = smallImages;
          // The node images follow the encoding mode, as mnuEncoding_Click sets them.
          if (mnuEncoding.Checked)
              treeListView1.ImageList = largeImages;
          else
              treeListView1.ImageList = smallImages;
          treeListView1.StateImageList = stateImages;
          // Default node image 0 is used by folders; file nodes set their own image to 2.
          treeListView1.ImageIndex = 0;
          treeListView1.SelectedImageIndex = 0;
          // Columns must exist before the nodes are loaded, because SetTreeSubItems writes
          // Columns[0].ContentType and the footer code looks columns up by Tag.
          SetTreeListViewColumns();
          UpdateTreeListView();
      }

      /// <summary>
      /// Set columns
      /// </summary>
      private void SetTreeListViewColumns()
      {
          // Each column's Tag is set to its header text so GetTreeListViewColumnIndex can find it
          // by name; the footer text " " is replaced later by the node-loading code.
          LidorSystems.IntegralUI.Lists.TreeListViewColumn column = new LidorSystems.IntegralUI.Lists.TreeListViewColumn();

          column.HeaderText = "Name";
          column.FooterText = " ";
          column.ImageIndex = 4;
          column.Tag = column.HeaderText;
          column.Width = 300;
          treeListView1.Columns.Add(column);
          // Marked selected only after it has been added to the list's Columns collection.
          column.Selected = true;

          column = new LidorSystems.IntegralUI.Lists.TreeListViewColumn();
          // Turned off on the two columns whose FormatStyle alignment is changed, Size (right) and
          // Attributes (centre).
          column.StyleFromParent = false;
          column.FormatStyle.ContentAlign = HorizontalAlignment.Right;
          column.FormatStyle.FooterTextAlign = ContentAlignment.MiddleRight;
          column.HeaderText = "Size";
          column.FooterText = " ";
          column.Tag = column.HeaderText;
          column.Width = 100;
          treeListView1.Columns.Add(column);

          column = new LidorSystems.IntegralUI.Lists.TreeListViewColumn();
          column.HeaderText = "Type";
          column.FooterText = " ";
          column.Tag = column.HeaderText;
          column.Width = 100;
          treeListView1.Columns.Add(column);

          column = new LidorSystems.IntegralUI.Lists.TreeListViewColumn();
          column.HeaderText = "Date Modified";
          column.FooterText = " ";
          column.Width = 100;
          column.Tag = column.HeaderText;
          // Date Modified, Date Created and Attributes start hidden, matching the unchecked items
          // in mnuColumns.
          column.Visible = false;
          treeListView1.Columns.Add(column);

          column = new LidorSystems.IntegralUI.Lists.TreeListViewColumn();
          column.HeaderText = "Date Created";
          column.FooterText = " ";
          column.Width = 100;
          column.Tag = column.HeaderText;
          column.Visible = false;
          treeListView1.Columns.Add(column);

          column = new LidorSystems.IntegralUI.Lists.TreeListViewColumn();
          column.StyleFromParent = false;
          column.FormatStyle.ContentAlign = HorizontalAlignment.Center;
          column.HeaderText = "Attributes";
          column.FooterText = " ";
          column.Tag = column.HeaderText;
          column.Width = 50;
          column.Visible = false;
          treeListView1.Columns.Add(column);
      }

      /// <summary>
      /// Update treeListView
      /// </summary>
      private void UpdateTreeListView()
      {
          // The root path is fixed; if it does not exist, no nodes are cleared or loaded and the
          // footers keep their " " text.
          DirectoryInfo di = new DirectoryInfo(@"C:\Program Files");
          if (di.Exists)
          {
              treeListView1.SuspendUpdate();

              // Removes all existing nodes so a rebuild does not duplicate them.
              treeListView1.Nodes.Clear();

              // -- -- directories  
              foreach (DirectoryInfo subdi in di.GetDirectories())
              {
                  // *** I get an unauthorized exception for the System Volume Information folder
                  if (subdi.Name != "System Volume Information")
                      LoadDirectoryInTreeListView(null, subdi);
              }

              // -- -- files
              int totalSize = 0;
              // Root files become leaf nodes with image 2; totalSize adds each file's rounded-up
              // KB, so files of 1500 and 3000 bytes add 2 + 3 = 5 KB.
              LidorSystems.IntegralUI.Lists.TreeListViewNode newNode = null;

              foreach (FileInfo fi in di.GetFiles())
              {
                  newNode = new LidorSystems.IntegralUI.Lists.TreeListViewNode(fi.Name);
                  newNode.CheckBoxVisible = true;
                  newNode.Tag = fi;
                  newNode.ImageIndex = 2;
                  newNode.SelectedImageIndex = 2;
                  newNode.StateImageIndex = GetStateImageIndex(fi.Attributes);
                  SetTreeSubItems(fi, newNode);

                  if (mnuEncoding.Checked)
                  {
                      // Root files always show a count of 0 in their node markup.
                      string data = "<div><p>" + fi.Name;
                      data = data + " <font color=\"ForestGreen\">(<b>0</b>)</font></p></div>";

                      newNode.Content = data;
                  }

                  treeListView1.Nodes.Add(newNode);
                  totalSize += GetFileSize(fi);
              }

              // -- -- update footers 
              int columnIndex = GetTreeListViewColumnIndex("Name");
              // -1 comes back when no column has the Tag "Name", and the range check skips the
              // footer then.
              if (columnIndex >= 0 && columnIndex < treeListView1.Columns.Count)
              {
                  if (mnuEncoding.Checked)
                      treeListView1.Columns[columnIndex].FooterContent = "<div><font color=\"ForestGreen\">Folders <b>" + di.GetDirectories().Length.ToString() +
                                                                         "</b></font> , <font color=\"#E17600\">Files <b>" + di.GetFiles().Length.ToString() + "</b></font></div>";
                  else
                      treeListView1.Columns[columnIndex].FooterContent = "Folders " + di.GetDirectories().Length.ToString() +
                                                                        ", Files " + di.GetFiles().Length.ToString();
              }

              columnIndex = GetTreeListViewColumnIndex("Size");
              if (columnIndex >= 0 && columnIndex < treeListView1.Columns.Count)
              {
                  // FooterContent holds the displayed markup, while FooterText keeps only the bare
                  // number that the expand and collapse handlers read and update.
                  treeListView1.Columns[columnIndex].FooterContent = "<div><table width=\"100%\" style=\"align:middleright;textcolor:DarkBlue\"><tr><td width=\"100%\">" + totalSize.ToString() + " KB</td></tr></table></div>";
                  treeListView1.Columns[columnIndex].FooterText = totalSize.ToString();
              }

              treeListView1.ResumeUpdate();
          }
      }

      /// <summary>
      /// Get column index
      /// </summary>
	    private int GetTreeListViewColumnIndex(string colName)
	    {
		    // Compares Tag, not HeaderText; the first match wins and its Index within Columns is
		    // returned.
		    foreach (LidorSystems.IntegralUI.Lists.TreeListViewColumn column in treeListView1.Columns)
			    if ((string)column.Tag == colName)
                    return column.Index;

		    return -1;
	    }

      /// <summary>
      /// A null parentNode puts the new folder node at the top level of the list.
      /// </summary>
      private void LoadDirectoryInTreeListView(LidorSystems.IntegralUI.Lists.TreeListViewNode parentNode, DirectoryInfo di)
      {
          LidorSystems.IntegralUI.Lists.TreeListViewNode newNode = new LidorSystems.IntegralUI.Lists.TreeListViewNode(di.Name);
          newNode.CheckBoxVisible = true;
          newNode.Tag = di;
          newNode.StateImageIndex = GetStateImageIndex(di.Attributes);
          SetTreeSubItems(di, newNode);

          if (mnuEncoding.Checked)
          {
              string data = "<div><p>" + di.Name;
              // A folder this account may not read shows no count.
              try
              {
                  // Counts only the immediate subfolders, not files or deeper levels.
                  data = data + " <font color=\"ForestGreen\">(<b>" + di.GetDirectories().Length.ToString() + "</b>)</font></p></div>";
              }
              catch (UnauthorizedAccessException)
              {
                  data = data + "</p></div>";
              }

              newNode.Content = data;
          }

          // A placeholder child is added when the folder holds at least one subfolder or file.
          // BeforeExpand clears it before the real children are loaded. A folder this account may
          // not read gets none, so it shows no expander.
          try
          {
              if (di.GetFileSystemInfos().Length > 0)
                  newNode.Nodes.Add(new LidorSystems.IntegralUI.Lists.TreeListViewNode("Empty"));
          }
          catch (UnauthorizedAccessException)
          {
          }

          // The folder node is attached only after its content and placeholder are set up.
          if (parentNode != null)
              parentNode.Nodes.Add(newNode);
          else
              treeListView1.Nodes.Add(newNode);
      }

      private void SetTreeSubItems(DirectoryInfo di, LidorSystems.IntegralUI.Lists.TreeListViewNode node)
      {
          // The six subitems follow the column order: name, empty size, "File Folder", modified
          // time, created time and attribute letters.
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(di.Name));
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(""));
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem("File Folder"));
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(di.LastWriteTime.ToString()));
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(di.CreationTime.ToString()));
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(GetAttributeString(di.Attributes)));

          // *** IMPORTANT!!! Always set the column ContentType to "XmlString" before adding content that contains xml tags.
          if (mnuEncoding.Checked)
          {
              // Set on every call, so the ContentType of the first column matches the mode of the
              // nodes being built.
              treeListView1.Columns[0].ContentType = LidorSystems.IntegralUI.Lists.ColumnContentType.XmlString;

              string data = "<div><p><b><font color=\"#006E12\">" + di.Name + "</font></b> - ";
              data = data + "<font color=\"#0066CC\">File Folder</font></p>";
              // A folder this account may not read shows no counts.
              try
              {
                  data = data + "<p style=\"textcolor:Gray\">Folders <font color=\"Black\">" + di.GetDirectories().Length.ToString() +
                                        "</font>, Files <font color=\"Black\">" + di.GetFiles().Length.ToString() + "</font></p></div>";
              }
              catch (UnauthorizedAccessException)
              {
                  data = data + "</div>";
              }

              // Replaces the name subitem's display with markup; the plain name is still in the
              // subitem's text.
              node.SubItems[0].Content = data;
          }
          else
              treeListView1.Columns[0].ContentType = LidorSystems.IntegralUI.Lists.ColumnContentType.Text;
      }

      private void SetTreeSubItems(FileInfo fi, LidorSystems.IntegralUI.Lists.TreeListViewNode node)
      {
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(fi.Name));

          int fileSize = GetFileSize(fi);
          // Size text uses the same rounded-up KB value as the footer totals, for example "3 KB"
          // for 2049 bytes.
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(fileSize.ToString() + " KB"));
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(fi.Extension));
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(fi.LastWriteTime.ToString()));
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(fi.CreationTime.ToString()));
          node.SubItems.Add(new LidorSystems.IntegralUI.Lists.TreeListViewSubItem(GetAttributeString(fi.Attributes)));

          // *** IMPORTANT!!! Always set the column ContentType to "XmlString" before adding content that contains xml tags.
          if (mnuEncoding.Checked)
          {
              treeListView1.Columns[0].ContentType = LidorSystems.IntegralUI.Lists.ColumnContentType.XmlString;

              // Files get their own colour and a second grey line with the size.
              string data = "<div><p><font color=\"#E17600\" size=\"10\">" + fi.Name + "</font> - ";
              data = data + "<font color=\"#0066CC\">File</font></p>";
              data = data + "<p style=\"textcolor:Gray\">" + fileSize.ToString() + " KB</p></div>";

              node.SubItems[0].Content = data;
          }
          else
              treeListView1.Columns[0].ContentType = LidorSystems.IntegralUI.Lists.ColumnContentType.Text;
      }

	    private void treeListView1_BeforeExpand(object sender, LidorSystems.IntegralUI.ObjectCancelEventArgs e)
      {
           // Runs before the control expands a node; only tree-list nodes are handled.
           if(e.Object is LidorSystems.IntegralUI.Lists.TreeListViewNode) 
           {
               LidorSystems.IntegralUI.Lists.TreeListViewNode node = (LidorSystems.IntegralUI.Lists.TreeListViewNode)e.Object;

               treeListView1.SuspendUpdate();
               // Removes the "Empty" placeholder (or any children already there) so the real
               // entries are not added beside it.
               node.Nodes.Clear();

               // Only folder nodes load children; for other nodes the clear above is the only
               // change.
               if (node.Tag is DirectoryInfo)
               {
                   DirectoryInfo di = (DirectoryInfo)node.Tag;

                   // Each subfolder gets its own placeholder, so the tree is loaded one level per
                   // expand.
                   foreach (DirectoryInfo subdi in di.GetDirectories())
                       LoadDirectoryInTreeListView(node, subdi);

                   int totalSize = 0;
                   LidorSystems.IntegralUI.Lists.TreeListViewNode newNode = null;
                   foreach (FileInfo fi in di.GetFiles())
                   {
                       newNode = new LidorSystems.IntegralUI.Lists.TreeListViewNode(fi.Name);
                       newNode.CheckBoxVisible = true;
                       newNode.Tag = fi;
                       newNode.ImageIndex = 2;
                       newNode.SelectedImageIndex = 2;
                       newNode.StateImageIndex = GetStateImageIndex(fi.Attributes);
                       SetTreeSubItems(fi, newNode);

                       if (mnuEncoding.Checked)
                           newNode.Content = "<div>" + fi.Name + " <b style=\"textcolor:ForestGreen\">(0)</b></div>";

                       node.Nodes.Add(newNode);

                       totalSize += GetFileSize(fi);
                   }

                   int columnIndex = GetTreeListViewColumnIndex("Size");
                   if (columnIndex >= 0 && columnIndex < treeListView1.Columns.Count)
                   {
                       // Reads the running total back from FooterText: with a footer of 120 and
                       // this folder's files at 3 KB and 2 KB, the new total is 125.
                       int currSize = Convert.ToInt32(treeListView1.Columns[columnIndex].FooterText);
                       currSize += totalSize;

                       treeListView1.Columns[columnIndex].FooterContent = "<div><table width=\"100%\" style=\"align:middleright;textcolor:DarkBlue\"><tr><td width=\"100%\">" + currSize.ToString() + " KB</td></tr></table></div>";
                       treeListView1.Columns[columnIndex].FooterText = currSize.ToString();
                   }
               }

               // Outside the folder check, so it pairs with the SuspendUpdate above for every
               // node.
               treeListView1.ResumeUpdate();
           }
    	}

      private void treeListView1_AfterCollapse(object sender, LidorSystems.IntegralUI.ObjectEventArgs e)
      {
          if (e.Object is LidorSystems.IntegralUI.Lists.TreeListViewNode)
          {
              LidorSystems.IntegralUI.Lists.TreeListViewNode node = (LidorSystems.IntegralUI.Lists.TreeListViewNode)e.Object;

              // Held until the footer update and the child reset below are both done.
              treeListView1.SuspendUpdate();

              if (node.Tag is DirectoryInfo)
              {
                  DirectoryInfo di = (DirectoryInfo)node.Tag;
                  int totalSize = 0;

                  // Sizes are read from disk again here, not taken from the nodes being removed.
                  foreach (FileInfo fi in di.GetFiles())
                      totalSize += GetFileSize(fi);

                  int columnIndex = GetTreeListViewColumnIndex("Size");
                  if (columnIndex >= 0 && columnIndex < treeListView1.Columns.Count)
                  {
                      // This subtracts the files directly inside the collapsed folder, which
                      // mirrors what BeforeExpand added for it. Going from 125 back down by 3 and
                      // 2 returns 120, provided the files did not change in between. The files of
                      // its expanded subfolders are taken off when they are collapsed below.
                      int currSize = Convert.ToInt32(treeListView1.Columns[columnIndex].FooterText);
                      currSize -= totalSize;

                      treeListView1.Columns[columnIndex].FooterContent = "<div><table width=\"100%\" style=\"align:middleright;textcolor:DarkBlue\"><tr><td width=\"100%\">" + currSize.ToString() + " KB</td></tr></table></div>";
                      treeListView1.Columns[columnIndex].FooterText = currSize.ToString();
                  }
              }

              // The loaded children are swapped back to a single placeholder, so the next expand
              // reloads the folder and adds its file sizes to the footer again. Expanded children
              // are collapsed first, so that their own AfterCollapse takes their files off.
              foreach (LidorSystems.IntegralUI.Lists.TreeListViewNode child in node.Nodes)
                  child.Collapse();
              node.Nodes.Clear();
              node.Nodes.Add(new LidorSystems.IntegralUI.Lists.TreeListViewNode("Empty"));

              treeListView1.ResumeUpdate();
          }
      }

      /// <summary>
      /// Only a right click in the top 18 pixels of the list's client area opens the column
      /// chooser, so a click at y = 10 shows it and one at y = 30 does not.
      /// </summary>
      private void treeListView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
          if (e.Button == MouseButtons.Right)
          {
              Rectangle r = treeListView1.ClientRectangle;
              r.Height = 18;

              // The menu opens at the click point, in the list's own coordinates.
              if (r.Contains(e.X, e.Y))
                  mnuColumns.Show(treeListView1, new Point(e.X, e.Y));
          }
      }
   } 
}
