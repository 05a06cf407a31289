/*
 * Demonstrates dragging items out of an IntegralUI ListBox into one of three swappable targets
 * inside targetPanel: three text boxes, a standard WinForms ListBox, or a second IntegralUI
 * ListBox kept in ctrlList. The option handlers write drag, drop, drop-marker, selection and
 * drag-drop-mode settings into the source list, and all of them except selection mode into
 * ctrlList as well. sampleList_ItemDrag starts a drag carrying either the selected item or the
 * selected collection. Each target's DragOver then picks Copy when Ctrl is held, Move otherwise,
 * or None, and its DragDrop reads the same data formats and performs the transfer. Every target
 * builder first disposes what targetPanel holds except ctrlList, clears it, then adds the new
 * control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LidorSystems.IntegralUI;
using LidorSystems.IntegralUI.Lists;
using LidorSystems.IntegralUI.Lists.Style;
using LidorSystems.IntegralUI.Lists.Collections;
using LidorSystems.IntegralUI.Collections;

namespace IULB_DragDrop
{
    /// <summary>
    /// Owns the source list, the target area and the option controls; the drag handlers read
    /// sampleList.DragDropMode, radioCustom or the target list's own mode to decide which data
    /// formats and rows to accept.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Designer container; Dispose releases it when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// Source list the user drags from; its events are wired in InitializeComponent, and its
        /// settings are copied into ctrlList when that target is rebuilt.
        /// </summary>
        private LidorSystems.IntegralUI.Lists.ListBox sampleList;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkAllowDrag;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radioStandardList;
        private System.Windows.Forms.RadioButton radioTextControl;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioCustom;
        private System.Windows.Forms.RadioButton radioPredefined;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.CheckBox checkAllowDrop;
        private System.Windows.Forms.CheckBox checkDropMarker;
        private System.Windows.Forms.RadioButton radioIntegralUIList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Host for whichever target is selected; the Intialize* target methods empty and refill
        /// it.
        /// </summary>
        private System.Windows.Forms.Panel targetPanel;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton radioSelMultiExtended;
        private System.Windows.Forms.RadioButton radioSelMultiSimple;
        private System.Windows.Forms.RadioButton radioSelOne;
        private System.Windows.Forms.RadioButton radioSelNone;
        /// <summary>
        /// Yellow label that the constructor fills with explanatory text.
        /// </summary>
        private System.Windows.Forms.Label info;

        // custom control
        private LidorSystems.IntegralUI.Lists.ListBox ctrlList = new LidorSystems.IntegralUI.Lists.ListBox();

        /// <summary>
        /// Designer setup must run first because InitializeList, IntializeTextControls and the info
        /// text all use controls it creates; the text boxes are the starting target, matching
        /// radioTextControl being checked in the designer.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            InitializeList();
            IntializeTextControls();
			
			info.Text = "IntegralUI ListBox comes with predefined (built-in) and custom drag-drop operations. " +
				"All standard drag-drop functionality is already built in ListBox. This allows you to drag-drop " +
				"items within the control or to drag-drop them in some outside control. All you need to do is to " +
				"set the AllowDrag and AllowDrop properties to true.\n\n";
			info.Text += "If the default drag-drop functionality doesn't meet your requiremenets, you can always create your own " +
				"custom drag-drop operation. The ListBox follows the standard guidelines from .NET Framework in creation of " +
				"drag-drop operation. By handling the ItemDrag event and overriding the DragOver and DragDrop events, " +
				"you can add your own custom scenario.";
        }
        
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread, drag and drop too.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Blocks in the message loop until the form closes.
            Application.Run(new Form1());
        }

        /// <summary>
        /// Standard dispose pattern: the container is released only when disposing is true, that is
        /// when called through Dispose rather than from a finalizer, while base.Dispose runs in
        /// both cases.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            LidorSystems.IntegralUI.Style.BackgroundProcessStyle backgroundProcessStyle1 = new LidorSystems.IntegralUI.Style.BackgroundProcessStyle();
            LidorSystems.IntegralUI.Style.ControlFormatStyle controlFormatStyle1 = new LidorSystems.IntegralUI.Style.ControlFormatStyle();
            LidorSystems.IntegralUI.Lists.Style.ListItemFormatStyle listItemFormatStyle1 = new LidorSystems.IntegralUI.Lists.Style.ListItemFormatStyle();
            LidorSystems.IntegralUI.Controls.Style.LabelEditStyle labelEditStyle1 = new LidorSystems.IntegralUI.Controls.Style.LabelEditStyle();
            LidorSystems.IntegralUI.Controls.Style.ToolTipStyle toolTipStyle1 = new LidorSystems.IntegralUI.Controls.Style.ToolTipStyle();
            this.sampleList = new LidorSystems.IntegralUI.Lists.ListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.radioSelMultiExtended = new System.Windows.Forms.RadioButton();
            this.radioSelMultiSimple = new System.Windows.Forms.RadioButton();
            this.radioSelOne = new System.Windows.Forms.RadioButton();
            this.radioSelNone = new System.Windows.Forms.RadioButton();
            this.checkDropMarker = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioIntegralUIList = new System.Windows.Forms.RadioButton();
            this.radioStandardList = new System.Windows.Forms.RadioButton();
            this.radioTextControl = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioCustom = new System.Windows.Forms.RadioButton();
            this.radioPredefined = new System.Windows.Forms.RadioButton();
            this.btnReset = new System.Windows.Forms.Button();
            this.checkAllowDrop = new System.Windows.Forms.CheckBox();
            this.checkAllowDrag = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.targetPanel = new System.Windows.Forms.Panel();
            this.info = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.sampleList)).BeginInit();
            this.panel1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // sampleList
            // 
            this.sampleList.AllowDrag = true;
            this.sampleList.AllowDrop = true;
            this.sampleList.BackgroundProcessStyle = backgroundProcessStyle1;
            // 
            // Content Panel
            // 
            this.sampleList.ContentPanel.BackColor = System.Drawing.Color.Transparent;
            this.sampleList.ContentPanel.Location = new System.Drawing.Point(3, 3);
            this.sampleList.ContentPanel.Name = "";
            this.sampleList.ContentPanel.Size = new System.Drawing.Size(202, 253);
            this.sampleList.ContentPanel.TabIndex = 3;
            this.sampleList.ContentPanel.TabStop = false;
            this.sampleList.Cursor = System.Windows.Forms.Cursors.Default;
            this.sampleList.FormatStyle = controlFormatStyle1;
            this.sampleList.ItemFormatStyle = listItemFormatStyle1;
            this.sampleList.LabelEditStyle = labelEditStyle1;
            this.sampleList.Location = new System.Drawing.Point(12, 29);
            this.sampleList.Name = "sampleList";
            this.sampleList.Size = new System.Drawing.Size(208, 259);
            this.sampleList.TabIndex = 0;
            this.sampleList.Text = "listBox1";
            this.sampleList.ToolTipStyle = toolTipStyle1;
            this.sampleList.DragOver += new System.Windows.Forms.DragEventHandler(this.OnIntegralUIList_DragOver);
            this.sampleList.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnIntegralUIList_DragDrop);
            this.sampleList.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.sampleList_ItemDrag);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.checkDropMarker);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.btnReset);
            this.panel1.Controls.Add(this.checkAllowDrop);
            this.panel1.Controls.Add(this.checkAllowDrag);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(466, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(172, 423);
            this.panel1.TabIndex = 2;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.radioSelMultiExtended);
            this.groupBox3.Controls.Add(this.radioSelMultiSimple);
            this.groupBox3.Controls.Add(this.radioSelOne);
            this.groupBox3.Controls.Add(this.radioSelNone);
            this.groupBox3.Location = new System.Drawing.Point(10, 81);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(150, 116);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Selection Mode";
            // 
            // radioSelMultiExtended
            // 
            this.radioSelMultiExtended.AutoSize = true;
            this.radioSelMultiExtended.Location = new System.Drawing.Point(9, 88);
            this.radioSelMultiExtended.Name = "radioSelMultiExtended";
            this.radioSelMultiExtended.Size = new System.Drawing.Size(95, 17);
            this.radioSelMultiExtended.TabIndex = 3;
            this.radioSelMultiExtended.Text = "Multi Extended";
            this.radioSelMultiExtended.UseVisualStyleBackColor = true;
            this.radioSelMultiExtended.CheckedChanged += new System.EventHandler(this.radioSelectionMode_CheckedChanged);
            // 
            // radioSelMultiSimple
            // 
            this.radioSelMultiSimple.AutoSize = true;
            this.radioSelMultiSimple.Location = new System.Drawing.Point(9, 65);
            this.radioSelMultiSimple.Name = "radioSelMultiSimple";
            this.radioSelMultiSimple.Size = new System.Drawing.Size(81, 17);
            this.radioSelMultiSimple.TabIndex = 2;
            this.radioSelMultiSimple.Text = "Multi Simple";
            this.radioSelMultiSimple.UseVisualStyleBackColor = true;
            this.radioSelMultiSimple.CheckedChanged += new System.EventHandler(this.radioSelectionMode_CheckedChanged);
            // 
            // radioSelOne
            // 
            this.radioSelOne.AutoSize = true;
            this.radioSelOne.Checked = true;
            this.radioSelOne.Location = new System.Drawing.Point(9, 42);
            this.radioSelOne.Name = "radioSelOne";
            this.radioSelOne.Size = new System.Drawing.Size(45, 17);
            this.radioSelOne.TabIndex = 1;
            this.radioSelOne.TabStop = true;
            this.radioSelOne.Text = "One";
            this.radioSelOne.UseVisualStyleBackColor = true;
            this.radioSelOne.CheckedChanged += new System.EventHandler(this.radioSelectionMode_CheckedChanged);
            // 
            // radioSelNone
            // 
            this.radioSelNone.AutoSize = true;
            this.radioSelNone.Location = new System.Drawing.Point(9, 19);
            this.radioSelNone.Name = "radioSelNone";
            this.radioSelNone.Size = new System.Drawing.Size(51, 17);
            this.radioSelNone.TabIndex = 0;
            this.radioSelNone.Text = "None";
            this.radioSelNone.UseVisualStyleBackColor = true;
            this.radioSelNone.CheckedChanged += new System.EventHandler(this.radioSelectionMode_CheckedChanged);
            // 
            // checkDropMarker
            // 
            this.checkDropMarker.AutoSize = true;
            this.checkDropMarker.Checked = true;
            this.checkDropMarker.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkDropMarker.Location = new System.Drawing.Point(19, 58);
            this.checkDropMarker.Name = "checkDropMarker";
            this.checkDropMarker.Size = new System.Drawing.Size(115, 17);
            this.checkDropMarker.TabIndex = 5;
            this.checkDropMarker.Text = "Show Drop Marker";
            this.checkDropMarker.UseVisualStyleBackColor = true;
            this.checkDropMarker.CheckedChanged += new System.EventHandler(this.checkDropMarker_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioIntegralUIList);
            this.groupBox2.Controls.Add(this.radioStandardList);
            this.groupBox2.Controls.Add(this.radioTextControl);
            this.groupBox2.Location = new System.Drawing.Point(10, 277);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(150, 93);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Choose Target";
            // 
            // radioIntegralUIList
            // 
            this.radioIntegralUIList.AutoSize = true;
            this.radioIntegralUIList.Location = new System.Drawing.Point(9, 65);
            this.radioIntegralUIList.Name = "radioIntegralUIList";
            this.radioIntegralUIList.Size = new System.Drawing.Size(108, 17);
            this.radioIntegralUIList.TabIndex = 3;
            this.radioIntegralUIList.Text = "IntegralUI ListBox";
            this.radioIntegralUIList.UseVisualStyleBackColor = true;
            this.radioIntegralUIList.CheckedChanged += new System.EventHandler(this.radioTargetControl_CheckedChanged);
            // 
            // radioStandardList
            // 
            this.radioStandardList.AutoSize = true;
            this.radioStandardList.Location = new System.Drawing.Point(9, 42);
            this.radioStandardList.Name = "radioStandardList";
            this.radioStandardList.Size = new System.Drawing.Size(105, 17);
            this.radioStandardList.TabIndex = 1;
            this.radioStandardList.Text = "Standard ListBox";
            this.radioStandardList.UseVisualStyleBackColor = true;
            this.radioStandardList.CheckedChanged += new System.EventHandler(this.radioTargetControl_CheckedChanged);
            // 
            // radioTextControl
            // 
            this.radioTextControl.AutoSize = true;
            this.radioTextControl.Checked = true;
            this.radioTextControl.Location = new System.Drawing.Point(9, 19);
            this.radioTextControl.Name = "radioTextControl";
            this.radioTextControl.Size = new System.Drawing.Size(87, 17);
            this.radioTextControl.TabIndex = 0;
            this.radioTextControl.TabStop = true;
            this.radioTextControl.Text = "Text Controls";
            this.radioTextControl.UseVisualStyleBackColor = true;
            this.radioTextControl.CheckedChanged += new System.EventHandler(this.radioTargetControl_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioCustom);
            this.groupBox1.Controls.Add(this.radioPredefined);
            this.groupBox1.Location = new System.Drawing.Point(10, 203);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(150, 68);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Drag Drop Mode";
            // 
            // radioCustom
            // 
            this.radioCustom.AutoSize = true;
            this.radioCustom.Location = new System.Drawing.Point(9, 42);
            this.radioCustom.Name = "radioCustom";
            this.radioCustom.Size = new System.Drawing.Size(60, 17);
            this.radioCustom.TabIndex = 1;
            this.radioCustom.Text = "Custom";
            this.radioCustom.UseVisualStyleBackColor = true;
            this.radioCustom.CheckedChanged += new System.EventHandler(this.radioDragDropMode_CheckedChanged);
            // 
            // radioPredefined
            // 
            this.radioPredefined.AutoSize = true;
            this.radioPredefined.Checked = true;
            this.radioPredefined.Location = new System.Drawing.Point(9, 19);
            this.radioPredefined.Name = "radioPredefined";
            this.radioPredefined.Size = new System.Drawing.Size(76, 17);
            this.radioPredefined.TabIndex = 0;
            this.radioPredefined.TabStop = true;
            this.radioPredefined.Text = "Predefined";
            this.radioPredefined.UseVisualStyleBackColor = true;
            this.radioPredefined.CheckedChanged += new System.EventHandler(this.radioDragDropMode_CheckedChanged);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(10, 387);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(150, 23);
            this.btnReset.TabIndex = 2;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // checkAllowDrop
            // 
            this.checkAllowDrop.AutoSize = true;
            this.checkAllowDrop.Checked = true;
            this.checkAllowDrop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkAllowDrop.Location = new System.Drawing.Point(19, 35);
            this.checkAllowDrop.Name = "checkAllowDrop";
            this.checkAllowDrop.Size = new System.Drawing.Size(77, 17);
            this.checkAllowDrop.TabIndex = 1;
            this.checkAllowDrop.Text = "Allow Drop";
            this.checkAllowDrop.UseVisualStyleBackColor = true;
            this.checkAllowDrop.CheckedChanged += new System.EventHandler(this.checkAllowDrop_CheckedChanged);
            // 
            // checkAllowDrag
            // 
            this.checkAllowDrag.AutoSize = true;
            this.checkAllowDrag.Checked = true;
            this.checkAllowDrag.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkAllowDrag.Location = new System.Drawing.Point(19, 12);
            this.checkAllowDrag.Name = "checkAllowDrag";
            this.checkAllowDrag.Size = new System.Drawing.Size(77, 17);
            this.checkAllowDrag.TabIndex = 0;
            this.checkAllowDrag.Text = "Allow Drag";
            this.checkAllowDrag.UseVisualStyleBackColor = true;
            this.checkAllowDrag.CheckedChanged += new System.EventHandler(this.checkAllowDrag_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Source";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(237, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Target";
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(8, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(450, 2);
            this.label3.TabIndex = 5;
            this.label3.Text = "Target";
            // 
            // targetPanel
            // 
            this.targetPanel.Location = new System.Drawing.Point(226, 29);
            this.targetPanel.Name = "targetPanel";
            this.targetPanel.Size = new System.Drawing.Size(232, 259);
            this.targetPanel.TabIndex = 6;
            // 
            // info
            // 
            this.info.BackColor = System.Drawing.Color.LightYellow;
            this.info.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.info.Location = new System.Drawing.Point(12, 292);
            this.info.Name = "info";
            this.info.Size = new System.Drawing.Size(446, 126);
            this.info.TabIndex = 7;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(638, 423);
            this.Controls.Add(this.info);
            this.Controls.Add(this.targetPanel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.sampleList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IntegralUI ListBox - Drag Drop Operations";
            ((System.ComponentModel.ISupportInitialize)(this.sampleList)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Fills the source list with 50 items named Item 1 to Item 50 and replaces any existing
        /// ones, so Reset restores items that earlier moves took out.
        /// </summary>
        private void InitializeList()
        {
            ListBoxItem item = null;
            // Batches the clear and the 50 adds into one refresh instead of one per change; the
            // ResumeUpdate below must always follow.
            sampleList.SuspendUpdate();
            sampleList.Items.Clear();
            for (int i = 1; i <= 50; i++)
            {
                item = new ListBoxItem("Item " + i.ToString());
                sampleList.Items.Add(item);
            }
            sampleList.ResumeUpdate();
        }

        /// <summary>
        /// Builds the starting target: three rows of a label plus a drop-enabled text box, stacked
        /// top to bottom.
        /// </summary>
        private void IntializeTextControls()
        {
            // The old target controls are disposed as they leave; ctrlList is kept and shown again.
            for (int i = targetPanel.Controls.Count - 1; i >= 0; i--)
                if (targetPanel.Controls[i] != ctrlList)
                    targetPanel.Controls[i].Dispose();
            // Clear detaches ctrlList without disposing it, so the same instance can be shown
            // again later.
            targetPanel.Controls.Clear();

            // Top-left of the current row; only its Y changes as rows are added.
            Point point = new Point(5, 5);
            Label label = null;          
            TextBox textbox = null;

            // Three rows, labelled Text 0 to Text 2.
            for (int i = 0; i < 3; i++)
            {
                label = new Label();
                label.AutoSize = true;
                label.Location = point;
                label.Text = "Text " + i.ToString();
                targetPanel.Controls.Add(label);

                textbox = new TextBox();
                textbox.AllowDrop = true;
                // Width fills the panel to the right of the label: with the designer's panel width
                // of 232 and a 40-pixel label, the box is 232 - 40 - 12 = 180 wide and runs from x
                // 47 to 227, leaving 5 pixels at the right edge.
                textbox.Size = new Size(targetPanel.Width - label.Width - 12, 22);
                // Centres the box vertically on the label row: if the box is 20 high and the label
                // 13, the offset is (20 - 13) / 2 = 3 by integer division, so the box starts 3
                // pixels above the label.
                textbox.Location = new Point(label.Right + 2, point.Y - (textbox.Height - label.Height) / 2);
                // Both handlers are needed: DragOver sets the effect that DragDrop later reads,
                // and AllowDrop above lets the box receive these events at all.
                textbox.DragOver += new DragEventHandler(OnTextControl_DragOver);
                textbox.DragDrop += new DragEventHandler(OnTextControl_DragDrop);
                targetPanel.Controls.Add(textbox);

                // The next row begins 10 pixels below this text box.
                point.Y = textbox.Bottom + 10;
            }
        }

        /// <summary>
        /// Builds a standard WinForms ListBox target that fills the panel, holding 50 strings named
        /// Target Item 1 to Target Item 50.
        /// </summary>
        private void IntializeStandardList()
        {
            // The old target controls are disposed as they leave; ctrlList is kept and shown again.
            for (int i = targetPanel.Controls.Count - 1; i >= 0; i--)
                if (targetPanel.Controls[i] != ctrlList)
                    targetPanel.Controls[i].Dispose();
            // Same teardown as the text-box target.
            targetPanel.Controls.Clear();

            // A new list is made on every switch, so anything dropped into the previous one is
            // lost with it.
            System.Windows.Forms.ListBox ctrl = new System.Windows.Forms.ListBox();
            ctrl.AllowDrop = true;
            ctrl.Dock = DockStyle.Fill;
            ctrl.DragOver += new DragEventHandler(OnStandardList_DragOver);
            ctrl.DragDrop += new DragEventHandler(OnStandardList_DragDrop);
            for (int i = 1; i <= 50; i++)
            {
                // Items are plain strings; drops into this list insert the dragged item's Text,
                // not the item itself.
                ctrl.Items.Add("Target Item " + i.ToString());
            }

            targetPanel.Controls.Add(ctrl);
        }

        /// <summary>
        /// Shows ctrlList as the target, refilled with 50 fresh items; the same instance is reused
        /// across switches.
        /// </summary>
        private void IntializeIntegralUIList()
        {
            // The old target controls are disposed as they leave; ctrlList is kept and shown again.
            for (int i = targetPanel.Controls.Count - 1; i >= 0; i--)
                if (targetPanel.Controls[i] != ctrlList)
                    targetPanel.Controls[i].Dispose();
            targetPanel.Controls.Clear();

            // Copies the source list's current settings so the target starts out matching the
            // option panel; selection mode is not copied.
            ctrlList.AllowDrag = sampleList.AllowDrag;
            ctrlList.AllowDrop = sampleList.AllowDrop;
            ctrlList.DragDropMode = sampleList.DragDropMode;
            ctrlList.ShowDropMarker = sampleList.ShowDropMarker;

            ctrlList.Dock = DockStyle.Fill;            
            // Removing before adding keeps exactly one subscription per event however often this
            // target is chosen; removing a handler that is not subscribed does nothing.
            ctrlList.DragOver -= new DragEventHandler(OnIntegralUIList_DragOver);
            ctrlList.DragDrop -= new DragEventHandler(OnIntegralUIList_DragDrop);
            ctrlList.DragOver += new DragEventHandler(OnIntegralUIList_DragOver);
            ctrlList.DragDrop += new DragEventHandler(OnIntegralUIList_DragDrop);
          
            // Batches the clear and refill into one refresh, matched by ResumeUpdate below.
            ctrlList.SuspendUpdate();
            ctrlList.Items.Clear();
            ListBoxItem item = null;
            for (int i = 1; i <= 50; i++)
            {
                item = new ListBoxItem("Target Item " + i.ToString());
                ctrlList.Items.Add(item);
            }
            ctrlList.ResumeUpdate();

            targetPanel.Controls.Add(ctrlList);
        }

        /// <summary>
        /// Applies to both lists, including ctrlList while it is not shown, so it already matches
        /// when it is displayed later.
        /// </summary>
        private void checkAllowDrag_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox ctrl = (CheckBox)sender;
            sampleList.AllowDrag = ctrl.Checked;
            ctrlList.AllowDrag = ctrl.Checked;
        }

        /// <summary>
        /// Same pattern as Allow Drag, applied to receiving drops.
        /// </summary>
        private void checkAllowDrop_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox ctrl = (CheckBox)sender;
            sampleList.AllowDrop = ctrl.Checked;
            ctrlList.AllowDrop = ctrl.Checked;
        }

        /// <summary>
        /// Toggles the insertion marker on both IntegralUI lists.
        /// </summary>
        private void checkDropMarker_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox ctrl = (CheckBox)sender;
            sampleList.ShowDropMarker = ctrl.Checked;
            ctrlList.ShowDropMarker = ctrl.Checked;
        }

        /// <summary>
        /// Maps the clicked radio to a SelectionMode for the source list only; that mode also
        /// decides what sampleList_ItemDrag puts on the drag, and None starts no drag there.
        /// </summary>
        private void radioSelectionMode_CheckedChanged(object sender, System.EventArgs e)
        {
            RadioButton ctrl = (RadioButton)sender;
            if (ctrl == radioSelNone)
                sampleList.SelectionMode = SelectionMode.None;
            else if (ctrl == radioSelOne)
                sampleList.SelectionMode = SelectionMode.One;
            else if (ctrl == radioSelMultiSimple)
                sampleList.SelectionMode = SelectionMode.MultiSimple;
            else if (ctrl == radioSelMultiExtended)
                sampleList.SelectionMode = SelectionMode.MultiExtended;
        }

        /// <summary>
        /// Any sender other than radioPredefined selects Custom, and the mode is then copied to
        /// ctrlList; the text-box and standard-list handlers read sampleList's mode, while the
        /// IntegralUI handlers read the target list's own mode.
        /// </summary>
        private void radioDragDropMode_CheckedChanged(object sender, System.EventArgs e)
        {
            RadioButton ctrl = (RadioButton)sender;
            if (ctrl == radioPredefined)
                sampleList.DragDropMode = DragDropMode.Predefined;
            else
                sampleList.DragDropMode = DragDropMode.Custom;

            ctrlList.DragDropMode = sampleList.DragDropMode;
        }

        private void radioTargetControl_CheckedChanged(object sender, System.EventArgs e)
        {
            RadioButton ctrl = (RadioButton)sender;
            // CheckedChanged also fires for the radio being unchecked; returning here means the
            // target is rebuilt once, for the newly checked radio only.
            if (!ctrl.Checked)
                return;
            if (ctrl == radioTextControl)
                IntializeTextControls();
            else if (ctrl == radioStandardList)
                IntializeStandardList();
            else if (ctrl == radioIntegralUIList)
                IntializeIntegralUIList();
        }

        /// <summary>
        /// Rebuilds the source items and the text-box target, then restores every option to its
        /// designer default.
        /// </summary>
        private void btnReset_Click(object sender, System.EventArgs e)
        {
            InitializeList();
            IntializeTextControls();

            // Each assignment raises CheckedChanged only when the value actually changes, and
            // those handlers push the value into the lists; if the text-box target was already
            // selected, the last line raises nothing and the rebuild above stands.
            checkAllowDrag.Checked = true;
            checkAllowDrop.Checked = true;
            checkDropMarker.Checked = true;
            radioSelOne.Checked = true;
            radioPredefined.Checked = true;
            radioTextControl.Checked = true;
        }

        // DragOver event
        // This event will be fired by target control, to estimate items movement (copy or move)
        private void OnTextControl_DragOver(object sender, DragEventArgs e)
        {
            bool allowDragDrop = false;

            // Reads the source list's mode: in Custom mode a ListBoxItem or ListBoxItemCollection
            // is accepted, otherwise only ObjectCollection data is.
            DragDropMode mode = sampleList.DragDropMode;
            if (mode == DragDropMode.Custom)
            {
                if (e.Data.GetDataPresent(typeof(ListBoxItemCollection)) ||
                    e.Data.GetDataPresent(typeof(ListBoxItem)))
                {
                    allowDragDrop = true;
                }
            }
            else
            {
                if (e.Data.GetDataPresent(typeof(ObjectCollection)))
                {
                    allowDragDrop = true;
                }
            }

            if (allowDragDrop)
            {
                // KeyState bit 8 is the Ctrl key. Copy needs Ctrl held and the source allowing
                // Copy; every other accepted case becomes Move, which the drop handler treats as
                // taking the item out of its list.
                if (((e.KeyState & 8) == 8) && ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.Move;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        // DragDrop event
        // This event will be fired by target control, to perform custom drag-drop operation
        private void OnTextControl_DragDrop(object sender, DragEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            ObjectCollection items = null;
            ListBoxItem item = null;

            // Normalises the three possible data formats into one ObjectCollection, wrapping a
            // single item in a new collection; the formats are tested in order, so a
            // ListBoxItemCollection wins when several are present.
            if (e.Data.GetDataPresent(typeof(ListBoxItemCollection)))
            {
                items = (ObjectCollection)e.Data.GetData(typeof(ListBoxItemCollection));
            }
            else if (e.Data.GetDataPresent(typeof(ListBoxItem)))
            {
                item = (ListBoxItem)e.Data.GetData(typeof(ListBoxItem));
                items = new ObjectCollection();
                items.Add(item);
            }
            else if (e.Data.GetDataPresent(typeof(ObjectCollection)))
            {
                items = (ObjectCollection)e.Data.GetData(typeof(ObjectCollection));
            }

            // Nothing happens when none of the formats is present.
            if (items != null)
            {
                // The effect set by DragOver decides the outcome; any other effect leaves the text
                // unchanged.
                if (e.Effect == DragDropEffects.Copy)
                {
                    foreach (object obj in items)
                    {
                        if (obj is ListBoxItem)
                        {
                            item = (ListBoxItem)obj;
                            // Appends with a comma separator: dropping Item 3 and then Item 7 into
                            // an empty box gives "Item 3, Item 7".
                            if (textBox.Text != "")
                                textBox.Text += ", ";
                            textBox.Text += item.Text;
                        }
                    }
                }
                else if (e.Effect == DragDropEffects.Move)
                {
                    // Each pass takes the first entry out of items, so the loop ends once the
                    // collection is empty; item.Remove then takes the item out of its source list,
                    // which is what makes this a move.
                    while (items.Count > 0)
                    {
                        if (items[0] is ListBoxItem)
                        {
                            item = (ListBoxItem)items[0];
                            if (textBox.Text != "")
                                textBox.Text += ", ";
                            textBox.Text += item.Text;
                            items.RemoveAt(0);
                            item.Remove();
                        }
                    }
                }
            }
        }

        private void OnStandardList_DragOver(object sender, DragEventArgs e)
        {
            System.Windows.Forms.ListBox targetList = (System.Windows.Forms.ListBox)sender;
            // Drag coordinates arrive in screen space and are converted to the list's client space
            // for hit-testing against item rectangles.
            Point mousePos = targetList.PointToClient(new Point(e.X, e.Y));
            bool allowDragDrop = false;
            int targetItemIndex;

            DragDropMode mode = sampleList.DragDropMode;
            if (mode == DragDropMode.Custom)
            {
                if (e.Data.GetDataPresent(typeof(ListBoxItemCollection)) ||
                    e.Data.GetDataPresent(typeof(ListBoxItem)))
                {
                    allowDragDrop = true;
                }
            }
            else
            {
                if (e.Data.GetDataPresent(typeof(ObjectCollection)))
                {
                    allowDragDrop = true;
                }
            }

            if (allowDragDrop)
            {
                // radioCustom is the option that sets sampleList.DragDropMode to Custom.
                if (radioCustom.Checked)
                {
                    // Item will be added to target control only if index is odd
                    targetItemIndex = FindTargetItemIndex(targetList, mousePos);
                    // FindTargetItemIndex returns -1 when the pointer is over no row, and -1 % 2
                    // is -1 in C#, so empty space below the rows passes this test and the drop
                    // handler then appends; over row 4 the remainder is 0 and the drop is refused.
                    if (targetItemIndex % 2 != 0)
                    {
                        if (((e.KeyState & 8) == 8) && ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
                            e.Effect = DragDropEffects.Copy;
                        else
                            e.Effect = DragDropEffects.Move;
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                else
                {
                    // Outside custom mode any row accepts the drop, with the same Ctrl-for-copy
                    // rule.
                    if (((e.KeyState & 8) == 8) && ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
                        e.Effect = DragDropEffects.Copy;
                    else
                        e.Effect = DragDropEffects.Move;
                }
            }
            else
                e.Effect = DragDropEffects.None;
        }

        private void OnStandardList_DragDrop(object sender, DragEventArgs e)
        {
            System.Windows.Forms.ListBox targetList = (System.Windows.Forms.ListBox)sender;
            Point mousePos = targetList.PointToClient(new Point(e.X, e.Y));
            ObjectCollection items = null;
            ListBoxItem item = null;

            // Same format normalisation as the text-box drop.
            if (e.Data.GetDataPresent(typeof(ListBoxItemCollection)))
            {
                items = (ObjectCollection)e.Data.GetData(typeof(ListBoxItemCollection));
            }
            else if (e.Data.GetDataPresent(typeof(ListBoxItem)))
            {
                item = (ListBoxItem)e.Data.GetData(typeof(ListBoxItem));
                items = new ObjectCollection();
                items.Add(item);
            }
            else if (e.Data.GetDataPresent(typeof(ObjectCollection)))
            {
                items = (ObjectCollection)e.Data.GetData(typeof(ObjectCollection));
            }

            if (items != null)
            {
                // Row under the pointer, or -1, which makes the drops below append.
                int dropPos = FindTargetItemIndex(targetList, mousePos);

                if (e.Effect == DragDropEffects.Copy)
                {
                    foreach (object obj in items)
                    {
                        if (obj is ListBoxItem)
                        {
                            item = (ListBoxItem)obj;
                            // Incrementing dropPos keeps the dragged order: three items dropped on
                            // row 5 land at 5, 6 and 7, pushing the old row 5 down to 8.
                            if (dropPos >= 0)
                                targetList.Items.Insert(dropPos++, item.Text);
                            else
                                targetList.Items.Add(item.Text);
                        }
                    }
                }
                else if (e.Effect == DragDropEffects.Move)
                {
                    // Same loop shape as the text-box move: after its text is inserted here, each
                    // pass removes the first entry from items and the item from its source list.
                    while (items.Count > 0)
                    {
                        if (items[0] is ListBoxItem)
                        {
                            item = (ListBoxItem)items[0];
                            if (dropPos >= 0)
                                targetList.Items.Insert(dropPos++, item.Text);
                            else
                                targetList.Items.Add(item.Text);
                            items.RemoveAt(0);
                            item.Remove();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Linear scan in the list's client coordinates for the first row whose rectangle contains
        /// the point; returns -1 when none does, for example below the last row or on an empty
        /// list.
        /// </summary>
        private int FindTargetItemIndex(System.Windows.Forms.ListBox listBox, Point mousePos)
        {
            for (int index = 0; index < listBox.Items.Count; index++)
            {
                if (listBox.GetItemRectangle(index).Contains(mousePos))
                {
                    return index;
                }
            }

            return -1;
        }

        // ItemDrag event
        // This event will be fired by source control (IntegralUI ListBox), to initiate drag-drop operation
        private void sampleList_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
        {
            // Only left-button drags start an operation.
            if (e.Button == MouseButtons.Left)
            {
                // The payload's type follows the selection mode: a collection for the multi modes,
                // the single selected item for One. No case covers None, so no drag starts then;
                // the target handlers test for both types for this reason.
                switch (sampleList.SelectionMode)
                {
                    case SelectionMode.MultiSimple:
                    case SelectionMode.MultiExtended:
                        sampleList.DoDragDrop(sampleList.SelectedItems, DragDropEffects.All);
                        break;

                    case SelectionMode.One:
                        sampleList.DoDragDrop(sampleList.SelectedItem, DragDropEffects.All);
                        break;
                }
            }           
        }

        // DragOver event
        // This event will be fired by target control, to estimate items movement in your scenario only
        private void OnIntegralUIList_DragOver(object sender, DragEventArgs e)
        {
            LidorSystems.IntegralUI.Lists.ListBox targetList = (LidorSystems.IntegralUI.Lists.ListBox)sender;
            // Hit-testing uses ContentPanel coordinates, the same space GetItemAt is given here
            // and in the drop handler.
            Point mousePos = targetList.ContentPanel.PointToClient(new Point(e.X, e.Y));

            // This handler sets no effect outside Custom mode.
            if (targetList.DragDropMode == DragDropMode.Custom)
            {
                if (e.Data.GetDataPresent(typeof(ListBoxItemCollection)) ||
                    e.Data.GetDataPresent(typeof(ListBoxItem)))
                {
                    ListBoxItem item = targetList.GetItemAt(mousePos);
                    // Only rows with an odd Index accept the drop, such as the second row with
                    // Index 1; empty space gives a null item and is refused, unlike with the
                    // standard-list target.
                    if (item != null && (item.Index % 2 != 0))
                    {
                        if (((e.KeyState & 8) == 8) && ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
                            e.Effect = DragDropEffects.Copy;
                        else
                            e.Effect = DragDropEffects.Move;
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                else
                    e.Effect = DragDropEffects.None;
            }
        }

        // DragDrop event
        // This event will be fired by target control, to perform custom drag-drop operation
        private void OnIntegralUIList_DragDrop(object sender, DragEventArgs e)
        {
            LidorSystems.IntegralUI.Lists.ListBox targetList = (LidorSystems.IntegralUI.Lists.ListBox)sender;
            Point mousePos = targetList.ContentPanel.PointToClient(new Point(e.X, e.Y));

            // Handles drops only in Custom mode, read from the target list itself.
            if (targetList.DragDropMode == DragDropMode.Custom)
            {
                if (e.Data.GetDataPresent(typeof(ListBoxItemCollection)))
                {
                    ListBoxItemCollection items = (ListBoxItemCollection)e.Data.GetData(typeof(ListBoxItemCollection));
                    LidorSystems.IntegralUI.Lists.ListBox sourceControl = null;
                    // The source list is taken from the first item's Parent, so every item in the
                    // collection is treated as coming from that one list.
                    if (items.Count > 0)
                        sourceControl = items[0].Parent;

                    ListBoxItem dropPosition = targetList.GetItemAt(mousePos);

                    // Suspending layout for both Source and Target
                    if (sourceControl != targetList)
                    {
                        // When source and target differ, both lists are batched so neither
                        // repaints during the transfer; each Suspend here is matched by a Resume
                        // after it.
                        sourceControl.SuspendUpdate();
                        targetList.SuspendUpdate();
                    }
                    else
                        targetList.SuspendUpdate();

                    if (dropPosition == null) // no drop position, simply add items in the target list
                    {
                        if (e.Effect == DragDropEffects.Copy)
                        {
                            foreach (ListBoxItem item in items)
                            {
                                // Clones leave the source items where they are.
                                targetList.Items.Add(item.Clone());
                            }
                        }
                        else if (e.Effect == DragDropEffects.Move)
                        {
                            // Within one list, a move to empty space sends each item to the end;
                            // the Contains check skips entries not in this list.
                            if (sourceControl == targetList)
                            {
                                foreach (ListBoxItem item in items)
                                {
                                    if (targetList.Items.Contains(item))
                                        targetList.Items.SetChildIndex(item, targetList.Items.Count);
                                }                                
                            }
                            else
                            {
                                // The loop ends only once items is empty, so each pass must take
                                // the first entry out of the collection.
                                while (items.Count > 0)
                                {
                                    targetList.Items.Add(items[0]);
                                    items[0].Remove();
                                }
                            }
                        }
                    }
                    else
                    {
                        // GetDropPos turns the row under the pointer into an insert index; a
                        // negative result means append.
                        int pos = targetList.GetDropPos(dropPosition, mousePos);
                        if (e.Effect == DragDropEffects.Copy)
                        {
                            foreach (ListBoxItem item in items)
                            {
                                // pos++ places the copies one after another in dragged order.
                                if (pos >= 0)
                                    targetList.Items.Insert(pos++, item.Clone());
                                else
                                    targetList.Items.Add(item.Clone());
                            }
                        }
                        else if (e.Effect == DragDropEffects.Move)
                        {
                            // we need to take pre-remove positions into consideration
                            // so that insert positions are not skewed
                            if (sourceControl == targetList)
                            {
                                // The drop index was measured while the moved item was still in
                                // the list. If the item sits above the drop row, every later row
                                // shifts up by one once it leaves. For example, an item at index 2
                                // dropped at pos 6 belongs at 5. Each item's own index is compared
                                // just before it moves, and incrementing pos keeps the dragged order.
                                foreach (ListBoxItem item in items)
                                {
                                    if (pos > item.Index)
                                        pos--;
                                    if (pos >= 0)
                                        targetList.Items.SetChildIndex(item, pos++);
                                    else
                                        targetList.Items.SetChildIndex(item, targetList.Items.Count);
                                }
                            }
                            else
                            {
                                // As in the branch above, the loop runs until items is empty;
                                // entries go in one after another from pos.
                                while (items.Count > 0)
                                {
                                    if (pos >= 0)
                                        targetList.Items.Insert(pos++, items[0]);
                                    else
                                        targetList.Items.Add(items[0]);
                                }
                            }
                        }
                    }

                    // Resuming layout for both Source and Target
                    if (sourceControl != targetList)
                    {
                        sourceControl.ResumeUpdate();
                        targetList.ResumeUpdate();
                    }
                    else
                        targetList.ResumeUpdate();
                }
                else if (e.Data.GetDataPresent(typeof(ListBoxItem)))
                {
                    // Single-item payload, as sent when the source is in SelectionMode.One.
                    ListBoxItem item = (ListBoxItem)e.Data.GetData(typeof(ListBoxItem));
                    LidorSystems.IntegralUI.Lists.ListBox sourceControl = item.Parent;
                    ListBoxItem dropPosition = targetList.GetItemAt(mousePos);

                    // Suspending layout for both Source and Target
                    if (sourceControl != targetList)
                    {
                        sourceControl.SuspendUpdate();
                        targetList.SuspendUpdate();
                    }
                    else
                        targetList.SuspendUpdate();

                    if (e.Effect == DragDropEffects.Copy)
                    {
                        // Copy works on a clone, so the original stays in its list.
                        item = (ListBoxItem)item.Clone();                        
                    }

                    if (dropPosition == null) // no drop position, simply add item in the target list
                    {
                        if (sourceControl == targetList)
                        {
                            // Moving within the same list to empty space sends the item to the
                            // end.
                            if (targetList.Items.Contains(item))
                                targetList.Items.SetChildIndex(item, targetList.Items.Count);
                        }
                        else
                            targetList.Items.Add(item);
                    }
                    else
                    {
                        // The item leaves its current list before pos is read, so the index from
                        // GetDropPos is counted without it.
                        item.Remove();
                        int pos = targetList.GetDropPos(dropPosition, mousePos);
                        // A negative pos appends the item.
                        if (pos >= 0)
                            targetList.Items.Insert(pos, item);
                        else
                            targetList.Items.Add(item);
                    }

                    // Resuming layout for both Source and Target
                    if (sourceControl != targetList)
                    {
                        sourceControl.ResumeUpdate();
                        targetList.ResumeUpdate();
                    }
                    else
                        targetList.ResumeUpdate();
                }
            }
        }
    }
}
