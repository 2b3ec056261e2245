/*
 * Wraps a SecMaterial model that has three double-valued properties alongside the shared identity
 * and flag fields. Each property is routed through the ModelWrapper base by its property name,
 * with OriginalValue and IsChanged companions. One constructor builds a model from a name and the
 * three numbers, and the other wraps an existing model. ToString prints the name followed by the
 * three numbers.
 */
using System;
using BIT.Sec.Domain.Models;
using BIT.Core.App.Wrapper;
using BIT.Core.Domain.Params;

namespace BIT.Sec.App.Wrapper
{
	public class SecMaterialWr : ModelWrapper<SecMaterial>, IParamBase
	{
    /// <summary>
    /// Only Id, Name and the three doubles are set. Group, IsSupressed, IsSystem, Type and EType
    /// keep whatever a new SecMaterial holds. The doubles are stored as given with no range check,
    /// so zero, negative or NaN values pass straight into the model.
    /// </summary>
    public SecMaterialWr(uint id,
                         string name,
                         double elastic_modulus,
                         double poissons_ratio,
                         double yield_strength)
      : base(new SecMaterial() 
      { 
        Id = id, 
        Name = name,
        Elastic_modulus = elastic_modulus,
        Poissons_ratio = poissons_ratio,
        Yield_strength = yield_strength
      })
    {
    }

    /// <summary>
    /// Wraps an existing model without changing any of its values.
    /// </summary>
    public SecMaterialWr(SecMaterial model) : base(model) { }

    /// <summary>
    /// string.Format renders the doubles with the current culture, so the decimal separator may be
    /// a comma. Example: Name "S" with 210000, 0.3 and 245 gives "S (E=210000, v=0.3, Ry=245)"
    /// under a culture that uses a dot.
    /// </summary>
    public override string ToString()
    {
      return string.Format("{0} (E={1}, v={2}, Ry={3})",
        Name, Elastic_modulus, Poissons_ratio, Yield_strength);
    }

    /// <summary>
    /// Name is declared before Id here, unlike in the other wrappers. The order has no effect,
    /// because each property uses its own name key.
    /// </summary>
    public string Name
    {
      get { return GetValue<string>(nameof(Name)); }
      set { SetValue(value, nameof(Name)); }
    }
    public string NameOriginalValue => GetOriginalValue<string>(nameof(Name));
    public bool NameIsChanged => GetIsChanged(nameof(Name));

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

    public bool IsSupressed
    {
      get { return GetValue<bool>(nameof(IsSupressed)); }
      set { SetValue(value, nameof(IsSupressed)); }
    }
    public bool IsSupressedOriginalValue => GetOriginalValue<bool>(nameof(IsSupressed));
    public bool IsSupressedIsChanged => GetIsChanged(nameof(IsSupressed));

    public bool IsSystem
    {
      get { return GetValue<bool>(nameof(IsSystem)); }
      set { SetValue(value, nameof(IsSystem)); }
    }
    public bool IsSystemOriginalValue => GetOriginalValue<bool>(nameof(IsSystem));
    public bool IsSystemIsChanged => GetIsChanged(nameof(IsSystem));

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
    /// Each of the three double properties reads and writes with a double type argument under its
    /// own name key, matching the double fields the constructor fills in the model.
    /// </summary>
    public double Elastic_modulus
    {
      get { return GetValue<double>(nameof(Elastic_modulus)); }
      set { SetValue(value, nameof(Elastic_modulus)); }
    }
    public double Elastic_modulusOriginalValue => GetOriginalValue<double>(nameof(Elastic_modulus));
    public bool Elastic_modulusIsChanged => GetIsChanged(nameof(Elastic_modulus));

    public double Poissons_ratio
    {
      get { return GetValue<double>(nameof(Poissons_ratio)); }
      set { SetValue(value, nameof(Poissons_ratio)); }
    }
    public double Poissons_ratioOriginalValue => GetOriginalValue<double>(nameof(Poissons_ratio));
    public bool Poissons_ratioIsChanged => GetIsChanged(nameof(Poissons_ratio));

    public double Yield_strength
    {
      get { return GetValue<double>(nameof(Yield_strength)); }
      set { SetValue(value, nameof(Yield_strength)); }
    }
    public double Yield_strengthOriginalValue => GetOriginalValue<double>(nameof(Yield_strength));
    public bool Yield_strengthIsChanged => GetIsChanged(nameof(Yield_strength));
  }
}
