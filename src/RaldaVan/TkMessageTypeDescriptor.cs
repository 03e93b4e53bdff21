/*
 * Shows a TkMessage in a property grid through ICustomTypeDescriptor: header rows come first,
 * built from the flags on Info.MessageHeader, then one row for each field
 * RaldaVanMethods.GetAllShownFields returns for the message type. Attribute, name, converter,
 * editor and event queries go to TypeDescriptor for the message instance. GetPropertyOwner returns
 * the descriptor itself, so each row's descriptor receives it as component and reaches the header
 * through Info. The ReadOnly flag given at construction forces read-only on the header rows that
 * have setters and is passed on to the field rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using TkMessages;

namespace SharedControls.RaldaVan {
  public class TkMessageTypeDescriptor : ICustomTypeDescriptor {
    public RaldaVanInfo Info { get; set; }

    public bool ReadOnly { get; set; }

    /// <summary>
    /// Read through Info on each access, so replacing Info changes which message is described.
    /// </summary>
    public TkMessageBase Message { get { return Info.MessageInstance; } }

    public TkMessageTypeDescriptor(RaldaVanInfo info, bool readOnly) {
      this.Info = info;
      this.ReadOnly = readOnly;
    }

    public AttributeCollection GetAttributes() {
      return TypeDescriptor.GetAttributes(Message);
    }

    public string GetClassName() {
      return TypeDescriptor.GetClassName(Message);
    }

    public string GetComponentName() {
      return TypeDescriptor.GetComponentName(Message);
    }

    public TypeConverter GetConverter() {
      return TypeDescriptor.GetConverter(Message);
    }

    public EventDescriptor GetDefaultEvent() {
      // No default event or property is offered, so the grid preselects none.
      return null;
    }

    public PropertyDescriptor GetDefaultProperty() {
      return null;
    }

    public object GetEditor(Type editorBaseType) {
      return TypeDescriptor.GetEditor(Message, editorBaseType);
    }

    public EventDescriptorCollection GetEvents(Attribute[] attributes) {
      return TypeDescriptor.GetEvents(Message, attributes);
    }

    public EventDescriptorCollection GetEvents() {
      return TypeDescriptor.GetEvents(Message);
    }

    /// <summary>
    /// The attribute filter is ignored; the same rows come back whatever is passed.
    /// </summary>
    public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
      var properties = new List<PropertyDescriptor>();

      properties.AddRange(GetHeaderPropertyDescriptors());

      foreach (FieldInfo fi in RaldaVanMethods.GetAllShownFields(Info, this.Message.GetType())) {
        properties.Add(new TkMessagePropertyDescriptor(Info, fi, -1, ReadOnly ? true : (bool?)null));
      }

      return new PropertyDescriptorCollection(properties.ToArray());
    }

    public PropertyDescriptorCollection GetProperties() {
      return GetProperties(null);
    }

    public object GetPropertyOwner(PropertyDescriptor pd) {
      // The grid passes the returned owner as the component argument. This descriptor owns every
      // row, and each row's descriptor takes the header or the message from it: a grid that
      // keeps the first owner for all rows (Mono's does) then still reaches the right object.
      return this;
    }

    private List<PropertyDescriptor> GetHeaderPropertyDescriptors() {
      var fields = new List<PropertyDescriptor>();

      if (Info.MessageHeader.HasMessageID) {
        // Message ID and Message Length have no setter and no ForceReadOnly, so they are always
        // read-only.
        fields.Add(new MessageHeaderPropertyDescriptor<ushort>() {
          FieldName = "Message ID",
          FieldDescription = "Type: U16" + Environment.NewLine + "Message header type identifier",
          ValueGetter = (hdr) => { return hdr.MessageID; },
        });
      }
      if (Info.MessageHeader.HasCorrelationTag) {
        fields.Add(new MessageHeaderPropertyDescriptor<ushort>() {
          FieldName = "Correlation Tag",
          FieldDescription = "Type: U16" + Environment.NewLine + "Message header correlation tag",
          ValueGetter = (hdr) => { return hdr.CorrelationTag; },
          ValueSetter = (hdr, val) => { hdr.CorrelationTag = val; },
          ForceReadOnly = this.ReadOnly ? true : (bool?)null,
        });
      }
      if (Info.MessageHeader.HasMessageLength) {
        fields.Add(new MessageHeaderPropertyDescriptor<ushort>() {
          FieldName = "Message Length",
          FieldDescription = "Type: U16" + Environment.NewLine + "Length of the message following this field",
          ValueGetter = (hdr) => { return hdr.MessageLength; },
        });
      }
      if (Info.MessageHeader.HasReturnCode) {
        fields.Add(new MessageHeaderPropertyDescriptor<OltMessages.ReturnCodes>() {
          FieldName = "Return Code",
          FieldDescription = "Type: U16" + Environment.NewLine + "OLT return code for message response",
          ValueGetter = (hdr) => { return hdr.ReturnCode; },
          ValueSetter = (hdr, val) => { hdr.ReturnCode = val; },
          ForceReadOnly = this.ReadOnly ? true : (bool?)null,
        });
      }
      if (Info.MessageHeader.HasSequenceNumber) {
        fields.Add(new MessageHeaderPropertyDescriptor<ushort>() {
          FieldName = "Sequence Number",
          FieldDescription = "Type: U16" + Environment.NewLine + "Message response sequence number",
          ValueGetter = (hdr) => { return hdr.SequenceNumber; },
          ValueSetter = (hdr, val) => { hdr.SequenceNumber = val; },
          ForceReadOnly = this.ReadOnly ? true : (bool?)null,
        });
      }

      return fields;
    }

    /// <summary>
    /// Shared behaviour of the header rows: they belong to TkMessageHeader, cannot be reset, and
    /// take their name, display name and description from FieldName and FieldDescription.
    /// </summary>
    private abstract class MessageHeaderPropertyDescriptorBase : PropertyDescriptor {
      public string FieldDescription { get; set; }

      public string FieldName { get; set; }

      /// <summary>
      /// Every header descriptor is created with the internal name "HeaderAttr"; the grid shows
      /// DisplayName instead.
      /// </summary>
      public MessageHeaderPropertyDescriptorBase() : base("HeaderAttr", new Attribute[] { }) { }

      /// <summary>
      /// A grid that looks descriptors up by name (Mono's does) needs each header field's name to
      /// be its own.
      /// </summary>
      public override string Name {
        // Each header row reports its FieldName, so rows are told apart even though all are built
        // as "HeaderAttr".
        get { return FieldName; }
      }

      /// <summary>
      /// Header values have no default to return to; the grid sees them as not resettable, and
      /// ResetValue throws if called anyway.
      /// </summary>
      public override bool CanResetValue(object component) {
        return false;
      }

      public override Type ComponentType {
        get { return typeof(TkMessageHeader); }
      }

      public override void ResetValue(object component) {
        throw new InvalidOperationException();
      }

      public override bool ShouldSerializeValue(object component) {
        // The WinForms grid draws a value as changed (bold) when this is true, so header values
        // always show that way.
        return true;
      }

      public override string DisplayName {
        get { return FieldName; }
      }

      public override string Description {
        get { return FieldDescription; }
      }

      /// <summary>
      /// The owner the grid passes is the message's descriptor, which holds the header.
      /// </summary>
      protected static TkMessageHeader GetHeader(object component) {
        // The component must be the TkMessageTypeDescriptor from GetPropertyOwner; anything else
        // throws InvalidCastException.
        return ((TkMessageTypeDescriptor)component).Info.MessageHeader;
      }
    }

    private class MessageHeaderPropertyDescriptor<T> : MessageHeaderPropertyDescriptorBase {
      public delegate T HeaderValueGetter(TkMessageHeader header);
      public delegate void HeaderValueSetter(TkMessageHeader header, T value);

      public HeaderValueGetter ValueGetter { get; set; }
      public HeaderValueSetter ValueSetter { get; set; }

      public bool? ForceReadOnly { get; set; }

      public MessageHeaderPropertyDescriptor() {
        this.ForceReadOnly = null;
      }

      public override object GetValue(object component) {
        return ValueGetter(GetHeader(component));
      }

      public override bool IsReadOnly {
        get {
          // ForceReadOnly wins when set; otherwise a row is editable only when it has a setter.
          // Correlation Tag with ReadOnly false has ForceReadOnly null and a setter, so it is
          // editable; with ReadOnly true it is locked.
          return ForceReadOnly != null ? ForceReadOnly.Value : ValueSetter == null;
        }
      }

      public override Type PropertyType {
        get { return typeof(T); }
      }

      public override void SetValue(object component, object value) {
        // The value is unboxed straight to T, so the grid must pass a boxed T already converted,
        // e.g. a ushort, not an int, for ushort rows.
        ValueSetter(GetHeader(component), (T)value);
      }
    }
  }
}
