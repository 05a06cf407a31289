/*
 * Browses the file system in a third-party list view. It starts at a fixed folder and lists its
 * subfolders and files with size, type, date and attribute subitems, and a double-click opens a
 * folder. Loading runs Form1_Load → InitializeListView → SetListViewColumns, then
 * LoadDirectoryInListView → SetSubItems for each entry, then either ArrangeItems (folders ahead of
 * files) or ArrangeItemsInGroups → ArrangeItemsByColumn → ArrangeItemsByName/Size/Type →
 * InsertItemToGroup. Columns must be built before items, because every subitem finds its column by
 * the string held in the column's Tag. Menu Checked flags double as the form's settings: handlers
 * and loaders read them back, above all mnuEncoding, which switches headers, items and footers to
 * markup content.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using LidorSystems.IntegralUI;
using LidorSystems.IntegralUI.Lists;
using LidorSystems.IntegralUI.Lists.Collections;
using LidorSystems.IntegralUI.Style;
using ListViewItem = LidorSystems.IntegralUI.Lists.ListViewItem;
using ListViewGroup = LidorSystems.IntegralUI.Lists.ListViewGroup;

namespace IntegralUIListViewExplorer
{
	public class Form1 : System.Windows.Forms.Form
	{

		#region UI
		private LidorSystems.IntegralUI.Lists.ListView listView1;
		/// <summary>
		/// The column whose header was last clicked for sorting. Clicking the same column again
		/// flips the sort direction instead of re-sorting. SetListViewColumns sets it to the Name
		/// column.
		/// </summary>
		private ListViewColumn prevColumn;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem menuItem20;
		private System.Windows.Forms.MenuItem mnuVisualStyle;
		private System.Windows.Forms.MenuItem mnuClassic;
		private System.Windows.Forms.MenuItem mnuXP;
		private System.Windows.Forms.MenuItem mnuVista;
		private System.Windows.Forms.MenuItem mnuThemed;
		/// <summary>
		/// Its child index is the arrange key passed to ArrangeItemsByColumn (0 Name, 1 Size, 2
		/// Type). Callers take the first checked child, and one of the three arrange items is
		/// always checked, so they are found before the Show In Groups entry.
		/// </summary>
		private System.Windows.Forms.MenuItem mnuGroup;
		private System.Windows.Forms.MenuItem mnuArrangeName;
		private System.Windows.Forms.MenuItem mnuArrangeSize;
		private System.Windows.Forms.MenuItem mnuArrangeType;
		private System.Windows.Forms.MenuItem mnuShowGroups;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnuSorting;
		private System.Windows.Forms.MenuItem mnuDragDrop;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem mnuAllowColReorder;
		private System.Windows.Forms.MenuItem mnuAllowEdit;
		private System.Windows.Forms.ImageList smallImages;
		private System.Windows.Forms.MenuItem mnuSmallIcon;
		private System.Windows.Forms.MenuItem mnuLargeIcon;
		private System.Windows.Forms.MenuItem mnuList;
		private System.Windows.Forms.MenuItem mnuDetails;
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
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem22;
		private System.Windows.Forms.MenuItem menuItem28;
		private System.Windows.Forms.MenuItem menuItem29;
		private System.Windows.Forms.ImageList stateImages;
		private System.Windows.Forms.MenuItem mnuCheckBoxes;
		private System.Windows.Forms.MenuItem menuItem31;
		private System.Windows.Forms.ImageList largeImages;
		/// <summary>
		/// Its Checked flag is read while columns and items are built. When set, headers, items,
		/// Name subitems and footers get markup Content, and files are shown with the large image
		/// list.
		/// </summary>
		private System.Windows.Forms.MenuItem mnuEncoding;
		private System.Windows.Forms.MenuItem mnuAppearance;
		private System.Windows.Forms.MenuItem menuItem27;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem mnuColName;
		private System.Windows.Forms.MenuItem mnuColSize;
		private System.Windows.Forms.MenuItem mnuColType;
		private System.Windows.Forms.MenuItem mnuDateModified;
		private System.Windows.Forms.MenuItem mnuColDateCreated;
		private System.Windows.Forms.MenuItem mnuColAttributes;
		/// <summary>
		/// Right-click menu for the header band. Its item indexes are used directly as column
		/// indexes, so its order must match the column order in SetListViewColumns.
		/// </summary>
		private System.Windows.Forms.ContextMenu mnuColumns;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem25;
		private System.Windows.Forms.MenuItem mnuAllowSelCheck;
		private System.Windows.Forms.MenuItem mnuReset;
		private System.Windows.Forms.MenuItem menuItem30;
		private System.Windows.Forms.MenuItem menuItem24;
		#endregion
		
		public Form1()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the container that owns the image lists and the main menu, then the form
		/// itself.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the image lists, list view, menus and edge panels and wires their events. The
		/// starting Checked states set here are what the handlers later read as the current
		/// settings, so a changed default must stay in step with the list view property it stands
		/// for.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			LidorSystems.IntegralUI.Lists.Style.ListItemFormatStyle listItemFormatStyle1 = new LidorSystems.IntegralUI.Lists.Style.ListItemFormatStyle();
			LidorSystems.IntegralUI.Style.WatermarkImage watermarkImage1 = new LidorSystems.IntegralUI.Style.WatermarkImage();
			this.smallImages = new System.Windows.Forms.ImageList(this.components);
			this.stateImages = new System.Windows.Forms.ImageList(this.components);
			this.listView1 = new LidorSystems.IntegralUI.Lists.ListView();
			this.largeImages = new System.Windows.Forms.ImageList(this.components);
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuReset = new System.Windows.Forms.MenuItem();
			this.menuItem30 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuAppearance = new System.Windows.Forms.MenuItem();
			this.menuItem27 = new System.Windows.Forms.MenuItem();
			this.mnuSmallIcon = new System.Windows.Forms.MenuItem();
			this.mnuLargeIcon = new System.Windows.Forms.MenuItem();
			this.mnuList = new System.Windows.Forms.MenuItem();
			this.mnuDetails = new System.Windows.Forms.MenuItem();
			this.mnuGroup = new System.Windows.Forms.MenuItem();
			this.mnuArrangeName = new System.Windows.Forms.MenuItem();
			this.mnuArrangeSize = new System.Windows.Forms.MenuItem();
			this.mnuArrangeType = new System.Windows.Forms.MenuItem();
			this.menuItem20 = new System.Windows.Forms.MenuItem();
			this.mnuShowGroups = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem22 = new System.Windows.Forms.MenuItem();
			this.menuItem28 = new System.Windows.Forms.MenuItem();
			this.menuItem29 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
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
			this.menuItem24 = new System.Windows.Forms.MenuItem();
			this.menuItem25 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mnuAllowColReorder = new System.Windows.Forms.MenuItem();
			this.mnuAllowEdit = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.mnuDragDrop = new System.Windows.Forms.MenuItem();
			this.mnuSorting = new System.Windows.Forms.MenuItem();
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
			this.mnuColumns = new System.Windows.Forms.ContextMenu();
			this.mnuColName = new System.Windows.Forms.MenuItem();
			this.mnuColSize = new System.Windows.Forms.MenuItem();
			this.mnuColType = new System.Windows.Forms.MenuItem();
			this.mnuDateModified = new System.Windows.Forms.MenuItem();
			this.mnuColDateCreated = new System.Windows.Forms.MenuItem();
			this.mnuColAttributes = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.listView1)).BeginInit();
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
			// listView1
			// 
			this.listView1.ContentPanel.BackColor = System.Drawing.Color.Transparent;
			this.listView1.ContentPanel.Location = new System.Drawing.Point(3, 3);
			this.listView1.ContentPanel.Name = "";
			this.listView1.ContentPanel.Size = new System.Drawing.Size(676, 447);
			this.listView1.ContentPanel.TabIndex = 3;
			this.listView1.ContentPanel.TabStop = false;
			this.listView1.Cursor = System.Windows.Forms.Cursors.Default;
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.ImageIndex = 0;
			this.listView1.ImageList = this.smallImages;
			listItemFormatStyle1.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			this.listView1.ItemFormatStyle = listItemFormatStyle1;
			this.listView1.LargeImageList = this.largeImages;
			this.listView1.Location = new System.Drawing.Point(2, 0);
			this.listView1.Name = "listView1";
			this.listView1.SelectedImageIndex = 0;
			this.listView1.ShowStateImages = true;
			this.listView1.Size = new System.Drawing.Size(682, 453);
			this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listView1.StateImageList = this.stateImages;
			this.listView1.TabIndex = 1;
			this.listView1.Text = "listView1";
			this.listView1.UseTheme = true;
			this.listView1.UseThemeForSubItems = true;
			this.listView1.WatermarkImage = watermarkImage1;
			this.listView1.AfterSelect += new LidorSystems.IntegralUI.ObjectEventHandler(this.listView1_AfterSelect);
			this.listView1.ColumnClick += new LidorSystems.IntegralUI.ObjectClickEventHandler(this.listView1_ColumnClick);
			this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
			this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDown);
			// 
			// largeImages
			// 
			this.largeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("largeImages.ImageStream")));
			this.largeImages.TransparentColor = System.Drawing.Color.Transparent;
			this.largeImages.Images.SetKeyName(0, "folder_close_48x48.ico");
			this.largeImages.Images.SetKeyName(1, "folder_open_48x48.ico");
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
																					  this.mnuReset,
																					  this.menuItem30,
																					  this.mnuExit});
			this.menuItem1.Text = "File";
			// 
			// mnuReset
			// 
			this.mnuReset.Index = 0;
			this.mnuReset.Text = "Show Root Directory";
			this.mnuReset.Click += new System.EventHandler(this.mnuReset_Click);
			// 
			// menuItem30
			// 
			this.menuItem30.Index = 1;
			this.menuItem30.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 2;
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuAppearance
			// 
			this.mnuAppearance.Index = 1;
			this.mnuAppearance.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItem27,
																						  this.mnuGroup,
																						  this.menuItem11,
																						  this.mnuCheckBoxes,
																						  this.menuItem15,
																						  this.mnuVisualStyle,
																						  this.mnuThemed,
																						  this.menuItem2});
			this.mnuAppearance.Text = "Appearance";
			// 
			// menuItem27
			// 
			this.menuItem27.Index = 0;
			this.menuItem27.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuSmallIcon,
																					   this.mnuLargeIcon,
																					   this.mnuList,
																					   this.mnuDetails});
			this.menuItem27.Text = "View";
			// 
			// mnuSmallIcon
			// 
			this.mnuSmallIcon.Index = 0;
			this.mnuSmallIcon.RadioCheck = true;
			this.mnuSmallIcon.Text = "Small Icon";
			this.mnuSmallIcon.Click += new System.EventHandler(this.mnuSmallIcon_Click);
			// 
			// mnuLargeIcon
			// 
			this.mnuLargeIcon.Index = 1;
			this.mnuLargeIcon.RadioCheck = true;
			this.mnuLargeIcon.Text = "Large Icon";
			this.mnuLargeIcon.Click += new System.EventHandler(this.mnuLargeIcon_Click);
			// 
			// mnuList
			// 
			this.mnuList.Index = 2;
			this.mnuList.RadioCheck = true;
			this.mnuList.Text = "List";
			this.mnuList.Click += new System.EventHandler(this.mnuList_Click);
			// 
			// mnuDetails
			// 
			this.mnuDetails.Checked = true;
			this.mnuDetails.Index = 3;
			this.mnuDetails.RadioCheck = true;
			this.mnuDetails.Text = "Details";
			this.mnuDetails.Click += new System.EventHandler(this.mnuDetails_Click);
			// 
			// mnuGroup
			// 
			this.mnuGroup.Index = 1;
			this.mnuGroup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuArrangeName,
																					  this.mnuArrangeSize,
																					  this.mnuArrangeType,
																					  this.menuItem20,
																					  this.mnuShowGroups,
																					  this.menuItem7});
			this.mnuGroup.Text = "Arrange Icons By";
			// 
			// mnuArrangeName
			// 
			this.mnuArrangeName.Checked = true;
			this.mnuArrangeName.Index = 0;
			this.mnuArrangeName.Text = "Name";
			this.mnuArrangeName.Click += new System.EventHandler(this.OnArrangeIconsClick);
			// 
			// mnuArrangeSize
			// 
			this.mnuArrangeSize.Index = 1;
			this.mnuArrangeSize.Text = "Size";
			this.mnuArrangeSize.Click += new System.EventHandler(this.OnArrangeIconsClick);
			// 
			// mnuArrangeType
			// 
			this.mnuArrangeType.Index = 2;
			this.mnuArrangeType.Text = "Type";
			this.mnuArrangeType.Click += new System.EventHandler(this.OnArrangeIconsClick);
			// 
			// menuItem20
			// 
			this.menuItem20.Index = 3;
			this.menuItem20.Text = "-";
			// 
			// mnuShowGroups
			// 
			this.mnuShowGroups.Index = 4;
			this.mnuShowGroups.Text = "Show In Groups";
			this.mnuShowGroups.Click += new System.EventHandler(this.OnShowGroupsClick);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 5;
			this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem22,
																					   this.menuItem28,
																					   this.menuItem29});
			this.menuItem7.Text = "Groups Appearance";
			// 
			// menuItem22
			// 
			this.menuItem22.Checked = true;
			this.menuItem22.Index = 0;
			this.menuItem22.RadioCheck = true;
			this.menuItem22.Text = "Bottom Line";
			this.menuItem22.Click += new System.EventHandler(this.mnuGroupAppearanceClick);
			// 
			// menuItem28
			// 
			this.menuItem28.Index = 1;
			this.menuItem28.RadioCheck = true;
			this.menuItem28.Text = "Center Line";
			this.menuItem28.Click += new System.EventHandler(this.mnuGroupAppearanceClick);
			// 
			// menuItem29
			// 
			this.menuItem29.Index = 2;
			this.menuItem29.RadioCheck = true;
			this.menuItem29.Text = "Gradient";
			this.menuItem29.Click += new System.EventHandler(this.mnuGroupAppearanceClick);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 2;
			this.menuItem11.Text = "-";
			// 
			// mnuCheckBoxes
			// 
			this.mnuCheckBoxes.Index = 3;
			this.mnuCheckBoxes.Text = "Check boxes";
			this.mnuCheckBoxes.Click += new System.EventHandler(this.mnuCheckBoxes_Click);
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 4;
			this.menuItem15.Text = "-";
			// 
			// mnuVisualStyle
			// 
			this.mnuVisualStyle.Index = 5;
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
			this.mnuThemed.Index = 6;
			this.mnuThemed.Text = "Themed";
			this.mnuThemed.Click += new System.EventHandler(this.mnuThemed_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 7;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem3,
																					   this.menuItem5,
																					   this.menuItem24,
																					   this.menuItem25});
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
			// menuItem24
			// 
			this.menuItem24.Index = 2;
			this.menuItem24.Text = "Partial";
			this.menuItem24.Click += new System.EventHandler(this.mnuHighlight_Click);
			// 
			// menuItem25
			// 
			this.menuItem25.Checked = true;
			this.menuItem25.Index = 3;
			this.menuItem25.RadioCheck = true;
			this.menuItem25.Text = "Full";
			this.menuItem25.Click += new System.EventHandler(this.mnuHighlight_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuAllowColReorder,
																					   this.mnuAllowEdit,
																					   this.menuItem8,
																					   this.mnuDragDrop,
																					   this.mnuSorting,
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
			// menuItem8
			// 
			this.menuItem8.Index = 2;
			this.menuItem8.Text = "-";
			// 
			// mnuDragDrop
			// 
			this.mnuDragDrop.Index = 3;
			this.mnuDragDrop.RadioCheck = true;
			this.mnuDragDrop.Text = "Allow Drag-Drop";
			this.mnuDragDrop.Click += new System.EventHandler(this.mnuDragDrop_Click);
			// 
			// mnuSorting
			// 
			this.mnuSorting.Checked = true;
			this.mnuSorting.Index = 4;
			this.mnuSorting.RadioCheck = true;
			this.mnuSorting.Text = "Allow Sorting";
			this.mnuSorting.Click += new System.EventHandler(this.mnuSorting_Click);
			// 
			// menuItem31
			// 
			this.menuItem31.Index = 5;
			this.menuItem31.Text = "-";
			// 
			// mnuAllowSelCheck
			// 
			this.mnuAllowSelCheck.Index = 6;
			this.mnuAllowSelCheck.Text = "Allow Selection Check";
			this.mnuAllowSelCheck.Click += new System.EventHandler(this.mnuAllowSelCheck_Click);
			// 
			// mnuSelection
			// 
			this.mnuSelection.Index = 7;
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
			this.mnuSelectAll.Index = 8;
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
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(686, 455);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "IntegralUI ListView Explorer";
			this.Load += new System.EventHandler(this.Form1_Load);
			((System.ComponentModel.ISupportInitialize)(this.listView1)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary> 
		/// Gets the rights string of the target file
		/// </summary>
		private string GetAttributeString(FileAttributes attributes)
		{
			// Appends one letter per set flag, always in the order R, S, H, A, C. For example,
			// ReadOnly | Archive gives "RA", and a value with none of these flags gives an empty
			// string. Other flags, such as Directory, add nothing.
			string att = "";
			if ((attributes & FileAttributes.ReadOnly) > 0)
				att += "R";
			if ((attributes & FileAttributes.System) > 0)
				att += "S";
			if ((attributes & FileAttributes.Hidden) > 0)
				att += "H";
			if ((attributes & FileAttributes.Archive) > 0)
				att += "A";
			if ((attributes & FileAttributes.Compressed) > 0)
				att += "C";
			return att;
		}

		/// <summary>
		/// Rounds up to whole kilobytes. 1024 bytes gives 1, 1025 bytes gives 1 + 1 = 2, and an
		/// empty file gives 0.
		/// </summary>
		private int GetFileSize(FileInfo fi)
		{
			int size = (int)(fi.Length / 1024);
			if (fi.Length % 1024 != 0)
				return size + 1;
			return size;
		}

		/// <summary> 
		/// Gets the index of the state image according to the attribute of the file information
		/// </summary>
		private int GetStateImageIndex(FileAttributes attributes)
		{
			// The switch compares the whole flag set, not single bits, so any extra flag makes the
			// value miss every case. For example, Directory | Archive returns -1. No case returns
			// 3.
			switch (attributes)
			{
				case FileAttributes.Archive:
					return 0;
				case FileAttributes.Directory:
					return 1;
				case FileAttributes.Directory | FileAttributes.ReadOnly:
					return 2;
				case FileAttributes.Directory | FileAttributes.Hidden | FileAttributes.System:
					return 4;
				case FileAttributes.Directory | FileAttributes.ReadOnly | FileAttributes.Hidden:
					return 5;
			}
			return -1;
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread for COM-based features
		/// such as drag-drop and the clipboard.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			InitializeListView();
		}

		private void InitializeListView()
		{
			// Fixed start folder. If it does not exist, nothing here runs and the list keeps
			// whatever it showed before.
			DirectoryInfo dir = new DirectoryInfo(@"C:\Program Files");
			if (dir.Exists)
			{
				// Each SuspendUpdate in this file is paired with a ResumeUpdate in the same
				// method, so the control redraws once after the batch.
				this.listView1.SuspendUpdate();

				// Columns are rebuilt on every load, so header markup follows the current encoding
				// setting.
				this.listView1.Columns.Clear();

				// Set the imagelists
				if (this.mnuEncoding.Checked)
					this.listView1.ImageList = this.largeImages;
				else
					this.listView1.ImageList = this.smallImages;
				// Column header images come from the small list. The Name column's ImageIndex of 5
				// points into it.
				this.listView1.ColumnImageList = this.smallImages;
				this.listView1.LargeImageList = this.largeImages;
				this.listView1.StateImageList = this.stateImages;

				this.listView1.ImageIndex = 0;
				this.listView1.SelectedImageIndex = 0;

				// Set the columns of the listview
				SetListViewColumns();

				// Load the directory info structure in the listview
				LoadDirectoryInListView(dir);

				this.listView1.ResumeUpdate();
			}
		}

		private void SetListViewColumns()
		{
			// Every column's Tag is set to its header text, and GetListViewColumnIndex matches on
			// that Tag. Changing a Tag string breaks every lookup that uses the old name. The
			// order Name, Size, Type, Date Modified, Date Created, Attributes must stay aligned
			// with mnuColumns. Only the first three columns start visible.
			ListViewColumn column = new ListViewColumn();
			column.HeaderText = "Name";
			column.ImageIndex = 5;
			column.Tag = column.HeaderText;
			column.Width = 170;
			if (this.mnuEncoding.Checked)
				column.HeaderContent = @"<div><img index=""5"" style=""padding:2,2,2,2""></img><b>Name</b><br></br><font color=""Gray"">Shows the folder or file name</font></div>";
			this.listView1.Columns.Add(column);
			// The Name column starts selected and cached, so the first click on its header
			// reverses the direction rather than re-sorting.
			column.Selected = true;
			this.prevColumn = column;

			column = new ListViewColumn();
			// Turning off style inheritance lets this column's own right alignment take effect for
			// its content and footer.
			column.StyleFromParent = false;
			column.FormatStyle.ContentAlign = HorizontalAlignment.Right;
			column.FormatStyle.FooterTextAlign = ContentAlignment.MiddleRight;
			column.HeaderText = "Size";
			column.Tag = column.HeaderText;
			column.Width = 120;
			if (this.mnuEncoding.Checked)
				column.HeaderContent = @"<div><b>Size</b><br></br><font color=""Gray"">the size in kilobytes</font></div>";
			this.listView1.Columns.Add(column);

			column = new ListViewColumn();
			column.HeaderText = "Type";
			column.Tag = column.HeaderText;
			column.Width = 100;
			if (this.mnuEncoding.Checked)
				column.HeaderContent = "<div><b>Type</b></div>";
			this.listView1.Columns.Add(column);

			column = new ListViewColumn();
			column.HeaderText = "Date Modified";
			column.FooterText = " ";
			column.Tag = column.HeaderText;
			column.Width = 120;
			column.Visible = false;
			if (this.mnuEncoding.Checked)
				column.HeaderContent = @"<div><b>Date Modified</b><br></br><font color=""Gray"">the last date of change</font></div>";
			this.listView1.Columns.Add(column);

			column = new ListViewColumn();
			column.HeaderText = "Date Created";
			column.FooterText = " ";
			column.Tag = column.HeaderText;
			column.Width = 120;
			column.Visible = false;
			if (this.mnuEncoding.Checked)
				column.HeaderContent = @"<div><b>Date Created</b><br></br><font color=""Gray"">the first date of change</font></div>";
			this.listView1.Columns.Add(column);

			column = new ListViewColumn();
			column.StyleFromParent = false;
			column.FormatStyle.ContentAlign = HorizontalAlignment.Center;
			column.HeaderText = "Attributes";
			column.FooterText = " ";
			column.Tag = column.HeaderText;
			column.Width = 80;
			column.Visible = false;
			if (this.mnuEncoding.Checked)
				column.HeaderContent = "<div><b>Attributes</b></div>";
			this.listView1.Columns.Add(column);
		}

		/// <summary>
		/// Replaces all items with the folder's subfolders, then its files, fills the two footers,
		/// and finally reorders by the current mode. It is reached from InitializeListView and from
		/// a double-click on a folder.
		/// </summary>
		private void LoadDirectoryInListView(DirectoryInfo di)
		{
			this.listView1.SuspendUpdate();

			this.listView1.Items.Clear();
			ListViewItem item = null;
			foreach (DirectoryInfo dinfo in di.GetDirectories())
			{
				// Entries with this name are never listed.
				if (dinfo.Name != @"System Volume Information")
				{
					item = new ListViewItem(dinfo.Name);
					item.ImageIndex = 0;
					item.CheckBoxVisible = true;
					item.LargeImageIndex = 0;
					item.SelectedImageIndex = 1;
					item.Tag = dinfo;
					// Picks the state image from the exact attribute combination, with -1 when
					// none matches.
					item.StateImageIndex = GetStateImageIndex(dinfo.Attributes);
					SetSubItems(dinfo, item);
					if (this.mnuEncoding.Checked)
					{
						// Rich item content for encoding mode. Only the counts line sits inside
						// the try block, so a folder that cannot be read still gets its name and
						// type lines.
						string content = @"<div><p><font color=""#006E12"" size=""10"">" + dinfo.Name + "</font></p>";
						// A folder this account may not read shows no counts.
						try
						{
							content += @"<p style=""textcolor:Gray"">Folders <font color=""Black"">" + dinfo.GetDirectories().Length.ToString() + "</font>" + @", Files <font color=""Black"">" + dinfo.GetFiles().Length.ToString() + "</font></p>";
						}
						catch (UnauthorizedAccessException)
						{
						}
						content += @"<p><font color=""#0066CC"">File Folder</font></p></div>";
						item.Content = content;
					}
					this.listView1.Items.Add(item);
				}
			}

			// Sum of the rounded-up sizes, so three files of 100 bytes each add 1 + 1 + 1 = 3 KB.
			int totalSize = 0;
			foreach (FileInfo fi in di.GetFiles())
			{
				// The second and third arguments set the image and selected-image index to 2 in
				// the small list.
				item = new ListViewItem(fi.Name, 2, 2);
				// The large list holds only two images (indexes 0 and 1), so in encoding mode
				// files use index 1 instead of 2.
				if (this.listView1.ImageList == this.largeImages)
				{
					item.ImageIndex = 1;
					item.SelectedImageIndex = 1;
				}
				item.CheckBoxVisible = true;
				item.LargeImageIndex = 1;
				item.Tag = fi;
				item.StateImageIndex = GetStateImageIndex(fi.Attributes);
				SetSubItems(fi, item);
				if (this.mnuEncoding.Checked)
				{
					string content = @"<div><p fontsize=""10""><font color=""#E17600"">" + fi.Name + "</font></p>";
					// Reads subitems 1 and 2 by position, which holds only while Size and Type are
					// the second and third columns.
					content += @"<p indent=""10""><font color=""Gray"">" + item.SubItems[1].Text + @"</font></p>";
					content += @"<p indent=""20""><font color=""#0066CC"">" + item.SubItems[2].Text + "</font></p></div>";
					item.Content = content;
				}
				this.listView1.Items.Add(item);

				// Sum up the file size
				totalSize += GetFileSize(fi);
			}

			// Paint the footer for the Name column
			int colIndex = this.GetListViewColumnIndex("Name");
			if (colIndex >= 0 && colIndex < this.listView1.Columns.Count)
			{
				// Folder and file counts come from a fresh listing, so they include any subfolder
				// skipped above.
				if (this.mnuEncoding.Checked)
					this.listView1.Columns[colIndex].FooterContent = @"<div><p><font color=""ForestGreen""> Folders <b>" + di.GetDirectories().Length.ToString() + @"</b></font> , <font color=""#E17600"">Files <b>" + di.GetFiles().Length.ToString() + @"</b></font></p></div>";
				else
				{
					this.listView1.Columns[colIndex].FooterContent = string.Empty;
					this.listView1.Columns[colIndex].FooterText = "Folders " + di.GetDirectories().Length.ToString() + ", Files " + di.GetFiles().Length.ToString();
				}
			}

			colIndex = this.GetListViewColumnIndex("Size");
			if (colIndex >= 0 && colIndex < this.listView1.Columns.Count)
			{
				if (this.mnuEncoding.Checked)
					this.listView1.Columns[colIndex].FooterContent = @"<div><table width=""100%"" style=""align:middleright;textcolor:DarkBlue""><tr><td width=""100%"">" + totalSize.ToString() + " KB</td></tr></table></div>";
				else
				{
					this.listView1.Columns[colIndex].FooterContent = string.Empty;
					this.listView1.Columns[colIndex].FooterText = totalSize.ToString() + " KB";
				}
			}

			// With groups shown, the first checked arrange menu item chooses the grouping key. The
			// resulting index goes through the same path as a menu click.
			if (this.listView1.ShowGroups)
			{
				// CASE II: Sorting + grouping
				int shouldArrangeByIndex = -1;
				for (int i = 0; i < this.mnuGroup.MenuItems.Count; i++)
					if (this.mnuGroup.MenuItems[i].Checked)
					{
						shouldArrangeByIndex = i;
						break;
					}
				this.ArrangeItemsInGroups(shouldArrangeByIndex);
			}
			else
			{
				// CASE I: Sorting
				ArrangeItems(this.listView1.Items);
			}

			this.listView1.ResumeUpdate();
		}

		/// <summary>
		/// Moves folder items ahead of file items in place and keeps each kind in its own order.
		/// Only the Tag type decides which is which. It takes either the whole item list or one
		/// group's items. Example: [f1, d1, f2, d2] gives folderCount 2 and lastFolderIndex 3. f1
		/// moves to slot 3, giving [d1, f2, d2, f1]. i then steps past d1, and f2 moves to slot 3,
		/// giving [d1, d2, f1, f2].
		/// </summary>
		private void ArrangeItems(LidorSystems.IntegralUI.Lists.Collections.ListViewItemCollection itemCollection)
		{
			this.listView1.SuspendUpdate();

			// Arrange directories list view item at first
			int folderCount = 0;
			int lastFolderIndex = -1;
			// Scanning backwards leaves lastFolderIndex at the highest index that holds a folder,
			// and folderCount at the number of folders.
			for (int i = itemCollection.Count - 1; i >= 0; i--)
			{
				if (itemCollection[i].Tag is DirectoryInfo)
				{
					if (lastFolderIndex == -1)
						lastFolderIndex = i;
					folderCount++;
				}
			}
			if (lastFolderIndex >= 0)
			{
				int i = 0;
				// Each file found in the first folderCount slots is moved to lastFolderIndex. Taking it
				// out pulls the folders and the files moved before it down one slot, so it lands
				// just after them and the files keep their order. i only advances past folders, so
				// the loop ends once the first folderCount slots all hold folders. Folders keep their
				// relative order, and with no folders nothing moves.
				while (i < itemCollection.Count && i < folderCount)
				{
					if (itemCollection[i].Tag is FileInfo)
					{
						itemCollection.SetChildIndex(itemCollection[i], lastFolderIndex);
					}
					else
						i++;
				}
			}
			
			this.listView1.ResumeUpdate();
		}

		/// <summary>
		/// Appends six blank subitems, one per column, then fills each one at the position its
		/// column's Tag lookup returns. A column that is not found is skipped.
		/// </summary>
		private void SetSubItems(DirectoryInfo di, ListViewItem item)
		{
			// Add subitems to the folder item
			ListViewSubItem[] subItems = new ListViewSubItem[6];
			for (int i = 0; i < 6; i++)
				subItems[i] = new ListViewSubItem();
			item.SubItems.AddRange(subItems);

			int colIndex = this.GetListViewColumnIndex("Name");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = di.Name;
				item.SubItems[colIndex].Tag = di.Name;
				// For setting a single subitem organized content
				if (this.mnuEncoding.Checked)
				{
					// Column 0 is treated as the Name column. Its content type is set again for
					// every item, but it always has the same value during one load.
					this.listView1.Columns[0].ContentType = ColumnContentType.Custom;
					string content = @"<div><p><font color=""#006E12"" size=""10"">" + di.Name + "</font></p>";
					// A folder this account may not read shows no counts.
					try
					{
						content += @"<p style=""textcolor:Gray"">Folders <font color=""Black"">" + di.GetDirectories().Length.ToString() + "</font>" + @", Files <font color=""Black"">" + di.GetFiles().Length.ToString() + "</font></p>";
					}
					catch (UnauthorizedAccessException)
					{
					}
					content += @"<p><font color=""#0066CC"">File Folder</font></p></div>";
					item.SubItems[colIndex].Content = content;
				}
				else
					this.listView1.Columns[0].ContentType = ColumnContentType.Text;
			}
			colIndex = this.GetListViewColumnIndex("Size");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				// Folders get no size text. Their Tag is the negated character code of the name's
				// first letter in lowercase, for example "Apps" → 'a' → -97. Under Tag comparison
				// every folder then sorts before every file, whose tags are 0 or more, and among
				// folders "z" (-122) comes before "a" (-97).
				item.SubItems[colIndex].Tag = -Convert.ToInt32(di.Name.ToLower()[0]);
			}
			colIndex = this.GetListViewColumnIndex("Type");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = "File Folder";
				item.SubItems[colIndex].Tag = item.SubItems[colIndex].Text;
			}
			colIndex = this.GetListViewColumnIndex("Date Modified");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				// Dates are stored as their text in both Text and Tag, so sorting these columns
				// compares the date strings as text.
				item.SubItems[colIndex].Text = di.LastWriteTime.ToString();
				item.SubItems[colIndex].Tag = item.SubItems[colIndex].Text;
			}
			colIndex = this.GetListViewColumnIndex("Date Created");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = di.CreationTime.ToString();
				item.SubItems[colIndex].Tag = item.SubItems[colIndex].Text;
			}
			colIndex = this.GetListViewColumnIndex("Attributes");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = GetAttributeString(di.Attributes);
				item.SubItems[colIndex].Tag = item.SubItems[colIndex].Text;
			}
		}
		/// <summary>
		/// Same layout as the folder overload, but the Size subitem keeps the rounded-up KB count
		/// as an int Tag for numeric sorting. Type is the file extension including its dot, for
		/// example ".txt", and is empty for files without an extension.
		/// </summary>
		private void SetSubItems(FileInfo fi, ListViewItem item)
		{
			// Add subitems to the folder item
			ListViewSubItem[] subItems = new ListViewSubItem[6];
			for (int i = 0; i < 6; i++)
				subItems[i] = new ListViewSubItem();
			item.SubItems.AddRange(subItems);

			int size = GetFileSize(fi);
			int colIndex = this.GetListViewColumnIndex("Size");

			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = size.ToString() + " KB";
				item.SubItems[colIndex].Tag = size;
			}
			colIndex = this.GetListViewColumnIndex("Name");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = fi.Name;
				item.SubItems[colIndex].Tag = fi.Name;
				if (this.mnuEncoding.Checked)
				{
					this.listView1.Columns[0].ContentType = ColumnContentType.Custom;
					string content = @"<div><p><font color=""#E17600"" size=""10"">" + fi.Name + "</font></p>";
					content += @"<p indent=""10""><font color=""Gray"">" + size.ToString() + " KB" + @"</font></p>";
					content += @"<p indent=""20""><font color=""#0066CC"">" + fi.Extension + "</font></p></div>";
					item.SubItems[colIndex].Content = content;
				}
				else
					this.listView1.Columns[0].ContentType = ColumnContentType.Text;
			}
			colIndex = this.GetListViewColumnIndex("Type");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = fi.Extension;
				item.SubItems[colIndex].Tag = item.SubItems[colIndex].Text;
			}
			colIndex = this.GetListViewColumnIndex("Date Modified");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = fi.LastWriteTime.ToString();
				item.SubItems[colIndex].Tag = item.SubItems[colIndex].Text;
			}
			colIndex = this.GetListViewColumnIndex("Date Created");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = fi.CreationTime.ToString();
				item.SubItems[colIndex].Tag = item.SubItems[colIndex].Text;
			}
			colIndex = this.GetListViewColumnIndex("Attributes");
			if (colIndex >= 0 && colIndex <= item.SubItems.Count)
			{
				item.SubItems[colIndex].Text = GetAttributeString(fi.Attributes);
				item.SubItems[colIndex].Tag = item.SubItems[colIndex].Text;
			}
		}

		/// <summary>
		/// Handles the three arrange menu items, whose Index (0 to 2) is the key. With groups
		/// shown, the groups are cleared and rebuilt. Otherwise the items are sorted directly, and
		/// the grouping step inside runs on the existing group list.
		/// </summary>
		private void OnArrangeIconsClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem menuItem = sender as MenuItem;

				this.listView1.SuspendPaint();
				if (this.listView1.ShowGroups)
				{
					this.ArrangeItemsInGroups(menuItem.Index);
				}
				else
				{
					// Sort the items by the spcified method
					this.ArrangeItemsByColumn(menuItem.Index);
				}
				this.listView1.ResumePaint();

				// Clears only the three key items before checking the one clicked, so the Show In
				// Groups check and the group appearance submenu are left alone.
				this.mnuArrangeName.Checked = false;
				this.mnuArrangeSize.Checked = false;
				this.mnuArrangeType.Checked = false;

				menuItem.Checked = true;
			}
		}

		/// <summary>
		/// Linear search over the columns, comparing each Tag cast to string with the given name.
		/// It returns -1 when no column matches, and every caller checks for that before indexing.
		/// </summary>
		private int GetListViewColumnIndex(string colName)
		{
			foreach (ListViewColumn column in this.listView1.Columns)
				if ((string)column.Tag == colName)
					return column.Index;

			return -1;
		}

		/// <summary>
		/// Sorts by Name text, puts folders first when not grouped, then files each item under the
		/// uppercase first character of its name. For example, "readme.txt" goes into group "R".
		/// Each group is then reordered so its folders come first.
		/// </summary>
		private void ArrangeItemsByName()
		{
			// Get the Name index...
			int nameIndex = this.GetListViewColumnIndex("Name");
			if (nameIndex >= 0 && nameIndex < this.listView1.Columns.Count)
			{
				// Spcified the sorting column as the "Name", the listview will sort the items according to this colmun
				this.listView1.SelectedColumn = this.listView1.Columns[nameIndex];

				// Sorted by the text content of the subitem
				this.listView1.ComparerObjectType = ComparerObjectType.SubItem;

				this.listView1.Sort();

				// Sort() mixes folders and files, so in the flat view folders are moved back to
				// the top afterwards.
				if (!this.listView1.ShowGroups)
					this.ArrangeItems(this.listView1.Items);

				foreach (ListViewItem item in this.listView1.Items)
					this.InsertItemToGroup(item, item.SubItems[nameIndex].UnFormattedText.Substring(0, 1).ToUpper());

				foreach (ListViewGroup group in this.listView1.Groups)
				{
					this.ArrangeItems(group.Items);
				}
			}
		}
		/// <summary>
		/// Sorts by the Size subitem Tag: KB for files, negative values for folders. It then groups
		/// folders under "Folders" and files by whole kilobytes, truncated rather than rounded up
		/// as shown in the column. Bands: 0 → Zero, 1–31 → Tiny, 32–127 → Small, 128–1023 → Medium,
		/// 1024 and up → Large. For example, a 32,500-byte file is 31 KB here, so it goes in "Tiny"
		/// even though it displays as 32 KB.
		/// </summary>
		private void ArrangeItemsBySize()
		{
			// Get the Size index...
			int sizeIndex = this.GetListViewColumnIndex("Size");
			if (sizeIndex >= 0 && sizeIndex < this.listView1.Columns.Count)
			{
				// Spcified the sorting column as the "Size", the listview will sort the items according to this colmun
				this.listView1.SelectedColumn = this.listView1.Columns[sizeIndex];

				// Sorted by the tag of the subitem
				this.listView1.ComparerObjectType = ComparerObjectType.Tag;

				this.listView1.Sort();

				if (!this.listView1.ShowGroups)
					this.ArrangeItems(this.listView1.Items);
				
				// groupName carries over from the previous item when an item's Tag is neither a
				// folder nor a file. It starts as "Default".
				int sizeValue = 0;
				string groupName = "Default";
				foreach (ListViewItem item in this.listView1.Items)
				{
					if (item.Tag is DirectoryInfo)
						groupName = "Folders";
					else if (item.Tag is FileInfo)
					{
						sizeValue = (int)((item.Tag as FileInfo).Length / 1024);
						if (sizeValue == 0)
							groupName = "Zero";
						else if (sizeValue < 32)	
							groupName = "Tiny";
						else if (sizeValue < 128)
							groupName = "Small";
						else if (sizeValue < 1024)
							groupName = "Medium";
						else
							groupName = "Large";
					}
					this.InsertItemToGroup(item, groupName);
				}
				foreach (ListViewGroup group in this.listView1.Groups)
				{
					this.ArrangeItems(group.Items);
				}
			}
		}
		/// <summary>
		/// Sorts by Type text and uses that text as the group name. Folders land in "File Folder",
		/// and files without an extension share a group whose name is empty.
		/// </summary>
		private void ArrangeItemsByType()
		{
			// Get the Type index...
			int typeIndex = this.GetListViewColumnIndex("Type");
			if (typeIndex >= 0 && typeIndex < this.listView1.Columns.Count)
			{
				// Spcified the sorting column as the "Type", the listview will sort the items according to this colmun
				this.listView1.SelectedColumn = this.listView1.Columns[typeIndex];

				// Sorted by the text content of the subitem
				this.listView1.ComparerObjectType = ComparerObjectType.SubItem;

				this.listView1.Sort();

				if (!this.listView1.ShowGroups)
					this.ArrangeItems(this.listView1.Items);
				
				foreach (ListViewItem item in this.listView1.Items)
				{
					this.InsertItemToGroup(item, item.SubItems[typeIndex].UnFormattedText);
				}
				foreach (ListViewGroup group in this.listView1.Groups)
				{
					this.ArrangeItems(group.Items);
				}
			}
		}

		/// <summary>
		/// Maps the arrange menu index to a sort. Any index outside 0–2, such as -1 when nothing is
		/// checked, does nothing.
		/// </summary>
		private void ArrangeItemsByColumn(int menuIndex)
		{
			switch (menuIndex)
			{
				case 0:
					this.ArrangeItemsByName();
					break;
				case 1:
					this.ArrangeItemsBySize();
					break;
				case 2:
					this.ArrangeItemsByType();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Empties the group list first, so each item is placed into freshly created groups by the
		/// arrange method that follows.
		/// </summary>
		private void ArrangeItemsInGroups(int menuIndex)
		{
			this.listView1.SuspendUpdate();

			// Clear the groups first
			this.listView1.Groups.Clear();

			// Sort the items by the spcified method
			this.ArrangeItemsByColumn(menuIndex);

			this.listView1.ResumeUpdate();
		}

		/// <summary>
		/// Finds a group by its unformatted header text and creates it on first use. Groups
		/// therefore appear in the order their first member shows up in the sorted list.
		/// </summary>
		private void InsertItemToGroup(ListViewItem item, string groupName)
		{
			foreach (ListViewGroup group in this.listView1.Groups)
			{
				if (group.UnFormattedHeaderText == groupName)
				{
					group.Items.Add(item);
					return;
				}
			}
			// Create a new group
			ListViewGroup newGroup = new ListViewGroup(groupName);
			newGroup.Items.Add(item);
			this.listView1.Groups.Add(newGroup);
		}

		/// <summary>
		/// Toggles grouping. When groups are turned on, the arrange pass runs with Sorting set to
		/// Ascending, and Sorting is then left at None so the control does not reorder the grouped
		/// items. When groups are turned off, ascending sorting is restored and folders are put
		/// first again.
		/// </summary>
		private void OnShowGroupsClick(object sender, System.EventArgs e)
		{
			this.mnuShowGroups.Checked = !this.mnuShowGroups.Checked;
			this.listView1.SuspendPaint();
			this.listView1.ShowGroups = this.mnuShowGroups.Checked;
			if (this.listView1.ShowGroups)
			{
				this.listView1.Sorting = SortOrder.Ascending;
				for (int i = 0; i < this.mnuGroup.MenuItems.Count; i++)
					if (this.mnuGroup.MenuItems[i].Checked)
					{
						this.ArrangeItemsInGroups(i);
						break;
					}
				this.listView1.Sorting = SortOrder.None;
			}
			else
			{
				this.listView1.Sorting = SortOrder.Ascending;
				this.ArrangeItems(this.listView1.Items);
			}
			this.listView1.ResumePaint();
		}

		private void listView1_AfterSelect(object sender, LidorSystems.IntegralUI.ObjectEventArgs e)
		{
			// Don't sign event handler to the Listview.AfterSort event,the event will
			// occur twice when the user clicks a column header.
			if (this.listView1.ShowGroups || !this.mnuSorting.Checked)
				this.listView1.Sorting = SortOrder.None;
			else
			{
				// A selected column, such as one picked by a header click, gets the matching
				// comparer, so the Size column sorts by its numeric Tag.
				if (e.Object is ListViewColumn)
				{
					this.SetListViewComparerType(e.Object as ListViewColumn);
				}
			}
		}

		/// <summary>
		/// Sorts on a left click of a header, but only when the list is flat and the sorting mode
		/// is active. Otherwise Sorting is forced to None.
		/// </summary>
		private void listView1_ColumnClick(object sender, ObjectClickEventArgs e)
		{
			if (this.listView1.ShowGroups || !this.mnuSorting.Checked)
				this.listView1.Sorting = SortOrder.None;
			else
			{
				if (e.Button == MouseButtons.Left && e.Object is ListViewColumn)
				{
					ListViewColumn column = e.Object as ListViewColumn;

					this.SetListViewComparerType(column);

					this.listView1.SuspendUpdate();

					// The same column as last time, or none cached yet, flips the direction. A new
					// column is sorted in the current direction.
					if (column == this.prevColumn || this.prevColumn == null)
					{
						// Set the sorting direction
						if (this.listView1.Sorting == SortOrder.Ascending)
							this.listView1.Sorting = SortOrder.Descending;
						else
							this.listView1.Sorting = SortOrder.Ascending;
					}
					else
					{
						this.listView1.Sort();
					}

					// Cache the column
					this.prevColumn = column;

					// Arrange items
					this.ArrangeItems(this.listView1.Items);

					this.listView1.ResumeUpdate();
				}
			}
		}

		private void listView1_DoubleClick(object sender, System.EventArgs e)
		{
			// Requires both an item under the mouse and a selected folder item, so a double-click
			// on empty space or on a file does nothing.
			if (this.listView1.GetHoverItem() != null && this.listView1.SelectedItem != null && this.listView1.SelectedItem.Tag is DirectoryInfo)
			{
				DirectoryInfo di = (DirectoryInfo)this.listView1.SelectedItem.Tag;
				// A folder this account may not read is not opened, and the list stays as it is.
				try
				{
					// Probes that the folder can be read before the list is cleared. A refused
					// folder leaves the current listing in place.
					di.GetFileSystemInfos();
				}
				catch (UnauthorizedAccessException)
				{
					return;
				}
				this.LoadDirectoryInListView(di);
			}
		}

		private void listView1_MouseDown(object sender, MouseEventArgs e)
		{
			// In Details view, a right-click inside the top 18 pixels of the client area is
			// treated as a click on the header, and shows the column menu there.
			if (this.listView1.View == ListViewAppearance.Details && e.Button == MouseButtons.Right)
			{
				Rectangle rect = this.listView1.ClientRectangle;
				rect.Height = 18;
				if (rect.Contains(e.X, e.Y))
					this.mnuColumns.Show(this.listView1, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// The Size column compares subitem Tags (KB, or negative values for folders). Every other
		/// column compares subitem text.
		/// </summary>
		private void SetListViewComparerType(ListViewColumn column)
		{
			if (column.Index == this.GetListViewColumnIndex("Size"))
				this.listView1.ComparerObjectType = ComparerObjectType.Tag;
			else
				this.listView1.ComparerObjectType = ComparerObjectType.SubItem;
		}

		private void UpdateSortingPermission()
		{
			// Sorting and drag-drop are exclusive. With sorting on, dragging is disabled and the
			// items are re-sorted ascending with folders first. With it off, dragging is enabled
			// and Sorting is None, so dropped positions are not undone by a re-sort.
			if (this.mnuSorting.Checked)
			{
				this.listView1.AllowDrag = false;
				this.listView1.AllowDrop = false;

				this.listView1.SuspendPaint();
				
				this.listView1.Sorting = SortOrder.Ascending;
				this.ArrangeItems(this.listView1.Items);

				this.listView1.ResumePaint();
			}
			else
			{
				this.listView1.AllowDrag = true;
				this.listView1.AllowDrop = true;

				this.listView1.Sorting = SortOrder.None;
			}
		}

		private void mnuCheckBoxes_Click(object sender, System.EventArgs e)
		{
			this.mnuCheckBoxes.Checked = !this.mnuCheckBoxes.Checked;
			// Shows or hides item check boxes, following the menu's new state.
			this.listView1.CheckBoxes = this.mnuCheckBoxes.Checked;
		}

		private void mnuSmallIcon_Click(object sender, System.EventArgs e)
		{
			this.mnuSmallIcon.Checked = true;
			this.mnuLargeIcon.Checked = false;
			this.mnuList.Checked = false;
			this.mnuDetails.Checked = false;
			// Icon views other than Large Icon keep text left-aligned. Large Icon centers it under
			// the image.
			this.listView1.ItemFormatStyle.TextAlign = ContentAlignment.MiddleLeft;

			this.listView1.View = LidorSystems.IntegralUI.Lists.ListViewAppearance.SmallIcon;
		}

		private void mnuLargeIcon_Click(object sender, System.EventArgs e)
		{
			this.mnuSmallIcon.Checked = false;
			this.mnuLargeIcon.Checked = true;
			this.mnuList.Checked = false;
			this.mnuDetails.Checked = false;
			this.listView1.ItemFormatStyle.TextAlign = ContentAlignment.MiddleCenter;

			this.listView1.View = LidorSystems.IntegralUI.Lists.ListViewAppearance.LargeIcon;
		}

		private void mnuList_Click(object sender, System.EventArgs e)
		{
			this.mnuSmallIcon.Checked = false;
			this.mnuLargeIcon.Checked = false;
			this.mnuList.Checked = true;
			this.mnuDetails.Checked = false;
			this.listView1.ItemFormatStyle.TextAlign = ContentAlignment.MiddleLeft;

			this.listView1.View = LidorSystems.IntegralUI.Lists.ListViewAppearance.List;
		}

		private void mnuDetails_Click(object sender, System.EventArgs e)
		{
			this.mnuSmallIcon.Checked = false;
			this.mnuLargeIcon.Checked = false;
			this.mnuList.Checked = false;
			this.mnuDetails.Checked = true;
			this.listView1.ItemFormatStyle.TextAlign = ContentAlignment.MiddleLeft;

			this.listView1.View = LidorSystems.IntegralUI.Lists.ListViewAppearance.Details;	
		}

		/// <summary>
		/// Radio-style group header style: index 1 gives CenterLine, 2 gives Gradient, and anything
		/// else stays BottomLine.
		/// </summary>
		private void mnuGroupAppearanceClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem menuItem = sender as MenuItem;
				// Unchecks every sibling under the same parent before checking the clicked item,
				// so exactly one stays checked.
				for (int i = 0; i < menuItem.Parent.MenuItems.Count; i++)
					menuItem.Parent.MenuItems[i].Checked = false;
				menuItem.Checked = true;

				LidorSystems.IntegralUI.Lists.ListViewGroupDrawMode drawMode = LidorSystems.IntegralUI.Lists.ListViewGroupDrawMode.BottomLine;
				switch (menuItem.Index)
				{
					case 1:
						drawMode = LidorSystems.IntegralUI.Lists.ListViewGroupDrawMode.CenterLine;
						break;
					case 2:
						drawMode = LidorSystems.IntegralUI.Lists.ListViewGroupDrawMode.Gradient;
						break;
					default:
						break;
				}
				this.listView1.GroupFormatStyle.DrawMode = drawMode;
			}
		}

		/// <summary>
		/// Index 0 gives Classic, 1 gives XP, and any other index gives Vista.
		/// </summary>
		private void OnVisualStyleClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem menuItem = sender as MenuItem;
				switch (menuItem.Index)
				{
					case 0:
						this.listView1.VisualStyle = LidorSystems.IntegralUI.Style.VisualStyle.Classic;
						break;
					case 1:
						this.listView1.VisualStyle = LidorSystems.IntegralUI.Style.VisualStyle.XP;
						break;
					default:
						this.listView1.VisualStyle = LidorSystems.IntegralUI.Style.VisualStyle.Vista;
						break;
				}
				for (int i = 0; i < menuItem.Parent.MenuItems.Count; i++)
					menuItem.Parent.MenuItems[i].Checked = false;
				menuItem.Checked = true;
			}
		}

		private void mnuThemed_Click(object sender, System.EventArgs e)
		{
			// One toggle controls theming for both items and subitems.
			this.mnuThemed.Checked = !this.mnuThemed.Checked;
			this.listView1.UseTheme = this.mnuThemed.Checked;
			this.listView1.UseThemeForSubItems = this.mnuThemed.Checked;
		}

		/// <summary>
		/// Index 0 gives None, 1 TextOnly, 2 Partial, and any higher index Full.
		/// </summary>
		private void mnuHighlight_Click(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem menuItem = sender as MenuItem;
				switch (menuItem.Index)
				{
					case 0:
						this.listView1.ItemHighlightType = LidorSystems.IntegralUI.Lists.ListItemHighlightType.None;
						break;
					case 1:
						this.listView1.ItemHighlightType = LidorSystems.IntegralUI.Lists.ListItemHighlightType.TextOnly;
						break;
					case 2:
						this.listView1.ItemHighlightType = LidorSystems.IntegralUI.Lists.ListItemHighlightType.Partial;
						break;
					default:
						this.listView1.ItemHighlightType = LidorSystems.IntegralUI.Lists.ListItemHighlightType.Full;
						break;
				}
				for (int i = 0; i < menuItem.Parent.MenuItems.Count; i++)
					menuItem.Parent.MenuItems[i].Checked = false;
				menuItem.Checked = true;
			}
		}

		private void mnuAllowEdit_Click(object sender, System.EventArgs e)
		{
			this.mnuAllowEdit.Checked = !this.mnuAllowEdit.Checked;
			// Turns in-place label editing on or off, following the menu's new state.
			this.listView1.LabelEdit = this.mnuAllowEdit.Checked;
		}

		private void mnuAllowColReorder_Click(object sender, System.EventArgs e)
		{
			this.mnuAllowColReorder.Checked = !this.mnuAllowColReorder.Checked;
			// Turns header drag-reordering on or off, following the menu's new state.
			this.listView1.AllowColumnReorder = this.mnuAllowColReorder.Checked;
		}

		/// <summary>
		/// Drag-drop and sorting act as a pair. Either click sets both checks, then
		/// UpdateSortingPermission applies them.
		/// </summary>
		private void mnuDragDrop_Click(object sender, System.EventArgs e)
		{
			this.mnuDragDrop.Checked = true;
			this.mnuSorting.Checked = false;

			this.UpdateSortingPermission();
		}

		private void mnuSorting_Click(object sender, System.EventArgs e)
		{
			this.mnuDragDrop.Checked = false;
			this.mnuSorting.Checked = true;

			this.UpdateSortingPermission();
		}

		private void mnuAllowSelCheck_Click(object sender, System.EventArgs e)
		{
			this.mnuAllowSelCheck.Checked = !this.mnuAllowSelCheck.Checked;
			// Mirrors the toggle into the control's AllowSelectionCheck setting.
			this.listView1.AllowSelectionCheck = this.mnuAllowSelCheck.Checked;
		}

		/// <summary>
		/// Index 0 gives None, 2 MultiSimple, 3 MultiExtended, and anything else One. Select All is
		/// enabled only in the two multi modes.
		/// </summary>
		private void mnuSelectionClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem menuItem = sender as MenuItem;
				for (int i = 0; i < menuItem.Parent.MenuItems.Count; i++)
					menuItem.Parent.MenuItems[i].Checked = false;
				menuItem.Checked = true;

				SelectionMode selMode = SelectionMode.One;
				switch (menuItem.Index)
				{
					case 0:
						selMode = SelectionMode.None;
						this.mnuSelectAll.Enabled = false;
						break;
					case 2:
						selMode = SelectionMode.MultiSimple;
						this.mnuSelectAll.Enabled = true;
						break;
					case 3:
						selMode = SelectionMode.MultiExtended;
						this.mnuSelectAll.Enabled = true;
						break;
					default:
						selMode = SelectionMode.One;
						this.mnuSelectAll.Enabled = false;
						break;
				}
				this.listView1.SelectionMode = selMode;
			}
		}

		private void mnuSelectAll_Click(object sender, System.EventArgs e)
		{
			// Marks each item selected. This is reachable only while a multi-selection mode has
			// enabled the menu item.
			foreach (ListViewItem item in this.listView1.Items)
				item.Selected = true;
		}

		/// <summary>
		/// The menu item's index is used as the column index. The check always toggles, but the
		/// column's visibility changes only while the cursor is over the list view. The next Popup
		/// then re-syncs the checks with the real visibility.
		/// </summary>
		private void mnuColumnsClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem mi = sender as MenuItem;
				mi.Checked = !mi.Checked;
				if (this.listView1.ClientRectangle.Contains(this.listView1.PointToClient(Cursor.Position)))
				{
					this.listView1.Columns[mi.Index].Visible = mi.Checked;
				}
			}
		}

		private void mnuColumns_Popup(object sender, System.EventArgs e)
		{
			// Copies each column's visibility into the matching menu item. This relies on the menu
			// having at least as many items as there are columns; both have six.
			if (this.listView1.ClientRectangle.Contains(this.listView1.PointToClient(Cursor.Position)))
			{
				for (int i = 0; i < this.listView1.Columns.Count; i++)
					this.mnuColumns.MenuItems[i].Checked = this.listView1.Columns[i].Visible;
			}
		}

		private void mnuFadingEffectClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem menuItem = sender as MenuItem;
				for (int i = 0; i < menuItem.Parent.MenuItems.Count; i++)
					menuItem.Parent.MenuItems[i].Checked = false;
				menuItem.Checked = true;

				// Index 0 gives the Default effect, and any other index gives Office2007.
				if (menuItem.Index == 0)
					this.listView1.FadingEffect = LidorSystems.IntegralUI.FadingEffect.Default;
				else
					this.listView1.FadingEffect = LidorSystems.IntegralUI.FadingEffect.Office2007;
			}
		}

		private void mnuFadingSpeedClick(object sender, System.EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem menuItem = sender as MenuItem;
				for (int i = 0; i < menuItem.Parent.MenuItems.Count; i++)
					menuItem.Parent.MenuItems[i].Checked = false;
				menuItem.Checked = true;

				// Normal is kept for index 2 and any index not listed. 0, 1, 3 and 4 map to
				// VerySlow, Slow, Fast and VeryFast.
				LidorSystems.IntegralUI.FadingSpeed fs = LidorSystems.IntegralUI.FadingSpeed.Normal;
				switch (menuItem.Index)
				{
					case 0:
						fs = LidorSystems.IntegralUI.FadingSpeed.VerySlow;
						break;
					case 1:
						fs = LidorSystems.IntegralUI.FadingSpeed.Slow;
						break;
					case 3:
						fs = LidorSystems.IntegralUI.FadingSpeed.Fast;
						break;
					case 4:
						fs = LidorSystems.IntegralUI.FadingSpeed.VeryFast;
						break;
					default:
						break;
				}
				this.listView1.FadingSpeed = fs;
			}
		}

		private void mnuReset_Click(object sender, System.EventArgs e)
		{
			// Rebuilds columns and reloads the start folder. LoadDirectoryInListView reapplies the
			// current grouping or folder-first order.
			InitializeListView();
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Toggles markup mode and switches text rendering to anti-aliased for the markup. It then
		/// rebuilds everything, because columns and items pick up the mode only when they are
		/// created.
		/// </summary>
		private void mnuEncoding_Click(object sender, System.EventArgs e)
		{
			this.mnuEncoding.Checked = !this.mnuEncoding.Checked;
			this.listView1.SuspendUpdate();
			// For painting the subitem content with highest quality
			if (this.mnuEncoding.Checked)
				this.listView1.ItemFormatStyle.TextRendering = System.Drawing.Text.TextRenderingHint.AntiAlias;
			else
				this.listView1.ItemFormatStyle.TextRendering = System.Drawing.Text.TextRenderingHint.SystemDefault;
			InitializeListView();
			this.listView1.ResumeUpdate();

			// In grouped markup mode, the groups are rebuilt once more from the first checked
			// arrange key, with painting suspended.
			if (this.mnuEncoding.Checked && this.listView1.ShowGroups)
			{
				// CASE II: Sorting + grouping
				int shouldArrangeByIndex = -1;
				for (int i = 0; i < this.mnuGroup.MenuItems.Count; i++)
					if (this.mnuGroup.MenuItems[i].Checked)
					{
						shouldArrangeByIndex = i;
						break;
					}
				this.listView1.SuspendPaint();
				this.ArrangeItemsInGroups(shouldArrangeByIndex);
				this.listView1.ResumePaint();
			}
		}
	}
}
