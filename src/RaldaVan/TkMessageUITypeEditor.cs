/*
 * Connects a property grid's type-editor hooks to a RaldaVanField. The field's EditorControlType
 * sets both the edit style and how EditValue opens the editor. HasInvalidState decides whether the
 * small value swatch is painted, and IsInvalid decides what it shows. The grid asks GetEditStyle
 * before it offers an edit button and calls EditValue when that button is used. It calls
 * PaintValue only when GetPaintValueSupported returns true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using TkMessages;

namespace SharedControls.RaldaVan {
    public class TkMessageUITypeEditor : UITypeEditor {
        /// <summary>
        /// Every override below dereferences this, so it must be set before the grid uses the
        /// editor.
        /// </summary>
        public RaldaVanField Field { get; set; }

        public TkMessageUITypeEditor(RaldaVanField field) {
            Field = field;
        }

        /// <summary>
        /// Both drop-down kinds map to DropDown, and their difference is reported only through
        /// IsDropDownResizable. None and any unlisted value give no edit button.
        /// </summary>
        public sealed override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            switch (Field.EditorControlType) {
                case RaldaVanField.EditorControl.ModalDialog:
                    return UITypeEditorEditStyle.Modal;
                case RaldaVanField.EditorControl.FixedDropDown:
                case RaldaVanField.EditorControl.ResizableDropDown:
                    return UITypeEditorEditStyle.DropDown;
                case RaldaVanField.EditorControl.None:
                default:
                    return UITypeEditorEditStyle.None;
            }
        }

        public override bool IsDropDownResizable {
            get { return Field.EditorControlType == RaldaVanField.EditorControl.ResizableDropDown; }
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
            return Field.HasInvalidState;
        }

        /// <summary>
        /// Clips to the swatch bounds so drawing cannot spill into the grid cell. An invalid value
        /// is drawn as a dark gray box crossed by two red corner-to-corner lines. A valid value is
        /// a green box with a centered white "OK".
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e) {
            Region oldClip = e.Graphics.Clip;
            e.Graphics.SetClip(e.Bounds);

            if (Field.IsInvalid(e.Value)) {
                Pen badStatePen = new Pen(Color.Red, 3);
                e.Graphics.FillRectangle(Brushes.DarkGray, e.Bounds);
                e.Graphics.DrawLine(badStatePen, new Point(e.Bounds.Left, e.Bounds.Top), new Point(e.Bounds.Right, e.Bounds.Bottom));
                e.Graphics.DrawLine(badStatePen, new Point(e.Bounds.Right, e.Bounds.Top), new Point(e.Bounds.Left, e.Bounds.Bottom));
                badStatePen.Dispose();
            } else {
                e.Graphics.FillRectangle(Brushes.Green, e.Bounds);
                Font textPaint = new Font(FontFamily.GenericSansSerif, 6, FontStyle.Bold);
                e.Graphics.DrawString("OK", textPaint, Brushes.White,
                    new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height),
                    new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                textPaint.Dispose();
            }

            // Puts back the clip that was saved before drawing, so later painting in the grid is
            // not limited to the swatch.
            e.Graphics.Clip = oldClip;
            oldClip.Dispose();
        }

        /// <summary>
        /// The editor service comes from the provider that the grid passes in. For a modal dialog,
        /// the field receives a callback that shows its form through ShowDialog. For a drop-down,
        /// it receives DropDownControl and also CloseDropDown, so its control can close the
        /// drop-down itself. The field's PerformEdit result becomes the new value, and with no
        /// editor the value is returned unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            switch (Field.EditorControlType) {
                case RaldaVanField.EditorControl.ModalDialog:
                    return Field.PerformEdit(value, form => edSvc.ShowDialog(form));
                case RaldaVanField.EditorControl.FixedDropDown:
                case RaldaVanField.EditorControl.ResizableDropDown:
                    return Field.PerformEdit(value, c => edSvc.DropDownControl(c), edSvc.CloseDropDown);
                case RaldaVanField.EditorControl.None:
                default:
                    return value;
            }
        }
    }
}
