/*
 * Wraps a conjunction model in the change-tracking ModelWrapper and exposes it as an IParamBase.
 * Each property goes through GetValue and SetValue and has OriginalValue and IsChanged companions
 * backed by the base class. A constructor builds a fresh model from an id, a group, a name, a
 * point and a radius; another wraps an existing model.
 */
using BIT.Core.App.Wrapper;
using BIT.Core.Domain.Params;
using BIT.Sec.Domain.Models;

namespace BIT.Sec.App.Wrapper
{
    public class SecConjunctionWr : ModelWrapper<SecConjunction>, IParamBase
    {
        /// <summary>
        /// Only Id, Group, Name, Point and Radius are set; IsSystem, IsSupressed, Type and EType
        /// keep whatever the new SecConjunction starts with.
        /// </summary>
        public SecConjunctionWr(uint id, uint group, string name, uint point, uint radius) :
            base(new SecConjunction { Id = id, Group = group, Name = name, Point = point, Radius = radius })
        {
        }
        /// <summary>
        /// Radius is printed under the label for a parameter number, next to the point number:
        /// point 7 with radius 12 prints "точка № 7, параметр № 12".
        /// </summary>
        public override string ToString()
        {
            return $"Сопряжение '{Name}' (точка № {Point}, параметр № {Radius})";
        }

        /// <summary>
        /// Wraps an existing model without changing any of its values.
        /// </summary>
        public SecConjunctionWr(SecConjunction model) :
            base(model)
        {
        }
        public uint Id
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }

        public uint IdOriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }

        public bool IdIsChanged
        {
            get { return GetIsChanged(); }
        }

        public uint Group
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }

        public uint GroupOriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }

        public bool GroupIsChanged
        {
            get { return GetIsChanged(); }
        }

        public string Name
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string NameOriginalValue
        {
            get { return GetOriginalValue<string>(); }
        }

        public bool NameIsChanged
        {
            get { return GetIsChanged(); }
        }

        public bool IsSystem
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool IsSystemOriginalValue
        {
            get { return GetOriginalValue<bool>(); }
        }

        public bool IsSystemIsChanged
        {
            get { return GetIsChanged(); }
        }

        public bool IsSupressed
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool IsSupressedOriginalValue
        {
            get { return GetOriginalValue<bool>(); }
        }

        public bool IsSupressedIsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Type is a plain int and EType an EntityType; each is tracked on its own, and neither is
        /// derived from the other.
        /// </summary>
        public int Type
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }

        public int TypeOriginalValue
        {
            get { return GetOriginalValue<int>(); }
        }

        public bool TypeIsChanged
        {
            get { return GetIsChanged(); }
        }

        public EntityType EType
        {
            get { return GetValue<EntityType>(); }
            set { SetValue(value); }
        }

        public EntityType ETypeOriginalValue
        {
            get { return GetOriginalValue<EntityType>(); }
        }

        public bool ETypeIsChanged
        {
            get { return GetIsChanged(); }
        }

        public uint Point
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }

        public uint PointOriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }

        public bool PointIsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Radius is a uint like Point, so zero is its smallest value.
        /// </summary>
        public uint Radius
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }

        public uint RadiusOriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }

        public bool RadiusIsChanged
        {
            get { return GetIsChanged(); }
        }
    }
}
