/*
 * Narrows EnumBitmapControl to one enum type, TEnum, and gives typed versions of its object-based
 * members. The constructor fixes EnumType, and the overriding setter throws, so the type cannot
 * change afterwards. The base asks for a flag's name or enabled state with object arguments. The
 * overrides wrap these in typed args, raise the typed events, and copy DisplayName or ShouldEnable
 * back onto the base args. The untyped base events are not raised for these requests.
 */
using System;
using Utilities;
using ComponentModel = System.ComponentModel;
using System.Windows.Forms;

namespace SharedControls
{
    public class EnumBitmapControl<TEnum> : EnumBitmapControl, IGenericEditor<TEnum>
    {
        /// <summary>
        /// Typed comparison kept for callers; the base is given CustomComparison, which calls it,
        /// rather than this delegate.
        /// </summary>
        private Comparison<TEnum> comparer;

        public EnumBitmapControl()
            : base()
        {
            // Assigns through the base property, because this class's own EnumType setter throws.
            base.EnumType = typeof(TEnum);
        }


        [ComponentModel.Browsable( false )]
        [ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
        [ComponentModel.DesignerSerializationVisibility( ComponentModel.DesignerSerializationVisibility.Hidden )]
        public override Type EnumType
        {
            get
            {
                return base.EnumType;
            }
            set
            {
                throw new InvalidOperationException( "You cannot change the type on a generic EnumBitmapControl" );
            }
        }

        [ComponentModel.Browsable( false )]
        [ComponentModel.DesignerSerializationVisibility( ComponentModel.DesignerSerializationVisibility.Hidden )]
        public Comparison<TEnum> CustomSortComparison
        {
            get
            {
                return comparer;
            }
            set
            {
                comparer = value;
                // A null comparer clears the base sort rather than leaving the adapter in place,
                // so CustomComparison runs only while comparer is non-null.
                if ( value == null )
                {
                    base.CustomSortComparison = null;
                }
                else
                {
                    base.CustomSortComparison = CustomComparison;
                }
            }
        }

        private int CustomComparison( object obj1, object obj2 )
        {
            // Each object is unboxed to TEnum; a value of any other type throws
            // InvalidCastException.
            return comparer( (TEnum)obj1, (TEnum)obj2 );
        }

        [ComponentModel.Browsable( false )]
        [ComponentModel.DesignerSerializationVisibility( ComponentModel.DesignerSerializationVisibility.Hidden )]
        public new TEnum Value
        {
            get
            {
                return (TEnum)base.Value;
            }
            set
            {
                // Goes through EnumBitmapControl's Value setter, which sets applyingValue, so a
                // ValueChanged raised during this assignment does not trigger
                // EnabledStateRequested.
                base.Value = value;
            }
        }


        [ComponentModel.Category( "Action" )]
        [ComponentModel.Description( "Called whenever the value changes." )]
        public new event EnumBitmapNameEventHandler<TEnum> NameRequested;

        [ComponentModel.Category( "Action" )]
        [ComponentModel.Description( "Called whenever the value changes." )]
        public new event EnumBitmapEnableEventHandler<TEnum> EnabledStateRequested;


        /// <summary>
        /// Hook the base calls for a flag's display name. If DisplayName is left null, the base
        /// falls back to the value's ToString.
        /// </summary>
        protected override void OnNameRequested( EnumBitmapNameEventArgs e )
        {
            var ev = new EnumBitmapNameEventArgs<TEnum>( (TEnum)e.TargetValue );
            OnGenericNameRequested( ev );
            e.DisplayName = ev.DisplayName;
        }

        protected override void OnEnabledStateRequested( EnumBitmapEnableEventArgs e )
        {
            // ShouldEnable starts as whether every bit of TargetValue is set in CurrentFullValue,
            // so with no handler the copy back keeps the flag as it was. For flags A = 1 and B = 2
            // with current value 3, target B starts true.
            var ev = new EnumBitmapEnableEventArgs<TEnum>( (TEnum)e.TargetValue, (TEnum)e.CurrentFullValue );
            OnGenericEnabledStateRequested( ev );
            e.ShouldEnable = ev.ShouldEnable;
        }

        protected virtual void OnGenericNameRequested( EnumBitmapNameEventArgs<TEnum> e )
        {
            if ( NameRequested != null )
            {
                NameRequested( this, e );
            }
        }

        protected virtual void OnGenericEnabledStateRequested( EnumBitmapEnableEventArgs<TEnum> e )
        {
            if ( EnabledStateRequested != null )
            {
                EnabledStateRequested( this, e );
            }
        }
    }

    public class EnumBitmapNameEventArgs<TEnum> : EnumBitmapNameEventArgs
    {
        public new TEnum TargetValue
        {
            get
            {
                return (TEnum)base.TargetValue;
            }
        }

        public EnumBitmapNameEventArgs( TEnum targetValue )
            : base( targetValue )
        {
        }
    }

    public class EnumBitmapEnableEventArgs<TEnum> : EnumBitmapEnableEventArgs
    {
        public new TEnum TargetValue
        {
            get
            {
                return (TEnum)base.TargetValue;
            }
        }

        public new TEnum CurrentFullValue
        {
            get
            {
                return (TEnum)base.CurrentFullValue;
            }
        }

        public EnumBitmapEnableEventArgs( TEnum targetValue, TEnum currentFullValue )
            : base( targetValue, currentFullValue )
        {
        }

        /// <summary>
        /// HasFlag needs every bit of partialVal to be set: with current value A (1), IsSet(A | B)
        /// is false and IsSet(A) is true.
        /// </summary>
        public bool IsSet( TEnum partialVal )
        {
            return base.IsSet( partialVal );
        }

    }
}
