/*
 * A text box whose Validator accepts only strings float.Parse can read, so Value's getter parses
 * the current Text and its setter goes through the same validation.
 */
using System;

using System.ComponentModel;

namespace SharedControls
{
    public class FloatingPointInputBox : TextBoxWithValidation
    {
        static Predicate<string> floatConverter = delegate(string str) { try { float.Parse(str); return true; } catch { return false; } };

        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float Value
        {
            get { return float.Parse(Text); }
            set { Text = value.ToString(); }
        }

        public FloatingPointInputBox()
        {
            Validator = floatConverter;
        }
    }
}
