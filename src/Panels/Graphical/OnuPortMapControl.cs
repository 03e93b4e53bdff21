/*
 * Shows one of two classification glyphs built from an IOnuQueueInfo, upstream or downstream, as
 * chosen by upstreamVisible. Only that glyph paints, receives left clicks and backs the Selected*
 * properties. Assigning OnuQueueInfo builds both glyphs, hands them the current rules, hooks their
 * selection events and sets default selections; assigning Rules passes a new collection to the
 * existing glyphs. Picking an Epon port switches the view to downstream and a User port switches
 * it to upstream, whether the pick comes from SelectedPort or from a glyph's PortSelected.
 * LayoutAndResize reads SuggestedSize, so set it before the data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SharedControls.Panels.Graphical.Glyph;

namespace SharedControls.Panels.Graphical
{
    public class OnuPortMapControl : Panel
    {
        IOnuQueueInfo onuQueueInfo;
        IOnuRuleCollection rules;
        UpstreamClassificationGlyph upGlyph;
        DownstreamClassificationGlyph dnGlyph;
        /// <summary>
        /// Starts true and is not reset when OnuQueueInfo is replaced, so new glyphs open in
        /// whichever view was last shown.
        /// </summary>
        bool upstreamVisible = true;
        /// <summary>
        /// Size of the bounds handed to both glyphs before each Layout; it is 0×0 until
        /// SuggestedSize is assigned.
        /// </summary>
        Size suggested = new Size( 0, 0 );

        /// <summary>
        /// Raised after a glyph reports a port or queue selection. The Selected* setters here only
        /// call Refresh and do not raise it themselves.
        /// </summary>
        public event EventHandler SelectionChanged;


        public OnuPortMapControl()
            : base()
        {
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer sends all drawing through
            // OnPaint into a back buffer, and ResizeRedraw repaints the whole control on every
            // resize.
            this.SetStyle( ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );
        }

        /// <summary>
        /// Gives each glyph a rectangle at 0,0 with SuggestedSize and lets it lay itself out. It
        /// then sizes the client area to the visible glyph's Bounds, read after Layout so that any
        /// change Layout makes is picked up. With no glyphs nothing happens and ClientSize stays as
        /// it was.
        /// </summary>
        public void LayoutAndResize()
        {
            if ( upGlyph != null )
            {
                upGlyph.Bounds = new Rectangle( new Point( 0, 0 ), suggested );
                upGlyph.Layout();
                if ( upstreamVisible )
                {
                    this.ClientSize = upGlyph.Bounds.Size;
                }
            }

            if ( dnGlyph != null )
            {
                dnGlyph.Bounds = new Rectangle( new Point( 0, 0 ), suggested );
                dnGlyph.Layout();
                if ( !upstreamVisible )
                {
                    this.ClientSize = dnGlyph.Bounds.Size;
                }
            }
        }

        /// <summary>
        /// The setter only stores the size. Nothing is laid out until LayoutAndResize runs, either
        /// directly or through the Rules or OnuQueueInfo setters.
        /// </summary>
        public Size SuggestedSize
        {
            get
            {
                return suggested;
            }
            set
            {
                suggested = value;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public IOnuRuleCollection Rules
        {
            get
            {
                return rules;
            }
            set
            {
                // The rules are handed to whichever glyphs exist; glyphs created later by
                // OnuQueueInfo are given them there.
                rules = value;
                if ( upGlyph != null )
                {
                    upGlyph.Rules = value;
                }
                if ( dnGlyph != null )
                {
                    dnGlyph.Rules = value;
                }
                LayoutAndResize();
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public IOnuQueueInfo OnuQueueInfo
        {
            get
            {
                return onuQueueInfo;
            }
            set
            {
                onuQueueInfo = value;
                // Null drops both glyphs, so the Selected* getters return their no-selection
                // values and painting leaves a blank white area.
                if ( onuQueueInfo == null )
                {
                    upGlyph = null;
                    dnGlyph = null;
                }
                else
                {
                    // Fresh glyphs are built on every assignment, even of the same object, so
                    // earlier selections are lost.
                    upGlyph = new UpstreamClassificationGlyph( onuQueueInfo );
                    upGlyph.Rules = rules;
                    upGlyph.PortSelected += UpGlyph_PortSelected;
                    upGlyph.QueueSelected += UpGlyph_QueueSelected;
                    // Upstream defaults to User port 0, with link 0 and queue 0 when Links has any
                    // entry; otherwise both are -1.
                    upGlyph.SelectedPort = new KeyValuePair<PortType, int>( PortType.User, 0 );
                    upGlyph.SelectedLink = ( onuQueueInfo.Links.Count > 0 ) ? 0 : -1;
                    upGlyph.SelectedQueue = ( onuQueueInfo.Links.Count > 0 ) ? 0 : -1;

                    dnGlyph = new DownstreamClassificationGlyph( onuQueueInfo );
                    dnGlyph.Rules = rules;
                    dnGlyph.PortSelected += DnGlyph_PortSelected;
                    dnGlyph.QueueSelected += DnGlyph_QueueSelected;
                    dnGlyph.SelectedPort = new KeyValuePair<PortType, int>( PortType.Epon, 0 );
                    // Downstream defaults to Epon port 0. Queue set 0 is chosen only when Ports
                    // has an entry, and queue 0 only when a queue set is chosen, so Ports.Count 0
                    // gives -1 and -1.
                    dnGlyph.SelectedQueueSet = ( onuQueueInfo.Ports.Count > 0 ) ? 0 : -1;
                    dnGlyph.SelectedQueue = ( dnGlyph.SelectedQueueSet >= 0 ) ? 0 : -1;
                }
                // Sizes the control to the new visible glyph; for null, ClientSize is left
                // unchanged.
                LayoutAndResize();
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public KeyValuePair<PortType, int> SelectedPort
        {
            get
            {
                // Both glyphs must exist; otherwise (Epon, -1) stands for no selection.
                if ( ( upGlyph == null ) || ( dnGlyph == null ) ) return new KeyValuePair<PortType, int>( PortType.Epon, -1 );
                if ( upstreamVisible )
                {
                    return upGlyph.SelectedPort;
                }
                else
                {
                    return dnGlyph.SelectedPort;
                }
            }
            set
            {
                if ( ( upGlyph == null ) || ( dnGlyph == null ) ) return;
                // The key picks the view as well as the glyph: Epon shows downstream, and any
                // other key shows upstream. Only that glyph is updated, so the other keeps its
                // earlier port.
                if ( value.Key == PortType.Epon )
                {
                    upstreamVisible = false;
                    dnGlyph.SelectedPort = value;
                }
                else
                {
                    upstreamVisible = true;
                    upGlyph.SelectedPort = value;
                }
                Refresh();
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public int SelectedQueueSet
        {
            get
            {
                // Upstream this reports a link index and downstream a queue set index; with no
                // glyphs it returns -1.
                if ( ( upGlyph == null ) || ( dnGlyph == null ) ) return -1;
                if ( upstreamVisible )
                {
                    return upGlyph.SelectedLink;
                }
                else
                {
                    return dnGlyph.SelectedQueueSet;
                }
            }
            set
            {
                if ( ( upGlyph == null ) || ( dnGlyph == null ) ) return;
                // The value goes to the visible glyph: a queue set downstream, a link upstream.
                if ( !upstreamVisible )
                {
                    dnGlyph.SelectedQueueSet = value;
                }
                else
                {
                    upGlyph.SelectedLink = value;
                }
                Refresh();
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public int SelectedQueue
        {
            get
            {
                if ( ( upGlyph == null ) || ( dnGlyph == null ) ) return -1;
                if ( upstreamVisible )
                {
                    return upGlyph.SelectedQueue;
                }
                else
                {
                    return dnGlyph.SelectedQueue;
                }
            }
            set
            {
                if ( ( upGlyph == null ) || ( dnGlyph == null ) ) return;
                // Like SelectedQueueSet, the value goes to the visible glyph.
                if ( !upstreamVisible )
                {
                    dnGlyph.SelectedQueue = value;
                }
                else
                {
                    upGlyph.SelectedQueue = value;
                }
                Refresh();
            }
        }


        protected override void OnPaint( PaintEventArgs e )
        {
            // The white fill covers the whole client area before the visible glyph draws; the
            // hidden glyph is not drawn.
            e.Graphics.Clear( Color.White );

            if ( upstreamVisible )
            {
                if ( upGlyph != null )
                {
                    upGlyph.Draw( e.Graphics );
                }
            }
            else
            {
                if ( dnGlyph != null )
                {
                    dnGlyph.Draw( e.Graphics );
                }
            }
        }

        protected override void OnMouseDown( MouseEventArgs e )
        {
            // The base call raises MouseDown for subscribers first. Only the left button reaches a
            // glyph, at client coordinates, which match the glyph bounds because both start at
            // 0,0.
            base.OnMouseDown( e );
            if ( e.Button == MouseButtons.Left )
            {
                if ( ( upGlyph != null ) && upstreamVisible )
                {
                    upGlyph.OnMouseDownRecursive( new Point( e.X, e.Y ), true );
                }

                // upstreamVisible is read again here, so if the upstream click's handlers switched
                // the view to downstream, the same click also reaches the downstream glyph.
                if ( ( dnGlyph != null ) && !upstreamVisible )
                {
                    dnGlyph.OnMouseDownRecursive( new Point( e.X, e.Y ), true );
                }
            }
        }


        #region Event Handlers
        /// <summary>
        /// An Epon port picked upstream switches the view to downstream and copies the port there;
        /// a User port leaves the view as it is. A repaint and SelectionChanged follow either way.
        /// </summary>
        private void UpGlyph_PortSelected( object pSender, EventArgs e )
        {
            if ( upGlyph.SelectedPort.Key == PortType.Epon )
            {
                upstreamVisible = false;
                if ( dnGlyph != null )
                {
                    dnGlyph.SelectedPort = upGlyph.SelectedPort;
                }
            }
            Refresh();
            OnSelectionChanged();
        }

        /// <summary>
        /// Queue picks never switch the view; they only repaint and notify.
        /// </summary>
        private void UpGlyph_QueueSelected( object pSender, EventArgs e )
        {
            Refresh();
            OnSelectionChanged();
        }

        /// <summary>
        /// Mirror of UpGlyph_PortSelected: a User port picked downstream switches the view to
        /// upstream and copies the port across.
        /// </summary>
        private void DnGlyph_PortSelected( object pSender, EventArgs e )
        {
            if ( dnGlyph.SelectedPort.Key == PortType.User )
            {
                upstreamVisible = true;
                if ( upGlyph != null )
                {
                    upGlyph.SelectedPort = dnGlyph.SelectedPort;
                }
            }
            Refresh();
            OnSelectionChanged();
        }

        private void DnGlyph_QueueSelected( object pSender, EventArgs e )
        {
            Refresh();
            OnSelectionChanged();
        }

        private void OnSelectionChanged()
        {
            if ( SelectionChanged != null )
            {
                SelectionChanged( this, EventArgs.Empty );
            }
        }
        #endregion
    }
}
