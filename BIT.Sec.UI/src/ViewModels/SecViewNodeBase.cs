using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BIT.Sec.UI.ViewModels
{
    /// <summary>
    /// A tree node over one wrapper of a profile (a leaf) or over a collection of them (a container,
    /// whose model is null). A container rebuilds its children whenever the collection changes. The
    /// node's properties read and write the wrapper's property of the same name.
    /// </summary>
    public class SecViewNodeBase<T> : ViewNodeBase where T : class
    {
        protected T _model;
        protected SecProfileWr _profile;
        protected IDialogService _dialogService;
        private readonly ObservableCollection<T> _collection;

        public SecViewNodeBase(T model, ObservableCollection<T> collection, SecProfileWr profile, IDialogService dialogService)
        {
            _model = model;
            _collection = collection;
            _profile = profile;
            _dialogService = dialogService;
            if (model == null && collection != null)
            {
                collection.CollectionChanged += (s, e) =>
                {
                    UpdateChildren();
                    RaisePropertyChanged(nameof(Caption));
                };
            }
            UpdateChildren();
        }

        [Browsable(false)]
        public T Model
        {
            get => _model;
            set => _model = value;
        }

        /// <summary>
        /// The wrapper's own text for a leaf, the class's [DisplayName] for a container.
        /// </summary>
        [Browsable(false)]
        public override string Caption => _model?.ToString() ?? base.Caption;

        /// <summary>
        /// A copy of the collection as it is now.
        /// </summary>
        protected List<T> GetCollection()
        {
            return _collection?.ToList() ?? new List<T>();
        }

        /// <summary>
        /// The value of the model's property of that name, converted to TValue.
        /// </summary>
        protected TValue Get<TValue>([CallerMemberName] string propertyName = null)
        {
            var value = typeof(T).GetProperty(propertyName).GetValue(_model);
            if (value is TValue v) return v;
            if (typeof(TValue) == typeof(string)) return (TValue)(object)value?.ToString();
            return (TValue)Convert.ChangeType(value, typeof(TValue));
        }

        /// <summary>
        /// Writes the model's property of that name, converted to its type; false when it is unchanged.
        /// </summary>
        protected bool Set<TValue>(TValue value, [CallerMemberName] string propertyName = null)
        {
            var property = typeof(T).GetProperty(propertyName);
            var newValue = Convert.ChangeType(value, property.PropertyType);
            if (Equals(property.GetValue(_model), newValue)) return false;
            property.SetValue(_model, newValue);
            RaisePropertyChanged(propertyName);
            RaisePropertyChanged(nameof(Caption));
            return true;
        }

        /// <summary>
        /// Passes on a change of the model's property.
        /// </summary>
        protected void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
            RaisePropertyChanged(nameof(Caption));
        }
    }
}
