/*
 * Wraps a list of SecConstraint and forwards indexing, adding, inserting, searching, copying,
 * enumerating and removal straight to that list, so the container behaves like a list without
 * implementing the list interfaces. All data lives in the Constraints property. Assigning a new
 * list to it replaces the contents seen by every forwarded member.
 */
using System.Collections;
using System.Collections.Generic;

namespace BIT.Sec.Domain.Models
{
    public class SecConstraintContainer
    {
        /// <summary>
        /// Constraints
        /// </summary>
        public List<SecConstraint> Constraints { get; set; } = new List<SecConstraint>();

        public SecConstraint this[int index] { get => ((IList<SecConstraint>)Constraints)[index]; set => ((IList<SecConstraint>)Constraints)[index] = value; }


        public void Add(SecConstraint item)
        {
            ((ICollection<SecConstraint>)Constraints).Add(item);
        }

        public void Clear()
        {
            ((ICollection<SecConstraint>)Constraints).Clear();
        }

        /// <summary>
        /// SecConstraint has no Equals override, so Contains, IndexOf and Remove match by
        /// reference.
        /// </summary>
        public bool Contains(SecConstraint item)
        {
            return ((ICollection<SecConstraint>)Constraints).Contains(item);
        }

        public void CopyTo(SecConstraint[] array, int arrayIndex)
        {
            ((ICollection<SecConstraint>)Constraints).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// A public GetEnumerator is enough for foreach to iterate the container directly, even
        /// though the class declares no IEnumerable.
        /// </summary>
        public IEnumerator<SecConstraint> GetEnumerator()
        {
            return ((IEnumerable<SecConstraint>)Constraints).GetEnumerator();
        }

        public int IndexOf(SecConstraint item)
        {
            return ((IList<SecConstraint>)Constraints).IndexOf(item);
        }

        public void Insert(int index, SecConstraint item)
        {
            ((IList<SecConstraint>)Constraints).Insert(index, item);
        }

        public bool Remove(SecConstraint item)
        {
            return ((ICollection<SecConstraint>)Constraints).Remove(item);
        }

        public void RemoveAt(int index)
        {
            ((IList<SecConstraint>)Constraints).RemoveAt(index);
        }
    }
}
