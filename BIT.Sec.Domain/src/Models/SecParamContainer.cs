/*
 * Holds named parameters as a list of SecParam and forwards list operations to it, while also
 * carrying the id, group and flag properties of a parameter definition. GetParams exposes the same
 * parameters through IParamValue for code that works only with the core interfaces.
 */
using BIT.Core.Domain.Params;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace BIT.Sec.Domain.Models
{
    public class SecParamContainer : IParamDefinition
    {
        public uint Id { get; set; }
        public uint Group { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSupressed { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EType; set => EType = (EntityType)value; }
        public string Name { get; set; } = "";
        [XmlIgnore]
        [JsonIgnore]
        public EntityType EType { get; set; } = EntityType.ParamContainer;
        public List<SecParam> Params { get; set; } = new List<SecParam>();

        /// <summary>
        /// An index outside the list throws ArgumentOutOfRangeException, as it does for List.
        /// </summary>
        public SecParam this[int index]
        {
            get
            {
                return ((IList<SecParam>)Params)[index];
            }
            set
            {
                ((IList<SecParam>)Params)[index] = value;
            }
        }

        private int Count()
        {
            return Params.Count();
        }

        public void Add(SecParam item)
        {
            ((ICollection<SecParam>)Params).Add(item);
        }

        public void Clear()
        {
            ((ICollection<SecParam>)Params).Clear();
        }

        public bool Contains(SecParam item)
        {
            return ((ICollection<SecParam>)Params).Contains(item);
        }

        public void CopyTo(SecParam[] array, int arrayIndex)
        {
            ((ICollection<SecParam>)Params).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Enumeration runs directly over the list, so changing Params during a foreach throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<SecParam> GetEnumerator()
        {
            return ((IEnumerable<SecParam>)Params).GetEnumerator();
        }

        public int IndexOf(SecParam item)
        {
            return ((IList<SecParam>)Params).IndexOf(item);
        }

        public void Insert(int index, SecParam item)
        {
            ((IList<SecParam>)Params).Insert(index, item);
        }

        public bool Remove(SecParam item)
        {
            return ((ICollection<SecParam>)Params).Remove(item);
        }

        public void RemoveAt(int index)
        {
            ((IList<SecParam>)Params).RemoveAt(index);
        }

        /// <summary>
        /// Builds a new list on every call, so adding to it or removing from it leaves Params
        /// untouched. The elements are still the same SecParam objects, though, so setting a Value
        /// through them changes the container.
        /// </summary>
        public IList<IParamValue> GetParams()
        {
            return Params.Cast<IParamValue>().ToList();
        }
    }
}
