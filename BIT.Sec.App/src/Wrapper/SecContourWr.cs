/*
 * Wraps a SecContour model. Scalar fields go through the ModelWrapper base by property name, while
 * the Points and Entities id lists are mirrored into ChangeValueCollection instances.
 * InitializeCollectionProperties builds those collections from the model's lists and registers
 * each pair with the base. It rejects a model whose lists are null. ToString reports the contour
 * name and the count taken from the Points collection.
 */
using BIT.Core.App.Wrapper;
using BIT.Core.Domain.Params;
using BIT.Sec.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIT.Sec.App.Wrapper
{
	public class SecContourWr : ModelWrapper<SecContour>, IParamBase
	{
    /// <summary>
    /// Both collections are assigned only in InitializeCollectionProperties, and their private
    /// setters keep outside code from replacing them.
    /// </summary>
    public ChangeValueCollection<uint> Points { get; private set; }
    public ChangeValueCollection<uint> Entities { get; private set; }

    /// <summary>
    /// The points argument becomes the model's Points list and segments becomes its Entities list.
    /// Both lists are handed to the model directly, and a null for either makes
    /// InitializeCollectionProperties throw. IsSystem, IsSupressed, Type and EType keep whatever a
    /// new SecContour holds.
    /// </summary>
    public SecContourWr(uint id, uint group, string name, uint material, List<uint> points, List<uint> segments, bool isHole)
      : base(new SecContour() 
      { 
        Id = id, 
        Group = group, 
        Name = name, 
        Points = points,
        Entities = segments,
        Material = material,
        IsHole = isHole
      })
    {
    }

    /// <summary>
    /// Wraps an existing model. Its Points and Entities lists must be non-null, or collection setup
    /// throws ArgumentException.
    /// </summary>
    public SecContourWr(SecContour model) : base(model) { }

    public override string ToString()
    {
      // The count comes from the wrapper's Points collection, so it reflects items added or
      // removed through the wrapper. Example: Name "A" with 4 points gives "Контур 'A' (4 точек)".
      return string.Format("Контур '{0}' ({1} точек)", Name, Points.Count);
    }

    /// <summary>
    /// Scalar properties use the property name as the base key through nameof. Their OriginalValue
    /// and IsChanged companions use the same key.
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

    public uint Material
    {
      get { return GetValue<uint>(nameof(Material)); }
      set { SetValue(value, nameof(Material)); }
    }
    public uint MaterialOriginalValue => GetOriginalValue<uint>(nameof(Material));
    public bool MaterialIsChanged => GetIsChanged(nameof(Material));

    public bool IsHole
    {
      get { return GetValue<bool>(nameof(IsHole)); }
      set { SetValue(value, nameof(IsHole)); }
    }
    public bool IsHoleOriginalValue => GetOriginalValue<bool>(nameof(IsHole));
    public bool IsHoleIsChanged => GetIsChanged(nameof(IsHole));

    /// <summary>
    /// Points is checked and registered before Entities, so when both lists are null only the
    /// Points message is thrown. Select(e =&gt; e) feeds each collection a fresh sequence built
    /// from the model list's values. RegisterValueCollection then pairs the wrapper collection with
    /// the model's own list.
    /// </summary>
    protected override void InitializeCollectionProperties(SecContour model)
    {
      if (model.Points == null)
        throw new ArgumentException("Коллекция 'Points' должна быть инициализирована");

      Points = new ChangeValueCollection<uint>(model.Points.Select(e => e));
      RegisterValueCollection(Points, model.Points);

      if (model.Entities == null)
        throw new ArgumentException("Коллекция 'Entities' должна быть инициализирована");

      Entities = new ChangeValueCollection<uint>(model.Entities.Select(e => e));
      RegisterValueCollection(Entities, model.Entities);
    }
  }
}
