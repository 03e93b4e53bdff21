using System.Collections.Generic;

namespace SharedControls {
    public partial class CollapsableLog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="pDisposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool pDisposing) {
            if (pDisposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(pDisposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this._vScrollMain = new System.Windows.Forms.VScrollBar();
            this._cxtMnuMain = new System.Windows.Forms.ContextMenuStrip(components);
            this._cxtMnuCollapse = new System.Windows.Forms.ToolStripMenuItem();
            this._cxtMnuExpand = new System.Windows.Forms.ToolStripMenuItem();
            this._cxtMnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this._cxtMnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this._cxtMnuSelNone = new System.Windows.Forms.ToolStripMenuItem();
            this._cxtMnuSelAll = new System.Windows.Forms.ToolStripMenuItem();
            this._cxtMnuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // _vScrollMain
            // 
            this._vScrollMain.Dock = System.Windows.Forms.DockStyle.Right;
            this._vScrollMain.Enabled = false;
            this._vScrollMain.LargeChange = 1;
            this._vScrollMain.Location = new System.Drawing.Point(133, 2);
            this._vScrollMain.Name = "_vScrollMain";
            this._vScrollMain.Size = new System.Drawing.Size(17, 246);
            this._vScrollMain.TabIndex = 0;
            this._vScrollMain.ValueChanged += this.VScrollMain_ValueChanged;
            // 
            // _cxtMnuMain
            // 
            this._cxtMnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._cxtMnuCollapse,
            this._cxtMnuExpand,
            this._cxtMnuCopy,
            this._cxtMnuDelete,
            this._cxtMnuSelNone,
            this._cxtMnuSelAll});
            this._cxtMnuMain.Name = "_cxtMnuMain";
            this._cxtMnuMain.Size = new System.Drawing.Size(181, 158);
            this._cxtMnuMain.Opening += this._cxtMnuMain_Opening;
            // 
            // _cxtMnuCollapse
            // 
            this._cxtMnuCollapse.Name = "_cxtMnuCollapse";
            this._cxtMnuCollapse.Size = new System.Drawing.Size(180, 22);
            this._cxtMnuCollapse.Text = "Colla&pse";
            this._cxtMnuCollapse.Click += this._cxtMnuCollapse_Click;
            // 
            // _cxtMnuExpand
            // 
            this._cxtMnuExpand.Name = "_cxtMnuExpand";
            this._cxtMnuExpand.Size = new System.Drawing.Size(180, 22);
            this._cxtMnuExpand.Text = "&Expand";
            this._cxtMnuExpand.Click += this._cxtMnuExpand_Click;
            // 
            // _cxtMnuCopy
            // 
            this._cxtMnuCopy.Name = "_cxtMnuCopy";
            this._cxtMnuCopy.ShortcutKeys = (System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C));
            this._cxtMnuCopy.Size = new System.Drawing.Size(180, 22);
            this._cxtMnuCopy.Text = "&Copy Entry(s)";
            this._cxtMnuCopy.Click += this._cxtMnuCopy_Click;
            // 
            // _cxtMnuDelete
            // 
            this._cxtMnuDelete.Name = "_cxtMnuDelete";
            this._cxtMnuDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this._cxtMnuDelete.Size = new System.Drawing.Size(180, 22);
            this._cxtMnuDelete.Text = "Clea&r Entry(s)";
            this._cxtMnuDelete.Click += this._cxtMnuDelete_Click;
            // 
            // _cxtMnuSelNone
            // 
            this._cxtMnuSelNone.Name = "_cxtMnuSelNone";
            this._cxtMnuSelNone.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this._cxtMnuSelNone.Size = new System.Drawing.Size(180, 22);
            this._cxtMnuSelNone.Text = "Select &None";
            this._cxtMnuSelNone.Click += this._cxtMnuSelNone_Click;
            // 
            // _cxtMnuSelAll
            // 
            this._cxtMnuSelAll.Name = "_cxtMnuSelAll";
            this._cxtMnuSelAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this._cxtMnuSelAll.Size = new System.Drawing.Size(180, 22);
            this._cxtMnuSelAll.Text = "Select &All";
            this._cxtMnuSelAll.Click += this._cxtMnuSelAll_Click;
            // 
            // CollapsableLog
            // 
            this.ContextMenuStrip = this._cxtMnuMain;
            this.Controls.Add(this._vScrollMain);
            this.Name = "CollapsableLog";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(152, 250);
            this.DoubleClick += this.MessageLogControl_DoubleClick;
            this.MouseLeave += this.MessageLogControl_MouseLeave;
            this.MouseMove += this.MessageLogControl_MouseMove;
            this.ParentChanged += this.MessageLogControl_ParentChanged;
            this.MouseDown += this.MessageLogControl_MouseDown;
            this.Resize += this.MessageLogControl_Resize;
            this._cxtMnuMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.VScrollBar _vScrollMain;
        private System.Windows.Forms.ContextMenuStrip _cxtMnuMain;
        private System.Windows.Forms.ToolStripMenuItem _cxtMnuCollapse;
        private System.Windows.Forms.ToolStripMenuItem _cxtMnuExpand;
        private System.Windows.Forms.ToolStripMenuItem _cxtMnuCopy;
        private System.Windows.Forms.ToolStripMenuItem _cxtMnuDelete;
        private System.Windows.Forms.ToolStripMenuItem _cxtMnuSelNone;
        private System.Windows.Forms.ToolStripMenuItem _cxtMnuSelAll;
    }
}
