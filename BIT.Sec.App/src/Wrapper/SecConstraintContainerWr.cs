/*
 * Wraps the assembly's list of constraints for change tracking and creates new constraints with
 * sequential ids. The model's Constraints list must exist, or initialization throws
 * ArgumentException.
 */
using BIT.Core.App.Wrapper;
using BIT.Core.Domain;
using BIT.Sec.Domain.Models;
using System;
using System.Linq;

namespace BIT.Sec.App.Wrapper
{
    public class SecConstraintContainerWr : ModelWrapper<SecConstraintContainer>
    {
        public SecConstraintContainerWr() :
            base(new SecConstraintContainer()) { }

        public SecConstraintContainerWr(SecConstraintContainer model) :
            base(model)
        {
        }
        #region навигационные свойства - простые и комплексные типы
        #endregion

        #region навигационные свойства - коллекции
        public ChangeTrackingCollection<SecConstraintWr> Constraints { get; private set; }
        #endregion

        /// <summary>
        /// Used within this assembly to create a constraint from a type, a user value id, two
        /// points and two entities; it returns the wrapper it added.
        /// </summary>
        internal SecConstraintWr AddConstraint(ConstraintType type, uint userValueId,
           uint pointA, uint pointB, uint entityA, uint entityB)
        {
            // The new Id is one more than the largest present, or 1 when the list is empty: with
            // ids 2 and 5 the next is 6, and gaps are never filled. Group is always 1, and the
            // name comes from type.ToName().
            var dim = new SecConstraintWr(Constraints.Count > 0 ? Constraints.Max(p => p.Id) + 1 : 1, 1, type.ToName(), type, userValueId, pointA, pointB, entityA, entityB);
            Constraints.Add(dim);
            return dim;
        }

        #region Инициализация связанных объектов - простые и комплексные типы
        #endregion

        #region Инициализация коллекций компонентов модели (входящих во множества навигационных свойств)
        protected override void InitializeCollectionProperties(SecConstraintContainer model)
        {
            if (model.Constraints == null)
                throw new ArgumentException("Коллекция 'Constraints' должна быть инициализирована");
            Constraints = new ChangeTrackingCollection<SecConstraintWr>(model.Constraints != null ? model.Constraints.Select(e => new SecConstraintWr(e)) : null);
            RegisterCollection(Constraints, model.Constraints);
        }
        #endregion

        /// <summary>
        /// Shows the current number of constraints in the wrapper collection.
        /// </summary>
        public override string ToString()
        {
            return $"Ограничения ({Constraints.Count})";
        }
    }
}
