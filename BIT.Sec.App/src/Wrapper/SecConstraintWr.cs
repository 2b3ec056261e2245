/*
 * Wraps a SecConstraint model so that each field is read and written through the ModelWrapper base
 * by its property name. Every field also has companion properties for its original value and a
 * changed flag. One constructor builds a fresh model from loose values, and the other wraps an
 * existing model. ToString builds a one-line label from the constraint type name and whichever
 * reference fields are nonzero.
 */
using System;
using BIT.Core.App.Wrapper;
using BIT.Core.Domain;
using BIT.Core.Domain.Params;
using BIT.Sec.Domain.Models;

namespace BIT.Sec.App.Wrapper
{
	public class SecConstraintWr : ModelWrapper<SecConstraint>, IParamBase
	{
    /// <summary>
    /// Arguments go into the model's object initializer. In the parameter list, value comes before
    /// pointA and pointB, which come before entityA and entityB, so positional callers must keep
    /// that order. The type argument fills CType, not the int Type property. IsSystem, IsSupressed,
    /// Type, EType and Other are not set here and keep whatever a new SecConstraint holds.
    /// </summary>
    public SecConstraintWr(uint id,uint group,string name,ConstraintType type,uint value,uint pointA,uint pointB,uint entityA,uint entityB)
      : base(new SecConstraint() 
      { 
        Id = id,
        Group = group,
        Name = name,
        CType = type,
        EntityA = entityA,
        EntityB = entityB,
        PointA = pointA,
        PointB = pointB,
        Value  = value, 
      })
    {
    }

    /// <summary>
    /// Wraps an already-built model as given, with none of its values overwritten.
    /// </summary>
    public SecConstraintWr(SecConstraint model) : base(model) { }

    /// <summary>
    /// Zero in any reference field counts as absent and adds nothing to the label. Segments are
    /// appended in a fixed order: EntityA, EntityB, PointA, PointB, Value. Example: a CType name of
    /// "T" with EntityA 3, PointB 7 and the rest 0 gives "T; Отрезок № 3; Точка № 7".
    /// </summary>
    public override string ToString()
    {
      string text = CType.ToName();

      if (EntityA != 0)
        text += string.Format("; Отрезок № {0}", EntityA);

      if (EntityB != 0)
        text += string.Format("; Отрезок № {0}", EntityB);

      if (PointA != 0)
        text += string.Format("; Точка № {0}", PointA);

      if (PointB != 0)
        text += string.Format("; Точка № {0}", PointB);

      if (Value != 0)
        text += string.Format("; Пар. № {0}", Value);

      return text;
    }

    /// <summary>
    /// Every property here follows one pattern: the getter and setter pass the property's own name
    /// through nameof as the key for the base calls, so renaming a property changes that key. The
    /// OriginalValue and IsChanged companions query the base under the same key.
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
    /// Type (int) and CType (ConstraintType) are stored under separate keys, so changing one does
    /// not touch the other. ToString reads only CType.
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

    public ConstraintType CType
    {
      get { return GetValue<ConstraintType>(nameof(CType)); }
      set { SetValue(value, nameof(CType)); }
    }
    public ConstraintType CTypeOriginalValue => GetOriginalValue<ConstraintType>(nameof(CType));
    public bool CTypeIsChanged => GetIsChanged(nameof(CType));

    public uint Value
    {
      get { return GetValue<uint>(nameof(Value)); }
      set { SetValue(value, nameof(Value)); }
    }
    public uint ValueOriginalValue => GetOriginalValue<uint>(nameof(Value));
    public bool ValueIsChanged => GetIsChanged(nameof(Value));

    public uint PointA
    {
      get { return GetValue<uint>(nameof(PointA)); }
      set { SetValue(value, nameof(PointA)); }
    }
    public uint PointAOriginalValue => GetOriginalValue<uint>(nameof(PointA));
    public bool PointAIsChanged => GetIsChanged(nameof(PointA));

    public uint PointB
    {
      get { return GetValue<uint>(nameof(PointB)); }
      set { SetValue(value, nameof(PointB)); }
    }
    public uint PointBOriginalValue => GetOriginalValue<uint>(nameof(PointB));
    public bool PointBIsChanged => GetIsChanged(nameof(PointB));

    public uint EntityA
    {
      get { return GetValue<uint>(nameof(EntityA)); }
      set { SetValue(value, nameof(EntityA)); }
    }
    public uint EntityAOriginalValue => GetOriginalValue<uint>(nameof(EntityA));
    public bool EntityAIsChanged => GetIsChanged(nameof(EntityA));

    public uint EntityB
    {
      get { return GetValue<uint>(nameof(EntityB)); }
      set { SetValue(value, nameof(EntityB)); }
    }
    public uint EntityBOriginalValue => GetOriginalValue<uint>(nameof(EntityB));
    public bool EntityBIsChanged => GetIsChanged(nameof(EntityB));

    /// <summary>
    /// Other can be read and set, but neither constructor nor ToString uses it.
    /// </summary>
    public uint Other
    {
      get { return GetValue<uint>(nameof(Other)); }
      set { SetValue(value, nameof(Other)); }
    }
    public uint OtherOriginalValue => GetOriginalValue<uint>(nameof(Other));
    public bool OtherIsChanged => GetIsChanged(nameof(Other));
  }
}
