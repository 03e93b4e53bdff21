/*
 * Lays out an upstream classification diagram: an EPON port on the left, a pointer into a link set
 * of queue sets in the middle, and user ports on the right, each with a split pointer to the
 * queues its rules target. Layout rebuilds the child list and user port glyphs from onuQueueInfo
 * on each call, sizes queues against MaxUpQueueSize, positions everything, then applies selection
 * through RefreshSelectedness. The selected port, link and queue are shared by the public
 * properties, the mouse handlers and RefreshSelectedness; setting a public selection property
 * reruns Layout. Rules should be set before Layout, or user pointers reach no queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace SharedControls.Panels.Graphical.Glyph {
  public class UpstreamClassificationGlyph : Glyph {

    /// <summary>
    /// The EPON port, its pointer and the link set are built once here and kept across layouts;
    /// Layout only re-adds them as children.
    /// </summary>
    public UpstreamClassificationGlyph(IOnuQueueInfo onuQueueInfo) : base(null) {
      this.onuQueueInfo = onuQueueInfo;

      this.eponPortGlyph = new PortGlyph(this);
      this.eponPortGlyph.Bounds = new Rectangle(new Point(0, 0), PortGlyph.DefaultSize);
      this.eponPortGlyph.MouseDown += new GlyphMouseDownHandler(this.EponPort_MouseDown);

      this.eponPointer = new HorizontalLineGlyph(this);
      this.eponPointer.CornerRadius = 4;
      this.eponPointer.BendPoint = EponPointerBend;
      this.eponPointer.ArrowAtStart = true;
      this.eponPointer.ArrowAtEnd = false;

      invisiblePorts = new List<int>();

      this.linkSet = new LinkSetGlyph(this);
    }

    public event EventHandler PortSelected;
    public event EventHandler QueueSelected;

    protected override void DrawSingle(Graphics pGraphics) {
    }

    public override void Layout() {
      int x;

      // Clearing first keeps repeated layouts from adding the same child twice.
      this.Children.Clear();
      this.Children.Add(eponPortGlyph);
      // With no links there is nothing for the EPON pointer to point at, so it is left out.
      if (this.onuQueueInfo.Links.Count > 0) {
        this.Children.Add(eponPointer);
      }
      this.Children.Add(linkSet);

      // User port glyphs are recreated on every layout; those hidden through SetPortVisible are
      // not added as children.
      this.userPortGlyphs.Clear();
      this.userPointers.Clear();

      // New user glyphs and pointers are made on each layout and the old ones dropped, so
      // selection is matched by port number rather than by glyph object.
      for (int i = 0; i < this.onuQueueInfo.Ports.Count; i++) {
        PortGlyph upGlyph = new PortGlyph(this);
        upGlyph.PortType = PortType.User;
        upGlyph.PortNumber = i;
        upGlyph.Bounds = new Rectangle(new Point(0, 0), PortGlyph.DefaultSize);
        upGlyph.MouseDown += new GlyphMouseDownHandler(this.UserPort_MouseDown);
        this.userPortGlyphs.Add(upGlyph);

        SplitPointerGlyph upPointer = new SplitPointerGlyph(this);
        upPointer.CornerRadius = 4;
        upPointer.BendPoint = 8;
        upPointer.ArrowAtMultis = true;
        upPointer.ArrowAtSingle = false;
        this.userPointers.Add(upPointer);

        // Hidden ports still get glyphs in userPortGlyphs and userPointers, so list index equals
        // port number and SetPortVisible can re-add them later.
        if (!GetPortVisible(i)) continue;
        this.Children.Add(upGlyph);
        this.Children.Add(upPointer);
      }

      // Create link and QS objects for each link
      linkSet.NumQueueSets = this.onuQueueInfo.Links.Count;
      for (int i = 0; i < this.onuQueueInfo.Links.Count; i++) {
        linkSet.GetQueueSet(i).NumQueues = this.onuQueueInfo.Links[i].Sizes.Count;
        // Create QS objects for each queue of link
        for (int j = 0; j < this.onuQueueInfo.Links[i].Sizes.Count; j++) {
          float size = this.onuQueueInfo.Links[i].Sizes[j];
          float maxSize = this.onuQueueInfo.MaxUpQueueSize;
          // Queue fill is a ratio of the largest upstream size, e.g. size 32 with MaxUpQueueSize
          // 128 gives 0.25; float division by zero gives infinity or NaN rather than throwing.
          float ratio = size / maxSize;
          linkSet.GetQueueSet(i).GetQueue(j).RatioFull = ratio;
          linkSet.GetQueueSet(i).GetQueue(j).MouseDown += new GlyphMouseDownHandler(this.Queue_MouseDown);
        }
      }

      // Width is never less than 220; narrower bounds are widened, wider ones kept.
      if (this.Bounds.Width < MinWidth) {
        this.Bounds = new Rectangle(this.Bounds.X, this.Bounds.Y, MinWidth, this.Bounds.Height);
      }
      // X positions run left to right: linkStartX is the EPON port's right edge (3 plus port
      // width), linkEndX adds the 16-pixel pointer, and linkDestX adds the link set's ProvWidth.
      x = GapOnEdge;
      int linkStartX = x + PortGlyph.DefaultSize.Width;
      int linkEndX = linkStartX + EponPointerLength;
      int linkDestX = linkEndX + linkSet.ProvWidth;


      // Left X of the user port column, so ports sit flush right with a 3-pixel gap.
      int rightEdge = this.Bounds.Width - GapOnEdge - PortGlyph.DefaultSize.Width;
      // Height grows to fit the link set plus 6 pixels but never shrinks: ProvHeight 100 with
      // height 80 sets height 106; with height 150 it stays 150.
      int availableHeight = linkSet.ProvHeight + 6;
      if (availableHeight < this.Bounds.Height) {
        availableHeight = this.Bounds.Height;
      } else {
        this.Bounds = new Rectangle(this.Bounds.X, this.Bounds.Y, this.Bounds.Width, availableHeight);
      }

      /* EPON port centered in the gutter */
      this.eponPortGlyph.Bounds = new Rectangle(new Point(x, (availableHeight - PortGlyph.DefaultSize.Height) / 2), PortGlyph.DefaultSize);
      this.eponPortGlyph.Layout();
      /* Link set starts after the EPON pointer */
      this.linkSet.Bounds = new Rectangle(linkEndX, GapOnEdge, 0, 0);
      // The link set is laid out before the EPON pointer because the pointer's end reads
      // linkSet.CenterY.
      this.linkSet.Layout();
      /* EPON pointer is a horizontal line from the EPON port to the link set */
      this.eponPointer.Bounds = new Rectangle(0, 0, 0, 0);
      this.eponPointer.Start = new Point(linkStartX, availableHeight / 2);
      this.eponPointer.End = new Point(linkEndX, this.linkSet.CenterY);
      this.eponPointer.Layout();

      // With two ports of height 20 and availableHeight 106, verticalGap is 106 - 6 - 20 = 80 and
      // stride 80, placing ports at y 3 and 83; one port gets stride 0 and sits at y 3.
      int verticalGap = availableHeight - 6 - (this.userPortGlyphs.Count - 1) * PortGlyph.DefaultSize.Height;
      int verticalStride = this.userPortGlyphs.Count > 1 ? verticalGap / (this.userPortGlyphs.Count - 1) : 0;

      int userPointerBend = EponPointerBend;
      int userSplit = EponPointerLength;

      // Walking from the last port down, each pointer gets a larger bend and split: with three
      // ports, port 2 gets bend 10 and split 16, port 1 20 and 26, port 0 30 and 36, so pointers
      // from different ports take distinct offsets.
      for (int i = this.userPortGlyphs.Count - 1; i >= 0; i--) {
        PortGlyph upGlyph = this.userPortGlyphs[i];
        SplitPointerGlyph upPointer = this.userPointers[i];

        upGlyph.Bounds = new Rectangle(new Point(rightEdge, GapOnEdge + i * verticalStride), PortGlyph.DefaultSize);
        upGlyph.Layout();

        upPointer.Bounds = new Rectangle(0, 0, 0, 0);

        upPointer.MultiX = linkDestX;
        upPointer.SingleX = rightEdge;
        upPointer.SingleY = upGlyph.Bounds.Y + upGlyph.Bounds.Height / 2;
        // Rule keys are one-based while glyph PortNumber is zero-based, hence i + 1; this reads
        // queue positions, so it must run after linkSet.Layout.
        upPointer.MultiY = GetLinkPointsForPort((ushort)(i + 1));
        upPointer.BendPoint = userPointerBend;
        upPointer.SplitPoint = userSplit;
        upPointer.Layout();

        userPointerBend += EponPointerBend;
        userSplit += EponPointerBend;
      }

      // The fresh glyphs carry no selection yet; this applies the current one to them.
      RefreshSelectedness();
    }

    private const int MinWidth = 220;
    private const int GapOnEdge = 3;
    private const int EponPointerLength = 16;
    private const int EponPointerBend = 10;

    private PortGlyph eponPortGlyph;
    private List<PortGlyph> userPortGlyphs = new List<PortGlyph>();

    private HorizontalLineGlyph eponPointer;
    private List<SplitPointerGlyph> userPointers = new List<SplitPointerGlyph>();

    private LinkSetGlyph linkSet;

    private List<int> invisiblePorts = new List<int>();

    public KeyValuePair<PortType, int> SelectedPort {
      get { return selectedPort; }
      set {
        selectedPort = value;
        // Any selection change through this property rebuilds the whole diagram.
        this.Layout();
      }
    }
    /// <summary>
    /// PortNumber -1 matches no user port, since user ports are numbered from 0.
    /// </summary>
    private KeyValuePair<PortType, int> selectedPort = new KeyValuePair<PortType, int>(PortType.Epon, -1);

    public bool GetPortVisible(int pUserPort) {
      return !invisiblePorts.Contains(pUserPort);
    }

    /// <summary>
    /// Updates the hidden list and the children at once without a new Layout; glyph and pointer are
    /// added or removed together. A port beyond the current glyph count is only recorded and takes
    /// effect on the next Layout.
    /// </summary>
    public void SetPortVisible(int pUserPort, bool pVisible) {
      if (pVisible) {
        if (invisiblePorts.Contains(pUserPort)) {
          invisiblePorts.Remove(pUserPort);
        }

        if(userPortGlyphs != null && pUserPort < userPortGlyphs.Count) {
          if (!Children.Contains(userPortGlyphs[pUserPort])) {
            Children.Add(userPortGlyphs[pUserPort]);
            Children.Add(userPointers[pUserPort]);
          }
        }
      } else {
        if (!invisiblePorts.Contains(pUserPort)) {
          invisiblePorts.Add(pUserPort);
        }

        if(userPortGlyphs != null && pUserPort < userPortGlyphs.Count) {
          if (Children.Contains(userPortGlyphs[pUserPort])) {
            Children.Remove(userPortGlyphs[pUserPort]);
            Children.Remove(userPointers[pUserPort]);
          }
        }
      }
    }

    public int SelectedLink {
      get { return selectedLink; }
      set {
        selectedLink = value;
        this.Layout();
      }
    }
    private int selectedLink = -1;

    public int SelectedQueue {
      get { return selectedQueue; }
      set {
        selectedQueue = value;
        this.Layout();
      }
    }
    private int selectedQueue = -1;

    public IOnuRuleCollection Rules {
      set {
        this.rules = value;
      }
    }
    private IOnuRuleCollection rules;

    private IOnuQueueInfo onuQueueInfo;

    /// <summary>
    /// Returns the Y of each queue that a QueueDestination rule for this port sends to: the high
    /// byte of ActionParameter is the link index and the low byte the queue index, so 0x0102 means
    /// link 1, queue 2. Out-of-range indices are skipped, and the result is empty when rules is
    /// unset or has no key for the port.
    /// </summary>
    private List<int> GetLinkPointsForPort(ushort pUserPort) {
      List<int> result = new List<int>();

      if (rules != null && rules.ContainsKey(pUserPort)) {
        foreach (IOnuRule rule in rules[pUserPort]) {
          if (OnuRuleCommon.GetRuleParameterType(rule.Action) == OnuRuleParameterTypes.QueueDestination) {
            byte linkIndex = (byte)(rule.ActionParameter >> 8);
            byte queueIndex = (byte)(rule.ActionParameter);

            if (linkIndex < this.linkSet.NumQueueSets) {
              QueueSetGlyph qs = this.linkSet.GetQueueSet(linkIndex);
              if (queueIndex < qs.NumQueues) {
								// Queue connect points are relative to their queue set, which is
								// relative to the link set, so both offsets are added to get this
								// glyph's coordinates.
								result.Add(this.linkSet.Bounds.Y + qs.Bounds.Y + qs.GetQueueConnectPoint(queueIndex).Y);
              }
            }
          }
        }
      }
			// Remove duplicates
			List<int> pointsDeduped = new List<int>();
			// Several rules may target the same queue; duplicates are dropped and first-seen order
			// kept.
			foreach(var point in result) {
				if(!pointsDeduped.Contains(point)) {
					pointsDeduped.Add(point);
				}
			}
      return pointsDeduped;
    }

    private void EponPort_MouseDown(Glyph pSender, bool pPrimaryButton) {
      DoPortSelected(pSender as PortGlyph);
    }

    private void UserPort_MouseDown(Glyph pSender, bool pPrimaryButton) {
      DoPortSelected(pSender as PortGlyph);
    }

    /// <summary>
    /// A null sender resets to the EPON default through the property, which lays out. Clicking the
    /// port already selected leaves link and queue as they are but still raises PortSelected. For a
    /// new port the property's Layout runs first, then link and queue go to 0 and
    /// RefreshSelectedness applies them; the fields are set directly to avoid further layouts.
    /// </summary>
    private void DoPortSelected(PortGlyph pPort) {
      if (pPort == null) {
        this.SelectedPort = new KeyValuePair<PortType, int>(PortType.Epon, -1);
        this.selectedLink = -1;
        this.selectedQueue = -1;
      } else {
        if (this.SelectedPort.Key != pPort.PortType || this.SelectedPort.Value != pPort.PortNumber) {
          this.SelectedPort = new KeyValuePair<PortType, int>(pPort.PortType, pPort.PortNumber);
          this.selectedLink = this.onuQueueInfo.Links.Count > 0 ? 0 : -1;
          this.selectedQueue = this.onuQueueInfo.Links.Count > 0 ? 0 : -1;
          RefreshSelectedness();
        }
      }

      OnPortSelected();
    }

    /// <summary>
    /// Finds the clicked queue by reference among all queue sets; a glyph not found leaves the
    /// selection as it was. The event is raised in every case.
    /// </summary>
    private void Queue_MouseDown(Glyph pSender, bool pPrimaryButton) {
      QueueGlyph qGlyph = pSender as QueueGlyph;
      if (qGlyph == null) {
        this.selectedLink = -1;
        this.selectedQueue = -1;
      } else {
        for (int i = 0; i < this.onuQueueInfo.Links.Count; i++) {
          for (int j = 0; j < this.onuQueueInfo.Links[i].Sizes.Count; j++) {
            if (linkSet.GetQueueSet(i).GetQueue(j) == qGlyph) {
              selectedLink = i;
              selectedQueue = j;
            }
          }
        }
      }
      RefreshSelectedness();
      OnQueueSelected();
    }

    private bool LinkSelectionValid(int pLink) {
      return pLink >= 0 && pLink < linkSet.NumQueueSets;
    }

    private bool QueueSelectionValid(int pQueue) {
      // Reads the queue count of selectedLink, so it is only called once that link has passed
      // LinkSelectionValid.
      return pQueue >= 0 && pQueue < linkSet.GetQueueSet(this.selectedLink).NumQueues;
    }

    /// <summary>
    /// Brings the selection back into range before marking glyphs: an invalid link resets both link
    /// and queue to 0 (or -1 with no links), e.g. link 5 with two links becomes link 0, queue 0; a
    /// valid link with an invalid queue resets only the queue. It then sets each port and queue
    /// glyph's Selected flag and lays it out again.
    /// </summary>
    private void RefreshSelectedness() {
      if (!LinkSelectionValid(this.selectedLink)) {
        this.selectedLink = this.onuQueueInfo.Links.Count > 0 ? 0 : -1;
        this.selectedQueue = this.onuQueueInfo.Links.Count > 0 ? 0 : -1;
      } else if (!QueueSelectionValid(this.selectedQueue)) {
        this.selectedQueue = this.onuQueueInfo.Links.Count > 0 ? 0 : -1;
      }

      eponPortGlyph.Selected = eponPortGlyph.PortType == this.SelectedPort.Key && eponPortGlyph.PortNumber == this.SelectedPort.Value;
      eponPortGlyph.Layout();

      foreach (PortGlyph glyph in userPortGlyphs) {
        glyph.Selected = glyph.PortType == this.SelectedPort.Key && glyph.PortNumber == this.SelectedPort.Value;
        glyph.Layout();
      }

      for (int i = 0; i < this.onuQueueInfo.Links.Count; i++) {
        for (int j = 0; j < this.onuQueueInfo.Links[i].Sizes.Count; j++) {
          linkSet.GetQueueSet(i).GetQueue(j).Selected = i == this.SelectedLink && j == this.SelectedQueue;
          linkSet.GetQueueSet(i).GetQueue(j).Layout();
        }
      }
    }

    /// <summary>
    /// Handlers get no data in the arguments and read the selection properties instead.
    /// </summary>
    private void OnPortSelected() {
      if (PortSelected != null) {
        PortSelected(this, EventArgs.Empty);
      }
    }

    private void OnQueueSelected() {
      if (QueueSelected != null) {
        QueueSelected(this, EventArgs.Empty);
      }
    }
  }
}
