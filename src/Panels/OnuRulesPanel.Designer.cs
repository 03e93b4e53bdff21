namespace SharedControls.Panels {
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using SharedControls.Panels.Graphical;

	partial class OnuRulesPanel {
		private IContainer components;
		private Button ButtonDown;
		private Button ButtonUp;
		private Button ButtonDuplicate;
		private Button ButtonAdd;
		private Button ButtonDelete;
		private Button ButtonModify;
		private Label LabelCurrentRules;
		private ListBox ListBoxCurrentRules;
		private OnuPortMapControl OnuPortMapMain;
		private Panel PanelPortMap;
		private Label LabelRuleOperations;
		private Panel panelFlags;
		private Label LabelFlagsHint;
		private Button ButtonApplyFlags;
		private CheckBox CheckBoxResumeTraffic;
		private CheckBox CheckBoxStopTraffic;
		private Label LabelFlags;

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.ButtonDown = new Button();
			this.ButtonUp = new Button();
			this.ButtonDuplicate = new Button();
			this.ButtonAdd = new Button();
			this.ButtonDelete = new Button();
			this.ButtonModify = new Button();
			this.LabelCurrentRules = new Label();
			this.ListBoxCurrentRules = new ListBox();
			this.PanelPortMap = new Panel();
			this.LabelRuleOperations = new Label();
			this.panelFlags = new Panel();
			this.LabelFlagsHint = new Label();
			this.ButtonApplyFlags = new Button();
			this.CheckBoxResumeTraffic = new CheckBox();
			this.CheckBoxStopTraffic = new CheckBox();
			this.LabelFlags = new Label();
			this.OnuPortMapMain = new OnuPortMapControl();
			this.PanelPortMap.SuspendLayout();
			this.panelFlags.SuspendLayout();
			this.SuspendLayout();

			this.ButtonDown.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ButtonDown.Font = new Font("Marlett", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(2)));
			this.ButtonDown.Location = new Point(486, 349);
			this.ButtonDown.Name = "ButtonDown";
			this.ButtonDown.Size = new Size(28, 20);
			this.ButtonDown.TabIndex = 17;
			this.ButtonDown.Text = "6";
			this.ButtonDown.Click += new System.EventHandler(this.ButtonDown_Click);

			this.ButtonUp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ButtonUp.Font = new Font("Marlett", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(2)));
			this.ButtonUp.Location = new Point(452, 349);
			this.ButtonUp.Name = "ButtonUp";
			this.ButtonUp.Size = new Size(28, 20);
			this.ButtonUp.TabIndex = 16;
			this.ButtonUp.Text = "5";
			this.ButtonUp.Click += new System.EventHandler(this.ButtonUp_Click);

			this.ButtonDuplicate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ButtonDuplicate.Location = new Point(371, 349);
			this.ButtonDuplicate.Name = "ButtonDuplicate";
			this.ButtonDuplicate.Size = new Size(75, 20);
			this.ButtonDuplicate.TabIndex = 15;
			this.ButtonDuplicate.Text = "Duplicate";
			this.ButtonDuplicate.Click += new System.EventHandler(this.ButtonDuplicate_Click);

			this.ButtonAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ButtonAdd.Location = new Point(209, 349);
			this.ButtonAdd.Name = "ButtonAdd";
			this.ButtonAdd.Size = new Size(75, 20);
			this.ButtonAdd.TabIndex = 13;
			this.ButtonAdd.Text = "Add";
			this.ButtonAdd.Click += new System.EventHandler(this.ButtonAdd_Click);

			this.ButtonDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ButtonDelete.Location = new Point(290, 349);
			this.ButtonDelete.Name = "ButtonDelete";
			this.ButtonDelete.Size = new Size(75, 20);
			this.ButtonDelete.TabIndex = 14;
			this.ButtonDelete.Text = "Delete";
			this.ButtonDelete.Click += new System.EventHandler(this.ButtonDelete_Click);

			this.ButtonModify.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ButtonModify.Location = new Point(128, 349);
			this.ButtonModify.Name = "ButtonModify";
			this.ButtonModify.Size = new Size(75, 20);
			this.ButtonModify.TabIndex = 12;
			this.ButtonModify.Text = "Modify";
			this.ButtonModify.Click += new System.EventHandler(this.ButtonModify_Click);

			this.LabelCurrentRules.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LabelCurrentRules.Location = new Point(3, 158);
			this.LabelCurrentRules.Name = "LabelCurrentRules";
			this.LabelCurrentRules.Size = new Size(252, 16);
			this.LabelCurrentRules.TabIndex = 18;
			this.LabelCurrentRules.Text = "Current Rules:";
			this.LabelCurrentRules.TextAlign = ContentAlignment.MiddleLeft;

			this.ListBoxCurrentRules.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.ListBoxCurrentRules.HorizontalScrollbar = true;
			this.ListBoxCurrentRules.IntegralHeight = false;
			this.ListBoxCurrentRules.Location = new Point(3, 177);
			this.ListBoxCurrentRules.Name = "ListBoxCurrentRules";
			this.ListBoxCurrentRules.Size = new Size(511, 166);
			this.ListBoxCurrentRules.TabIndex = 19;
			this.ListBoxCurrentRules.DoubleClick += new System.EventHandler(this.ButtonModify_Click);

			this.PanelPortMap.AutoScroll = true;
			this.PanelPortMap.BackColor = SystemColors.Window;
			this.PanelPortMap.BorderStyle = BorderStyle.Fixed3D;
			this.PanelPortMap.Controls.Add(this.OnuPortMapMain);
			this.PanelPortMap.Location = new Point(3, 3);
			this.PanelPortMap.Name = "PanelPortMap";
			this.PanelPortMap.Size = new Size(252, 152);
			this.PanelPortMap.TabIndex = 20;

			this.LabelRuleOperations.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.LabelRuleOperations.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LabelRuleOperations.Location = new Point(3, 349);
			this.LabelRuleOperations.Name = "LabelRuleOperations";
			this.LabelRuleOperations.Size = new Size(100, 20);
			this.LabelRuleOperations.TabIndex = 21;
			this.LabelRuleOperations.Text = "Rule Operations:";
			this.LabelRuleOperations.TextAlign = ContentAlignment.MiddleLeft;

			this.panelFlags.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.panelFlags.Controls.Add(this.LabelFlagsHint);
			this.panelFlags.Controls.Add(this.ButtonApplyFlags);
			this.panelFlags.Controls.Add(this.CheckBoxResumeTraffic);
			this.panelFlags.Controls.Add(this.CheckBoxStopTraffic);
			this.panelFlags.Controls.Add(this.LabelFlags);
			this.panelFlags.Location = new Point(261, 3);
			this.panelFlags.Name = "panelFlags";
			this.panelFlags.Size = new Size(253, 152);
			this.panelFlags.TabIndex = 22;

			this.LabelFlagsHint.Location = new Point(7, 22);
			this.LabelFlagsHint.Name = "LabelFlagsHint";
			this.LabelFlagsHint.Size = new Size(204, 32);
			this.LabelFlagsHint.TabIndex = 6;
			this.LabelFlagsHint.Text = "The following actions will take place when you click \"Apply\"";
			this.LabelFlagsHint.TextAlign = ContentAlignment.MiddleLeft;

			this.ButtonApplyFlags.Location = new Point(3, 103);
			this.ButtonApplyFlags.Name = "ButtonApplyFlags";
			this.ButtonApplyFlags.Size = new Size(108, 23);
			this.ButtonApplyFlags.TabIndex = 9;
			this.ButtonApplyFlags.Text = "Apply Flags Only";
			this.ButtonApplyFlags.Click += new System.EventHandler(this.ButtonApplyFlags_Click);

			this.CheckBoxResumeTraffic.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.CheckBoxResumeTraffic.Location = new Point(3, 77);
			this.CheckBoxResumeTraffic.Name = "CheckBoxResumeTraffic";
			this.CheckBoxResumeTraffic.Size = new Size(224, 20);
			this.CheckBoxResumeTraffic.TabIndex = 8;
			this.CheckBoxResumeTraffic.Text = "Resume Traffic After Message Send";
			this.CheckBoxResumeTraffic.CheckedChanged += new System.EventHandler(this.CheckBoxFlags_CheckedChanged);

			this.CheckBoxStopTraffic.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.CheckBoxStopTraffic.Location = new Point(3, 57);
			this.CheckBoxStopTraffic.Name = "CheckBoxStopTraffic";
			this.CheckBoxStopTraffic.Size = new Size(224, 20);
			this.CheckBoxStopTraffic.TabIndex = 7;
			this.CheckBoxStopTraffic.Text = "Stop Traffic Before Message Send";
			this.CheckBoxStopTraffic.CheckedChanged += new System.EventHandler(this.CheckBoxFlags_CheckedChanged);

			this.LabelFlags.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.LabelFlags.Location = new Point(3, 2);
			this.LabelFlags.Name = "LabelFlags";
			this.LabelFlags.Size = new Size(124, 16);
			this.LabelFlags.TabIndex = 5;
			this.LabelFlags.Text = "Options on Apply:";
			this.LabelFlags.TextAlign = ContentAlignment.MiddleLeft;

			this.OnuPortMapMain.Location = new Point(0, 0);
			this.OnuPortMapMain.Name = "OnuPortMapMain";
			this.OnuPortMapMain.Size = new Size(114, 50);
			this.OnuPortMapMain.SuggestedSize = new Size(0, 0);
			this.OnuPortMapMain.TabIndex = 0;
			this.OnuPortMapMain.SelectionChanged += new System.EventHandler(this.OnuPortMapMain_SelectionChanged);

			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.panelFlags);
			this.Controls.Add(this.LabelRuleOperations);
			this.Controls.Add(this.PanelPortMap);
			this.Controls.Add(this.LabelCurrentRules);
			this.Controls.Add(this.ListBoxCurrentRules);
			this.Controls.Add(this.ButtonDown);
			this.Controls.Add(this.ButtonUp);
			this.Controls.Add(this.ButtonDuplicate);
			this.Controls.Add(this.ButtonAdd);
			this.Controls.Add(this.ButtonDelete);
			this.Controls.Add(this.ButtonModify);
			this.Name = "OnuRulesPanel";
			this.Size = new Size(517, 372);
			this.Layout += new LayoutEventHandler(this.OnuRuleEditor_Layout);
			this.PanelPortMap.ResumeLayout(false);
			this.panelFlags.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
