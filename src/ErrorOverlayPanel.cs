/*
 * Shows an exception's message, type name and stack trace on an overlay and raises HideSignaled
 * when the Hide button is clicked. The three string properties read and write the designer's
 * labels directly, and SetDisplay fills all three through them. Hiding is left to whoever handles
 * the event, because the button only raises it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SharedControls {
    [DefaultEvent("HideSignaled")]
    public partial class ErrorOverlayPanel : UserControl {
        [Category("Behavior")]
        public event EventHandler HideSignaled;

        [Category("Display"), DefaultValue("")]
        public string TitleLabel
        {
            get { return lblOverlayTitle.Text; }
            set { lblOverlayTitle.Text = value; }
        }

        [Category("Display"), DefaultValue("")]
        public string TypeLabel
        {
            get { return lblOverlayType.Text; }
            set { lblOverlayType.Text = value; }
        }

        [Category("Display"), DefaultValue("")]
        public string StackLabel
        {
            get { return lblOverlayStack.Text; }
            set { lblOverlayStack.Text = value; }
        }

        public ErrorOverlayPanel() {
            InitializeComponent();
        }

        /// <summary>
        /// The exception must not be null. The type label holds the short type name in parentheses,
        /// for example "(InvalidOperationException)".
        /// </summary>
        public void SetDisplay(Exception ex) {
            TitleLabel = ex.Message;
            TypeLabel = string.Format("({0})", ex.GetType().Name);
            StackLabel = ex.StackTrace;
        }

        protected void OnHideSignaled(EventArgs e) {
            if (HideSignaled != null) {
                HideSignaled(this, e);
            }
        }

        private void btnHide_Click(object sender, EventArgs e) {
            OnHideSignaled(EventArgs.Empty);
        }

        /// <summary>
        /// Keeps the Hide button centered horizontally. The panel fills the control, so the
        /// control's Width matches it: for a width of 400 and a button of 75, Left is (400 - 75) /
        /// 2 = 162, which is the designer's starting position.
        /// </summary>
        private void pnlOverlay_SizeChanged(object sender, EventArgs e) {
            btnHide.Left = (Width - btnHide.Width) / 2;
        }
    }
}
