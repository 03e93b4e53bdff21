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

    /// <summary>
    /// EnumBitmapSelector with events in place of its getter delegates: NameRequested names each
    /// flag (null keeps the enum's own name), and after each user change EnabledStateRequested is
    /// asked, for each flag, whether it should be set given the current value.
    /// </summary>
    public class EnumBitmapControl : EnumBitmapSelector
    {
        private bool applyingValue;

        [Category( "Action" )]
        [Description( "Called for the display name of each flag." )]
        public event EnumBitmapNameEventHandler NameRequested;

        [Category( "Action" )]
        [Description( "Called after each change, to tell whether each flag should be set." )]
        public event EnumBitmapEnableEventHandler EnabledStateRequested;

        public EnumBitmapControl()
        {
            NameGetter = RequestName;
            ValueChanged += ApplyRequestedStates;
        }

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public new object Value
        {
            get { return base.Value; }
            set
            {
                applyingValue = true;
                try { base.Value = value; }
                finally { applyingValue = false; }
            }
        }

        protected virtual void OnNameRequested( EnumBitmapNameEventArgs e )
        {
            if ( NameRequested != null )
            {
                NameRequested( this, e );
            }
        }

        protected virtual void OnEnabledStateRequested( EnumBitmapEnableEventArgs e )
        {
            if ( EnabledStateRequested != null )
            {
                EnabledStateRequested( this, e );
            }
        }

        private string RequestName( object value )
        {
            var e = new EnumBitmapNameEventArgs( value );
            OnNameRequested( e );
            return e.DisplayName ?? value.ToString();
        }

        private void ApplyRequestedStates( object sender, EventArgs e )
        {
            if ( applyingValue )
            {
                return;
            }
            object current = base.Value;
            ulong bits = Convert.ToUInt64( current );
            foreach ( Control chk in Controls )
            {
                if ( chk is CheckBox )
                {
                    var request = new EnumBitmapEnableEventArgs( chk.Tag, current );
                    OnEnabledStateRequested( request );
                    ulong flag = Convert.ToUInt64( chk.Tag );
                    bits = request.ShouldEnable ? bits | flag : bits & ~flag;
                }
            }
            if ( bits != Convert.ToUInt64( current ) )
            {
                Value = Enum.ToObject( EnumType, bits );
            }
        }
    }
}
