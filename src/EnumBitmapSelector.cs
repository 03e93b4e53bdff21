/*
 * Presents a flags enum as a column of check boxes, one per nonzero value, and exposes the checked
 * combination as Value. EnumType must be set and Populate called before any box exists. The sort
 * and name delegates are read only by Populate; the dependency delegates are read by Populate and
 * by every later scan. Each user click or Value assignment runs ScanDependencies, which disables
 * and unchecks boxes whose requirements fail, and then raises ValueChanged. The shared
 * _suspendEvents flag keeps the control's own Checked changes from re-entering that path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Utilities;

namespace SharedControls
{
    [DefaultProperty("Text")]
    [DefaultEvent("ValueChanged")]
    public class EnumBitmapSelector : UserControl
    {
        #region Events

        /// <summary>
        /// Raised after each user check change and each Value assignment, once the dependency scan
        /// has finished; Populate never raises it.
        /// </summary>
        [Category("Action")]
        [Description("Called whenever the value changes.")]
        public event EventHandler ValueChanged;

        #endregion Events

        #region Public Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual System.Type EnumType
        {
            get
            {
                return _type;
            }
            set
            {
                if (value != null && value.IsEnum)
                {
                    _type = value;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NameGetterDelegate NameGetter
        {
            get
            {
                return _nameGetter;
            }
            set
            {
                _nameGetter = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DependencyGetterDelegate DependencyGetter
        {
            get
            {
                return _dependencyGetter;
            }
            set
            {
                _dependencyGetter = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DependencyGetterDelegate NegativeDependencyGetter
        {
            get
            {
                return _negDependencyGetter;
            }
            set
            {
                _negDependencyGetter = value;
            }
        }

        /// <summary>
        /// Sets the top-to-bottom order of the boxes and, among values with the same display text,
        /// decides which one gets the box.
        /// </summary>
        public Comparison<object> CustomSortComparison
        {
            get
            {
                return _customComparer;
            }
            set
            {
                _customComparer = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                // Joins the tags of checked boxes with commas; boxes for Read and Write give
                // "Read,Write", which Enum.Parse combines into Read | Write. With nothing checked
                // the result is the zero value of EnumType, and bits that have no box can never
                // appear.
                string valTmp = "";
                foreach (var chk in _checkBoxes)
                {
                    if (chk.Checked)
                    {
                        var tag = chk.Tag;
                        if (valTmp != "")
                        {
                            valTmp += ",";
                        }
                        valTmp += tag.ToString();
                    }
                }
                if (valTmp == "")
                {
                    return Enum.ToObject(_type, 0);
                }
                return Enum.Parse(_type, valTmp);
            }
            set
            {
                // Values of any other type, including the enum's underlying integer type, are
                // ignored without raising ValueChanged.
                if (value.GetType() != this.EnumType)
                {
                    return;
                }
                var flags = GetConstituentValues(value);

                // Suspending events stops each Checked assignment from causing its own scan and
                // notification; one scan and one ValueChanged follow the loop.
                _suspendEvents = true;
                foreach (CheckBox chk in _checkBoxes)
                {
                    var tag = chk.Tag;
                    // A box is checked only when every bit of its tag is set. With value 5 (bits 1
                    // and 4), boxes tagged 1, 4 or 5 are checked, while a box tagged 3 is not,
                    // because bit 2 is missing.
                    var constituents = GetConstituentValues(tag);
                    bool allChildFlagsSet = true;
                    foreach (var flag in constituents)
                    {
                        if (Array.IndexOf(flags, flag) < 0)
                        {
                            allChildFlagsSet = false;
                            break;
                        }
                    }
                    chk.Checked = allChildFlagsSet;
                }
                _suspendEvents = false;
                // The scan may uncheck boxes that were just set, so Value read back can hold fewer
                // bits than were assigned.
                ScanDependencies();
                OnValueChanged();
            }
        }

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Splits a value into its set bits, lowest first, each boxed as the value's own enum type
        /// so it compares equal to box tags; 5 yields 1 and 4, and zero yields an empty array.
        /// </summary>
        private static object[] GetConstituentValues(object pEnumVal)
        {
            Type t = pEnumVal.GetType();
            List<ulong> result = new List<ulong>();
            ulong val = Convert.ToUInt64(pEnumVal);
            for (int i = 0; i < 64; i++)
            {
                var tstVal = (ulong)1 << i;
                if ((val & tstVal) != 0)
                {
                    result.Add(tstVal);
                }
            }
            object[] retVals = new object[result.Count];
            for (int i = 0; i < retVals.Length; i++)
            {
                retVals[i] = Enum.ToObject(t, result[i]);
            }
            return retVals;
        }

        #endregion Methods

        #region Constructors and Destructors

        public EnumBitmapSelector()
        {
            InitializeComponent();
        }

        #endregion Constructors and Destructors

        private void InitializeComponent()
        {
            this.AutoScroll = true;
            this.Name = "EnumBitmapSelector";
            this.Size = new System.Drawing.Size(128, 256);
        }

        #region Methods

        /// <summary>
        /// Rebuilds the boxes without resizing the control.
        /// </summary>
        public void Populate()
        {
            Populate(false);
        }

        /// <summary>
        /// Disposes the current boxes, so all checks are lost, and ValueChanged is not raised. Each
        /// kept value gets a 16-pixel box stacked below the previous one and spanning the control's
        /// width; with changeHeight set, three boxes make Height 48.
        /// </summary>
        public void Populate(bool changeHeight)
        {
            SuspendLayout();
            foreach (CheckBox child in _checkBoxes)
            {
                Controls.Remove(child);
                child.Dispose();
            }
            _checkBoxes.Clear();
            int count = 0;
            // Display texts already used; a later value with the same text is skipped, so repeated
            // values or names produce one box.
            List<string> valueNames = new List<string>();

            List<object> listOfEnumValues = new List<object>();
            foreach (object e in Enum.GetValues(_type))
            {
                listOfEnumValues.Add(e);
            }
            if (_customComparer != null)
            {
                listOfEnumValues.Sort(_customComparer);
            }
            foreach (object e in listOfEnumValues)
            {
                var curEnumValTyped = Convert.ChangeType(e, Enum.GetUnderlyingType(_type));
                decimal curEnumVal = Convert.ToDecimal(curEnumValTyped);
                // Zero has no bits and is represented by all boxes being unchecked. The decimal
                // holds every underlying type, 64-bit and unsigned ones included.
                if (curEnumVal == 0) continue;

                string bitDisplayName;
                if (_nameGetter != null)
                {
                    bitDisplayName = _nameGetter(e);
                }
                else
                {
                    bitDisplayName = e.ToString();
                }
                if (bitDisplayName == null)
                {
                    //No name? Don't display
                    continue;
                }
                if (valueNames.Contains(bitDisplayName))
                {
                    continue;
                }
                valueNames.Add(bitDisplayName);

                CheckBox chk = new CheckBox();
                chk.Location = new Point(0, count);
                chk.Size = new Size(this.Width, 16);
                chk.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                chk.Text = bitDisplayName;
                // The tag holds the enum value itself; Value and the dependency lookups read it
                // back from here.
                chk.Tag = e;

                // Boxes with any dependency start disabled. Populate does not run a scan, so they
                // stay disabled until a click or a Value assignment triggers one.
                if (_dependencyGetter != null)
                {
                    object[] dependencies = _dependencyGetter(e);
                    if (dependencies == null || dependencies.Length == 0)
                    {
                        chk.Enabled = true;
                    }
                    else
                    {
                        chk.Enabled = false;
                    }
                }

                chk.CheckedChanged += Chk_CheckChanged;
                _checkBoxes.Add(chk);
                Controls.Add(chk);

                count += 16;
            }
            ResumeLayout();
            if (changeHeight)
            {
                Height = count;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Events are suspended so the Checked changes made here do not re-enter Chk_CheckChanged.
        /// The scan never checks a box and only a checked box sets cleared, so the loop runs at
        /// most one pass more than the number of boxes.
        /// </summary>
        private void ScanDependencies()
        {
            _suspendEvents = true;
            // Passes repeat while one clears a box, so a box earlier in the list that depends on a
            // box cleared later is re-evaluated.
            bool cleared;
            do
            {
                cleared = false;
                for (int idx = 0; idx < _checkBoxes.Count; idx++)
                {
                    if (ShouldBeEnabled(idx))
                    {
                        _checkBoxes[idx].Enabled = true;
                    }
                    else
                    {
                        cleared |= _checkBoxes[idx].Checked;
                        _checkBoxes[idx].Checked = false;
                        _checkBoxes[idx].Enabled = false;
                    }
                }
            } while (cleared);
            _suspendEvents = false;
        }

        private bool ShouldBeEnabled(int checkboxIndex)
        {
            return AllowedByDependencies(checkboxIndex) && AllowedByNegDependencies(checkboxIndex);
        }

        /// <summary>
        /// For each dependency, the first box whose tag equals it must be checked and, recursively,
        /// allowed. In a chain where A needs B and B needs C, A is disabled when C is unchecked
        /// even though B is still checked.
        /// </summary>
        private bool AllowedByDependencies(int pCheckboxIdx)
        {
            if (_dependencyGetter == null)
            {
                return true;
            }
            CheckBox chk = _checkBoxes[pCheckboxIdx];
            object curVal = chk.Tag;
            object[] dependencies = _dependencyGetter(curVal);
            if (dependencies == null || dependencies.Length == 0)
            {
                return true;
            }
            foreach (var dep in dependencies)
            {
                for (int i = 0; i < _checkBoxes.Count; i++)
                {
                    var pareChk = _checkBoxes[i];
                    object pareObj = pareChk.Tag;
                    if (pareObj.Equals(dep))
                    {
                        if (!pareChk.Checked || !AllowedByDependencies(i))
                        {
                            return false;
                        }
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only the checked state of a blocking box matters, not whether that box is itself
        /// allowed; listed values without a box are ignored.
        /// </summary>
        private bool AllowedByNegDependencies(int pCheckboxIdx)
        {
            if (_negDependencyGetter == null)
            {
                return true;
            }
            CheckBox chk = _checkBoxes[pCheckboxIdx];
            object curVal = chk.Tag;
            object[] dependencies = _negDependencyGetter(curVal);
            if (dependencies == null || dependencies.Length == 0)
            {
                return true;
            }
            foreach (var dep in dependencies)
            {
                for (int i = 0; i < _checkBoxes.Count; i++)
                {
                    var pareChk = _checkBoxes[i];
                    object pareObj = pareChk.Tag;
                    if (pareObj.Equals(dep))
                    {
                        if (pareChk.Checked)
                        {
                            return false;
                        }
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Skips changes made while the Value setter or the scan holds _suspendEvents; a user's
        /// click gives one scan and then one ValueChanged.
        /// </summary>
        private void Chk_CheckChanged(object pSender, EventArgs e)
        {
            if (_suspendEvents)
            {
                return;
            }
            ScanDependencies();
            OnValueChanged();
        }

        #endregion Methods

        #region Delegates

        /// <summary>
        /// Returns the enum values that a value depends on, or that block it; null or empty means
        /// none.
        /// </summary>
        public delegate object[] DependencyGetterDelegate(object pObj);

        /// <summary>
        /// Returns the text shown for a value, or null to leave that value out.
        /// </summary>
        public delegate string NameGetterDelegate(object pObj);

        #endregion Delegates

        #region Fields

        private System.ComponentModel.Container components = null;
        private Type _type = null;
        private NameGetterDelegate _nameGetter = null;
        private DependencyGetterDelegate _dependencyGetter = null;
        private DependencyGetterDelegate _negDependencyGetter = null;
        private Comparison<object> _customComparer = null;

        /// <summary>
        /// Boxes in display order, as Populate added them; the dependency checks take indexes into
        /// this list.
        /// </summary>
        private List<CheckBox> _checkBoxes = new List<CheckBox>();
        private bool _suspendEvents = false;

        #endregion Fields
    }
}
