/*
 * Wraps a SecParamContainer model and keeps a change-tracking collection of SecParamWr items,
 * recalculating them through a ParamSolver when a parameter's Formula changes or items are added.
 * Scalar properties read and write the model through the base class's keyed GetValue and SetValue,
 * each paired with an original value and a changed flag. InitializeCollectionProperties builds
 * Params from the model's list. Initialize, which needs Params already built, creates the solver
 * and hooks Formula changes and collection additions to ReCalculate, which raises ReCalculated
 * only when Solve reports success. The AddParam overloads chain from name only, to group, to
 * explicit id, picking the highest group, the next id and a non-clashing name.
 */
using BIT.Core.App.Params;
using BIT.Core.Domain;
using BIT.Core.Domain.Params;
using BIT.Core.App.Wrapper;
using BIT.Sec.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIT.Sec.App.Wrapper
{
    public class SecParamContainerWr : ModelWrapper<SecParamContainer>, IParamDefinition
    {
        /// <summary>
        /// Created eagerly by Initialize or lazily by GetParamSolver; ReCalculate reads the field
        /// directly, so one of these must have run before it.
        /// </summary>
        private IParamSolver _paramSolver;

        /// <summary>
        /// Raised by ReCalculate only after the solver's Solve returns true; a failed solve raises
        /// nothing.
        /// </summary>
        public event EventHandler ReCalculated;

        /// <summary>
        /// Only this constructor calls Initialize explicitly, so the solver and event hooks exist
        /// right after construction; the model-taking constructor adds no call of its own.
        /// </summary>
        public SecParamContainerWr()
            : base(new SecParamContainer())
        {
            Initialize();
        }

        public SecParamContainerWr(SecParamContainer model)
            : base(model)
        {
        }

        public uint Id
        {
            get { return GetValue<uint>("Id"); }
            set { SetValue(value, "Id"); }
        }

        public uint IdOriginalValue => GetOriginalValue<uint>("Id");

        public bool IdIsChanged => GetIsChanged("Id");

        public uint Group
        {
            get { return GetValue<uint>("Group"); }
            set { SetValue(value, "Group"); }
        }

        public uint GroupOriginalValue => GetOriginalValue<uint>("Group");

        public bool GroupIsChanged => GetIsChanged("Group");

        public string Name
        {
            get { return GetValue<string>("Name"); }
            set { SetValue(value, "Name"); }
        }

        public string NameOriginalValue => GetOriginalValue<string>("Name");

        public bool NameIsChanged => GetIsChanged("Name");

        public bool IsSystem
        {
            get { return GetValue<bool>("IsSystem"); }
            set { SetValue(value, "IsSystem"); }
        }

        public bool IsSystemOriginalValue => GetOriginalValue<bool>("IsSystem");

        public bool IsSystemIsChanged => GetIsChanged("IsSystem");

        public bool IsSupressed
        {
            get { return GetValue<bool>("IsSupressed"); }
            set { SetValue(value, "IsSupressed"); }
        }

        public bool IsSupressedOriginalValue => GetOriginalValue<bool>("IsSupressed");

        public bool IsSupressedIsChanged => GetIsChanged("IsSupressed");

        public int Type
        {
            get { return GetValue<int>("Type"); }
            set { SetValue(value, "Type"); }
        }

        public int TypeOriginalValue => GetOriginalValue<int>("Type");

        public bool TypeIsChanged => GetIsChanged("Type");

        public EntityType EType
        {
            get { return GetValue<EntityType>("EType"); }
            set { SetValue(value, "EType"); }
        }

        public EntityType ETypeOriginalValue => GetOriginalValue<EntityType>("EType");

        public bool ETypeIsChanged => GetIsChanged("EType");

        public ChangeTrackingCollection<SecParamWr> Params { get; private set; }

        protected override void InitializeCollectionProperties(SecParamContainer model)
        {
            // A null list is rejected with ArgumentException rather than treated as empty, so a
            // model must arrive with Params set, even if only to an empty list.
            if (model.Params == null)
            {
                throw new ArgumentException("Коллекция 'Params' должна быть инициализирована");
            }
            // Each model item gets its own SecParamWr, and RegisterCollection then ties the
            // wrapper collection to the model's list.
            Params = new ChangeTrackingCollection<SecParamWr>(model.Params.Select(e => new SecParamWr(e)));
            RegisterCollection(Params, model.Params);
        }

        /// <summary>
        /// Creates the solver only if Initialize has not already done so, and returns the same
        /// instance on every later call.
        /// </summary>
        public IParamSolver GetParamSolver()
        {
            if (_paramSolver == null)
            {
                _paramSolver = new ParamSolver(this);
            }
            return _paramSolver;
        }

        public override string ToString()
        {
            return $"Параметры ({Params.Count})";
        }

        public int Count()
        {
            return Params.Count();
        }

        /// <summary>
        /// Existing items get an anonymous handler that recalculates on any Formula change, while
        /// items added later through AddParam get OnParamChanged instead, which also requires
        /// IsChanged to be true.
        /// </summary>
        protected override void Initialize()
        {
            _paramSolver = new ParamSolver(this);
            foreach (SecParamWr param in Params)
            {
                param.PropertyChanged += delegate (object s, System.ComponentModel.PropertyChangedEventArgs e) {
                    if (e.PropertyName == "Formula")
                    {
                        ReCalculate();
                    }
                };
            }
            Params.CollectionChanged += Params_CollectionChanged;
        }

        private void Params_CollectionChanged(
          object sender,
          System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only additions recalculate; a removal or reset, where NewItems is null or empty,
            // leaves the values as they are.
            if (e.NewItems == null || e.NewItems.Count <= 0)
                return;
            ReCalculate();
        }

        internal SecParamWr AddParam(
          string name,
          string description,
          string formula,
          bool isPublic = false)
        {
            // New parameters join the highest existing group; an empty collection, or a maximum of
            // 0, yields group 1. For groups {0, 2} the result is 2; for {0} it is 0, raised to 1.
            uint group = Params.Count > 0 ? Params.Max(p => p.Group) : 1;
            if (group == 0U)
                group = 1U;
            return this.AddParam(group, name, description, formula, isPublic);
        }

        internal SecParamWr AddParam(
          uint group,
          string name,
          string description,
          string formula,
          bool isPublic = false)
        {
            // The next id is one past the current maximum, not the first gap: ids {1, 4} give 5,
            // and an empty collection gives 1.
            uint id = Params.Count > 0 ? Params.Max(p => p.Id) + 1 : 1;
            string uniqueName = name;
            // A null or empty name defaults to D1, which still passes through the clash loop
            // below.
            if (string.IsNullOrEmpty(name))
                uniqueName = "D1";
            // A clash is resolved by bumping a numeric suffix or appending "1" (for example "Rate"
            // becomes "Rate1"), until the name is free.
            while (Params.Select(p => p.Name).Contains(uniqueName))
            {
                if (StringService.GetSuffixNumber(uniqueName).HasValue)
                    uniqueName = StringService.TryIncreaceSuffix(uniqueName);
                else
                    uniqueName = uniqueName + "1";
            }
            return this.AddParam(id, group, uniqueName, description, formula, isPublic);
        }

        internal SecParamWr AddParam(
          uint id,
          uint group,
          string name,
          string description,
          string formula,
          bool isPublic = false)
        {
            // The handler is attached before Add, so later Formula edits on the new item are seen;
            // the Add itself reaches Params_CollectionChanged, if Initialize hooked it, which
            // recalculates.
            SecParamWr param = new SecParamWr(id, group, name, description, formula, isPublic);
            param.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnParamChanged);
            Params.Add(param);
            return param;
        }

        internal void ReCalculate()
        {
            // When Solve returns false the event is skipped, so listeners hear only of successful
            // solves.
            if (!_paramSolver.Solve())
                return;
            ReCalculated?.Invoke(this, new EventArgs());
        }

        public void OnParamChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Recalculates only for Formula changes, and only while the container's base-tracked
            // IsChanged is true.
            if (!(e.PropertyName == "Formula") || !IsChanged)
                return;
            ReCalculate();
        }

        public IList<IParamValue> GetParams()
        {
            // Returns a new list, so adding to or removing from the result leaves Params
            // unchanged.
            return Params.Cast<IParamValue>().ToList();
        }
    }
}
