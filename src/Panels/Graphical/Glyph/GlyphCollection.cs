/*
 * A typed list of Glyph objects over CollectionBase: each member forwards to the untyped inner
 * List and casts or accepts only Glyph, so callers never handle object.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace SharedControls.Panels.Graphical.Glyph {
  public class GlyphCollection : CollectionBase {
    public GlyphCollection() {
    }

    public Glyph this[int pIdx] {
      get { return (Glyph)List[pIdx]; }
      set { List[pIdx] = value; }
    }

    public void Add(Glyph pGlyph) {
      List.Add(pGlyph);
    }

    /// <summary>
    /// Each element goes through Add, so a null array throws from the foreach and null elements are
    /// stored as they are.
    /// </summary>
    public void AddRange(Glyph[] pGlyphs) {
      foreach (Glyph g in pGlyphs)
        Add(g);
    }

    public void Remove(Glyph pGlyph) {
      List.Remove(pGlyph);
    }

    public bool Contains(Glyph pGlyph) {
      return List.Contains(pGlyph);
    }

    public int IndexOf(Glyph pGlyph) {
      return List.IndexOf(pGlyph);
    }
  }
}
