/*
 * Draws a downstream classification diagram. On the left is one EPON port glyph. A split pointer
 * runs from it to the queues named by port 0's rules, and one queue-set glyph per ONU user port
 * sits in a column. A pointer runs from each set to its user port glyph on the right. Layout
 * rebuilds every child glyph from onuQueueInfo and the rules, places them, and then
 * RefreshSelectedness reapplies the selection kept in the selectedPort, selectedQueueSet and
 * selectedQueue fields. Clicks on ports and queues update those fields and raise PortSelected or
 * QueueSelected, and hidden user ports are remembered in invisiblePorts across rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Utilities;

namespace SharedControls.Panels.Graphical.Glyph
{
    public class DownstreamClassificationGlyph : Glyph
    {
        /// <summary>
        /// Layout widens Bounds to at least this width; the height has no fixed minimum and grows
        /// to fit the stacked queue sets.
        /// </summary>
        private const int MinWidth = 220;
        private const int GapOnEdge = 3;
        private const int GapBetweenQSets = 6;
        /// <summary>
        /// Horizontal distance between the EPON port's right edge and the queue sets' left edge,
        /// which eponPointer spans.
        /// </summary>
        private const int EponPointerLength = 30;
        private const int EponPointerBend = 6;
        private const int EponPointerSplit = 14;
        private PortGlyph eponPortGlyph;
        private SplitPointerGlyph eponPointer;
        /// <summary>
        /// userPortGlyphs, userPointers and queueSets are rebuilt together by Layout and share an
        /// index: entry i of each belongs to onuQueueInfo.Ports[i].
        /// </summary>
        private List<PortGlyph> userPortGlyphs = new List<PortGlyph>();
        private List<HorizontalLineGlyph> userPointers = new List<HorizontalLineGlyph>();
        /// <summary>
        /// Unlike the glyph lists, this survives Layout, so a port hidden by SetUserPortVisible
        /// stays hidden across rebuilds.
        /// </summary>
        private List<int> invisiblePorts = new List<int>();
        private List<QueueSetGlyph> queueSets = new List<QueueSetGlyph>();

        public event EventHandler PortSelected;
        public event EventHandler QueueSelected;

        /// <summary>
        /// Selection lives in fields, not in the glyphs, because Layout discards and recreates the
        /// glyphs; -1 means nothing selected.
        /// </summary>
        private KeyValuePair<PortType, int> selectedPort = new KeyValuePair<PortType, int>(PortType.Epon, -1);
        private int selectedQueueSet = -1;
        private int selectedQueue = -1;

        public KeyValuePair<PortType, int> SelectedPort
        {
            get
            {
                return selectedPort;
            }
            set
            {
                selectedPort = value;
                Layout();
            }
        }

        public int SelectedQueueSet
        {
            get
            {
                return selectedQueueSet;
            }
            set
            {
                selectedQueueSet = value;
                Layout();
            }
        }

        /// <summary>
        /// Each setter re-runs Layout, whose RefreshSelectedness replaces invalid values: setting
        /// SelectedQueue to 9 on a set of 4 queues leaves it at 0.
        /// </summary>
        public int SelectedQueue
        {
            get
            {
                return selectedQueue;
            }
            set
            {
                selectedQueue = value;
                Layout();
            }
        }

        private IOnuQueueInfo onuQueueInfo;

        private IOnuRuleCollection rules;
        /// <summary>
        /// Assigning does not redraw; new rules show up only at the next Layout.
        /// </summary>
        public IOnuRuleCollection Rules
        {
            set
            {
                rules = value;
            }
        }

        /// <summary>
        /// A null parent makes this the root glyph whose Bounds origin all children are offset
        /// from. User ports are created later, by Layout.
        /// </summary>
        public DownstreamClassificationGlyph(IOnuQueueInfo onuQueueInfo)
            : base(null)
        {
            this.onuQueueInfo = onuQueueInfo;

            eponPortGlyph = new PortGlyph(this);
            eponPortGlyph.Bounds = new Rectangle(new Point(0, 0), PortGlyph.DefaultSize);
            eponPortGlyph.MouseDown += new GlyphMouseDownHandler(EponPort_MouseDown);

            eponPointer = new SplitPointerGlyph(this);
            eponPointer.CornerRadius = 4;
            eponPointer.BendPoint = EponPointerBend;
            eponPointer.SplitPoint = EponPointerSplit;
            eponPointer.ArrowAtSingle = false;
            eponPointer.ArrowAtMultis = true;

            invisiblePorts = new List<int>();
        }

        protected override void DrawSingle(Graphics pGraphics)
        {
            //Nothing to draw by itself.
        }

        /// <summary>
        /// Every call creates fresh child glyphs and handlers, so references to earlier child
        /// glyphs go stale.
        /// </summary>
        public override void Layout()
        {
            Children.Clear();
            Children.Add(eponPortGlyph);
            Children.Add(eponPointer);

            userPortGlyphs = new List<PortGlyph>();
            userPointers = new List<HorizontalLineGlyph>();
            queueSets = new List<QueueSetGlyph>();
            // A queue set is built even for a hidden port, so the three lists stay index-aligned
            // with onuQueueInfo.Ports; hidden ones are just left out of Children.
            for (int loopPort = 0; loopPort < onuQueueInfo.Ports.Count; loopPort++)
            {
                PortGlyph glyphPort = new PortGlyph(this);
                glyphPort.PortType = PortType.User;
                glyphPort.PortNumber = loopPort;
                glyphPort.Bounds = new Rectangle(new Point(0, 0), PortGlyph.DefaultSize);
                glyphPort.MouseDown += new GlyphMouseDownHandler(UserPort_MouseDown);
                userPortGlyphs.Add(glyphPort);

                HorizontalLineGlyph glyphPointer = new HorizontalLineGlyph(this);
                glyphPointer.CornerRadius = 4;
                glyphPointer.BendPoint = 8;
                glyphPointer.ArrowAtStart = false;
                glyphPointer.ArrowAtEnd = true;
                userPointers.Add(glyphPointer);

                QueueSetGlyph glyphQueues = new QueueSetGlyph(this);
                glyphQueues.LabelsOnRight = true;
                if (loopPort < onuQueueInfo.Ports.Count)
                {
                    glyphQueues.NumQueues = onuQueueInfo.Ports[loopPort].Sizes.Count;
                    for (int loopQueue = 0; loopQueue < glyphQueues.NumQueues; loopQueue++)
                    {
                        float qSize = onuQueueInfo.Ports[loopPort].Sizes[loopQueue];
                        // A MaxDownQueueSize of 0 makes this float division give Infinity or NaN
                        // rather than throw.
                        float totSize = onuQueueInfo.MaxDownQueueSize;
                        // Float division keeps fractions, e.g. a queue of 16 with MaxDownQueueSize
                        // 64 gives 0.25 rather than 0.
                        float fillRatio = qSize / totSize;
                        glyphQueues.GetQueue(loopQueue).RatioFull = fillRatio;
                        glyphQueues.GetQueue(loopQueue).MouseDown += new GlyphMouseDownHandler(Queue_MouseDown);
                    }
                }
                else
                {
                    glyphQueues.NumQueues = 0;
                }
                queueSets.Add(glyphQueues);

                // A port hidden through SetUserPortVisible stays out of the children.
                if (!GetUserPortVisible(loopPort)) continue;
                Children.Add(glyphPort);
                // A visible port with no queues gets only its port glyph; its pointer and empty
                // set are not drawn.
                if (onuQueueInfo.Ports[loopPort].Sizes.Count > 0)
                {
                    Children.Add(glyphPointer);
                    Children.Add(glyphQueues);
                }
            }

            if (Bounds.Width < MinWidth)
            {
                Bounds = new Rectangle(Bounds.X, Bounds.Y, MinWidth, Bounds.Height);
            }

            int leftEdge = GapOnEdge;
            int epPortEdge = leftEdge + PortGlyph.DefaultSize.Width;
            int qSetLeft = epPortEdge + EponPointerLength;
            int epPointEnd = qSetLeft;
            try
            {
                // User pointers start at the right of the first set's width for every set. With no
                // ports, queueSets is empty and indexing throws; the empty catch then leaves
                // epPointEnd at qSetLeft.
                epPointEnd += queueSets[0].ProvWidth;
            }
            catch { }
            int rightEdge = Bounds.Width - GapOnEdge - PortGlyph.DefaultSize.Width;

            // Hidden ports' sets count too. E.g. three sets 40 high give 6 + 12 + 120 = 138; if
            // Bounds.Height is 200 the drawing uses 200, otherwise Bounds grows to 138. With no
            // sets the sum is 6 - 6 = 0.
            int totHeight = (GapOnEdge * 2) +
                            ((queueSets.Count - 1) * GapBetweenQSets);
            foreach (QueueSetGlyph qSets in queueSets)
            {
                totHeight += qSets.ProvHeight;
            }
            if (totHeight < Bounds.Height)
            {
                totHeight = Bounds.Height;
            }
            else
            {
                Bounds = new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, totHeight);
            }

            eponPortGlyph.Bounds = new Rectangle(new Point(leftEdge, (totHeight - PortGlyph.DefaultSize.Height) / 2), PortGlyph.DefaultSize);
            eponPortGlyph.Layout();

            int curY = GapOnEdge;
            // Sets stack downward in port order, each given only a location. They must be placed
            // before GetLinkPointsForPort reads their Bounds.Y for eponPointer below.
            for (int loopUp = 0; loopUp < queueSets.Count; loopUp++)
            {
                queueSets[loopUp].Bounds = new Rectangle(qSetLeft,
                                                         curY,
                                                         0,
                                                         0);
                queueSets[loopUp].Layout();
                curY += queueSets[loopUp].ProvHeight + GapBetweenQSets;
            }

            eponPointer.Bounds = new Rectangle(0, 0, 0, 0);
            eponPointer.SingleX = epPortEdge;
            eponPointer.SingleY = totHeight / 2;
            eponPointer.MultiX = qSetLeft;
            eponPointer.MultiY = GetLinkPointsForPort(0);
            eponPointer.Layout();

            // E.g. totHeight 200 with three ports 20 high: userEdgeHeight = 200 - 6 - 40 = 154,
            // step 77, port tops at 3, 80 and 157. A single port gets step 0 and sits at the top.
            int userEdgeHeight = totHeight - (GapOnEdge * 2) - ((userPortGlyphs.Count - 1) * PortGlyph.DefaultSize.Height);
            int userHeightEach = (userPortGlyphs.Count > 1) ? userEdgeHeight / (userPortGlyphs.Count - 1) : 0;
            // Each later port's pointer gets a BendPoint 4 smaller, so no two pointers share one.
            int curPointX = 32;

            for (int loopUp = 0; loopUp < userPortGlyphs.Count; loopUp++)
            {
                PortGlyph port = userPortGlyphs[loopUp];
                HorizontalLineGlyph pointer = userPointers[loopUp];

                port.Bounds = new Rectangle(new Point(rightEdge, GapOnEdge + (loopUp * userHeightEach)), PortGlyph.DefaultSize);
                port.Layout();

                pointer.Bounds = new Rectangle(0, 0, 0, 0);
                pointer.Start = new Point(epPointEnd, queueSets[loopUp].CenterY);
                // The pointer ends at the middle of the port glyph's left side, since the port's X
                // is rightEdge.
                pointer.End = new Point(rightEdge, port.Bounds.Y + (port.Bounds.Height / 2));
                pointer.BendPoint = rightEdge - epPointEnd - curPointX;
                pointer.Layout();
                curPointX += 4;
            }

            // Runs last so selection marks land on the glyphs just built.
            RefreshSelectedness();
        }

        /// <summary>
        /// Returns Y values in this glyph's coordinates. For port 0 it uses rules whose action
        /// takes a queue destination: ActionParameter's high byte is a 1-based user port and its
        /// low byte a queue index, so 0x0203 means queue 3 of queueSets[1]. Targets past the last
        /// set or queue are skipped, and repeated Y values are dropped in first-seen order. Any
        /// other port gives every queue of set pPort - 1, or an empty list when out of range.
        /// </summary>
        private List<int> GetLinkPointsForPort(ushort pPort)
        {
            if (pPort == 0)
            {
                List<int> retList = new List<int>();
                List<int> retListPreSorted = new List<int>();
                if (rules != null && rules.ContainsKey(pPort))
                {
                    foreach (IOnuRule rule in rules[pPort])
                    {
                        if (OnuRuleCommon.GetRuleParameterType(rule.Action) == OnuRuleParameterTypes.QueueDestination)
                        {
                            byte portVal = (byte)((rule.ActionParameter & 0xFF00) >> 8);
                            byte queueVal = (byte)(rule.ActionParameter & 0x00FF);
                            if (portVal > 0 && portVal - 1 < queueSets.Count)
                            {
                                QueueSetGlyph glyph = queueSets[portVal - 1];
                                if (queueVal < glyph.NumQueues)
                                {
                                    retListPreSorted.Add(glyph.Bounds.Y + glyph.GetQueueConnectPoint(queueVal).Y);
                                }
                            }
                        }
                    }
                }
                foreach (int retNum in retListPreSorted)
                {
                    if (!retList.Contains(retNum))
                    {
                        retList.Add(retNum);
                    }
                }
                return retList;
            }
            else
            {
                if (pPort - 1 < queueSets.Count)
                {
                    List<int> retList = new List<int>();
                    QueueSetGlyph glyph = queueSets[pPort - 1];
                    for (int loop = 0; loop < glyph.NumQueues; loop++)
                    {
                        retList.Add(glyph.Bounds.Y + glyph.GetQueueConnectPoint(loop).Y);
                    }
                    return retList;
                }
                else
                {
                    return new List<int>();
                }
            }
        }

        public bool GetUserPortVisible(int pUserPort)
        {
            return !(invisiblePorts.Contains(pUserPort));
        }

        /// <summary>
        /// Before the first Layout the glyph lists are empty, so only invisiblePorts changes. After
        /// it, the port's glyph, pointer and set are added to or removed from Children at once,
        /// without a new Layout. The Children.Contains test keeps them from being added or removed
        /// twice.
        /// </summary>
        public void SetUserPortVisible(int pUserPort, bool pVisible)
        {
            if (pVisible)
            {
                if (invisiblePorts.Contains(pUserPort))
                {
                    invisiblePorts.Remove(pUserPort);
                }
                if (userPortGlyphs != null)
                {
                    if (pUserPort < userPortGlyphs.Count)
                    {
                        if (!Children.Contains(userPortGlyphs[pUserPort]))
                        {
                            Children.Add(userPortGlyphs[pUserPort]);
                            Children.Add(userPointers[pUserPort]);
                            Children.Add(queueSets[pUserPort]);
                        }
                    }
                }
            }
            else
            {
                if (!invisiblePorts.Contains(pUserPort))
                {
                    invisiblePorts.Add(pUserPort);
                }
                if (userPortGlyphs != null)
                {
                    if (pUserPort < userPortGlyphs.Count)
                    {
                        if (Children.Contains(userPortGlyphs[pUserPort]))
                        {
                            Children.Remove(userPortGlyphs[pUserPort]);
                            Children.Remove(userPointers[pUserPort]);
                            Children.Remove(queueSets[pUserPort]);
                        }
                    }
                }
            }
        }

        private void EponPort_MouseDown(Glyph pSender, bool pPrimaryButton)
        {
            DoPortSelected(pSender as PortGlyph);
        }

        private void UserPort_MouseDown(Glyph pSender, bool pPrimaryButton)
        {
            DoPortSelected(pSender as PortGlyph);
        }

        /// <summary>
        /// A null sender clears all selection. Clicking the already selected port changes nothing,
        /// but PortSelected is raised either way.
        /// </summary>
        private void DoPortSelected(PortGlyph pPort)
        {
            if (pPort == null)
            {
                selectedPort = new KeyValuePair<PortType, int>(PortType.Epon, -1);
                selectedQueueSet = -1;
                selectedQueue = -1;
            }
            else
            {
                if (selectedPort.Key != pPort.PortType || selectedPort.Value != pPort.PortNumber)
                {
                    selectedPort = new KeyValuePair<PortType, int>(pPort.PortType, pPort.PortNumber);
                    // A newly selected port starts at its own set's first queue, or -1 when it has
                    // none.
                    selectedQueueSet = (onuQueueInfo.Ports[selectedPort.Value].Sizes.Count > 0) ? selectedPort.Value : -1;
                    selectedQueue = (onuQueueInfo.Ports[selectedPort.Value].Sizes.Count > 0) ? 0 : -1;
                    RefreshSelectedness();
                }
            }
            OnPortSelected();
        }

        /// <summary>
        /// The clicked queue is matched by reference across all sets; when none matches, the
        /// earlier selection stays.
        /// </summary>
        private void Queue_MouseDown(Glyph pSender, bool pPrimaryButton)
        {
            QueueGlyph queue = pSender as QueueGlyph;
            if (queue == null)
            {
                selectedQueueSet = -1;
                selectedQueue = -1;
            }
            else
            {
                for (int loopSet = 0; loopSet < queueSets.Count; loopSet++)
                {
                    for (int loopQueue = 0; loopQueue < queueSets[loopSet].NumQueues; loopQueue++)
                    {
                        if (queueSets[loopSet].GetQueue(loopQueue) == queue)
                        {
                            selectedQueueSet = loopSet;
                            selectedQueue = loopQueue;
                        }
                    }
                }
            }
            RefreshSelectedness();
            OnQueueSelected();
        }

        private bool QueueSetSelectionValid(int pQueueSet)
        {
            return pQueueSet >= 0 && pQueueSet < queueSets.Count && GetUserPortVisible(pQueueSet) &&
                   onuQueueInfo.Ports[pQueueSet].Sizes.Count > 0;
        }

        /// <summary>
        /// Indexes queueSets[selectedQueueSet], so the set must be confirmed valid first, as
        /// RefreshSelectedness does by testing it first.
        /// </summary>
        private bool QueueSelectionValid(int pQueue)
        {
            return pQueue >= 0 && pQueue < queueSets[selectedQueueSet].NumQueues;
        }

        /// <summary>
        /// An invalid set falls back to port 0's first queue when port 0 has queues, else both
        /// become -1. A valid set with a bad queue falls back to its queue 0.
        /// </summary>
        private void RefreshSelectedness()
        {
            if (!QueueSetSelectionValid(selectedQueueSet))
            {
                selectedQueueSet = (onuQueueInfo.Ports.Count > 0 && onuQueueInfo.Ports[0].Sizes.Count > 0) ? 0 : -1;
                selectedQueue = (selectedQueueSet == 0) ? 0 : -1;
            }
            else if (!QueueSelectionValid(selectedQueue))
            {
                selectedQueue = (onuQueueInfo.Ports[selectedQueueSet].Sizes.Count > 0) ? 0 : -1;
            }

            eponPortGlyph.Selected = (eponPortGlyph.PortType == SelectedPort.Key && eponPortGlyph.PortNumber == SelectedPort.Value);
            eponPortGlyph.Layout();

            foreach (PortGlyph portLoop in userPortGlyphs)
            {
                portLoop.Selected = (portLoop.PortType == SelectedPort.Key && portLoop.PortNumber == SelectedPort.Value);
                portLoop.Layout();
            }

            for (int loopSet = 0; loopSet < queueSets.Count; loopSet++)
            {
                for (int loopQueue = 0; loopQueue < queueSets[loopSet].NumQueues; loopQueue++)
                {
                    queueSets[loopSet].GetQueue(loopQueue).Selected = (loopSet == SelectedQueueSet && loopQueue == SelectedQueue);
                    queueSets[loopSet].GetQueue(loopQueue).Layout();
                }
            }
        }

        private void HidePortsWithNoQueues()
        {
            for (int loop = 0; loop < queueSets.Count; loop++)
            {
                SetUserPortVisible(loop, (queueSets[loop].NumQueues > 0));
            }
        }

        private void OnPortSelected()
        {
            if (PortSelected != null)
            {
                PortSelected(this, EventArgs.Empty);
            }
        }

        private void OnQueueSelected()
        {
            if (QueueSelected != null)
            {
                QueueSelected(this, EventArgs.Empty);
            }
        }
    }
}
