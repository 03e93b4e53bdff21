/*
 * Turns mouse drags on the character grid into a text selection. A press records the anchor cell;
 * each move and the release recompute the selection between the anchor and the pointer. The
 * release clears the anchor, so moves after it leave the selection alone. The two fields are
 * shared by all three handlers and only mean something between a press and its release.
 */
using System;
using System.Drawing;

namespace SharedControls {
    public class SelectableCharacterGridControl : ScrollableCharacterGridControl {
        /// <summary>
        /// Becomes true once a move has produced a selection wider than one cell. After that,
        /// returning to the anchor selects that single cell instead of clearing the selection.
        /// </summary>
        private bool draggedOffDragPoint = false;
        //null if there is no selection
        private Point? selDragPoint = null;

        public SelectableCharacterGridControl() {
            CharacterGrid.GridMouseDown += this.CharacterGrid_GridMouseDown;
            CharacterGrid.GridMouseUp += this.CharacterGrid_GridMouseUp;
            CharacterGrid.GridMouseMove += this.CharacterGrid_GridMouseMove;
        }

        private void CharacterGrid_GridMouseDown(object sender, CharacterGridControl.GridMouseEventArgs e) {
            CharacterGrid.CopySelectedText();
            //Start protoselection
            selDragPoint = e.Location;
            draggedOffDragPoint = false;
            UpdateProtoSelection(e.Location);
        }

        private void CharacterGrid_GridMouseUp(object sender, CharacterGridControl.GridMouseEventArgs e) {
            //Convert protoselection into selection
            UpdateProtoSelection(e.Location);
            selDragPoint = null;
        }

        private void CharacterGrid_GridMouseMove(object sender, CharacterGridControl.GridMouseEventArgs e) {
            //Update protoselection
            UpdateProtoSelection(e.Location);
            if(!(CharacterGrid.SelectionStart.Equals(CharacterGrid.SelectionEnd))) {
                draggedOffDragPoint = true;
            }
        }


        /// <summary>
        /// Orders the anchor and the pointer so SelectionStart never comes after SelectionEnd in
        /// reading order. A press with no drag sets both ends to (-1,-1).
        /// </summary>
        private void UpdateProtoSelection(Point endPoint) {
            if (selDragPoint == null)
                return;
            int c = ComparePoints(selDragPoint.Value, endPoint);
            if (c == 0) {
                if (draggedOffDragPoint) {
                    CharacterGrid.SelectionStart = endPoint;
                    CharacterGrid.SelectionEnd = endPoint;
                } else {
                    CharacterGrid.SelectionStart = new Point(-1, -1);
                    CharacterGrid.SelectionEnd = new Point(-1, -1);
                }
            } else if (c < 0) {
                CharacterGrid.SelectionStart = selDragPoint.Value;
                CharacterGrid.SelectionEnd = endPoint;
            } else {
                CharacterGrid.SelectionStart = endPoint;
                CharacterGrid.SelectionEnd = selDragPoint.Value;
            }
        }

        /// <summary>
        /// Compares in reading order, rows before columns: (5,1) against (2,3) gives a negative
        /// result because row 1 comes before row 3, despite the larger X.
        /// </summary>
        private static int ComparePoints(Point a, Point b) {
            int c;
            c = a.Y.CompareTo(b.Y);
            if (c != 0)
                return c;
            return a.X.CompareTo(b.X);
        }
    }
}
