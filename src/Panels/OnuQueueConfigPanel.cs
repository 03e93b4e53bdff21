using Graphical = SharedControls.Panels.Graphical;
using SharedControls.Panels.Graphical;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SharedControls.Panels
{
    /// <summary>
    /// A panel for configuring queue sizes on an ONU
    /// </summary>
    public partial class OnuQueueConfigPanel : UserControl
    {
        /// <summary>
        /// The width for the UNI enable/disable check boxes
        /// </summary>
        private const int PortCheckWidth = 60;

        /// <summary>
        /// The queue information for the ONU this control configures
        /// </summary>
        private IOnuQueueInfo onuQueueInfo;

        /// <summary>
        /// Gets or sets the ONU queue information for the ONU this control will configure.  This
        /// property is browsable but not serializable, because serializing would require
        /// re-implementing the entire hierarchy of queue information interfaces.
        /// </summary>
        [Browsable(false)]
        public IOnuQueueInfo OnuQueueInfo
        {
            get
            {
                return onuQueueInfo;
            }
            set
            {
                onuQueueInfo = value;
                // Every assignment, even of the same object, pushes the info to the port map and
                // rebuilds the layout, statistics, port check boxes and link count. It then raises
                // QueuesChanged.
                OnQueueInfoChanged();
            }
        }

        /// <summary>
        /// Gets or sets the rules for the ONU we are configuring.  This
        /// property is browsable but not serializable, because serializing would require
        /// re-implementing the entire hierarchy of rules interfaces.
        /// </summary>
        [Browsable(false)]
        public IOnuRuleCollection Rules
        {
            get
            {
                return OnuPortMapMain.Rules;
            }
            set
            {
                OnuPortMapMain.Rules = value;
            }
        }

        /// <summary>
        /// Gets or sets the upstream queue statistics that will be displayed in the queue
        /// information box, when the user has an upstream link selected.  The order these
        /// stats appear in the list is the order that they will appear in the list box.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<OnuQueueStat> UpStats
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the downstream queue statistics that will be displayed in the queue
        /// information box, when the user has a downstream port selected.  The order these
        /// stats appear in the list is the order that they will appear in the list box.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<OnuQueueStat> DnStats
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the queue configuration will be
        /// verified to be valid on losing focus.  This defaults to false.
        /// </summary>
        public bool VerifyQueues
        {
            get;
            set;
        }

        /// <summary>
        /// A series of CheckBox controls used to enable and disable downstream
        /// ports
        /// </summary>
        private List<CheckBox> portEnableChecks = new List<CheckBox>();

        /// <summary>
        /// Occurs when one of the queue sizes is updated and needs to be saved
        /// </summary>
        public event EventHandler QueuesChanged;

        /// <summary>
        /// Creates a new OnuQueueConfigPanel.
        /// </summary>
        public OnuQueueConfigPanel()
        {
            InitializeComponent();
            // This sizes the port map to its panel before any queue information is assigned.
            LayoutPortMap();
            Rules = null;

            UpStats = new List<OnuQueueStat>();
            DnStats = new List<OnuQueueStat>();
            VerifyQueues = false;
        }

        /// <summary>
        /// Creates a new OnuQueueConfigPanel for the given ONU.
        /// </summary>
        /// <param name="onuQueueInfo">The queue information for the ONU whose queues we're
        /// configuring</param>
        public OnuQueueConfigPanel(IOnuQueueInfo onuQueueInfo) : this()
        {
            OnuQueueInfo = onuQueueInfo;
        }

        /// <summary>
        /// Initializes the queue config panel after it is created but before it is displayed. 
        /// This may be useful for callers where form initialization occurs out of control with
        /// respect to when the objects for this GUI are specified.
        /// </summary>
        /// <param name="onuQueueInfo">The queue information for this ONU</param>
        /// <param name="rules">The rules for this ONU</param>
        /// <param name="upStats">The upstream queue statistics that will be displayed in the
        /// status box; the order of this collection will be the order in which they appear in
        /// the list</param>
        /// <param name="dnStats">The downstream queue statistics that will be displayed in the
        /// status box; the order of this collection will be the order in which they appear in
        /// the list</param>
        public void Init(IOnuQueueInfo onuQueueInfo, IOnuRuleCollection rules, 
            IEnumerable<OnuQueueStat> upStats, IEnumerable<OnuQueueStat> dnStats)
        {
            // The statistics are copied, so later changes to the caller's collections are not
            // seen. A null upStats or dnStats throws ArgumentNullException. They are set first,
            // because assigning OnuQueueInfo fills the statistics list right away.
            UpStats = new List<OnuQueueStat>(upStats);
            DnStats = new List<OnuQueueStat>(dnStats);

            OnuQueueInfo = onuQueueInfo;
            Rules = rules;
        }

        /// <summary>
        /// Called when the queue information has changed
        /// </summary>
        private void OnQueueInfoChanged()
        {
            // Update the queue map
            OnuPortMapMain.OnuQueueInfo = OnuQueueInfo;

            // Update the layout of the port map
            LayoutPortMap();

            // Update ONU information
            UpdateOnuInfo();

            // Update the enabled ports
            UpdateEnabledPorts();

            // Update the number of links
            UpdateNumLinks();

            // Raise the queues changed event
            OnQueuesChanged();
        }

        /// <summary>
        /// Updates the enabled port check boxes
        /// </summary>
        public void UpdateEnabledPorts()
        {
            // Clear the ports
            foreach (CheckBox check in portEnableChecks)
            {
                PanelEnablePorts.Controls.Remove(check);
                check.Dispose();
            }

            // Create new checks
            if (OnuQueueInfo != null)
            {
                portEnableChecks = new List<CheckBox>();

                for (int n = 0; n < OnuQueueInfo.NumPorts; n++)
                {
                    CheckBox check = new CheckBox();
                    check.Text = "Port " + n;
                    // Check boxes sit in a row after the label, one per port and 60 pixels apart.
                    // With a label width of 65, Port 2 starts at 185.
                    // PortEnabledCheckBox_CheckedChanged relies on this list order to map a box to
                    // its port index.
                    check.Left = LabelEnablePorts.Width + PortCheckWidth * n;
                    check.Width = PortCheckWidth;
                    check.Height = PanelEnablePorts.Height;
                    // Ports at or beyond Ports.Count, and ports with zero queues, start unchecked.
                    // The handler is attached after Checked is set, so the initial state does not
                    // change the queue info.
                    check.Checked = n < OnuQueueInfo.Ports.Count ? OnuQueueInfo.Ports[n].Sizes.Count > 0 : false;
                    check.CheckedChanged += PortEnabledCheckBox_CheckedChanged;
                    PanelEnablePorts.Controls.Add(check);
                    portEnableChecks.Add(check);
                }
            }
        }

        /// <summary>
        /// Raises the QueuesChanged event
        /// </summary>
        private void OnQueuesChanged()
        {
            if (QueuesChanged != null)
                QueuesChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Updates internal information based on the item selected in OnuPortMap.
        /// </summary>
        public void UpdateForSelectionChanged()
        {
            if (OnuQueueInfo == null)
                return;

            // Always suspend updates at the beginning
            suspendEvents = true;

            KeyValuePair<PortType, int> portInfo = OnuPortMapMain.SelectedPort;

            // Set the text based on the port type
            if (portInfo.Key == PortType.Epon)
            {
                // Figure out the queue set we're looking for
                int queueSet = OnuPortMapMain.SelectedQueueSet;
                bool hasQueueSet = queueSet >= 0 && queueSet < OnuQueueInfo.Ports.Count;

                // Update the label
                this.LabelQueueSizes.Text = queueSet >= 0 ? 
                    "Queue Sizes for Port " + queueSet : "";

                // Show the enable/disable port check boxes
                PanelEnablePorts.Visible = true;
                PanelNumLinks.Visible = false;
                // The spinner's range is the queues the port already has plus those still
                // available, so 3 existing and 2 available allow up to 5. Maximum is assigned
                // before Value so the new count fits the new range.
                this.SpinnerNumQueues.Maximum = !hasQueueSet ? 0 : 
                    OnuQueueInfo.Ports[queueSet].Sizes.Count +
                    OnuQueueInfo.GetDownQueuesAvailable(queueSet);
                // A port with no queues keeps this spinner disabled. Such a port is turned on
                // through its Port check box, which gives it one queue.
                this.SpinnerNumQueues.Enabled = hasQueueSet && OnuQueueInfo.Ports[queueSet].Sizes.Count > 0;
                this.SpinnerNumQueues.Value = hasQueueSet
                    ? OnuQueueInfo.Ports[queueSet].Sizes.Count
                    : 0;

                // Update the MultiSpinner
                decimal[] values = new decimal[(int)this.SpinnerNumQueues.Value];
                string[] labels = new string[values.Length];
                for (int n = 0; n < values.Length; n++)
                {
                    values[n] = OnuQueueInfo.Ports[queueSet].Sizes[n];
                    labels[n] = "Q" + n + ":";
                }

                // Downstream and upstream sizes have separate upper limits, so the limit is reset
                // on every selection, before the sizes that it bounds.
                MultiSpinnerQueueSizes.Maximum = OnuQueueInfo.MaxDownQueueSize;
                MultiSpinnerQueueSizes.Values = values;
                MultiSpinnerQueueSizes.Labels = labels;
                MultiSpinnerQueueSizes.SizeToControls();
            }
            else
            {
                int queueSet = OnuPortMapMain.SelectedQueueSet;

                this.LabelQueueSizes.Text = queueSet >= 0 ?
                    "Queue Sizes for Link " + queueSet : "";

                // Hide the enable/disable port check boxes
                PanelNumLinks.Visible = true;
                PanelEnablePorts.Visible = false;
                // Upstream queue counts can only be edited while at least one link exists.
                this.SpinnerNumQueues.Enabled = this.SpinnerNumLinks.Value > 0;
                // With no link selected the queue set is negative, so the count is 0 and no sizes
                // are listed.
                int numQueues = queueSet < 0 ? 0 : OnuQueueInfo.Links[queueSet].Sizes.Count;
                this.SpinnerNumQueues.Maximum = numQueues +
                    OnuQueueInfo.GetUpQueuesAvailable(queueSet);
                this.SpinnerNumQueues.Value = numQueues;


                // Update the MultiSpinner
                decimal[] values = new decimal[numQueues];
                string[] labels = new string[values.Length];
                for (int n = 0; n < values.Length; n++)
                {
                    values[n] = OnuQueueInfo.Links[queueSet].Sizes[n];
                    labels[n] = "Q" + n + ":";
                }

                MultiSpinnerQueueSizes.Maximum = OnuQueueInfo.MaxUpQueueSize;
                MultiSpinnerQueueSizes.Values = values;
                MultiSpinnerQueueSizes.Labels = labels;
                MultiSpinnerQueueSizes.SizeToControls();
            }

            // Update Onu information
            UpdateOnuInfo();

            // Resume updates again at the end
            suspendEvents = false;
        }

        /// <summary>
        /// Updates the ONU information based on the current OnuQueueInfo and OnuPortMap
        /// </summary>
        private void UpdateOnuInfo()
        {
            if (OnuQueueInfo == null)
                return;

            // BeginUpdate and EndUpdate bracket the rebuild so the list repaints once, not per
            // item.
            ListViewInfo.BeginUpdate();

            // Clear the current items
            ListViewInfo.Items.Clear();

            // Add the new information
            if (OnuPortMapMain.SelectedPort.Key == PortType.Epon)
            {
                // The selected direction picks the statistics list, and items appear in that
                // list's order.
                foreach (OnuQueueStat stat in DnStats)
                    ListViewInfo.Items.Add(new ListViewItem(GetStatDisplay(stat)));
            }
            else
            {
                foreach (OnuQueueStat stat in UpStats)
                    ListViewInfo.Items.Add(new ListViewItem(GetStatDisplay(stat)));
            }


            // This has to run before UpdateNumLinks assigns Value, because the designer sets a
            // Maximum of 1, which cannot hold a larger link count. OnQueueInfoChanged calls the
            // two in that order.
            SpinnerNumLinks.Maximum = OnuQueueInfo.MaxLinks;
            ListViewInfo.EndUpdate();
        }

        /// <summary>
        /// Updates the displayed number of links based on the given queue information.  This
        /// should be done whenever the queue information is changed by another control.
        /// </summary>
        public void UpdateNumLinks()
        {
            if (OnuQueueInfo != null)
            {
                // Assigning Value raises SpinnerNumLinks_ValueChanged, but because it equals
                // Links.Count that handler's count comparison makes it do nothing.
                SpinnerNumLinks.Value = OnuQueueInfo.Links.Count;
            }
        }

        /// <summary>
        /// Updates the layout of the port map based on its new size.  This attempts to make the
        /// control look nice.
        /// </summary>
        public void LayoutPortMap()
        {
            // The width leaves room for both sides of the Fixed3D border and a vertical scroll
            // bar, so the map fits without horizontal scrolling. A 252-pixel panel with 2-pixel
            // borders and a 17-pixel scroll bar gives 231.
            OnuPortMapMain.SuggestedSize = new Size(
                PanelPortMap.Width - SystemInformation.Border3DSize.Width * 2 - SystemInformation.VerticalScrollBarWidth,
                PanelPortMap.ClientSize.Height);
            OnuPortMapMain.LayoutAndResize();            
        }

        /// <summary>
        /// When a port is selected, updates the control for that selection
        /// </summary>
        /// <param name="pSender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void OnuPortMapMain_SelectionChanged(object pSender, EventArgs e)
        {
            UpdateForSelectionChanged();
        }

        /// <summary>
        /// A flag that indicates that events on the control should be suspended (e.g., shouldn't
        /// update values in the queue info).  This occurs while updating the control to avoid
        /// an infinite loop where a change updates the value in the queue info.
        /// </summary>
        bool suspendEvents = false;

        /// <summary>
        /// When the number of queues changes, updates queue info accordingly
        /// </summary>
        /// <param name="pSender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void SpinnerNumQueues_ValueChanged(object pSender, EventArgs e)
        {
            // Suspend events to avoid an infinite loop
            if (suspendEvents)
                return;

            KeyValuePair<PortType, int> portInfo = OnuPortMapMain.SelectedPort;

            if (portInfo.Key == PortType.Epon)
            {
                int queueSet = OnuPortMapMain.SelectedQueueSet;

                // Add queue sizes to the end if necessary; from experimentation, the default
                // queue size seems to be one Kbyte in this panel
                if (queueSet >= OnuQueueInfo.Ports.Count)
                    OnuQueueInfo.Ports.Insert(queueSet,
                        OnuQueueInfo.Ports.CreateQueueSet(new List<byte>()));

                // This rebuilds the size list at the spinner's count. Existing sizes are kept by
                // index, and shrinking drops them from the end, so sizes [4, 2] with a count of 4
                // become [4, 2, 1, 1] and with a count of 1 become [4].
                List<byte> queues = new List<byte>();
                for (int n = 0; n < SpinnerNumQueues.Value; n++)
                    queues.Add(n < OnuQueueInfo.Ports[queueSet].Sizes.Count
                        ? OnuQueueInfo.Ports[queueSet].Sizes[n] : (byte)1);

                // A negative queue set means nothing is selected, so nothing is written.
                if (queueSet >= 0)
                {
                    // Add a new port if necessary
                    if (queueSet < OnuQueueInfo.Ports.Count)
                        OnuQueueInfo.Ports[queueSet].Sizes = queues;
                    else
                        OnuQueueInfo.Ports.Insert(queueSet, OnuQueueInfo.Ports.CreateQueueSet(queues));

                    // Uncheck the Port Enable check box if we're at zero
                    if (OnuQueueInfo.Ports[queueSet].Sizes.Count == 0)
                        portEnableChecks[queueSet].Checked = false;
                }
            }
            else
            {
                int queueSet = OnuPortMapMain.SelectedQueueSet;
                
                // Add queue sizes to the end if necessary; from experimentation, the default
                // queue size seems to be one Kbyte in this panel
                if (queueSet >= OnuQueueInfo.Links.Count)
                    OnuQueueInfo.Links.Insert(queueSet,
                        OnuQueueInfo.Ports.CreateQueueSet(new List<byte>()));

                List<byte> queues = new List<byte>();
                for (int n = 0; n < SpinnerNumQueues.Value; n++)
                    queues.Add(n < OnuQueueInfo.Links[queueSet].Sizes.Count
                        ? OnuQueueInfo.Links[queueSet].Sizes[n] : (byte)1);

                // A link whose queue count reaches zero is removed outright, so every later link's
                // index shifts down by one.
                if (queueSet >= 0)
                {
                    // Update queue sizes
                    if (queueSet < OnuQueueInfo.Links.Count)
                        OnuQueueInfo.Links[queueSet].Sizes = queues;
                    else
                        OnuQueueInfo.Links.Insert(queueSet, OnuQueueInfo.Ports.CreateQueueSet(queues));

                    // If we're down to zero, remove the link
                    if (OnuQueueInfo.Links[queueSet].Sizes.Count == 0)
                    {
                        OnuQueueInfo.Links.RemoveAt(queueSet);
                        // The link count spinner is brought back in line with Links.Count; its
                        // handler sees equal counts and does nothing.
                        SpinnerNumLinks.Value = OnuQueueInfo.Links.Count;
                    }
                }
            }

            // Update the port map display and spinner
            LayoutPortMap();
            OnuPortMapMain.Refresh();
            // The selection is re-read so the queue count Maximum reflects the new available
            // count. It runs under suspendEvents, so it does not re-enter this handler.
            UpdateForSelectionChanged();

            // Raise the queues changed event
            OnQueuesChanged();
        }

        /// <summary>
        /// Updates queue info when the queue sizes (given as "values" in the
        /// MultiSpinnerQueueSizes control) changes.
        /// </summary>
        /// <param name="pSender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void MultiSpinnerQueueSizes_ValuesChanged(object pSender, EventArgs e)
        {
            // Suspend events to avoid an infinite loop
            if (suspendEvents)
                return;

            KeyValuePair<PortType, int> portInfo = OnuPortMapMain.SelectedPort;

            // Update the values in the internal collection depending on the port type
            decimal[] values = MultiSpinnerQueueSizes.Values;
            List<byte> queueSizes = new List<byte>();
            // Sizes are stored as bytes. The decimal-to-byte conversion drops any fraction and
            // throws OverflowException above 255, so the MultiSpinner Maximum must stay within 0
            // to 255.
            for (int n = 0; n < values.Length; n++)
                queueSizes.Add((byte)values[n]);


            if (portInfo.Key == PortType.Epon)
            {
                int queueSet = OnuPortMapMain.SelectedQueueSet;
                if (queueSet >= 0)
                {
                    if (queueSet < OnuQueueInfo.Ports.Count)
                        OnuQueueInfo.Ports[queueSet].Sizes = queueSizes;
                    else
                        OnuQueueInfo.Ports.Insert(queueSet, OnuQueueInfo.Ports.CreateQueueSet(queueSizes));
                }
            }
            else
            {
                int queueSet = OnuPortMapMain.SelectedQueueSet;
                if (queueSet >= 0)
                {
                    if (queueSet < OnuQueueInfo.Links.Count)
                        OnuQueueInfo.Links[queueSet].Sizes = queueSizes;
                    else
                        OnuQueueInfo.Links.Insert(queueSet, OnuQueueInfo.Ports.CreateQueueSet(queueSizes));
                }
            }

            // Update the port map display and info
            LayoutPortMap();
            OnuPortMapMain.Refresh();
            // Only the statistics are refreshed here; the size spinners already show the values
            // just stored.
            UpdateOnuInfo();

            // Raise the queues changed event
            OnQueuesChanged();
        }

        /// <summary>
        /// When the number of links changes, updates queue info accordingly
        /// </summary>
        /// <param name="pSender">The sender of the event</param>
        /// <param name="e">The event args</param>
        private void SpinnerNumLinks_ValueChanged(object pSender, EventArgs e)
        {
            // Suspend events to avoid an infinite loop
            if (suspendEvents)
                return;

            int numLinks = (int) this.SpinnerNumLinks.Value;
            // Equal counts make this a no-op, which is what keeps programmatic assignments of
            // Value from other methods harmless.
            if (numLinks != OnuQueueInfo.Links.Count)
            {
                // Update the number of links when we have more links than before
                for (int n = OnuQueueInfo.Links.Count - 1; n >= numLinks; --n)
                    OnuQueueInfo.Links.RemoveAt(n);

                // Update the number of links when we don't have enough links
                for (int n = OnuQueueInfo.Links.Count; n < numLinks; ++n)
                {
                    // Links are removed from the highest index down so each RemoveAt index stays
                    // valid; with 3 links and a count of 1, indices 2 and then 1 go. Each new link
                    // gets a single queue of size 1.
                    OnuQueueInfo.Links.Insert(n, OnuQueueInfo.Ports.CreateQueueSet(
                        new List<byte>(new byte[] { 1 })));
                }

                // Only allow changing the number of queues when there are links
                SpinnerNumQueues.Enabled = numLinks != 0;

                // Update the port map display and spinner
                LayoutPortMap();
                OnuPortMapMain.Refresh();
                UpdateOnuInfo();
                UpdateForSelectionChanged();

                // Raise the queues changed event
                OnQueuesChanged();
            }
        }

        /// <summary>
        /// When a downstream port is enabled or disabled, update the port map settings
        /// </summary>
        /// <param name="pSender">The sender of the event</param>
        /// <param name="e">The event arguments</param>
        private void PortEnabledCheckBox_CheckedChanged(object pSender, EventArgs e)
        {
            // If in the process of updating, skip
            if (suspendEvents)
                return;

            // Figure out which port we're talking about
            CheckBox check = (CheckBox)pSender;
            // The index in portEnableChecks is the port number, because UpdateEnabledPorts adds
            // the boxes in port order.
            int port = portEnableChecks.IndexOf(check);

            // Update the queue info depending on enabled or disabled
            if (check.Checked)
            {
                // A port without a queue set yet gets one, and a new queue so this port doesn't
                // accidentally get disabled
                while (OnuQueueInfo.Ports.Count <= port)
                    OnuQueueInfo.Ports.Add(OnuQueueInfo.Ports.CreateQueueSet(new List<byte>()));
                if (OnuQueueInfo.Ports[port].Sizes.Count == 0)
                    OnuQueueInfo.Ports[port].Sizes.Add(1);
            }
            else
            {
                // Remove all queues so the port goes away
                if (OnuQueueInfo.Ports[port].Sizes.Count > 0)
                    OnuQueueInfo.Ports[port].Sizes.Clear();
            }

            // Update the port map display and spinner
            LayoutPortMap();
            OnuPortMapMain.Refresh();
            UpdateOnuInfo();
            UpdateForSelectionChanged();

            // Raise the queues changed event
            OnQueuesChanged();
        }

        /// <summary>
        /// Returns the display name and value for the given OnuQueueStat
        /// </summary>
        /// <param name="stat">The statistic to return the name and value for</param>
        /// <returns>The display string for the given OnuQueueStat</returns>
        private string[] GetStatDisplay(OnuQueueStat stat)
        {
            // Per-port and per-link statistics describe the selected queue set. When nothing is
            // selected, the label suffix is left off and -1 is still passed to the lookup.
            int queueSet = OnuPortMapMain.SelectedQueueSet;

            switch (stat)
            {
                case OnuQueueStat.DownIncrement:
                    return new string[] { "Downstream Queue Increment", OnuQueueInfo.DownIncrement + " Kbytes" };
                case OnuQueueStat.DownQueuesAvailable:
                    return new string[] { "Available Downstream Queues", OnuQueueInfo.GetDownQueuesAvailable().ToString() };
                case OnuQueueStat.DownQueuesAvailablePerPort:
                    return new string[] { "Available Downstream Queues " +
                        (queueSet < 0 ? "" : "(UNI-" + queueSet + ")"), OnuQueueInfo.GetDownQueuesAvailable(queueSet).ToString() };
                case OnuQueueStat.DownQueuesUsed:
                    return new string[] { "Used Downstream Queues", OnuQueueInfo.GetDownQueuesUsed().ToString() };
                case OnuQueueStat.DownQueuesUsedPerPort:
                    return new string[] { "Used Downstream Queues " +
                        (queueSet < 0 ? "" : "(UNI-" + queueSet + ")"), OnuQueueInfo.GetDownQueuesUsed(queueSet).ToString() };
                case OnuQueueStat.DownstreamBufferUsed:
                    return new string[] { "Used Downstream Queue Space", OnuQueueInfo.GetDownstreamBufferUsed() + " Kbytes" };
                case OnuQueueStat.DownstreamBufferUsedPerPort:
                    return new string[] { "Used Downstream Queue Space " +
                        (queueSet < 0 ? "" : "(UNI-" + queueSet + ")"),
                        OnuQueueInfo.GetDownstreamBufferUsed(queueSet) + " Kbytes" };
                case OnuQueueStat.MaxDownBufferSize:
                    return new string[] { "Max Downstream Queue Space", OnuQueueInfo.MaxDownBufferSize + " Kbytes" };
                case OnuQueueStat.MaxDownQueues:
                    return new string[] { "Max Downstream Queues", OnuQueueInfo.MaxDownQueues.ToString() };
                case OnuQueueStat.MaxDownQueuesPerPort:
                    return new string[] { "Max Downstream Queues/Port", OnuQueueInfo.MaxDownQueuesPerPort.ToString() };
                case OnuQueueStat.MaxLinks:
                    return new string[] { "Max Number of Links", OnuQueueInfo.MaxLinks.ToString() };
                case OnuQueueStat.MaxRemainingDownstreamBuffer:
                    return new string[] { "Remaining Downstream Queue Space",
                        OnuQueueInfo.GetMaxRemainingDownstreamBuffer() + " Kbytes" };
                case OnuQueueStat.MaxRemainingDownstreamBufferPerPort:
                    return new string[] { "Remaining Downstream Queue Space " +
                        (queueSet < 0 ? "" : "(UNI-" + queueSet + ")"), 
                        OnuQueueInfo.GetMaxRemainingDownstreamBuffer(queueSet) + " Kbytes" };
                case OnuQueueStat.MaxRemainingUpstreamBuffer:
                    return new string[] { "Remaining Upstream Queue Space", OnuQueueInfo.GetMaxRemainingUpstreamBuffer() + " Kbytes" };
                case OnuQueueStat.MaxUpBufferSize:
                    return new string[] { "Max Upstream Queue Space", OnuQueueInfo.MaxUpBufferSize + " Kbytes" };
                case OnuQueueStat.MaxUpQueues:
                    return new string[] { "Max Upstream Queues", OnuQueueInfo.MaxUpQueues.ToString() };
                case OnuQueueStat.MaxUpQueuesPerLink:
                    return new string[] { "Max Upstream Queues/Link", OnuQueueInfo.MaxUpQueuesPerLink.ToString() };
                case OnuQueueStat.UpIncrement:
                    return new string[] { "Upstream Queue Increment", OnuQueueInfo.UpIncrement + " Kbytes" };
                case OnuQueueStat.UpQueuesAvailable:
                    return new string[] { "Remaining Upstream Queues", OnuQueueInfo.GetUpQueuesAvailable().ToString() };
                case OnuQueueStat.UpQueuesAvailablePerLink:
                    return new string[] { "Remaining Upstream Queues " +
                        (queueSet < 0 ? "" : "(Link " + queueSet + ")"), OnuQueueInfo.GetUpQueuesAvailable(queueSet).ToString() };
                case OnuQueueStat.UpQueuesUsed:
                    return new string[] { "Used Upstream Queues", OnuQueueInfo.GetUpQueuesUsed().ToString() };
                case OnuQueueStat.UpQueuesUsedPerLink:
                    return new string[] { "Used Upstream Queues " +
                        (queueSet < 0 ? "" : "(Link " + queueSet + ")"), OnuQueueInfo.GetUpQueuesUsed(queueSet).ToString() };
                case OnuQueueStat.UpstreamBufferUsed:
                    return new string[] { "Used Upstream Queue Space", OnuQueueInfo.GetUpstreamBufferUsed() + " Kbytes" };
                case OnuQueueStat.UserPortCount:
                    return new string[] { "UNI Ports", OnuQueueInfo.NumPorts.ToString() };
            }

            // Any statistic not handled above shows as a placeholder row instead of failing.
            return new string[] { "Unknown Stat", "0" };
        }

        /// <summary>
        /// Verifies that the queue sizes are internally consistent (e.g., have enough space
        /// available)
        /// </summary>
        /// <returns>True if the queue sizes / config are done correctly, false if they're not
        /// valid.</returns>
        private bool VerifyQueueConfig()
        {
            // The configuration counts as valid only when the upstream buffer and every downstream
            // port's buffer have zero or more space remaining. A negative value means the sizes
            // exceed the buffer.
            if (OnuQueueInfo.GetMaxRemainingUpstreamBuffer() < 0)
                return false;

            for (int n = 0; n < OnuQueueInfo.Ports.Count; n++)
            {
                if (OnuQueueInfo.GetMaxRemainingDownstreamBuffer(n) < 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Handles layout of the control; no additional layout is performed
        /// </summary>
        /// <param name="sender">The sender of the message</param>
        /// <param name="e">The event arguments</param>
        private void OnuQueueConfigPanel_Layout(object sender, LayoutEventArgs e)
        {
        }

        /// <summary>
        /// When the control loses focus make sure the queue config is valid
        /// </summary>
        private void OnuQueueConfigPanel_Leave(object sender, EventArgs e)
        {
            // This only warns. Focus still leaves, and the queue sizes are kept as entered.
            if (VerifyQueues && !VerifyQueueConfig())
                MessageBox.Show("The specified queue sizes appear to be invalid",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Initializes the control when it loads
        /// </summary>
        private void OnuQueueConfigPanel_Load(object sender, EventArgs e)
        {
            // The first selection is shown on load so the spinners and statistics match the
            // assigned queue info.
            UpdateForSelectionChanged();
            LayoutPortMap();
        }
    }
}
