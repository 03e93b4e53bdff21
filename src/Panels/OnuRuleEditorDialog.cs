/*
 * Modal dialog that edits one ONU rule: its action, precedence, volatile flag, action parameter
 * and an ordered list of match clauses. On Load, PopulateInitial fills the choice lists from Port,
 * a fresh RuleType instance is created if no Rule was supplied, and PopulateFromRule copies the
 * rule into the controls. The suspendEvents flag keeps the selection handlers idle while lists are
 * filled programmatically. Each clause lives as the Tag of a list view row. OK writes the controls
 * back into Rule, replacing its clauses with the rows in list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;

using System.Data;
using Utilities;
using Microsoft.Win32;
using SharedControls;

namespace SharedControls.Panels
{
public class OnuRuleEditorDialog : Form
{
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.ColumnHeader ColumnHeaderOp;
	private System.Windows.Forms.Button ButtonDown;
	private System.Windows.Forms.ColumnHeader ColumnHeaderValue;
	private System.Windows.Forms.Button ButtonUp;
	private System.Windows.Forms.Button ButtonDelete;
	private System.Windows.Forms.ColumnHeader ColumnHeaderField;
	private System.Windows.Forms.Button ButtonAdd;
	private System.Windows.Forms.Button ButtonCancel;
	private System.Windows.Forms.Button ButtonOk;
	private System.Windows.Forms.Label LabelValueHex;
	private SpinnerWithUnits SpinnerValue;
	private System.Windows.Forms.ComboBox ComboBoxOp;
	private System.Windows.Forms.ComboBox ComboBoxField;
	private System.Windows.Forms.Label LabelValue;
	private System.Windows.Forms.Label LabelOp;
	private System.Windows.Forms.Label LabelField;
	private System.Windows.Forms.ListView ListViewMain;
	private SpinnerWithUnits SpinnerQueue;
	private System.Windows.Forms.CheckBox CheckBoxVolatile;
	private System.Windows.Forms.Label LabelQueue;
	private System.Windows.Forms.Panel PanelDestination;
	private SpinnerWithUnits SpinnerQueueGroup;
	private System.Windows.Forms.Label LabelQueueGroup;
	private System.Windows.Forms.ComboBox ComboBoxPri;
	private System.Windows.Forms.Label LabelPri;
	private System.Windows.Forms.ComboBox ComboBoxAction;
	private System.Windows.Forms.Label LabelRuleParams;
	private System.Windows.Forms.Label LabelClauses;
	private SpinnerWithUnits SpinnerSingleVal;
	private System.Windows.Forms.Label LabelSingleVal;
	private System.Windows.Forms.Label LabelAction;
	private System.Windows.Forms.Panel PanelSingleVal;


	// True if should not react to events
	private bool suspendEvents;

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if ( disposing ) {
			if(components != null) {
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnuRuleEditorDialog));
		this.ColumnHeaderOp = new System.Windows.Forms.ColumnHeader();
		this.ButtonDown = new System.Windows.Forms.Button();
		this.ColumnHeaderValue = new System.Windows.Forms.ColumnHeader();
		this.ButtonUp = new System.Windows.Forms.Button();
		this.ButtonDelete = new System.Windows.Forms.Button();
		this.ColumnHeaderField = new System.Windows.Forms.ColumnHeader();
		this.ButtonAdd = new System.Windows.Forms.Button();
		this.ButtonCancel = new System.Windows.Forms.Button();
		this.ButtonOk = new System.Windows.Forms.Button();
		this.LabelValueHex = new System.Windows.Forms.Label();
		this.ComboBoxOp = new System.Windows.Forms.ComboBox();
		this.ComboBoxField = new System.Windows.Forms.ComboBox();
		this.LabelValue = new System.Windows.Forms.Label();
		this.LabelOp = new System.Windows.Forms.Label();
		this.LabelField = new System.Windows.Forms.Label();
		this.ListViewMain = new System.Windows.Forms.ListView();
		this.CheckBoxVolatile = new System.Windows.Forms.CheckBox();
		this.LabelQueue = new System.Windows.Forms.Label();
		this.PanelDestination = new System.Windows.Forms.Panel();
		this.LabelQueueGroup = new System.Windows.Forms.Label();
		this.ComboBoxPri = new System.Windows.Forms.ComboBox();
		this.LabelPri = new System.Windows.Forms.Label();
		this.ComboBoxAction = new System.Windows.Forms.ComboBox();
		this.LabelRuleParams = new System.Windows.Forms.Label();
		this.LabelClauses = new System.Windows.Forms.Label();
		this.LabelSingleVal = new System.Windows.Forms.Label();
		this.LabelAction = new System.Windows.Forms.Label();
		this.PanelSingleVal = new System.Windows.Forms.Panel();
		this.SpinnerValue = new SpinnerWithUnits();
		this.SpinnerQueue = new SpinnerWithUnits();
		this.SpinnerQueueGroup = new SpinnerWithUnits();
		this.SpinnerSingleVal = new SpinnerWithUnits();
		this.PanelDestination.SuspendLayout();
		this.PanelSingleVal.SuspendLayout();
		this.SuspendLayout();
		// 
		// ColumnHeaderOp
		// 
		this.ColumnHeaderOp.Text = "Operator";
		this.ColumnHeaderOp.Width = 85;
		// 
		// ButtonDown
		// 
		this.ButtonDown.Font = new System.Drawing.Font("Marlett", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
		this.ButtonDown.Location = new System.Drawing.Point(356, 148);
		this.ButtonDown.Name = "ButtonDown";
		this.ButtonDown.Size = new System.Drawing.Size(24, 20);
		this.ButtonDown.TabIndex = 31;
		this.ButtonDown.Text = "6";
		this.ButtonDown.Click += new System.EventHandler(this.ButtonDown_Click);
		// 
		// ColumnHeaderValue
		// 
		this.ColumnHeaderValue.Text = "Value";
		this.ColumnHeaderValue.Width = 132;
		// 
		// ButtonUp
		// 
		this.ButtonUp.Font = new System.Drawing.Font("Marlett", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
		this.ButtonUp.Location = new System.Drawing.Point(328, 148);
		this.ButtonUp.Name = "ButtonUp";
		this.ButtonUp.Size = new System.Drawing.Size(24, 20);
		this.ButtonUp.TabIndex = 30;
		this.ButtonUp.Text = "5";
		this.ButtonUp.Click += new System.EventHandler(this.ButtonUp_Click);
		// 
		// ButtonDelete
		// 
		this.ButtonDelete.Location = new System.Drawing.Point(264, 148);
		this.ButtonDelete.Name = "ButtonDelete";
		this.ButtonDelete.Size = new System.Drawing.Size(60, 20);
		this.ButtonDelete.TabIndex = 29;
		this.ButtonDelete.Text = "Delete";
		this.ButtonDelete.Click += new System.EventHandler(this.ButtonDelete_Click);
		// 
		// ColumnHeaderField
		// 
		this.ColumnHeaderField.Text = "Field Select";
		this.ColumnHeaderField.Width = 138;
		// 
		// ButtonAdd
		// 
		this.ButtonAdd.Location = new System.Drawing.Point(200, 148);
		this.ButtonAdd.Name = "ButtonAdd";
		this.ButtonAdd.Size = new System.Drawing.Size(60, 20);
		this.ButtonAdd.TabIndex = 28;
		this.ButtonAdd.Text = "Add";
		this.ButtonAdd.Click += new System.EventHandler(this.ButtonAdd_Click);
		// 
		// ButtonCancel
		// 
		this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.ButtonCancel.Location = new System.Drawing.Point(304, 277);
		this.ButtonCancel.Name = "ButtonCancel";
		this.ButtonCancel.Size = new System.Drawing.Size(75, 23);
		this.ButtonCancel.TabIndex = 34;
		this.ButtonCancel.Text = "Cancel";
		// 
		// ButtonOk
		// 
		this.ButtonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.ButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.ButtonOk.Location = new System.Drawing.Point(223, 277);
		this.ButtonOk.Name = "ButtonOk";
		this.ButtonOk.Size = new System.Drawing.Size(75, 23);
		this.ButtonOk.TabIndex = 32;
		this.ButtonOk.Text = "OK";
		this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
		// 
		// LabelValueHex
		// 
		this.LabelValueHex.Location = new System.Drawing.Point(240, 124);
		this.LabelValueHex.Name = "LabelValueHex";
		this.LabelValueHex.Size = new System.Drawing.Size(16, 20);
		this.LabelValueHex.TabIndex = 12;
		this.LabelValueHex.Text = "0x";
		this.LabelValueHex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// ComboBoxOp
		// 
		this.ComboBoxOp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.ComboBoxOp.Location = new System.Drawing.Point(76, 148);
		this.ComboBoxOp.Name = "ComboBoxOp";
		this.ComboBoxOp.Size = new System.Drawing.Size(120, 21);
		this.ComboBoxOp.TabIndex = 26;
		// 
		// ComboBoxField
		// 
		this.ComboBoxField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.ComboBoxField.Location = new System.Drawing.Point(76, 124);
		this.ComboBoxField.Name = "ComboBoxField";
		this.ComboBoxField.Size = new System.Drawing.Size(120, 21);
		this.ComboBoxField.TabIndex = 25;
		// 
		// LabelValue
		// 
		this.LabelValue.Location = new System.Drawing.Point(200, 124);
		this.LabelValue.Name = "LabelValue";
		this.LabelValue.Size = new System.Drawing.Size(36, 20);
		this.LabelValue.TabIndex = 15;
		this.LabelValue.Text = "Value:";
		this.LabelValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// LabelOp
		// 
		this.LabelOp.Location = new System.Drawing.Point(4, 148);
		this.LabelOp.Name = "LabelOp";
		this.LabelOp.Size = new System.Drawing.Size(68, 21);
		this.LabelOp.TabIndex = 17;
		this.LabelOp.Text = "Operator:";
		this.LabelOp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// LabelField
		// 
		this.LabelField.Location = new System.Drawing.Point(4, 124);
		this.LabelField.Name = "LabelField";
		this.LabelField.Size = new System.Drawing.Size(68, 21);
		this.LabelField.TabIndex = 14;
		this.LabelField.Text = "Field Select:";
		this.LabelField.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// ListViewMain
		// 
		this.ListViewMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.ListViewMain.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.ColumnHeaderField,
																						this.ColumnHeaderOp,
																						this.ColumnHeaderValue});
		this.ListViewMain.FullRowSelect = true;
		this.ListViewMain.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
		this.ListViewMain.HideSelection = false;
		this.ListViewMain.Location = new System.Drawing.Point(4, 172);
		this.ListViewMain.MultiSelect = false;
		this.ListViewMain.Name = "ListViewMain";
		this.ListViewMain.Size = new System.Drawing.Size(375, 99);
		this.ListViewMain.TabIndex = 33;
		this.ListViewMain.UseCompatibleStateImageBehavior = false;
		this.ListViewMain.View = System.Windows.Forms.View.Details;
		this.ListViewMain.SelectedIndexChanged += new System.EventHandler(this.ListViewMain_SelectedIndexChanged);
		// 
		// CheckBoxVolatile
		// 
		this.CheckBoxVolatile.Location = new System.Drawing.Point(172, 48);
		this.CheckBoxVolatile.Name = "CheckBoxVolatile";
		this.CheckBoxVolatile.Size = new System.Drawing.Size(72, 21);
		this.CheckBoxVolatile.TabIndex = 22;
		this.CheckBoxVolatile.Text = "Volatile";
		// 
		// LabelQueue
		// 
		this.LabelQueue.Location = new System.Drawing.Point(136, 0);
		this.LabelQueue.Name = "LabelQueue";
		this.LabelQueue.Size = new System.Drawing.Size(48, 20);
		this.LabelQueue.TabIndex = 0;
		this.LabelQueue.Text = "Queue:";
		this.LabelQueue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// PanelDestination
		// 
		this.PanelDestination.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.SpinnerQueue,
																					   this.LabelQueue,
																					   this.SpinnerQueueGroup,
																					   this.LabelQueueGroup});
		this.PanelDestination.Location = new System.Drawing.Point(4, 72);
		this.PanelDestination.Name = "PanelDestination";
		this.PanelDestination.Size = new System.Drawing.Size(288, 24);
		this.PanelDestination.TabIndex = 23;
		this.PanelDestination.Visible = false;
		// 
		// LabelQueueGroup
		// 
		this.LabelQueueGroup.Location = new System.Drawing.Point(0, 0);
		this.LabelQueueGroup.Name = "LabelQueueGroup";
		this.LabelQueueGroup.Size = new System.Drawing.Size(72, 20);
		this.LabelQueueGroup.TabIndex = 0;
		this.LabelQueueGroup.Text = "UNI Port:";
		this.LabelQueueGroup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// ComboBoxPri
		// 
		this.ComboBoxPri.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.ComboBoxPri.Location = new System.Drawing.Point(76, 48);
		this.ComboBoxPri.Name = "ComboBoxPri";
		this.ComboBoxPri.Size = new System.Drawing.Size(88, 21);
		this.ComboBoxPri.TabIndex = 21;
		// 
		// LabelPri
		// 
		this.LabelPri.Location = new System.Drawing.Point(4, 48);
		this.LabelPri.Name = "LabelPri";
		this.LabelPri.Size = new System.Drawing.Size(72, 21);
		this.LabelPri.TabIndex = 13;
		this.LabelPri.Text = "Precedence:";
		this.LabelPri.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// ComboBoxAction
		// 
		this.ComboBoxAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.ComboBoxAction.Location = new System.Drawing.Point(76, 24);
		this.ComboBoxAction.Name = "ComboBoxAction";
		this.ComboBoxAction.Size = new System.Drawing.Size(216, 21);
		this.ComboBoxAction.TabIndex = 16;
		this.ComboBoxAction.SelectedIndexChanged += new System.EventHandler(this.ComboBoxAction_SelectedIndexChanged);
		// 
		// LabelRuleParams
		// 
		this.LabelRuleParams.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.LabelRuleParams.Location = new System.Drawing.Point(4, 4);
		this.LabelRuleParams.Name = "LabelRuleParams";
		this.LabelRuleParams.Size = new System.Drawing.Size(252, 16);
		this.LabelRuleParams.TabIndex = 19;
		this.LabelRuleParams.Text = "Rule Parameters:";
		this.LabelRuleParams.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// LabelClauses
		// 
		this.LabelClauses.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.LabelClauses.Location = new System.Drawing.Point(4, 104);
		this.LabelClauses.Name = "LabelClauses";
		this.LabelClauses.Size = new System.Drawing.Size(212, 16);
		this.LabelClauses.TabIndex = 20;
		this.LabelClauses.Text = "Rule Clauses:";
		this.LabelClauses.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// LabelSingleVal
		// 
		this.LabelSingleVal.Location = new System.Drawing.Point(0, 0);
		this.LabelSingleVal.Name = "LabelSingleVal";
		this.LabelSingleVal.Size = new System.Drawing.Size(56, 20);
		this.LabelSingleVal.TabIndex = 0;
		this.LabelSingleVal.Text = "VID:";
		this.LabelSingleVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// LabelAction
		// 
		this.LabelAction.Location = new System.Drawing.Point(4, 24);
		this.LabelAction.Name = "LabelAction";
		this.LabelAction.Size = new System.Drawing.Size(72, 21);
		this.LabelAction.TabIndex = 18;
		this.LabelAction.Text = "Action:";
		this.LabelAction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// PanelSingleVal
		// 
		this.PanelSingleVal.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.SpinnerSingleVal,
																					 this.LabelSingleVal});
		this.PanelSingleVal.Location = new System.Drawing.Point(4, 72);
		this.PanelSingleVal.Name = "PanelSingleVal";
		this.PanelSingleVal.Size = new System.Drawing.Size(304, 24);
		this.PanelSingleVal.TabIndex = 24;
		this.PanelSingleVal.Visible = false;
		// 
		// SpinnerValue
		// 
		this.SpinnerValue.Hexadecimal = true;
		this.SpinnerValue.Increment = new System.Decimal(new int[] {
																	   1,
																	   0,
																	   0,
																	   0});
		this.SpinnerValue.Location = new System.Drawing.Point(256, 124);
		this.SpinnerValue.Maximum = new System.Decimal(new int[] {
																	 -1,
																	 -1,
																	 0,
																	 0});
		this.SpinnerValue.Minimum = new System.Decimal(new int[] {
																	 0,
																	 0,
																	 0,
																	 0});
		this.SpinnerValue.Multiplier = new System.Decimal(new int[] {
																		10,
																		0,
																		0,
																		65536});
		this.SpinnerValue.Name = "SpinnerValue";
		this.SpinnerValue.Size = new System.Drawing.Size(124, 21);
		this.SpinnerValue.TabIndex = 27;
		this.SpinnerValue.UnitsLabelWidth = 0;
		this.SpinnerValue.Value = new System.Decimal(new int[] {
																   0,
																   0,
																   0,
																   0});
		// 
		// SpinnerQueue
		// 
		this.SpinnerQueue.Increment = new System.Decimal(new int[] {
																	   1,
																	   0,
																	   0,
																	   0});
		this.SpinnerQueue.Location = new System.Drawing.Point(184, 0);
		this.SpinnerQueue.Maximum = new System.Decimal(new int[] {
																	 255,
																	 0,
																	 0,
																	 0});
		this.SpinnerQueue.Minimum = new System.Decimal(new int[] {
																	 0,
																	 0,
																	 0,
																	 0});
		this.SpinnerQueue.Multiplier = new System.Decimal(new int[] {
																		10,
																		0,
																		0,
																		65536});
		this.SpinnerQueue.Name = "SpinnerQueue";
		this.SpinnerQueue.Size = new System.Drawing.Size(56, 21);
		this.SpinnerQueue.TabIndex = 1;
		this.SpinnerQueue.UnitsLabelWidth = 0;
		this.SpinnerQueue.Value = new System.Decimal(new int[] {
																   0,
																   0,
																   0,
																   0});
		// 
		// SpinnerQueueGroup
		// 
		this.SpinnerQueueGroup.Increment = new System.Decimal(new int[] {
																			1,
																			0,
																			0,
																			0});
		this.SpinnerQueueGroup.Location = new System.Drawing.Point(72, 0);
		this.SpinnerQueueGroup.Maximum = new System.Decimal(new int[] {
																		  255,
																		  0,
																		  0,
																		  0});
		this.SpinnerQueueGroup.Minimum = new System.Decimal(new int[] {
																		  0,
																		  0,
																		  0,
																		  0});
		this.SpinnerQueueGroup.Multiplier = new System.Decimal(new int[] {
																			 10,
																			 0,
																			 0,
																			 65536});
		this.SpinnerQueueGroup.Name = "SpinnerQueueGroup";
		this.SpinnerQueueGroup.Size = new System.Drawing.Size(56, 21);
		this.SpinnerQueueGroup.TabIndex = 0;
		this.SpinnerQueueGroup.UnitsLabelWidth = 0;
		this.SpinnerQueueGroup.Value = new System.Decimal(new int[] {
																		0,
																		0,
																		0,
																		0});
		// 
		// SpinnerSingleVal
		// 
		this.SpinnerSingleVal.Increment = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
		this.SpinnerSingleVal.Location = new System.Drawing.Point(72, 0);
		this.SpinnerSingleVal.Maximum = new System.Decimal(new int[] {
																		 65535,
																		 0,
																		 0,
																		 0});
		this.SpinnerSingleVal.Minimum = new System.Decimal(new int[] {
																		 0,
																		 0,
																		 0,
																		 0});
		this.SpinnerSingleVal.Multiplier = new System.Decimal(new int[] {
																			10,
																			0,
																			0,
																			65536});
		this.SpinnerSingleVal.Name = "SpinnerSingleVal";
		this.SpinnerSingleVal.Size = new System.Drawing.Size(56, 21);
		this.SpinnerSingleVal.TabIndex = 1;
		this.SpinnerSingleVal.UnitsLabelWidth = 0;
		this.SpinnerSingleVal.Value = new System.Decimal(new int[] {
																	   0,
																	   0,
																	   0,
																	   0});
		// 
		// OnuRuleEditorDialog
		// 
		this.AcceptButton = this.ButtonOk;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.ButtonCancel;
		this.ClientSize = new System.Drawing.Size(384, 306);
		this.Controls.Add(this.ButtonDown);
		this.Controls.Add(this.ButtonUp);
		this.Controls.Add(this.ButtonDelete);
		this.Controls.Add(this.ButtonAdd);
		this.Controls.Add(this.ButtonCancel);
		this.Controls.Add(this.ButtonOk);
		this.Controls.Add(this.LabelValueHex);
		this.Controls.Add(this.SpinnerValue);
		this.Controls.Add(this.ComboBoxOp);
		this.Controls.Add(this.ComboBoxField);
		this.Controls.Add(this.LabelValue);
		this.Controls.Add(this.LabelOp);
		this.Controls.Add(this.LabelField);
		this.Controls.Add(this.ListViewMain);
		this.Controls.Add(this.CheckBoxVolatile);
		this.Controls.Add(this.PanelDestination);
		this.Controls.Add(this.ComboBoxPri);
		this.Controls.Add(this.LabelPri);
		this.Controls.Add(this.ComboBoxAction);
		this.Controls.Add(this.LabelRuleParams);
		this.Controls.Add(this.LabelClauses);
		this.Controls.Add(this.LabelAction);
		this.Controls.Add(this.PanelSingleVal);
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "OnuRuleEditorDialog";
		this.ShowInTaskbar = false;
		this.Text = "Edit ONU Rule";
		this.Load += new System.EventHandler(this.OnuRuleEditorDialog_Load);
		this.PanelDestination.ResumeLayout(false);
		this.PanelSingleVal.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	/// <summary>
	/// Get or set the rule to be represented by this dialog.
	/// </summary>
	public IOnuRule Rule { get; set; }

	public Type RuleType { get; set; }

	public Type ClauseType { get; set; }

	public IOnuPortInfo Port { get; set; }

	/// <summary>
	/// ruleType and clauseType are instantiated through Activator.CreateInstance, so each needs a
	/// public parameterless constructor and must implement IOnuRule or IOnuRuleClause respectively.
	/// Rule and Port are left null here for the caller to set before the dialog loads.
	/// </summary>
	public OnuRuleEditorDialog(Type ruleType, Type clauseType)
	{
		InitializeComponent();

		Rule = null;
		Port = null;
		RuleType = ruleType;
		ClauseType = clauseType;
	}

	private void PopulateInitial()
	{
		// Without a port nothing is listed, since the supported actions and field selectors both
		// come from Port.
		if (Port == null) {
			return;
		}

		suspendEvents = true;

		ComboBoxAction.BeginUpdate();
		foreach (OnuRuleAction ruleAction in Enum.GetValues(typeof(OnuRuleAction))) {
			// Only actions supported for this port number and product, and having a nice name, are
			// offered, so a loaded rule's action may be missing from the list.
			if (OnuRuleCommon.IsSupported(Port.PortNum, Port.Onu.ProductId, ruleAction)) {
				string niceName = OnuRuleCommon.GetNiceName(ruleAction);
				if (niceName != null) {
					ComboBoxAction.Items.Add(new TaggedObject(niceName, ruleAction));
				}
			}
		}
		ComboBoxAction.EndUpdate();

		ComboBoxPri.BeginUpdate();
		// Sixteen levels, 0 to 15, where the item index equals the value; PopulateFromRule selects
		// by index and ButtonOk reads SelectedIndex back as the precedence.
		for (int i = 0; i <= 15; i++) {
			ComboBoxPri.Items.Add(i.ToString());
		}
		ComboBoxPri.EndUpdate();

		ComboBoxField.BeginUpdate();
		// Item order matches Port.Fields indices, because a clause's FieldSelect is simply the
		// combo box index.
		for (int i = 0; i < Port.Fields.Count; i++) {
			ComboBoxField.Items.Add(new NamedObject<IOnuFieldSelector>(Port.Fields[i],
				Port.Fields[i].ToString(i)));
		}
		ComboBoxField.EndUpdate();

		ComboBoxOp.BeginUpdate();
		foreach (FilterOperator filterOperator in Enum.GetValues(typeof(FilterOperator))) {
			ComboBoxOp.Items.Add(new TaggedObject(FilterRulesCommon.GetFilterOperatorSymbol(filterOperator),
				filterOperator));
		}
		ComboBoxOp.EndUpdate();

		suspendEvents = false;
	}

	private void PopulateFromRule()
	{
		suspendEvents = true;

		foreach (TaggedObject taggedObject in ComboBoxAction.Items) {
			if (Rule.Action == (OnuRuleAction) taggedObject.Tag) {
				ComboBoxAction.SelectedItem = taggedObject;
				break;
			}
		}
		// A stored precedence outside 0 to 15 is out of range for SelectedIndex, and WinForms
		// throws ArgumentOutOfRangeException.
		ComboBoxPri.SelectedIndex = Rule.Precedence;
		CheckBoxVolatile.Checked = (Rule.Flags & OnuRuleFlags.Volatile) != 0;
		// ActionParameter packs a group in the high byte and a queue in the low byte: 0x0203 gives
		// group 2, queue 3. For EPON queue-destination rules the stored group is one above the
		// shown UNI port, so 0x0203 shows port 1, and ButtonOk adds the one back.
		SpinnerQueueGroup.Value = ((Rule.ActionParameter & 0xFF00) >> 8);
		SpinnerQueue.Value = Rule.ActionParameter & 0xFF;
		if (OnuRuleCommon.GetRuleParameterType(Rule.Action) == OnuRuleParameterTypes.QueueDestination &&
			Port.PortType == PortType.Epon &&
			SpinnerQueueGroup.Value >= 1) {
			SpinnerQueueGroup.Value--;
		}
		// The same whole parameter also feeds the single-value spinner; which panel is visible
		// decides which reading ButtonOk writes back.
		SpinnerSingleVal.Value = Rule.ActionParameter;

		ListViewMain.BeginUpdate();
		foreach (IOnuRuleClause clause in Rule.Clauses) {
			AddClauseToList(clause);
		}
		ListViewMain.EndUpdate();

		if (ListViewMain.Items.Count > 0) {
			ListViewMain.Items[0].Selected = true;
		}

		suspendEvents = false;

		// Called directly once events are re-enabled, so the visible parameter panel and the
		// clause editors match the loaded rule.
		ComboBoxAction_SelectedIndexChanged(this, EventArgs.Empty);
		ListViewMain_SelectedIndexChanged(this, EventArgs.Empty);
	}

	private void OnuRuleEditorDialog_Load(object pSender, EventArgs e)
	{
		PopulateInitial();

		if (Rule == null) {
			Rule = (IOnuRule) Activator.CreateInstance(RuleType);
		}

		PopulateFromRule();
	}

	private void ListViewMain_SelectedIndexChanged(object pSender, EventArgs e)
	{
		if (suspendEvents) {
			return;
		}

		// Selecting a row copies its clause into the editors; editing them later does not change
		// that row, since Add builds a new clause.
		if (ListViewMain.SelectedItems.Count > 0) {
			IOnuRuleClause onuRuleClause = (IOnuRuleClause) ListViewMain.SelectedItems[0].Tag;
			SetCurrentClause(onuRuleClause);
		}
	}

	private void ButtonAdd_Click(object pSender, EventArgs e)
	{
		IOnuRuleClause currentClause = GetCurrentClause();
		if (currentClause != null) {
			AddClauseToList(currentClause);
		}
	}

	private void ButtonDelete_Click(object pSender, EventArgs e)
	{
		if (ListViewMain.SelectedItems.Count > 0) {
			int index = ListViewMain.SelectedIndices[0];
			// After removal the row that moved into this index, the next one, is selected;
			// deleting the last row leaves nothing selected.
			ListViewMain.Items.RemoveAt(index);
			if (index < ListViewMain.Items.Count) {
				ListViewMain.Items[index].Selected = true;
			}
		}
	}

	private void ButtonUp_Click(object sender, EventArgs e)
	{
		if (ListViewMain.SelectedItems.Count > 0) {
			int index = ListViewMain.SelectedIndices[0];
			if (index > 0) {
				ListViewItem temp = ListViewMain.Items[index];
				// The neighbour is cloned because the original item is still in the collection
				// when written into the new slot; the saved item then fills the vacated one and
				// stays selected.
				ListViewMain.Items[index] = (ListViewItem) ListViewMain.Items[index - 1].Clone();
				ListViewMain.Items[index - 1] = temp;
				ListViewMain.Items[index - 1].Selected = true;
			}
		}
	}

	private void ButtonDown_Click(object sender, EventArgs e)
	{
		if (ListViewMain.SelectedItems.Count > 0) {
			int index = ListViewMain.SelectedIndices[0];
			if (index < ListViewMain.Items.Count - 1) {
				ListViewItem temp = ListViewMain.Items[index];
				ListViewMain.Items[index] = (ListViewItem) ListViewMain.Items[index + 1].Clone();
				ListViewMain.Items[index + 1] = temp;
				ListViewMain.Items[index + 1].Selected = true;
			}
		}
	}

	private void AddClauseToList(IOnuRuleClause pClause)
	{
		// FieldSelect indexes Port.Fields; the match value is shown in hex, for example 26 as
		// 0x1A.
		string field = Port.Fields[pClause.FieldSelect].ToString(pClause.FieldSelect);
		string op = FilterRulesCommon.GetFilterOperatorSymbol(pClause.Operator);
		string value = "0x" + pClause.MatchValue.ToString("X");
		ListViewItem listViewItem = new ListViewItem(new string[]
												{field, op, value});
		listViewItem.Tag = pClause;
		ListViewMain.Items.Add(listViewItem);
	}

	private IOnuRuleClause GetCurrentClause()
	{
		// Returns null while field or operator is unselected, which makes Add do nothing.
		if (ComboBoxField.SelectedIndex < 0 || ComboBoxOp.SelectedIndex < 0) {
			return null;
		}
		IOnuRuleClause clause = (IOnuRuleClause) Activator.CreateInstance(ClauseType);
		clause.FieldSelect = (byte) ComboBoxField.SelectedIndex;
		clause.Operator = (FilterOperator) ((TaggedObject) ComboBoxOp.SelectedItem).Tag;
		clause.MatchValue = (ulong) SpinnerValue.Value;
		return clause;
	}

	private void SetCurrentClause(IOnuRuleClause pClause)
	{
		ComboBoxField.SelectedIndex = pClause.FieldSelect;
		foreach (TaggedObject taggedObject in ComboBoxOp.Items) {
			if (pClause.Operator == (FilterOperator) taggedObject.Tag) {
				ComboBoxOp.SelectedItem = taggedObject;
				break;
			}
		}
		SpinnerValue.Value = (decimal) pClause.MatchValue;
	}

	/// <summary>
	/// The chosen action. A rule whose action is not offered loads with none chosen, and keeps
	/// its own action.
	/// </summary>
	private OnuRuleAction SelectedAction
	{
		get {
			// Falls back to the rule's own action when none is selected, so OK leaves an unlisted
			// action unchanged.
			return ComboBoxAction.SelectedItem != null ? (OnuRuleAction) ((TaggedObject) ComboBoxAction.SelectedItem).Tag : Rule.Action;
		}
	}

	private void ButtonOk_Click(object pSender, EventArgs e)
	{
		Rule.Action = SelectedAction;
		Rule.Precedence = (byte) ComboBoxPri.SelectedIndex;
		Rule.Flags = (CheckBoxVolatile.Checked ? OnuRuleFlags.Volatile : OnuRuleFlags.None);
		// Only the visible panel is written; with neither visible, ActionParameter keeps whatever
		// value it already had.
		if (PanelDestination.Visible) {
			int queueGroup = (int) SpinnerQueueGroup.Value;
			if (OnuRuleCommon.GetRuleParameterType(Rule.Action) == OnuRuleParameterTypes.QueueDestination &&
				Port.PortType == PortType.Epon) {
				queueGroup++;
			}
			// For EPON with UNI Port 1 and queue 3, the group becomes 2 and the parameter 0x0203.
			Rule.ActionParameter = (ushort) ((queueGroup << 8) | ((int) SpinnerQueue.Value));
		} else if (PanelSingleVal.Visible) {
			Rule.ActionParameter = (ushort) SpinnerSingleVal.Value;
		}

		// The rule's clauses are rebuilt in list order from the rows' Tag objects, so reordering
		// with Up and Down sets their order.
		Rule.Clauses.Clear();
		foreach (ListViewItem listViewItem in ListViewMain.Items) {
			Rule.Clauses.Add((IOnuRuleClause) listViewItem.Tag);
		}
	}

	private void ComboBoxAction_SelectedIndexChanged(object pSender, EventArgs e)
	{
		if (suspendEvents) {
			return;
		}

		OnuRuleAction action = SelectedAction;
		OnuRuleParameterTypes parameterType = OnuRuleCommon.GetRuleParameterType(action);
		if (parameterType == OnuRuleParameterTypes.QueueDestination) {
			// The group spinner's label depends on port type; EPON shows the UNI port that is
			// offset by one on load and save.
			LabelQueueGroup.Text = (Port.PortType == PortType.Epon ? "UNI Port:" : "Link Idx:");
			PanelDestination.Visible = true;
			PanelSingleVal.Visible = false;
		} else if (parameterType == OnuRuleParameterTypes.Vid) {
			LabelSingleVal.Text = "VID:";
			PanelSingleVal.Visible = true;
			PanelDestination.Visible = false;
		} else if (parameterType == OnuRuleParameterTypes.Cos) {
			LabelSingleVal.Text = "CoS:";
			PanelSingleVal.Visible = true;
			PanelDestination.Visible = false;
		} else {
			PanelSingleVal.Visible = false;
			PanelDestination.Visible = false;
		}
	}

	/// <summary>
	/// Pairs display text with a tag value for the combo boxes; ToString supplies the text shown,
	/// and the handlers cast Tag back to the enum.
	/// </summary>
	private class TaggedObject
	{
		public object Obj;
		public object Tag;

		public TaggedObject(object pObj, object pTag)
		{
			Obj = pObj;
			Tag = pTag;
		}

		public override string ToString()
		{
			return Obj.ToString();
		}
	}
}
}
