namespace SharedControls
{
	partial class HelpButton
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.PictureBox picBoxMain;
		private System.Windows.Forms.ImageList imgListMain;
		private System.Windows.Forms.ToolTip toolTipMain;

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
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpButton));
			this.picBoxMain = new System.Windows.Forms.PictureBox();
			this.imgListMain = new System.Windows.Forms.ImageList(this.components);
			this.toolTipMain = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.picBoxMain)).BeginInit();
			this.SuspendLayout();
			// 
			// picBoxMain
			// 
			this.picBoxMain.Location = new System.Drawing.Point(0, 0);
			this.picBoxMain.Name = "picBoxMain";
			this.picBoxMain.Size = new System.Drawing.Size(16, 16);
			this.picBoxMain.TabIndex = 0;
			this.picBoxMain.TabStop = false;
			this.picBoxMain.MouseLeave += new System.EventHandler(this.picBoxMain_MouseLeave);
			this.picBoxMain.MouseEnter += new System.EventHandler(this.picBoxMain_MouseEnter);
			// 
			// imgListMain
			// 
			this.imgListMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListMain.ImageStream")));
			this.imgListMain.TransparentColor = System.Drawing.Color.Transparent;
			this.imgListMain.Images.SetKeyName(0, "help.png");
			this.imgListMain.Images.SetKeyName(1, "help_green.png");
			// 
			// toolTipMain
			// 
			this.toolTipMain.AutomaticDelay = 2000;
			this.toolTipMain.AutoPopDelay = 30000;
			this.toolTipMain.InitialDelay = 500;
			this.toolTipMain.ReshowDelay = 100;
			this.toolTipMain.ShowAlways = true;
			this.toolTipMain.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.toolTipMain.ToolTipTitle = "Help";
			// 
			// HelpButton
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.picBoxMain);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "HelpButton";
			this.Size = new System.Drawing.Size(16, 16);
			((System.ComponentModel.ISupportInitialize)(this.picBoxMain)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
