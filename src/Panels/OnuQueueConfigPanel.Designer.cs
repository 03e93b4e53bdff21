namespace SharedControls.Panels
{
    partial class OnuQueueConfigPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ListViewInfo = new System.Windows.Forms.ListView();
            this.ColumnHeaderStatistic = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.LabelNumQueues = new System.Windows.Forms.Label();
            this.LabelInfo = new System.Windows.Forms.Label();
            this.PanelQueueSizes = new System.Windows.Forms.Panel();
            this.PanelPortMap = new System.Windows.Forms.Panel();
            this.PanelNumLinks = new System.Windows.Forms.Panel();
            this.LabelNumLinks = new System.Windows.Forms.Label();
            this.LabelQueueSizes = new System.Windows.Forms.Label();
            this.PanelEnablePorts = new System.Windows.Forms.Panel();
            this.LabelEnablePorts = new System.Windows.Forms.Label();
            this.SpinnerNumQueues = new SpinnerWithUnits();
            this.MultiSpinnerQueueSizes = new MultiSpinnerControl();
            this.OnuPortMapMain = new SharedControls.Panels.Graphical.OnuPortMapControl();
            this.SpinnerNumLinks = new SpinnerWithUnits();
            this.PanelQueueSizes.SuspendLayout();
            this.PanelPortMap.SuspendLayout();
            this.PanelNumLinks.SuspendLayout();
            this.PanelEnablePorts.SuspendLayout();
            this.SuspendLayout();
            // 
            // ListViewInfo
            // 
            this.ListViewInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ListViewInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeaderStatistic,
            this.ColumnHeaderValue});
            this.ListViewInfo.FullRowSelect = true;
            this.ListViewInfo.Location = new System.Drawing.Point(3, 207);
            this.ListViewInfo.Name = "ListViewInfo";
            this.ListViewInfo.Size = new System.Drawing.Size(389, 151);
            this.ListViewInfo.TabIndex = 7;
            this.ListViewInfo.UseCompatibleStateImageBehavior = false;
            this.ListViewInfo.View = System.Windows.Forms.View.Details;
            // 
            // ColumnHeaderStatistic
            // 
            this.ColumnHeaderStatistic.Text = "Statistic";
            this.ColumnHeaderStatistic.Width = 229;
            // 
            // ColumnHeaderValue
            // 
            this.ColumnHeaderValue.Text = "Value";
            this.ColumnHeaderValue.Width = 155;
            // 
            // LabelNumQueues
            // 
            this.LabelNumQueues.Location = new System.Drawing.Point(261, 132);
            this.LabelNumQueues.Name = "LabelNumQueues";
            this.LabelNumQueues.Size = new System.Drawing.Size(76, 20);
            this.LabelNumQueues.TabIndex = 9;
            this.LabelNumQueues.Text = "Num Queues:";
            this.LabelNumQueues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LabelInfo
            // 
            this.LabelInfo.Location = new System.Drawing.Point(3, 187);
            this.LabelInfo.Name = "LabelInfo";
            this.LabelInfo.Size = new System.Drawing.Size(128, 20);
            this.LabelInfo.TabIndex = 8;
            this.LabelInfo.Text = "ONU Info:";
            this.LabelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PanelQueueSizes
            // 
            this.PanelQueueSizes.AutoScroll = true;
            this.PanelQueueSizes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PanelQueueSizes.Controls.Add(this.MultiSpinnerQueueSizes);
            this.PanelQueueSizes.Location = new System.Drawing.Point(261, 26);
            this.PanelQueueSizes.Name = "PanelQueueSizes";
            this.PanelQueueSizes.Size = new System.Drawing.Size(128, 100);
            this.PanelQueueSizes.TabIndex = 5;
            // 
            // PanelPortMap
            // 
            this.PanelPortMap.AutoScroll = true;
            this.PanelPortMap.BackColor = System.Drawing.SystemColors.Window;
            this.PanelPortMap.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PanelPortMap.Controls.Add(this.OnuPortMapMain);
            this.PanelPortMap.Location = new System.Drawing.Point(3, 3);
            this.PanelPortMap.Name = "PanelPortMap";
            this.PanelPortMap.Size = new System.Drawing.Size(252, 152);
            this.PanelPortMap.TabIndex = 2;
            // 
            // PanelNumLinks
            // 
            this.PanelNumLinks.Controls.Add(this.LabelNumLinks);
            this.PanelNumLinks.Controls.Add(this.SpinnerNumLinks);
            this.PanelNumLinks.Location = new System.Drawing.Point(3, 159);
            this.PanelNumLinks.Name = "PanelNumLinks";
            this.PanelNumLinks.Size = new System.Drawing.Size(212, 20);
            this.PanelNumLinks.TabIndex = 1;
            // 
            // LabelNumLinks
            // 
            this.LabelNumLinks.AutoSize = true;
            this.LabelNumLinks.Location = new System.Drawing.Point(0, 4);
            this.LabelNumLinks.Name = "LabelNumLinks";
            this.LabelNumLinks.Size = new System.Drawing.Size(124, 13);
            this.LabelNumLinks.TabIndex = 0;
            this.LabelNumLinks.Text = "Number of Logical Links:";
            this.LabelNumLinks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LabelQueueSizes
            // 
            this.LabelQueueSizes.Location = new System.Drawing.Point(261, 3);
            this.LabelQueueSizes.Name = "LabelQueueSizes";
            this.LabelQueueSizes.Size = new System.Drawing.Size(128, 20);
            this.LabelQueueSizes.TabIndex = 3;
            this.LabelQueueSizes.Text = "Queue Sizes for Link 0:";
            this.LabelQueueSizes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PanelEnablePorts
            // 
            this.PanelEnablePorts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PanelEnablePorts.Controls.Add(this.LabelEnablePorts);
            this.PanelEnablePorts.Location = new System.Drawing.Point(3, 159);
            this.PanelEnablePorts.Name = "PanelEnablePorts";
            this.PanelEnablePorts.Size = new System.Drawing.Size(386, 20);
            this.PanelEnablePorts.TabIndex = 10;
            this.PanelEnablePorts.Visible = false;
            // 
            // LabelEnablePorts
            // 
            this.LabelEnablePorts.AutoSize = true;
            this.LabelEnablePorts.Location = new System.Drawing.Point(0, 4);
            this.LabelEnablePorts.Name = "LabelEnablePorts";
            this.LabelEnablePorts.Size = new System.Drawing.Size(65, 13);
            this.LabelEnablePorts.TabIndex = 0;
            this.LabelEnablePorts.Text = "Enable UNI:";
            this.LabelEnablePorts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SpinnerNumQueues
            // 
            this.SpinnerNumQueues.Enabled = false;
            this.SpinnerNumQueues.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SpinnerNumQueues.Location = new System.Drawing.Point(337, 131);
            this.SpinnerNumQueues.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SpinnerNumQueues.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SpinnerNumQueues.Multiplier = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.SpinnerNumQueues.Name = "SpinnerNumQueues";
            this.SpinnerNumQueues.Size = new System.Drawing.Size(52, 21);
            this.SpinnerNumQueues.TabIndex = 6;
            this.SpinnerNumQueues.UnitsLabelWidth = 0;
            this.SpinnerNumQueues.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SpinnerNumQueues.ValueChanged += new System.EventHandler(this.SpinnerNumQueues_ValueChanged);
            // 
            // MultiSpinnerQueueSizes
            // 
            this.MultiSpinnerQueueSizes.Labels = new string[0];
            this.MultiSpinnerQueueSizes.Location = new System.Drawing.Point(4, 4);
            this.MultiSpinnerQueueSizes.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.MultiSpinnerQueueSizes.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MultiSpinnerQueueSizes.Multiplier = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.MultiSpinnerQueueSizes.Name = "MultiSpinnerQueueSizes";
            this.MultiSpinnerQueueSizes.Size = new System.Drawing.Size(96, 80);
            this.MultiSpinnerQueueSizes.TabIndex = 0;
            this.MultiSpinnerQueueSizes.UnitsLabelWidth = 0;
            this.MultiSpinnerQueueSizes.Values = new decimal[0];
            this.MultiSpinnerQueueSizes.ValuesChanged += new System.EventHandler(this.MultiSpinnerQueueSizes_ValuesChanged);
            // 
            // OnuPortMapMain
            // 
            this.OnuPortMapMain.Location = new System.Drawing.Point(0, 0);
            this.OnuPortMapMain.Name = "OnuPortMapMain";
            this.OnuPortMapMain.Size = new System.Drawing.Size(114, 50);
            this.OnuPortMapMain.SuggestedSize = new System.Drawing.Size(0, 0);
            this.OnuPortMapMain.TabIndex = 0;
            this.OnuPortMapMain.SelectionChanged += new System.EventHandler(this.OnuPortMapMain_SelectionChanged);
            // 
            // SpinnerNumLinks
            // 
            this.SpinnerNumLinks.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SpinnerNumLinks.Location = new System.Drawing.Point(132, 0);
            this.SpinnerNumLinks.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SpinnerNumLinks.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SpinnerNumLinks.Multiplier = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.SpinnerNumLinks.Name = "SpinnerNumLinks";
            this.SpinnerNumLinks.Size = new System.Drawing.Size(80, 21);
            this.SpinnerNumLinks.TabIndex = 0;
            this.SpinnerNumLinks.UnitsLabelWidth = 0;
            this.SpinnerNumLinks.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SpinnerNumLinks.ValueChanged += new System.EventHandler(this.SpinnerNumLinks_ValueChanged);
            // 
            // OnuQueueConfigPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ListViewInfo);
            this.Controls.Add(this.SpinnerNumQueues);
            this.Controls.Add(this.LabelNumQueues);
            this.Controls.Add(this.LabelInfo);
            this.Controls.Add(this.PanelQueueSizes);
            this.Controls.Add(this.PanelPortMap);
            this.Controls.Add(this.PanelNumLinks);
            this.Controls.Add(this.LabelQueueSizes);
            this.Controls.Add(this.PanelEnablePorts);
            this.MinimumSize = new System.Drawing.Size(395, 252);
            this.Name = "OnuQueueConfigPanel";
            this.Size = new System.Drawing.Size(395, 361);
            this.Load += new System.EventHandler(this.OnuQueueConfigPanel_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnuQueueConfigPanel_Layout);
            this.Leave += new System.EventHandler(this.OnuQueueConfigPanel_Leave);
            this.PanelQueueSizes.ResumeLayout(false);
            this.PanelPortMap.ResumeLayout(false);
            this.PanelNumLinks.ResumeLayout(false);
            this.PanelNumLinks.PerformLayout();
            this.PanelEnablePorts.ResumeLayout(false);
            this.PanelEnablePorts.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView ListViewInfo;
        private System.Windows.Forms.ColumnHeader ColumnHeaderStatistic;
        private System.Windows.Forms.ColumnHeader ColumnHeaderValue;
        private SpinnerWithUnits SpinnerNumQueues;
        private System.Windows.Forms.Label LabelNumQueues;
        private System.Windows.Forms.Label LabelInfo;
        private System.Windows.Forms.Panel PanelQueueSizes;
        private MultiSpinnerControl MultiSpinnerQueueSizes;
        private System.Windows.Forms.Panel PanelPortMap;
        private System.Windows.Forms.Panel PanelNumLinks;
        private System.Windows.Forms.Label LabelNumLinks;
        private SpinnerWithUnits SpinnerNumLinks;
        private System.Windows.Forms.Label LabelQueueSizes;
        private SharedControls.Panels.Graphical.OnuPortMapControl OnuPortMapMain;
        private System.Windows.Forms.Panel PanelEnablePorts;
        private System.Windows.Forms.Label LabelEnablePorts;
    }
}
