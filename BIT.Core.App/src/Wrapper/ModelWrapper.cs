using BIT.Core.App.UndoRedo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BIT.Core.App.Wrapper
{
    /// <summary>
    /// Wraps a model object: properties are read and written by name on the model, each property
    /// keeps its original value until AcceptChanges, child wrappers and collections make the whole
    /// tree changed or invalid, Validate's results are reported through INotifyDataErrorInfo, and
    /// every change is recorded in the shared undo history of UndoService.
    /// </summary>
    public class ModelWrapper<T> : IValidatableTrackingObject, IValidatableObject, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, object> _originalValues = new Dictionary<string, object>();
        private readonly List<IValidatableTrackingObject> _trackingObjects = new List<IValidatableTrackingObject>();

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Child wrappers and collections are created first, then the model is validated and
        /// Initialize runs.
        /// </summary>
        public ModelWrapper(T model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            Model = model;
            InitializeComplexProperties(model);
            InitializeCollectionProperties(model);
            Validate();
            Initialize();
        }

        public T Model { get; private set; }

        /// <summary>
        /// Error messages by property name.
        /// </summary>
        protected Dictionary<string, List<string>> Errors { get; } = new Dictionary<string, List<string>>();

        public bool HasErrors => Errors.Any();

        public bool IsValid => !HasErrors && _trackingObjects.All(t => t.IsValid);

        public bool IsChanged => _originalValues.Count > 0 || _trackingObjects.Any(t => t.IsChanged);

        #region undo/redo
        private static Mementor Mementor => UndoService.Instance.Mementor;

        public bool UndoRedoIsInBatch => Mementor.IsInBatch;

        public bool UndoRedoTrackingEnabled
        {
            get { return Mementor.IsTrackingEnabled; }
            set { Mementor.IsTrackingEnabled = value; }
        }

        public void UndoRedoBeginBatch() => Mementor.BeginBatch();

        public void UndoRedoEndBatch() => Mementor.EndBatch();

        public void UndoRedoEndReplacements() => Mementor.EndReplacements();

        public void ResetUndoRedo() => Mementor.Reset();

        public void Undo() => Mementor.Undo();

        public void Redo() => Mementor.Redo();
        #endregion

        /// <summary>
        /// Replaces the model and rebuilds the child wrappers; Initialize is not run again.
        /// </summary>
        public virtual void SetModel(T model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            Model = model;
            _originalValues.Clear();
            _trackingObjects.Clear();
            InitializeComplexProperties(model);
            InitializeCollectionProperties(model);
            Validate();
            OnPropertyChanged("");
        }

        public void AcceptChanges()
        {
            _originalValues.Clear();
            foreach (var trackingObject in _trackingObjects)
                trackingObject.AcceptChanges();
            OnPropertyChanged("");
        }

        public void RejectChanges()
        {
            foreach (var originalValue in _originalValues)
                Model.GetType().GetProperty(originalValue.Key).SetValue(Model, originalValue.Value);
            _originalValues.Clear();
            foreach (var trackingObject in _trackingObjects)
                trackingObject.RejectChanges();
            Validate();
            OnPropertyChanged("");
        }

        public IEnumerable GetErrors(string propertyName)
        {
            return propertyName != null && Errors.ContainsKey(propertyName) ? Errors[propertyName] : null;
        }

        public virtual IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            yield break;
        }

        protected virtual void InitializeComplexProperties(T model)
        {
        }

        protected virtual void InitializeCollectionProperties(T model)
        {
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected TValue GetValue<TValue>([CallerMemberName] string propertyName = null)
        {
            return (TValue)Model.GetType().GetProperty(propertyName).GetValue(Model);
        }

        /// <summary>
        /// Called from a property "XxxOriginalValue" with no argument, the name "Xxx" is used.
        /// </summary>
        protected TValue GetOriginalValue<TValue>([CallerMemberName] string propertyName = null)
        {
            propertyName = TrimSuffix(propertyName, "OriginalValue");
            return _originalValues.ContainsKey(propertyName) ? (TValue)_originalValues[propertyName] : GetValue<TValue>(propertyName);
        }

        /// <summary>
        /// Called from a property "XxxIsChanged" with no argument, the name "Xxx" is used.
        /// </summary>
        protected bool GetIsChanged([CallerMemberName] string propertyName = null)
        {
            return _originalValues.ContainsKey(TrimSuffix(propertyName, "IsChanged"));
        }

        protected void SetValue<TValue>(TValue newValue, [CallerMemberName] string propertyName = null)
        {
            var propertyInfo = Model.GetType().GetProperty(propertyName);
            var currentValue = propertyInfo.GetValue(Model);
            if (Equals(currentValue, newValue))
                return;
            // The change and what its listeners change in turn (a formula's recalculated values)
            // are one undo step.
            bool isInBatch = Mementor.IsInBatch;
            if (!isInBatch)
                Mementor.BeginBatch();
            // Recorded before the change, so the event holds the value being replaced.
            Mementor.PropertyChange(this, propertyName);
            if (!_originalValues.ContainsKey(propertyName))
                _originalValues.Add(propertyName, currentValue);
            else if (Equals(_originalValues[propertyName], newValue))
                _originalValues.Remove(propertyName);
            propertyInfo.SetValue(Model, newValue);
            try
            {
                Validate();
                OnPropertyChanged(propertyName);
                OnPropertyChanged(propertyName + "IsChanged");
                OnPropertyChanged(nameof(IsChanged));
            }
            finally
            {
                if (!isInBatch)
                    Mementor.EndBatch();
            }
        }

        protected void RegisterComplex<TModel>(ModelWrapper<TModel> wrapper)
        {
            RegisterTrackingObject(wrapper);
        }

        /// <summary>
        /// Keeps the model list in step with the wrappers' models.
        /// </summary>
        protected void RegisterCollection<TWrapper, TModel>(ChangeTrackingCollection<TWrapper> wrapperCollection, List<TModel> modelCollection)
            where TWrapper : ModelWrapper<TModel>
        {
            wrapperCollection.CollectionChanged += (s, e) =>
            {
                modelCollection.Clear();
                modelCollection.AddRange(wrapperCollection.Select(w => w.Model));
                Validate();
            };
            RegisterTrackingObject(wrapperCollection);
        }

        /// <summary>
        /// Keeps the model list in step with the values.
        /// </summary>
        protected void RegisterValueCollection<TValue>(ChangeValueCollection<TValue> valueCollection, List<TValue> modelCollection)
        {
            valueCollection.CollectionChanged += (s, e) =>
            {
                modelCollection.Clear();
                modelCollection.AddRange(valueCollection);
                Validate();
            };
            RegisterTrackingObject(valueCollection);
        }

        private void RegisterTrackingObject(IValidatableTrackingObject trackingObject)
        {
            _trackingObjects.Add(trackingObject);
            trackingObject.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(IsChanged) || e.PropertyName == nameof(IsValid))
                    OnPropertyChanged(e.PropertyName);
            };
        }

        /// <summary>
        /// Replaces the errors with the results of Validate.
        /// </summary>
        private void Validate()
        {
            var names = Errors.Keys.ToList();
            Errors.Clear();
            foreach (var result in Validate(new ValidationContext(this)))
                foreach (var name in result.MemberNames)
                {
                    if (!Errors.ContainsKey(name))
                        Errors.Add(name, new List<string>());
                    Errors[name].Add(result.ErrorMessage);
                }
            foreach (var name in names.Union(Errors.Keys))
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(name));
            OnPropertyChanged(nameof(IsValid));
        }

        private static string TrimSuffix(string propertyName, string suffix)
        {
            return propertyName.EndsWith(suffix) ? propertyName.Substring(0, propertyName.Length - suffix.Length) : propertyName;
        }
    }
}
