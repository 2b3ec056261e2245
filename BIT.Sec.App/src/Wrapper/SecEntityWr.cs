/*
 * Wraps a SecEntity model so that every field is read and written through the ModelWrapper base,
 * keyed by property name, with OriginalValue and IsChanged companions for each. Unlike the other
 * wrappers in this folder, it has a parameterless constructor that wraps a brand-new SecEntity, so
 * all fields start from that model's own values. ToString combines the entity type's display name,
 * the Id and the Name.
 */
using System;
using BIT.Sec.Domain.Models;
using BIT.Core.App.Wrapper;
using BIT.Core.Domain;
using BIT.Core.Domain.Params;

namespace BIT.Sec.App.Wrapper
{
  public class SecEntityWr : ModelWrapper<SecEntity>, IParamBase
  {
		/// <summary>
		/// No values are set here: every field starts as a freshly constructed SecEntity has it,
		/// and callers fill fields through the setters afterwards.
		/// </summary>
		public SecEntityWr() : base(new SecEntity()) { }

    /// <summary>
    /// Wraps an existing model without altering any of its values.
    /// </summary>
    public SecEntityWr(SecEntity model) : base(model) { }

    /// <summary>
    /// EType.ToName supplies the leading label. Example: if EType.ToName() returns "N", Id is 5 and
    /// Name is "a", the result is "N № 5 'a'". A null Name yields empty quotes, because
    /// string.Format writes a null argument as an empty string.
    /// </summary>
    public override string ToString()
    {
      return string.Format("{0} № {1} '{2}'", 
        EType.ToName(), Id, Name);
    }

    /// <summary>
    /// Each getter and setter passes nameof of the property as the key, so the key always equals
    /// the property's identifier. Renaming a property changes the key used for its value, its
    /// original value and its change flag alike.
    /// </summary>
    public uint Id
    {
      get { return GetValue<uint>(nameof(Id)); }
      set { SetValue(value, nameof(Id)); }
    }
    public uint IdOriginalValue => GetOriginalValue<uint>(nameof(Id));
    public bool IdIsChanged => GetIsChanged(nameof(Id));

    public uint Group
    {
      get { return GetValue<uint>(nameof(Group)); }
      set { SetValue(value, nameof(Group)); }
    }
    public uint GroupOriginalValue => GetOriginalValue<uint>(nameof(Group));
    public bool GroupIsChanged => GetIsChanged(nameof(Group));

    public string Name
    {
      get { return GetValue<string>(nameof(Name)); }
      set { SetValue(value, nameof(Name)); }
    }
    public string NameOriginalValue => GetOriginalValue<string>(nameof(Name));
    public bool NameIsChanged => GetIsChanged(nameof(Name));

    public bool IsSystem
    {
      get { return GetValue<bool>(nameof(IsSystem)); }
      set { SetValue(value, nameof(IsSystem)); }
    }
    public bool IsSystemOriginalValue => GetOriginalValue<bool>(nameof(IsSystem));
    public bool IsSystemIsChanged => GetIsChanged(nameof(IsSystem));

    public bool IsSupressed
    {
      get { return GetValue<bool>(nameof(IsSupressed)); }
      set { SetValue(value, nameof(IsSupressed)); }
    }
    public bool IsSupressedOriginalValue => GetOriginalValue<bool>(nameof(IsSupressed));
    public bool IsSupressedIsChanged => GetIsChanged(nameof(IsSupressed));

    /// <summary>
    /// Type is an int field stored separately from EType. ToString reads only EType, so changing
    /// Type does not alter the label.
    /// </summary>
    public int Type
    {
      get { return GetValue<int>(nameof(Type)); }
      set { SetValue(value, nameof(Type)); }
    }
    public int TypeOriginalValue => GetOriginalValue<int>(nameof(Type));
    public bool TypeIsChanged => GetIsChanged(nameof(Type));

    public EntityType EType
    {
      get { return GetValue<EntityType>(nameof(EType)); }
      set { SetValue(value, nameof(EType)); }
    }
    public EntityType ETypeOriginalValue => GetOriginalValue<EntityType>(nameof(EType));
    public bool ETypeIsChanged => GetIsChanged(nameof(EType));

    /// <summary>
    /// IsOther is a flag stored under its own key. Nothing in this class reads it.
    /// </summary>
    public bool IsOther
    {
      get { return GetValue<bool>(nameof(IsOther)); }
      set { SetValue(value, nameof(IsOther)); }
    }
    public bool IsOtherOriginalValue => GetOriginalValue<bool>(nameof(IsOther));
    public bool IsOtherIsChanged => GetIsChanged(nameof(IsOther));

    /// <summary>
    /// Point0 to Point3 and Param0 to Param3 are two sets of four numbered uint slots, each stored
    /// under its own key. Nothing in this class links the slots to each other or to EType.
    /// </summary>
    public uint Point0
    {
      get { return GetValue<uint>(nameof(Point0)); }
      set { SetValue(value, nameof(Point0)); }
    }
    public uint Point0OriginalValue => GetOriginalValue<uint>(nameof(Point0));
    public bool Point0IsChanged => GetIsChanged(nameof(Point0));

    public uint Point1
    {
      get { return GetValue<uint>(nameof(Point1)); }
      set { SetValue(value, nameof(Point1)); }
    }
    public uint Point1OriginalValue => GetOriginalValue<uint>(nameof(Point1));
    public bool Point1IsChanged => GetIsChanged(nameof(Point1));

