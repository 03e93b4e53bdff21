/*
 * Base of a tree of drawable glyphs. Each glyph holds a parent link, a list of children and Bounds
 * whose location is relative to the parent. Drawing and mouse-down handling both walk the tree
 * from the root, while subclasses supply DrawSingle and Layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SharedControls.Panels.Graphical.Glyph
{
    public abstract class Glyph
    {
        private Glyph _parent;
        private List<Glyph> _children;
        private Rectangle _bounds = new Rectangle(0, 0, 0, 0);

        public virtual Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                _bounds = value;
            }
        }

        public Glyph Parent
        {
            get
            {
                return _parent;
            }
        }

        public List<Glyph> Children
        {
            get
            {
                return _children;
            }
        }

        public Glyph(Glyph pParent)
        {
            _parent = pParent;
            _children = new List<Glyph>();
        }

        /// <summary>
        /// Adds each ancestor's location to its own: a glyph at (5,5) under a parent at (10,20)
        /// under a root at (0,0) gives (15,25).
        /// </summary>
        protected Point GetRealUpperLeft()
        {
            Point result;
            Glyph glyphTravel;
            result = Bounds.Location;
            for (glyphTravel = Parent; glyphTravel != null; glyphTravel = glyphTravel.Parent)
            {
                result.Offset(glyphTravel.Bounds.X, glyphTravel.Bounds.Y);
            }
            return result;
        }

        /// <summary>
        /// Parent first, then children in list order, so later children paint over earlier ones.
        /// </summary>
        public void Draw(Graphics pGraphics)
        {
            DrawSingle(pGraphics);
            foreach (Glyph glyphLoop in Children)
            {
                glyphLoop.Draw(pGraphics);
            }
        }

        protected abstract void DrawSingle(Graphics pGraphics);
        public abstract void Layout();

        /// <summary>
        /// pPoint is in the parent's coordinates, and children get it shifted into this glyph's.
        /// Every glyph whose Bounds contain the point fires, children before their parent.
        /// </summary>
        public void OnMouseDownRecursive(Point pPoint, bool pPrimaryButton)
        {
            Point pointNext;
            if (Bounds.Contains(pPoint))
            {
                pointNext = new Point(pPoint.X - Bounds.X, pPoint.Y - Bounds.Y);
                // Changing Children during this loop, as a handler calling
                // DownstreamClassificationGlyph.Layout would, also throws here. The rest of the
                // children are then skipped, but this glyph's own MouseDown still fires.
                try
                {
                    foreach (Glyph glyphLoop in Children)
                    {
                        glyphLoop.OnMouseDownRecursive(pointNext, pPrimaryButton);
                    }
                }
                catch (InvalidOperationException)
                {
                    //it's cool, just another thread causing grief
                }
                OnMouseDown(pPoint, pPrimaryButton);
            }
        }

        protected virtual void OnMouseDown(Point pPoint, bool pPrimaryButton)
        {
            if (MouseDown != null)
            {
                MouseDown(this, pPrimaryButton);
            }
        }

        public event GlyphMouseDownHandler MouseDown;
    }
}
