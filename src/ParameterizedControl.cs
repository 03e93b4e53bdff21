/*
 * Builds a form of labelled parameter editors at run time. Callers add number, string or choice
 * parameters, then call CreateParamControls to lay out one label and one editor per parameter.
 * Each editor writes changes back into its Param record, found through the control's Tag, and
 * raises ParamValueChanged with that parameter's position in the list. The Get methods read the
 * stored values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Utilities;

namespace SharedControls
{
    public partial class ParameterizedControl : UserControl
    {
        /// <summary>
        /// index is the parameter's position in the order parameters were added.
        /// </summary>
        public delegate void ParamValueChangedHandler(ParameterizedControl sender, int index);

        private enum ParamType
        {
            Number,
            String,
            Choice,
        }

        /// <summary>
        /// One record serves all three kinds; only the fields for its Type are set.
        /// </summary>
        private class Param
        {
            public ParamType Type { get; set; }
            public string Name { get; set; }
            public decimal Minimum { get; set; }
            public decimal Maximum { get; set; }
            public decimal NumericValue { get; set; }
            public string StringValue { get; set; }
            public List<string> Choices { get; set; }
            public bool RadioButtons { get; set; }
            public int SelectedIndex { get; set; }
        }

        private List<Param> parameters;

        public event ParamValueChangedHandler ParamValueChanged;

        public int ParamCount
        {
            get { return parameters.Count; }
        }

        public ParameterizedControl()
        {
            InitializeComponent();
            parameters = new List<Param>();
        }

        /// <summary>
        /// Values are stored without checks; they first reach an editor in CreateParamControls.
        /// </summary>
        public void AddParam(string name, decimal val, decimal min, decimal max)
        {
            parameters.Add(new Param()
            {
                Type = ParamType.Number,
                Name = name,
                NumericValue = val,
                Minimum = min,
                Maximum = max,
            });
        }

        public void AddParam(string name, string val)
        {
            parameters.Add(new Param()
            {
                Type = ParamType.String,
                Name = name,
                StringValue = val,
            });
        }

        /// <summary>
        /// choices is copied into a new list. selection indexes it, and for a combo box -1 shows no
        /// selection.
        /// </summary>
        public void AddParam(string name, IEnumerable<string> choices, bool radioButtons, int selection)
        {
            parameters.Add(new Param()
            {
                Type = ParamType.Choice,
                Name = name,
                Choices = new List<string>(choices),
                RadioButtons = radioButtons,
                SelectedIndex = selection,
            });
        }

        /// <summary>
        /// Only drops the records; editors already built stay until the next CreateParamControls.
        /// </summary>
        public void ClearParams()
        {
            parameters.Clear();
        }

        /// <summary>
        /// Each getter throws ApplicationException for an index out of range or a parameter of
        /// another kind.
        /// </summary>
        public decimal GetParamNumber(int index)
        {
            if (index < 0 || index >= parameters.Count || parameters[index].Type != ParamType.Number)
            {
                throw new ApplicationException("Invalid index for parameter");
            }
            return parameters[index].NumericValue;
        }

        public string GetParamString(int index)
        {
            if (index < 0 || index >= parameters.Count || parameters[index].Type != ParamType.String)
            {
                throw new ApplicationException("Invalid index for parameter");
            }
            return parameters[index].StringValue;
        }

        public int GetParamChoice(int index)
        {
            if (index < 0 || index >= parameters.Count || parameters[index].Type != ParamType.Choice)
            {
                throw new ApplicationException("Invalid index for parameter");
            }
            return parameters[index].SelectedIndex;
        }

        /// <summary>
        /// Rebuilds all child controls, so call it after adding parameters. Labels share the widest
        /// name's width plus 8 pixels, and each editor fills the remaining width and stretches with
        /// the control. E.g. editors 20 and 23 high put rows at 0 and 22 and make Height 47.
        /// </summary>
        public void CreateParamControls()
        {
            SuspendLayout();
            SharedControlCommon.SuperClear(this);

            int labelWidth = 0;
            using (Graphics graphics = CreateGraphics())
            {
                foreach (Param param in parameters)
                {
                    int width = (int)graphics.MeasureString(param.Name, Control.DefaultFont).Width;
                    if (width > labelWidth)
                    {
                        labelWidth = width;
                    }
                }
            }
            labelWidth += 8;

            int top = 0;
            foreach (Param param in parameters)
            {
                Label label = new Label()
                {
                    Text = param.Name,
                    TextAlign = ContentAlignment.MiddleLeft,
                };
                Control control = GetControl(param);
                label.AutoSize = false;
                label.Top = top;
                // The label takes its editor's height so its text centres on that row.
                label.Size = new Size(labelWidth, control.Height);
                control.Location = new Point(labelWidth, top);
                control.Width = Width - control.Left;
                control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                Controls.Add(label);
                Controls.Add(control);
                top += control.Height + 2;
            }
            Height = top;
            ResumeLayout();
        }

        /// <summary>
        /// In every case the starting value is set before the change handler is attached, so
        /// building the editors raises no ParamValueChanged.
        /// </summary>
        private Control GetControl(Param param)
        {
            switch (param.Type)
            {
                case ParamType.Number:
                    FixedNumericUpDown numeric = new FixedNumericUpDown()
                    {
                        Minimum = param.Minimum,
                        Maximum = param.Maximum,
                        Value = param.NumericValue,
                    };
                    numeric.Tag = param;
                    numeric.ValueChanged += delegate(object sender, EventArgs e)
                    {
                        FixedNumericUpDown upDown = (FixedNumericUpDown)sender;
                        ((Param)upDown.Tag).NumericValue = upDown.Value;
                        OnParamValueChanged(parameters.IndexOf((Param)upDown.Tag));
                    };
                    return numeric;

                case ParamType.String:
                    TextBox box = new TextBox()
                    {
                        Text = param.StringValue,
                    };
                    box.Tag = param;
                    box.TextChanged += delegate(object sender, EventArgs e)
                    {
                        TextBox textBox = (TextBox)sender;
                        ((Param)textBox.Tag).StringValue = textBox.Text;
                        OnParamValueChanged(parameters.IndexOf((Param)box.Tag));
                    };
                    return box;

                case ParamType.Choice:
                    if (param.RadioButtons)
                    {
                        Panel panel = new Panel();
                        int left = 0;
                        // Radios sit in one row, each placed at the summed width of those before
                        // it.
                        for (int loop = 0; loop < param.Choices.Count; loop++)
                        {
                            RadioButton radio = new RadioButton()
                            {
                                Text = param.Choices[loop],
                                AutoSize = true,
                            };
                            radio.Checked = (loop == param.SelectedIndex);
                            radio.Left = left;
                            radio.Tag = param;
                            // The radio's position in the panel is its choice index, because the
                            // panel holds only these radios in choice order. Both the radio being
                            // cleared and the one being set raise CheckedChanged.
                            radio.CheckedChanged += delegate(object sender, EventArgs e)
                            {
                                ((Param)radio.Tag).SelectedIndex = radio.Parent.Controls.IndexOf(radio);
                                OnParamValueChanged(parameters.IndexOf((Param)radio.Tag));
                            };
                            panel.Controls.Add(radio);
                            left += radio.Width;
                        }
                        panel.Height = panel.Controls[0].Height;
                        return panel;
                    }

                    // DropDownList only allows picking a listed choice, not typing.
                    ComboBox combo = new ComboBox()
                    {
                        DropDownStyle = ComboBoxStyle.DropDownList,
                    };
                    combo.Items.AddRange(param.Choices.ConvertAll<object>(s => s).ToArray());
                    combo.SelectedIndex = param.SelectedIndex;
                    combo.Tag = param;
                    combo.SelectedIndexChanged += delegate(object sender, EventArgs e)
                    {
                        ComboBox comboBox = (ComboBox)sender;
                        ((Param)comboBox.Tag).SelectedIndex = comboBox.SelectedIndex;
                        OnParamValueChanged(parameters.IndexOf((Param)comboBox.Tag));
                    };
                    return combo;

                default:
                    throw new ApplicationException();
            }
        }

        protected void OnParamValueChanged(int index)
        {
            if (ParamValueChanged != null)
            {
                ParamValueChanged(this, index);
            }
        }
    }
}
