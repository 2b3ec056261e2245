/*
 * Wraps a bevel model in the change-tracking ModelWrapper and exposes it as an IParamBase. Each
 * property reads or writes the model value through GetValue and SetValue. Each also has
 * OriginalValue and IsChanged companions that report the base class's original value and changed
 * flag. One constructor builds a fresh model from an id, a group, a name, a point and two lengths;
 * the other wraps an existing model.
 */
using BIT.Core.App.Wrapper;
using BIT.Core.Domain.Params;
using BIT.Sec.Domain.Models;

namespace BIT.Sec.App.Wrapper
{
    public class SecBevelWr : ModelWrapper<SecBevel>, IParamBase
    {
        /// <summary>
        /// Only Id, Group, Name, Point, Lenght1 and Lenght2 are set; IsSystem, IsSupressed, Type
        /// and EType keep whatever the new SecBevel starts with.
        /// </summary>
        public SecBevelWr(uint id, uint group, string name, uint point, uint length1, uint length2) :
            base(new SecBevel { Id = id, Group = group, Name = name, Point = point, Lenght1 = length1, Lenght2 = length2 })
        {
        }
        /// <summary>
        /// Shows the name, the point number and both lengths: a bevel at point 4 with lengths 2 and
        /// 3 prints "точка № 4, l1=2, l2=3".
        /// </summary>
        public override string ToString()
        {
            return $"Фаска '{Name}' (точка № {Point}, l1={Lenght1}, l2={Lenght2})";
        }

        /// <summary>
        /// Wraps an existing model without changing any of its values.
        /// </summary>
        public SecBevelWr(SecBevel model) :
            base(model)
        {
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
        /// Type is a plain int and EType an EntityType; they are stored as separate tracked values,
        /// and neither is derived from the other.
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

        /// <summary>
        /// Point holds a point number, as ToString prints it, not coordinates.
        /// </summary>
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
        /// Both lengths are uint, so the smallest value is zero and a negative length cannot be
        /// stored.
        /// </summary>
        public uint Lenght1
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }

        public uint Lenght1OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }

        public bool Lenght1IsChanged
        {
            get { return GetIsChanged(); }
        }

        public uint Lenght2
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }

        public uint Lenght2OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }

        /// <summary>
        /// Like every IsChanged member here, this returns the base class's GetIsChanged result for
        /// the property it belongs to.
        /// </summary>
        public bool Lenght2IsChanged
        {
            get { return GetIsChanged(); }
        }
    }
}
