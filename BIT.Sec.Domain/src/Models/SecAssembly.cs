/*
 * Aggregates a set of profiles with shared parameters, actions, constraints and entities that are
 * serialized through data contracts, plus a data table that is kept out of that output. The
 * profile list can also be used through list-style members on the assembly itself. Each of those
 * members forwards directly to Profiles, so callers can index, add, insert or remove profiles
 * without going through the list property.
 */
using BIT.Core.Domain.Params;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Агрегат профильных данных
    /// </summary>
    [DataContract]
    public class SecAssembly
    {
        /// <summary>
        /// A data contract serializer writes only the members marked DataMember, so Databank is not
        /// written and its rows have to be loaded separately.
        /// </summary>
        [DataMember] public uint Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public SecParamContainer Params { get; set; } = new SecParamContainer();
        [DataMember] public List<SecAction> Actions { get; set; } = new List<SecAction>();
        [DataMember] public bool IsConstraintsShow { get; set; } = true;
        [DataMember] public bool IsAuxiliaryShow { get; set; } = true;

        /// <summary>
        /// Таблица данных - не сериализуется !!!
        /// </summary>
        [IgnoreDataMember] [JsonIgnore] public SecDataTable Databank { get; set; } = new SecDataTable();

        [DataMember] public SecConstraintContainer Constraints { get; set; } = new SecConstraintContainer();
        [DataMember] public List<SecProfile> Profiles { get; set; } = new List<SecProfile>();
        [DataMember] public List<SecEntity> Entities { get; set; } = new List<SecEntity>();


        /// <summary>
        /// Indexing follows List rules, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [IgnoreDataMember] [JsonIgnore] public SecProfile this[int index] { get => ((IList<SecProfile>)Profiles)[index]; set => ((IList<SecProfile>)Profiles)[index] = value; }

        /// <summary>
        /// Count and IsReadOnly describe Profiles, and IsReadOnly is always false.
        /// </summary>
        [JsonIgnore]
        public int Count => ((ICollection<SecProfile>)Profiles).Count;

        [JsonIgnore]
        public bool IsReadOnly => false;


        public void Add(SecProfile item)
        {
            ((ICollection<SecProfile>)Profiles).Add(item);
        }

        public void Clear()
        {
            ((ICollection<SecProfile>)Profiles).Clear();
        }

        /// <summary>
        /// SecProfile defines no Equals, so Contains, IndexOf and Remove match profiles by
        /// reference, not by Id.
        /// </summary>
        public bool Contains(SecProfile item)
        {
            return ((ICollection<SecProfile>)Profiles).Contains(item);
        }

        public void CopyTo(SecProfile[] array, int arrayIndex)
        {
            ((ICollection<SecProfile>)Profiles).CopyTo(array, arrayIndex);
        }

        public int IndexOf(SecProfile item)
        {
            return ((IList<SecProfile>)Profiles).IndexOf(item);
        }

        public void Insert(int index, SecProfile item)
        {
            ((IList<SecProfile>)Profiles).Insert(index, item);
        }

        /// <summary>
        /// Removes only the first matching reference and returns false when there is none.
        /// </summary>
        public bool Remove(SecProfile item)
        {
            return ((ICollection<SecProfile>)Profiles).Remove(item);
        }

        public void RemoveAt(int index)
        {
            ((IList<SecProfile>)Profiles).RemoveAt(index);
        }
    }
}
