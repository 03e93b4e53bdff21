using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace SharedControls
{
    #region EventArgs
    public delegate void EnumBitmapNameEventHandler(object sender, EnumBitmapNameEventArgs e);
    public delegate void EnumBitmapEnableEventHandler(object sender, EnumBitmapEnableEventArgs e);
    public delegate void EnumBitmapNameEventHandler<TEnum>(object sender, EnumBitmapNameEventArgs<TEnum> e);
    public delegate void EnumBitmapEnableEventHandler<TEnum>(object sender, EnumBitmapEnableEventArgs<TEnum> e);

    /// <summary>
    /// Arguments for the NameRequested Event.
    /// </summary>
    public class EnumBitmapNameEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the Target Value that needs a name (the value associated with this displayName).
        /// </summary>
        public object TargetValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the Display Name for this value.
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Constructs a new instance of the EnumBitmapNameEventArgs class.
        /// </summary>
        /// <param name="targetValue">Sets the TargetValue.  This is the value for which an EnumBitmapNameEventArgs is requested. </param>
        public EnumBitmapNameEventArgs( object targetValue )
        {
            this.TargetValue = targetValue;
            this.DisplayName = null;
        }
    }

    public class EnumBitmapEnableEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the single bit value that needs to be checked.
        /// </summary>
        public object TargetValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets all the bits that are currently set in the Enum Variable.
        /// </summary>
        public object CurrentFullValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the Enabled state for the TargetValue.
        /// </summary>
        public bool ShouldEnable
        {
            get;
            set;
        }

        /// <summary>
        /// Constructs a new instance of the EnumBitmapEnableEventArgs class.
        /// </summary>
        /// <param name="targetValue">Sets the TargetValue property.</param>
        /// <param name="currentFullValue">Sets the CurrentFullValue property.</param>
        public EnumBitmapEnableEventArgs( object targetValue, object currentFullValue )
        {
            this.TargetValue = targetValue;
            this.CurrentFullValue = currentFullValue;
            // Enum.ToObject converts the target to the full value's enum type so HasFlag compares
            // values of the same type; a target of zero always counts as set.
            this.ShouldEnable = ((Enum)currentFullValue).HasFlag( (Enum)Enum.ToObject( currentFullValue.GetType(), targetValue ) );
        }

        /// <summary>
        /// True when every bit of partialVal is set in CurrentFullValue.
        /// </summary>
        public bool IsSet(object partialVal)
        {
            return ((Enum)CurrentFullValue).HasFlag( (Enum)Enum.ToObject( CurrentFullValue.GetType(), partialVal ) );
        }
    }
    #endregion
}
