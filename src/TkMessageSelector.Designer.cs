using SharedControls;
namespace SharedControls {
    partial class TkMessageSelector {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.treeBoxMain = new TreeBox();
            this.lblSelect = new System.Windows.Forms.Label();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.chkHex = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // treeBoxMain
            // 
            this.treeBoxMain.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.treeBoxMain.BackColor = System.Drawing.Color.White;
            this.treeBoxMain.IntegralHeight = false;
            this.treeBoxMain.ItemHeight = 16;
            this.treeBoxMain.Location = new System.Drawing.Point(0, 17);
            this.treeBoxMain.Name = "treeBoxMain";
            this.treeBoxMain.RowBackColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.treeBoxMain.RowBackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.treeBoxMain.SelectionBackColor = System.Drawing.Color.LightGray;
            this.treeBoxMain.SelectionForeColor = System.Drawing.Color.DarkGray;
            this.treeBoxMain.Size = new System.Drawing.Size(177, 162);
            this.treeBoxMain.TabIndex = 1;
            this.treeBoxMain.SelectionReallyChanged += new TreeBox.SelectionReallyChangedHandler(this.treeBoxMain_SelectionReallyChanged);
            // 
            // lblSelect
            // 
            this.lblSelect.Location = new System.Drawing.Point(0, 0);
            this.lblSelect.Name = "lblSelect";
            this.lblSelect.Size = new System.Drawing.Size(97, 16);
            this.lblSelect.TabIndex = 0;
            this.lblSelect.Text = "Select a message:";
            this.lblSelect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.txtSearch.Location = new System.Drawing.Point(0, 181);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(177, 20);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // chkHex
            // 
            this.chkHex.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.chkHex.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkHex.Location = new System.Drawing.Point(119, 1);
            this.chkHex.Name = "chkHex";
            this.chkHex.Size = new System.Drawing.Size(58, 16);
            this.chkHex.TabIndex = 0;
            this.chkHex.Text = "Hex";
            this.chkHex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkHex.UseVisualStyleBackColor = true;
            this.chkHex.CheckedChanged += new System.EventHandler(this.chkHex_CheckedChanged);
            // 
            // TkMessageSelector
            // 
            this.Controls.Add(this.lblSelect);
            this.Controls.Add(this.treeBoxMain);
            this.Controls.Add(this.chkHex);
            this.Controls.Add(this.txtSearch);
            this.MinimumSize = new System.Drawing.Size(149, 201);
            this.Name = "TkMessageSelector";
            this.Size = new System.Drawing.Size(177, 201);
            this.Load += new System.EventHandler(this.TkMessageSelector_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private TreeBox treeBoxMain;
        private System.Windows.Forms.Label lblSelect;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.CheckBox chkHex;
    }
}
