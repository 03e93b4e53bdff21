using System;
using System.Windows.Forms;

using System.Threading;
using System.ComponentModel;
using System.Reflection;

namespace SharedControls
{
    /// <summary>
    /// Text is accepted only if Validator passes it. Otherwise it reverts to the last accepted
    /// value on validation or Enter.
    /// </summary>
    public class TextBoxWithValidation : TextBox
    {
        private Predicate<string> validator = null;
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Predicate<string> Validator
        {
            get { return validator; }
            set { validator = value; }
        }


        /// <summary>
        /// This is nonzero while the setter runs, so the getter does not call SyncValues, which can
        /// call the setter again.
        /// </summary>
        int textSettingCount = 0;

        [Description("The text present in the input box")]
        [Category("Value")]
        public override string Text
        {
            get
            {
                // A caller's read of Text first commits or reverts the pending edit. WinForms' own
                // reads do not: Mono's TextBox reads Text on each key and paint.
                if(textSettingCount == 0 && Assembly.GetCallingAssembly() != typeof(TextBox).Assembly) SyncValues();
                return base.Text;
            }
            set
            {
                Interlocked.Increment(ref textSettingCount);

                // A rejected value is dropped silently and the box keeps its current text. The last
                // known good value is always taken, so a revert to the initial empty text works.
                if(ValidateString(value) || value == lastKnownGoodValue)
                {
                    base.Text = value;
                    lastKnownGoodValue = value;
                    base.OnTextChanged(EventArgs.Empty);
                }
                
                Interlocked.Decrement(ref textSettingCount);
            }
        }

        public TextBoxWithValidation()
        {
        }


        /// <summary>
        /// Only ever assigned strings that passed Validator, after the initial empty text.
        /// </summary>
        private string lastKnownGoodValue = "";
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            SyncValues();
        }

        private void SyncValues()
        {
            string val = base.Text;
            if (val != lastKnownGoodValue)
            {
                if (ValidateString(val))
                {
                    lastKnownGoodValue = val;
                    base.OnTextChanged(EventArgs.Empty);
                }
                else
                    Text = lastKnownGoodValue;
            }
        }

        private bool ValidateString(string str)
        {
            if (Validator == null) return true;

            return Validator(str);

        }



		/// <summary>
		/// Suppressed so TextChanged fires only when text is accepted, not on every keystroke.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{ }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Enter commits the text and is marked handled, so it is not processed further.
            if (e.KeyChar == '\r')
            {
                SyncValues();
                e.Handled = true;
            }
            else
                base.OnKeyPress(e);
        }
    }
}