    public uint Point2
    {
      get { return GetValue<uint>(nameof(Point2)); }
      set { SetValue(value, nameof(Point2)); }
    }
    public uint Point2OriginalValue => GetOriginalValue<uint>(nameof(Point2));
    public bool Point2IsChanged => GetIsChanged(nameof(Point2));

    public uint Point3
    {
      get { return GetValue<uint>(nameof(Point3)); }
      set { SetValue(value, nameof(Point3)); }
    }
    public uint Point3OriginalValue => GetOriginalValue<uint>(nameof(Point3));
    public bool Point3IsChanged => GetIsChanged(nameof(Point3));

    public uint Param0
    {
      get { return GetValue<uint>(nameof(Param0)); }
      set { SetValue(value, nameof(Param0)); }
    }
    public uint Param0OriginalValue => GetOriginalValue<uint>(nameof(Param0));
    public bool Param0IsChanged => GetIsChanged(nameof(Param0));

    public uint Param1
    {
      get { return GetValue<uint>(nameof(Param1)); }
      set { SetValue(value, nameof(Param1)); }
    }
    public uint Param1OriginalValue => GetOriginalValue<uint>(nameof(Param1));
    public bool Param1IsChanged => GetIsChanged(nameof(Param1));

    public uint Param2
    {
      get { return GetValue<uint>(nameof(Param2)); }
      set { SetValue(value, nameof(Param2)); }
    }
    public uint Param2OriginalValue => GetOriginalValue<uint>(nameof(Param2));
    public bool Param2IsChanged => GetIsChanged(nameof(Param2));

    public uint Param3
    {
      get { return GetValue<uint>(nameof(Param3)); }
      set { SetValue(value, nameof(Param3)); }
    }
    public uint Param3OriginalValue => GetOriginalValue<uint>(nameof(Param3));
    public bool Param3IsChanged => GetIsChanged(nameof(Param3));

    /// <summary>
    /// Distance, X, Y, Center and Radius are all uint, so none can hold a negative number or a
    /// fraction.
    /// </summary>
    public uint Distance
    {
      get { return GetValue<uint>(nameof(Distance)); }
      set { SetValue(value, nameof(Distance)); }
    }
    public uint DistanceOriginalValue => GetOriginalValue<uint>(nameof(Distance));
    public bool DistanceIsChanged => GetIsChanged(nameof(Distance));

    public uint X
    {
      get { return GetValue<uint>(nameof(X)); }
      set { SetValue(value, nameof(X)); }
    }
    public uint XOriginalValue => GetOriginalValue<uint>(nameof(X));
    public bool XIsChanged => GetIsChanged(nameof(X));

    public uint Y
    {
      get { return GetValue<uint>(nameof(Y)); }
      set { SetValue(value, nameof(Y)); }
    }
    public uint YOriginalValue => GetOriginalValue<uint>(nameof(Y));
    public bool YIsChanged => GetIsChanged(nameof(Y));

    public uint Center
    {
      get { return GetValue<uint>(nameof(Center)); }
      set { SetValue(value, nameof(Center)); }
    }
    public uint CenterOriginalValue => GetOriginalValue<uint>(nameof(Center));
    public bool CenterIsChanged => GetIsChanged(nameof(Center));

    public uint Radius
    {
      get { return GetValue<uint>(nameof(Radius)); }
      set { SetValue(value, nameof(Radius)); }
    }
    public uint RadiusOriginalValue => GetOriginalValue<uint>(nameof(Radius));
    public bool RadiusIsChanged => GetIsChanged(nameof(Radius));

    /// <summary>
    /// StartAngleId and EndAngleId are separate uint keys, and this class enforces no ordering
    /// between them.
    /// </summary>
    public uint StartAngleId
    {
      get { return GetValue<uint>(nameof(StartAngleId)); }
      set { SetValue(value, nameof(StartAngleId)); }
    }
    public uint StartAngleIdOriginalValue => GetOriginalValue<uint>(nameof(StartAngleId));
    public bool StartAngleIdIsChanged => GetIsChanged(nameof(StartAngleId));

    public uint EndAngleId
    {
      get { return GetValue<uint>(nameof(EndAngleId)); }
      set { SetValue(value, nameof(EndAngleId)); }
    }
    public uint EndAngleIdOriginalValue => GetOriginalValue<uint>(nameof(EndAngleId));
    public bool EndAngleIdIsChanged => GetIsChanged(nameof(EndAngleId));

    /// <summary>
    /// IsSmall and IsClockwise are independent flags. This wrapper checks neither against the other
    /// nor against the angle fields.
    /// </summary>
    public bool IsSmall
    {
      get { return GetValue<bool>(nameof(IsSmall)); }
      set { SetValue(value, nameof(IsSmall)); }
    }
    public bool IsSmallOriginalValue => GetOriginalValue<bool>(nameof(IsSmall));
    public bool IsSmallIsChanged => GetIsChanged(nameof(IsSmall));

    public bool IsClockwise
    {
      get { return GetValue<bool>(nameof(IsClockwise)); }
      set { SetValue(value, nameof(IsClockwise)); }
    }
    public bool IsClockwiseOriginalValue => GetOriginalValue<bool>(nameof(IsClockwise));
    public bool IsClockwiseIsChanged => GetIsChanged(nameof(IsClockwise));
  }
}
