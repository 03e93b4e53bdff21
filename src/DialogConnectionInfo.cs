/*
 * Modal dialog that edits a ConnectionInfo for one of three connection types, each shown on its
 * own tab. Setting ConnectionInfo clones the value and pushes it into the controls. Reading it
 * copies the controls back into the private copy and returns a fresh clone, so callers never share
 * the dialog's instance. On load the dialog fills pick-lists with the local IPv4 addresses and the
 * earlier OLT addresses, and when no ConnectionInfo was assigned it builds a default one from the
 * control values. Pressing OK puts the chosen OLT address at the front of a comma-separated
 * history capped at MaxOltIPHistorySize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OltCommunicationLib;
using System.Net;
using System.Net.Sockets;

namespace SharedControls
{
    public class DialogConnectionInfo : Form
    {
        /// <summary>
        /// Cap on history entries set by the constructor; callers may change MaxOltIPHistorySize
        /// afterwards.
        /// </summary>
        const int DefaultMaxOltIPHistorySize = 8;

        private System.ComponentModel.IContainer components;
        private Utilities.CompactIpV4Control ipOlt;
        private NumericUpDown numOltPort;
        private Utilities.CompactIpV4Control ipHost;
        private NumericUpDown numHostPort;
        private Label _lblOltPort;
        private Label _lblOltIp;
        private Label _lblHostPort;
        private Label _lblHostIp;
        private Button btnCancel;
        private Button btnOk;
        /// <summary>
        /// Dialog's private working copy; null until the ConnectionInfo setter runs or the form
        /// loads.
        /// </summary>
        private ConnectionInfo cinf;
        private ContextMenuStrip cxtSpin;
        private ToolStripMenuItem _cxtItemDecimal;
        private ToolStripMenuItem _cxtItemHex;
        private Button btnHost;
        private ContextMenuStrip cxtHost;
        private Button btnOlt;
        private ContextMenuStrip cxtOlt;
        private GroupBox grpConnInfo;
        private Label lblComtrolPort;
        private Label lblComtrolIP;
        private NumericUpDown numComtrolPort;
        private Utilities.CompactIpV4Control ipComtrol;
        private NumericUpDown numSerialBaud;
        private NumericUpDown numSerialPort;
        private Label lblSerialBaud;
        private Label lblSerialPort;
        private TabControl tabConnTypes;
        private TabPage tabEthernet;
        private TabPage tabComtrol;
        private TabPage tabSerial;

        /// <summary>
        /// The getter first writes the control values into cinf, so cinf must exist: assign
        /// ConnectionInfo or let the form load before reading it.
        /// </summary>
        public ConnectionInfo ConnectionInfo
        {
            get
            {
                SyncCinfToControls();
                return cinf.Clone();
            }
            set
            {
                cinf = value.Clone();
                SyncControlsToCinf();
            }
        }

        /// <summary>
        /// Comma-separated OLT addresses, newest first; it must be non-null before the form loads
        /// and before OK is clicked, since both split it.
        /// </summary>
        public string OltIPHistory { get; set; }
        public int MaxOltIPHistorySize { get; set; }

        public DialogConnectionInfo() : this("Add OLT Connection")
        {
        }

        public DialogConnectionInfo(string title)
        {
            InitializeComponent();
            Text = title;
            MaxOltIPHistorySize = DefaultMaxOltIPHistorySize;
        }

        void SyncControlsToCinf()
        {
            // The tab index and the ConnectionType value are cast straight into each other, so the
            // tab order must match the enum's numeric order; SyncCinfToControls relies on the same
            // mapping.
            tabConnTypes.SelectTab((int)cinf.Type);
            ipHost.Value = cinf.Ethernet.HostIP;
            numHostPort.Value = cinf.Ethernet.HostPort;
            ipOlt.Value = cinf.Ethernet.OltIP;
            numOltPort.Value = cinf.Ethernet.OltPort;
            ipComtrol.Value = cinf.Comtrol.IP;
            numComtrolPort.Value = cinf.Comtrol.Port;
            numSerialPort.Value = cinf.Serial.Port;
            numSerialBaud.Value = cinf.Serial.BaudRate;
        }

        void SyncCinfToControls()
        {
            cinf.Type = (OltCommunicationLib.ConnectionType)tabConnTypes.SelectedIndex;
            cinf.Ethernet.HostIP = ipHost.Value;
            cinf.Ethernet.HostPort = (int)numHostPort.Value;
            cinf.Ethernet.OltIP = ipOlt.Value;
            cinf.Ethernet.OltPort = (int)numOltPort.Value;
            cinf.Comtrol.IP = ipComtrol.Value;
            cinf.Comtrol.Port = (int)numComtrolPort.Value;
            cinf.Serial.Port = (int)numSerialPort.Value;
            cinf.Serial.BaudRate = (int)numSerialBaud.Value;
        }

        private void cxtSpin_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Control ctrl = cxtSpin.SourceControl;
            // The menu's source may be a child control inside the spin box, so walk up the parents
            // until a NumericUpDown is found or none is left.
            while (ctrl != null && !(ctrl is NumericUpDown))
                ctrl = ctrl.Parent;
            if (ctrl != null)
            {
                NumericUpDown num = (NumericUpDown)ctrl;
                // Tick whichever display base the spin box currently uses.
                _cxtItemDecimal.Checked = !num.Hexadecimal;
                _cxtItemHex.Checked = num.Hexadecimal;
            }
        }

        private void cxtItemDecimal_Click(object sender, EventArgs e)
        {
            Control ctrl = cxtSpin.SourceControl;
            while (ctrl != null && !(ctrl is NumericUpDown))
                ctrl = ctrl.Parent;
            if (ctrl != null)
            {
                NumericUpDown num = (NumericUpDown)ctrl;
                decimal val = num.Value;
                // Only the display base changes; Value stays the same.
                num.Hexadecimal = false;
            }
        }

        private void cxtItemHex_Click(object sender, EventArgs e)
        {
            Control ctrl = cxtSpin.SourceControl;
            while (ctrl != null && !(ctrl is NumericUpDown))
                ctrl = ctrl.Parent;
            if (ctrl != null)
            {
                NumericUpDown num = (NumericUpDown)ctrl;
                decimal val = num.Value;
                num.Hexadecimal = true;
            }
        }

        private void FormNewConnection_Load(object sender, EventArgs e)
        {
            // populate host IP addresses
            String strHostName = Dns.GetHostName();
            // The host box holds IPv4 addresses only.
            IPAddress[] iPAddresses = Array.FindAll(Dns.GetHostAddresses(strHostName), a => a.AddressFamily == AddressFamily.InterNetwork);
            foreach (IPAddress ip in iPAddresses)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(ip.ToString());
                item.Click += (subSender, subE) =>
                    {
                        ipHost.Text = ((ToolStripMenuItem)subSender).Text;
                    };
                cxtHost.Items.Add(item);
            }
            // Prefill the host box with the first local IPv4 address only when no ConnectionInfo
            // was assigned, so an assigned value is not overwritten.
            if (cinf == null && iPAddresses.Length > 0)
                ipHost.Text = iPAddresses[0].ToString();

            // populate OLT IP addresses
            foreach (string subItem in OltIPHistory.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ToolStripMenuItem item = new ToolStripMenuItem(subItem);
                item.Click += (subSender, subE) =>
                    {
                        ipOlt.Text = ((ToolStripMenuItem)subSender).Text;
                    };
                cxtOlt.Items.Add(item);
            }
            // The first history entry is the most recent OLT address, so it becomes the default.
            if (cinf == null && OltIPHistory != "")
                ipOlt.Text = OltIPHistory.Split(',')[0];

            // Build the default from the controls after the prefills above, so the getter reports
            // the prefilled values; this order matters.
            if (cinf == null)
            {
                cinf = new ConnectionInfo();
                SyncCinfToControls();
            }

            // A pick button with an empty menu would show nothing, so it is disabled.
            btnHost.Enabled = cxtHost.Items.Count > 0;
            btnOlt.Enabled = cxtOlt.Items.Count > 0;
        }

        private void _btnHost_Click(object sender, EventArgs e)
        {
            cxtHost.Show(Cursor.Position);
        }

        private void _btnOlt_Click(object sender, EventArgs e)
        {
            cxtOlt.Show(Cursor.Position);
        }

        /// <summary>
        /// Runs before the dialog closes with OK, since btnOk carries DialogResult.OK.
        /// </summary>
        private void _btnOk_Click(object sender, EventArgs e)
        {
            // Example: history "a,b,c" with a new address d gives "d,a,b,c"; an address already in
            // the list leaves the order unchanged.
            string ip = ipOlt.Value.ToString();
            if (Array.IndexOf(OltIPHistory.Split(','), ip) < 0)
                OltIPHistory = OltIPHistory.Length == 0 ? ip : ip + "," + OltIPHistory;
            // Drop the oldest entries from the end: with a cap of 3, "d,a,b,c" becomes "d,a,b".
            List<string> parts = new List<string>(OltIPHistory.Split(','));
            while (parts.Count > MaxOltIPHistorySize)
                parts.RemoveAt(parts.Count - 1);
            OltIPHistory = String.Join(",", parts.ToArray());
        }

        #region Designer junk

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Utilities.IpAddress ipAddressHost = new Utilities.IpAddress();
            Utilities.IpAddress ipAddressOlt = new Utilities.IpAddress();
            Utilities.IpAddress ipAddressComtrol = new Utilities.IpAddress();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogConnectionInfo));
            this.btnOlt = new System.Windows.Forms.Button();
            this.btnHost = new System.Windows.Forms.Button();
            this.numOltPort = new System.Windows.Forms.NumericUpDown();
            this.cxtSpin = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._cxtItemDecimal = new System.Windows.Forms.ToolStripMenuItem();
            this._cxtItemHex = new System.Windows.Forms.ToolStripMenuItem();
            this.numHostPort = new System.Windows.Forms.NumericUpDown();
            this._lblOltPort = new System.Windows.Forms.Label();
            this._lblOltIp = new System.Windows.Forms.Label();
            this._lblHostPort = new System.Windows.Forms.Label();
            this._lblHostIp = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.cxtHost = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cxtOlt = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.grpConnInfo = new System.Windows.Forms.GroupBox();
            this.tabConnTypes = new System.Windows.Forms.TabControl();
            this.tabEthernet = new System.Windows.Forms.TabPage();
            this.tabComtrol = new System.Windows.Forms.TabPage();
            this.numComtrolPort = new System.Windows.Forms.NumericUpDown();
            this.lblComtrolPort = new System.Windows.Forms.Label();
            this.lblComtrolIP = new System.Windows.Forms.Label();
            this.tabSerial = new System.Windows.Forms.TabPage();
            this.numSerialBaud = new System.Windows.Forms.NumericUpDown();
            this.lblSerialBaud = new System.Windows.Forms.Label();
            this.numSerialPort = new System.Windows.Forms.NumericUpDown();
            this.lblSerialPort = new System.Windows.Forms.Label();
            this.ipHost = new Utilities.CompactIpV4Control();
            this.ipOlt = new Utilities.CompactIpV4Control();
            this.ipComtrol = new Utilities.CompactIpV4Control();
            ((System.ComponentModel.ISupportInitialize)(this.numOltPort)).BeginInit();
            this.cxtSpin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numHostPort)).BeginInit();
            this.grpConnInfo.SuspendLayout();
            this.tabConnTypes.SuspendLayout();
            this.tabEthernet.SuspendLayout();
            this.tabComtrol.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numComtrolPort)).BeginInit();
            this.tabSerial.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSerialBaud)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSerialPort)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOlt
            // 
            this.btnOlt.Location = new System.Drawing.Point(168, 32);
            this.btnOlt.Name = "btnOlt";
            this.btnOlt.Size = new System.Drawing.Size(19, 20);
            this.btnOlt.TabIndex = 4;
            this.btnOlt.Text = ">";
            this.btnOlt.Click += new System.EventHandler(this._btnOlt_Click);
            // 
            // btnHost
            // 
            this.btnHost.Location = new System.Drawing.Point(168, 6);
            this.btnHost.Name = "btnHost";
            this.btnHost.Size = new System.Drawing.Size(19, 20);
            this.btnHost.TabIndex = 1;
            this.btnHost.Text = ">";
            this.btnHost.Click += new System.EventHandler(this._btnHost_Click);
            // 
            // numOltPort
            // 
            this.numOltPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numOltPort.ContextMenuStrip = this.cxtSpin;
            this.numOltPort.Location = new System.Drawing.Point(238, 33);
            this.numOltPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numOltPort.Name = "numOltPort";
            this.numOltPort.Size = new System.Drawing.Size(64, 20);
            this.numOltPort.TabIndex = 5;
            this.numOltPort.Value = new decimal(new int[] {
            14113,
            0,
            0,
            0});
            // 
            // cxtSpin
            // 
            this.cxtSpin.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._cxtItemDecimal,
            this._cxtItemHex});
            this.cxtSpin.Name = "_cxtSpin";
            this.cxtSpin.Size = new System.Drawing.Size(142, 48);
            this.cxtSpin.Opening += new System.ComponentModel.CancelEventHandler(this.cxtSpin_Opening);
            // 
            // _cxtItemDecimal
            // 
            this._cxtItemDecimal.Name = "_cxtItemDecimal";
            this._cxtItemDecimal.Size = new System.Drawing.Size(141, 22);
            this._cxtItemDecimal.Text = "&Decimal";
            this._cxtItemDecimal.Click += new System.EventHandler(this.cxtItemDecimal_Click);
            // 
            // _cxtItemHex
            // 
            this._cxtItemHex.Name = "_cxtItemHex";
            this._cxtItemHex.Size = new System.Drawing.Size(141, 22);
            this._cxtItemHex.Text = "&Hexidecimal";
            this._cxtItemHex.Click += new System.EventHandler(this.cxtItemHex_Click);
            // 
            // numHostPort
            // 
            this.numHostPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numHostPort.ContextMenuStrip = this.cxtSpin;
            this.numHostPort.Location = new System.Drawing.Point(238, 7);
            this.numHostPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numHostPort.Name = "numHostPort";
            this.numHostPort.Size = new System.Drawing.Size(64, 20);
            this.numHostPort.TabIndex = 2;
            this.numHostPort.Value = new decimal(new int[] {
            14113,
            0,
            0,
            0});
            // 
            // _lblOltPort
            // 
            this._lblOltPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblOltPort.Location = new System.Drawing.Point(200, 31);
            this._lblOltPort.Name = "_lblOltPort";
            this._lblOltPort.Size = new System.Drawing.Size(32, 20);
            this._lblOltPort.TabIndex = 0;
            this._lblOltPort.Text = "Port:";
            this._lblOltPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _lblOltIp
            // 
            this._lblOltIp.Location = new System.Drawing.Point(6, 31);
            this._lblOltIp.Name = "_lblOltIp";
            this._lblOltIp.Size = new System.Drawing.Size(48, 20);
            this._lblOltIp.TabIndex = 0;
            this._lblOltIp.Text = "OLT IP:";
            this._lblOltIp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _lblHostPort
            // 
            this._lblHostPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblHostPort.Location = new System.Drawing.Point(200, 5);
            this._lblHostPort.Name = "_lblHostPort";
            this._lblHostPort.Size = new System.Drawing.Size(32, 20);
            this._lblHostPort.TabIndex = 0;
            this._lblHostPort.Text = "Port:";
            this._lblHostPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _lblHostIp
            // 
            this._lblHostIp.Location = new System.Drawing.Point(6, 5);
            this._lblHostIp.Name = "_lblHostIp";
            this._lblHostIp.Size = new System.Drawing.Size(48, 20);
            this._lblHostIp.TabIndex = 0;
            this._lblHostIp.Text = "Host IP:";
            this._lblHostIp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(259, 126);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(178, 126);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // cxtHost
            // 
            this.cxtHost.Name = "_cxtMnuHost";
            this.cxtHost.Size = new System.Drawing.Size(61, 4);
            // 
            // cxtOlt
            // 
            this.cxtOlt.Name = "_cxtMnuHost";
            this.cxtOlt.Size = new System.Drawing.Size(61, 4);
            // 
            // grpConnInfo
            // 
            this.grpConnInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpConnInfo.Controls.Add(this.tabConnTypes);
            this.grpConnInfo.Location = new System.Drawing.Point(12, 12);
            this.grpConnInfo.Name = "grpConnInfo";
            this.grpConnInfo.Size = new System.Drawing.Size(322, 103);
            this.grpConnInfo.TabIndex = 5;
            this.grpConnInfo.TabStop = false;
            this.grpConnInfo.Text = "Connection Info";
            // 
            // tabConnTypes
            // 
            this.tabConnTypes.Controls.Add(this.tabEthernet);
            this.tabConnTypes.Controls.Add(this.tabComtrol);
            this.tabConnTypes.Controls.Add(this.tabSerial);
            this.tabConnTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabConnTypes.Location = new System.Drawing.Point(3, 16);
            this.tabConnTypes.Name = "tabConnTypes";
            this.tabConnTypes.SelectedIndex = 0;
            this.tabConnTypes.Size = new System.Drawing.Size(316, 84);
            this.tabConnTypes.TabIndex = 7;
            // 
            // tabEthernet
            // 
            this.tabEthernet.Controls.Add(this.btnOlt);
            this.tabEthernet.Controls.Add(this.ipHost);
            this.tabEthernet.Controls.Add(this._lblOltIp);
            this.tabEthernet.Controls.Add(this._lblOltPort);
            this.tabEthernet.Controls.Add(this._lblHostPort);
            this.tabEthernet.Controls.Add(this.numHostPort);
            this.tabEthernet.Controls.Add(this.btnHost);
            this.tabEthernet.Controls.Add(this._lblHostIp);
            this.tabEthernet.Controls.Add(this.numOltPort);
            this.tabEthernet.Controls.Add(this.ipOlt);
            this.tabEthernet.Location = new System.Drawing.Point(4, 22);
            this.tabEthernet.Name = "tabEthernet";
            this.tabEthernet.Padding = new System.Windows.Forms.Padding(3);
            this.tabEthernet.Size = new System.Drawing.Size(308, 58);
            this.tabEthernet.TabIndex = 0;
            this.tabEthernet.Text = "Ethernet";
            this.tabEthernet.UseVisualStyleBackColor = true;
            // 
            // tabComtrol
            // 
            this.tabComtrol.Controls.Add(this.ipComtrol);
            this.tabComtrol.Controls.Add(this.numComtrolPort);
            this.tabComtrol.Controls.Add(this.lblComtrolPort);
            this.tabComtrol.Controls.Add(this.lblComtrolIP);
            this.tabComtrol.Location = new System.Drawing.Point(4, 22);
            this.tabComtrol.Name = "tabComtrol";
            this.tabComtrol.Padding = new System.Windows.Forms.Padding(3);
            this.tabComtrol.Size = new System.Drawing.Size(308, 58);
            this.tabComtrol.TabIndex = 1;
            this.tabComtrol.Text = "Serial Port via TCP";
            this.tabComtrol.UseVisualStyleBackColor = true;
            // 
            // numComtrolPort
            // 
            this.numComtrolPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numComtrolPort.ContextMenuStrip = this.cxtSpin;
            this.numComtrolPort.Location = new System.Drawing.Point(238, 7);
            this.numComtrolPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numComtrolPort.Name = "numComtrolPort";
            this.numComtrolPort.Size = new System.Drawing.Size(64, 20);
            this.numComtrolPort.TabIndex = 7;
            this.numComtrolPort.Value = new decimal(new int[] {
            8000,
            0,
            0,
            0});
            // 
            // lblComtrolPort
            // 
            this.lblComtrolPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblComtrolPort.AutoSize = true;
            this.lblComtrolPort.Location = new System.Drawing.Point(203, 9);
            this.lblComtrolPort.Name = "lblComtrolPort";
            this.lblComtrolPort.Size = new System.Drawing.Size(29, 13);
            this.lblComtrolPort.TabIndex = 12;
            this.lblComtrolPort.Text = "Port:";
            // 
            // lblComtrolIP
            // 
            this.lblComtrolIP.AutoSize = true;
            this.lblComtrolIP.Location = new System.Drawing.Point(6, 9);
            this.lblComtrolIP.Name = "lblComtrolIP";
            this.lblComtrolIP.Size = new System.Drawing.Size(20, 13);
            this.lblComtrolIP.TabIndex = 11;
            this.lblComtrolIP.Text = "IP:";
            // 
            // tabSerial
            // 
            this.tabSerial.Controls.Add(this.numSerialBaud);
            this.tabSerial.Controls.Add(this.lblSerialBaud);
            this.tabSerial.Controls.Add(this.numSerialPort);
            this.tabSerial.Controls.Add(this.lblSerialPort);
            this.tabSerial.Location = new System.Drawing.Point(4, 22);
            this.tabSerial.Name = "tabSerial";
            this.tabSerial.Padding = new System.Windows.Forms.Padding(3);
            this.tabSerial.Size = new System.Drawing.Size(308, 58);
            this.tabSerial.TabIndex = 2;
            this.tabSerial.Text = "Built-in Serial Port";
            this.tabSerial.UseVisualStyleBackColor = true;
            // 
            // numSerialBaud
            // 
            this.numSerialBaud.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numSerialBaud.Increment = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numSerialBaud.Location = new System.Drawing.Point(238, 6);
            this.numSerialBaud.Maximum = new decimal(new int[] {
            57600,
            0,
            0,
            0});
            this.numSerialBaud.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numSerialBaud.Name = "numSerialBaud";
            this.numSerialBaud.Size = new System.Drawing.Size(64, 20);
            this.numSerialBaud.TabIndex = 14;
            this.numSerialBaud.Value = new decimal(new int[] {
            9600,
            0,
            0,
            0});
            // 
            // lblSerialBaud
            // 
            this.lblSerialBaud.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSerialBaud.AutoSize = true;
            this.lblSerialBaud.Location = new System.Drawing.Point(171, 8);
            this.lblSerialBaud.Name = "lblSerialBaud";
            this.lblSerialBaud.Size = new System.Drawing.Size(61, 13);
            this.lblSerialBaud.TabIndex = 15;
            this.lblSerialBaud.Text = "Baud Rate:";
            // 
            // numSerialPort
            // 
            this.numSerialPort.ContextMenuStrip = this.cxtSpin;
            this.numSerialPort.Location = new System.Drawing.Point(68, 6);
            this.numSerialPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numSerialPort.Name = "numSerialPort";
            this.numSerialPort.Size = new System.Drawing.Size(64, 20);
            this.numSerialPort.TabIndex = 14;
            this.numSerialPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblSerialPort
            // 
            this.lblSerialPort.AutoSize = true;
            this.lblSerialPort.Location = new System.Drawing.Point(6, 8);
            this.lblSerialPort.Name = "lblSerialPort";
            this.lblSerialPort.Size = new System.Drawing.Size(56, 13);
            this.lblSerialPort.TabIndex = 15;
            this.lblSerialPort.Text = "COM Port:";
            // 
            // ipHost
            // 
            this.ipHost.Location = new System.Drawing.Point(60, 6);
            this.ipHost.Name = "ipHost";
            this.ipHost.Size = new System.Drawing.Size(102, 20);
            this.ipHost.TabIndex = 0;
            this.ipHost.Text = "192.168.1.100";
            ipAddressHost.Address = 3232235876u;
            this.ipHost.Value = ipAddressHost;
            // 
            // ipOlt
            // 
            this.ipOlt.Location = new System.Drawing.Point(60, 32);
            this.ipOlt.Name = "ipOlt";
            this.ipOlt.Size = new System.Drawing.Size(102, 20);
            this.ipOlt.TabIndex = 3;
            this.ipOlt.Text = "192.168.1.101";
            ipAddressOlt.Address = 3232235877u;
            this.ipOlt.Value = ipAddressOlt;
            // 
            // ipComtrol
            // 
            this.ipComtrol.Location = new System.Drawing.Point(32, 6);
            this.ipComtrol.Name = "ipComtrol";
            this.ipComtrol.Size = new System.Drawing.Size(102, 20);
            this.ipComtrol.TabIndex = 7;
            this.ipComtrol.Text = "192.168.1.101";
            ipAddressComtrol.Address = 3232235877u;
            this.ipComtrol.Value = ipAddressComtrol;
            // 
            // DialogConnectionInfo
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(346, 161);
            this.Controls.Add(this.grpConnInfo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogConnectionInfo";
            this.Text = "DialogConnectionInfo";
            this.Load += new System.EventHandler(this.FormNewConnection_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numOltPort)).EndInit();
            this.cxtSpin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numHostPort)).EndInit();
            this.grpConnInfo.ResumeLayout(false);
            this.tabConnTypes.ResumeLayout(false);
            this.tabEthernet.ResumeLayout(false);
            this.tabEthernet.PerformLayout();
            this.tabComtrol.ResumeLayout(false);
            this.tabComtrol.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numComtrolPort)).EndInit();
            this.tabSerial.ResumeLayout(false);
            this.tabSerial.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSerialBaud)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSerialPort)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
