/*
 * Wraps an assembly model for change tracking and drives its parametric solve. Building the
 * wrapper wraps the Params, Databank and Constraints objects and the Actions, Profiles and
 * Entities collections, throwing ArgumentException when any of them is null. SlvsCalculate turns
 * profiles into solver definitions, solves them, copies the solved values back into each profile's
 * SlvsParams, and then raises SlvsRecalculated. Handlers hooked in Initialize and SetModel rerun
 * that solve whenever the assembly parameters or a profile's user parameters recalculate. Profiles
 * added to Profiles later are hooked the same way.
 */
using BIT.Core.App.Wrapper;
using BIT.Core.Domain;
using BIT.Core.Domain.Params;
using BIT.Core.Domain.Slvs;
using BIT.Sec.App.SlvsSolver;
using BIT.Sec.Domain.Models;
using System;
using System.Linq;

namespace BIT.Sec.App.Wrapper
{
    public class SecAssemblyWr : ModelWrapper<SecAssembly>
    {
        public SecAssemblyWr(SecAssembly model) :
            base(model)
        {
        }

        #region навигационные свойства - простые и комплексные типы
        public SecParamContainerWr Params { get; private set; }
        public SecDataTableWr Databank { get; private set; }
        public SecConstraintContainerWr Constraints { get; private set; }
        #endregion

        #region навигационные свойства - коллекции
        public ChangeTrackingCollection<SecActionWr> Actions { get; private set; }
        public ChangeTrackingCollection<SecProfileWr> Profiles { get; private set; }
        public ChangeTrackingCollection<SecEntityWr> Entities { get; private set; }
        #endregion

        #region Инициализация связанных объектов - простые и комплексные типы
        /// <summary>
        /// Each null check runs before its wrapper is built, so a model missing one of these
        /// objects fails with ArgumentException before the later properties are wrapped; each
        /// wrapper is then passed to RegisterComplex.
        /// </summary>
        protected override void InitializeComplexProperties(SecAssembly model)
        {
            if (model.Params == null)
                throw new ArgumentException("Свойство 'Params' должно быть инициализировано");
            Params = new SecParamContainerWr(model.Params);
            RegisterComplex(Params);
            if (model.Databank == null)
                throw new ArgumentException("Свойство 'Databank' должно быть инициализировано");
            Databank = new SecDataTableWr(model.Databank);
            RegisterComplex(Databank);
            if (model.Constraints == null)
                throw new ArgumentException("Свойство 'Constraints' должно быть инициализировано");
            Constraints = new SecConstraintContainerWr(model.Constraints);
            RegisterComplex(Constraints);
        }
        #endregion

        #region Инициализация коллекций компонентов модели (входящих во множества навигационных свойств)
        /// <summary>
        /// Each model list is projected into new wrappers, and the wrapper collection is registered
        /// together with the model list it came from.
        /// </summary>
        protected override void InitializeCollectionProperties(SecAssembly model)
        {
            if (model.Actions == null)
                throw new ArgumentException("Коллекция 'Actions' должна быть инициализирована");
            Actions = new ChangeTrackingCollection<SecActionWr>(model.Actions != null ? model.Actions.Select(e => new SecActionWr(e)) : null);
            RegisterCollection(Actions, model.Actions);
            if (model.Profiles == null)
                throw new ArgumentException("Коллекция 'Profiles' должна быть инициализирована");
            Profiles = new ChangeTrackingCollection<SecProfileWr>(model.Profiles != null ? model.Profiles.Select(e => new SecProfileWr(e)) : null);
            RegisterCollection(Profiles, model.Profiles);
            if (model.Entities == null)
                throw new ArgumentException("Коллекция 'Entities' должна быть инициализирована");
            Entities = new ChangeTrackingCollection<SecEntityWr>(model.Entities != null ? model.Entities.Select(e => new SecEntityWr(e)) : null);
            RegisterCollection(Entities, model.Entities);
        }
        #endregion

        /// <summary>
        /// Raised only at the end of a SlvsCalculate whose result is Ok, with a SlvsResultEventArgs
        /// carrying that result and its name.
        /// </summary>
        public event EventHandler SlvsRecalculated;

