/*
 * Wraps a SecParam model with change tracking, reading and writing each property through the base
 * class's GetValue and SetValue under a string key, with paired members for the original value and
 * the changed flag. The first constructor builds a fresh model from explicit fields, trimming
 * quotes off the formula; the second wraps an existing model. Initialize hooks the wrapper's own
 * PropertyChanged so that a FormulaIsChanged notification is followed by one for Value.
 * SecParamContainerWr creates these through AddParam and listens for their Formula changes to
 * trigger recalculation.
 */
using BIT.Core.App.Wrapper;
using BIT.Core.Domain.Params;
using BIT.Sec.Domain.Models;

namespace BIT.Sec.App.Wrapper
{
    public class SecParamWr : ModelWrapper<SecParam>, IParamValue
    {
        /// <summary>
        /// Formula must not be null, since Trim is called on it. Trim strips double quotes only at
        /// the ends: "a+b" becomes a+b, while a"b keeps its inner quote.
        /// </summary>
        public SecParamWr(uint id, uint group, string name, string description, string formula, bool isPublic = false)
            : base(new SecParam
            {
                Id = id,
                Group = group,
                Name = name,
                Description = description,
                Formula = formula.Trim(new char[]{ '\"'}),
                IsPublic = isPublic
            })
        {
        }

        public SecParamWr(SecParam model)
            : base(model)
        {
        }

        /// <summary>
        /// Each property follows one pattern: the same string key must appear in the getter, the
        /// setter and the OriginalValue and IsChanged members, or tracking for that property falls
        /// out of step.
        /// </summary>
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

        public string Description
        {
            get { return GetValue<string>("Description"); }
            set { SetValue(value, "Description"); }
        }

        public string DescriptionOriginalValue => GetOriginalValue<string>("Description");

        public bool DescriptionIsChanged => GetIsChanged("Description");

        /// <summary>
        /// Value is read and written like any other tracked property; nothing in this class derives
        /// it from Formula.
        /// </summary>
        public double Value
        {
            get { return GetValue<double>("Value"); }
            set { SetValue(value, "Value"); }
        }

        public double ValueOriginalValue => GetOriginalValue<double>("Value");

        public bool ValueIsChanged => GetIsChanged("Value");

        /// <summary>
        /// The container watches this property by the name Formula, so renaming the key passed to
        /// SetValue would stop its recalculation.
        /// </summary>
        public string Formula
        {
            get { return GetValue<string>("Formula"); }
            set { SetValue(value, "Formula"); }
        }

        public string FormulaOriginalValue => GetOriginalValue<string>("Formula");

        public bool FormulaIsChanged => GetIsChanged("Formula");

        public bool IsPublic
        {
            get { return GetValue<bool>("IsPublic"); }
            set { SetValue(value, "IsPublic"); }
        }

        public bool IsPublicOriginalValue => GetOriginalValue<bool>("IsPublic");

        public bool IsPublicIsChanged => GetIsChanged("IsPublic");

        /// <summary>
        /// Calls the base first, then subscribes to the wrapper's own PropertyChanged.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            PropertyChanged += SecParamWr_PropertyChanged;
        }

        private void SecParamWr_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts to the FormulaIsChanged notification rather than Formula, then announces
            // Value so views reread it. The raised name Value does not match this test, so the
            // handler does not trigger itself again.
            if (e.PropertyName == "FormulaIsChanged")
            {
                OnPropertyChanged("Value");
            }
        }

        public override string ToString()
        {
            // Shows the name and current value, for example Rate = 2.5.
            return $"{Name} = {Value}";
        }
    }
}