        /// <summary>
        /// Returns the solver result and puts its name in messages. With dragProfilesId 0 every
        /// profile is solved and nothing is dragged; otherwise only the profile with that Id is
        /// added, and it is passed to the solver as the dragged definition along with drag0 to
        /// drag3. Profile values change only when the result is Ok.
        /// </summary>
        public SlvsResultType SlvsCalculate(out string messages, uint drag0 = 0, uint drag1 = 0, uint drag2 = 0, uint drag3 = 0, uint dragProfilesId = 0)
        {
            BIT.Core.Domain.Slvs.SlvsSolver slvsSolver = new BIT.Core.Domain.Slvs.SlvsSolver();
            // добавление определений
            uint group = 0;
            // map routes each solved definition back to its profile; group is the offset handed to
            // the next profile's GenerateSlvsDefinition.
            System.Collections.Generic.Dictionary<ISlvsDefinition, SecProfileWr> map = new System.Collections.Generic.Dictionary<ISlvsDefinition, SecProfileWr>();
            foreach (var profile in Profiles)
            {
                if ((dragProfilesId == 0) || (dragProfilesId == profile.Id))
                {
                    var secSlvsProfile = new SlvsSecProfileDefinition(profile);
                    secSlvsProfile.GenerateSlvsDefinition(group);
                    // The offset grows by the profile's largest entity Group: if the first
                    // profile's groups reach 3, it gets offset 0 and the next gets 3. Max throws
                    // on a profile with no entities, so every included profile needs at least one.
                    group += profile.Entities.Max(e => e.Group);
                    slvsSolver.AddDefinition(secSlvsProfile);
                    map.Add(secSlvsProfile, profile);
                    // During a drag the loop stops at the first profile with a matching Id, so map
                    // holds at most that one entry.
                    if (dragProfilesId > 0)
                        break;
                }
            }
            // определение перетаскиваемого профиля
            ISlvsDefinition dragDefinition = null;
            if (dragProfilesId > 0)
                dragDefinition = map.Where(d => d.Value.Id == dragProfilesId).Single().Key;
            // An exception from the solver is turned into an entry in Errors; the result is still
            // read afterwards.
            try
            {
                slvsSolver.Solve(dragDefinition, drag0, drag1, drag2, drag3);
            }
            catch (System.Exception)
            {
                Errors.Add("Ошибки параметрического решателя", null);
            }
            SlvsResultType result = slvsSolver.GetResult();
            messages = result.ToName();
            // On any result other than Ok, the profiles keep their old values and no event is
            // raised.
            if (result != SlvsResultType.Ok)
                return result;
            var all = slvsSolver.GetNewData();
            // Only a drag's solved values are recorded for undo, in the drag's step. A solve without
            // a drag follows from the edit before it.
            bool isTrackingEnabled = UndoRedoTrackingEnabled;
            if (dragProfilesId == 0)
                UndoRedoTrackingEnabled = false;
            foreach (var definition in all)
            {
                // The indexer throws KeyNotFoundException for a definition that was not added to
                // map above.
                SecProfileWr profile = map[definition];
                for (int i = 0; i < definition.Params.Count; i++)
                {
                    Slvs_Param p = definition.Params[i];
                    // A linear search matches each solved param to the profile param whose Id
                    // equals its handle h. Only the first match is updated, and a solved param
                    // with no match is skipped.
                    for (int j = 0; j < profile.SlvsParams.Count; j++)
                    {
                        var ps = profile.SlvsParams[j];
                        if (p.h == ps.Id)
                        {
                            ps.Value = p.val;
                            // The updated item is stored back at index j, so the list holds the
                            // new Value.
                            profile.SlvsParams[j] = ps;
                            break;
                        }
                    }
                }
            }
            // The saved flag is restored rather than set to true, so a caller that had tracking
            // off keeps it off.
            UndoRedoTrackingEnabled = isTrackingEnabled;
            SlvsRecalculated?.Invoke(this, new SlvsResultEventArgs { Result = result, Message = messages });
            return result;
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

        public bool IsConstraintsShow
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool IsConstraintsShowOriginalValue
        {
            get { return GetOriginalValue<bool>(); }
        }

        public bool IsConstraintsShowIsChanged
        {
            get { return GetIsChanged(); }
        }

        public bool IsAuxiliaryShow
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool IsAuxiliaryShowOriginalValue
        {
            get { return GetOriginalValue<bool>(); }
        }

        public bool IsAuxiliaryShowIsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Count and IsReadOnly have no setter, so they can only be read through this wrapper.
        /// </summary>
        public int Count
        {
            get { return GetValue<int>(); }
        }

        public int CountOriginalValue
        {
            get { return GetOriginalValue<int>(); }
        }

        public bool CountIsChanged
        {
            get { return GetIsChanged(); }
        }

        public bool IsReadOnly
        {
            get { return GetValue<bool>(); }
        }

        public bool IsReadOnlyOriginalValue
        {
            get { return GetOriginalValue<bool>(); }
        }

        public bool IsReadOnlyIsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// InitProfilesRecalculated reads Params and Profiles, so it runs after base.Initialize.
        /// The CollectionChanged subscription covers profiles added later, which that method's loop
        /// never sees.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            InitProfilesRecalculated();
            Profiles.CollectionChanged += Profiles_CollectionChanged;
        }

        /// <summary>
        /// After the base swaps the model, handlers are added to Params and to each profile present
        /// at that point; handlers added earlier are not removed here.
        /// </summary>
        public override void SetModel(SecAssembly model)
        {
            base.SetModel(model);
            InitProfilesRecalculated();
        }

        private void InitProfilesRecalculated()
        {
            // Each recalculation re-solves all profiles with no drag and discards the message
            // text, so its value writes happen with undo tracking off.
            Params.ReCalculated += (s, e) => SlvsCalculate(out _);   // при изменении параметров сборки - перестроить эскизы
            foreach (var profile in Profiles)
            {
                profile.UserParams.ReCalculated += (_s, _e) => SlvsCalculate(out _);  // при изменении пользовательских параметров эскизов - перестроить эскизы
            }
        }
        /// <summary>
        /// Only additions matter here: a change with no NewItems, such as a removal or a reset,
        /// returns at once, and items that are not SecProfileWr are skipped.
        /// </summary>
        private void Profiles_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;
            foreach (var _item in e.NewItems)
            {
                var item = _item as SecProfileWr;
                if (item != null)
                    item.UserParams.ReCalculated += (_s, _e) => SlvsCalculate(out _);   // при изменении пользовательских параметров эскизов - перестроить эскизы
            }
        }

        public override string ToString()
        {
            return $"Сборка '{Name}'";
        }

    }
}
