/*
 * Abstract base for property-grid view models that edit one action of a profile. It wraps a
 * SecActionWr model and shows the model's contour ids as contour objects from the profile; it also
 * lists the profile's params, points and segments. CreateAction adds a new action to the profile,
 * builds the matching subclass by reflection, forwards the model's validation errors and
 * subscribes to the transfer event, so circles and contours sent there toggle in the action.
 * CloseAction undoes that subscription. Validation state is read straight from the model through
 * INotifyDataErrorInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using BIT.Core.Domain.Params;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain.Models;
using BIT.Sec.UI.Events;
using Prism.Events;
using Prism.Services.Dialogs;
using PropertyTools.DataAnnotations;
using BrowsableAttribute = System.ComponentModel.BrowsableAttribute;
using CategoryAttribute = PropertyTools.DataAnnotations.CategoryAttribute;
using DescriptionAttribute = PropertyTools.DataAnnotations.DescriptionAttribute;
using DisplayNameAttribute = PropertyTools.DataAnnotations.DisplayNameAttribute;

namespace BIT.Sec.UI.ViewModels;

public abstract class BaseActionProp : SecViewNodeBase<SecActionWr>, INotifyDataErrorInfo
{
	/// <summary>
	/// Private alias for base.Model, so the static factory can attach the model after Activator
	/// builds the instance.
	/// </summary>
	private SecActionWr _action
	{
		get
		{
			return base.Model;
		}
		set
		{
			base.Model = value;
		}
	}

	/// <summary>
	/// Grid column layout for Contours, bound by the property name given in its ColumnsProperty
	/// attribute.
	/// </summary>
	[Browsable(false)]
	public IEnumerable<Column> CollectionItemsSourcePropertyColumns { get; } = new Column[1]
	{
		new Column("Name", "Наименование контура", null, "2*", 'L', false)
	};


	protected BaseActionProp()
		: base(null, null, null, null)
	{
		if (ErrorsChanged != null)
		{
			base.Model.ErrorsChanged += ErrorsChanged;
		}
	}

	[Browsable(false)]
	public List<SecParamWr> Params
	{
		get
		{
			// Returns a new list on each read, so changes to it never reach the profile.
			return new List<SecParamWr>(base._profile.UserParams.Params);
		}
	}


	[Browsable(false)]
	public List<SecEntityWr> Points
	{
		get
		{
			return new List<SecEntityWr>(from ent in base._profile.Entities
				where ent.EType == EntityType.Point
				select ent);
		}
	}


	[Browsable(false)]
	public List<SecEntityWr> Segments
	{
		get
		{
			return new List<SecEntityWr>(from ent in base._profile.Entities
				where ent.EType == EntityType.Segment
				select ent);
		}
	}


	[ColumnsProperty("CollectionItemsSourcePropertyColumns")]
	[HeaderPlacement(HeaderPlacement.Collapsed)]
	[Category("Параметры действия")]
	[DisplayName("Контуры")]
	[Description("Контуры, к которым будет применено действие")]
	public ObservableCollection<SecContourWr> Contours
	{
		get
		{
			// Each read builds a fresh collection in the profile's contour order, so edits made in
			// place to it are lost. Only assigning a whole collection through the setter updates
			// the model.
			return new ObservableCollection<SecContourWr>(from cnt in base._profile.Contours
				where _action.Contours.Contains(cnt.Id)
				select cnt);
		}
		set
		{
			// The id list is replaced outright rather than merged.
			_action.Contours.Clear();
			_action.Contours.AddRange((from cnt in value
				select cnt.Id).ToList());
			RaisePropertyChanged("Contours");
		}
	}


	[Category("Параметры действия")]
	[DisplayName("Режим команды")]
	[Description("Режим команды")]
	public TargetRegimType TargetRegim
	{
		get
		{
			return _action.TargetRegim;
		}
		set
		{
			_action.TargetRegim = value;
		}
	}


	protected virtual bool SetActionProperty<T>(T value, [CallerMemberName] string PropertyName = null)
	{
		return Set(value, PropertyName);
	}

	protected virtual T GetActionProperty<T>([CallerMemberName] string PropertyName = null)
	{
		return Get<T>(PropertyName);
	}

	/// <summary>
	/// Handler for TransferEntitiesToWhaitingEvent. A circle is mapped to the contour that contains
	/// it, a contour is used as is, and every other type is ignored.
	/// </summary>
	private void SelectTransferItemAction(IEnumerable<IParamBase> transferElements)
	{
		if (transferElements == null)
		{
			return;
		}
		foreach (IParamBase transferElement in transferElements)
		{
			if (transferElement.Type == (int)EntityType.Circle)
			{
				AddContourByCircle(transferElement);
			}
			if (transferElement.Type == (int)EntityType.Contour)
			{
				AddContour(transferElement);
			}
		}
	}

	private void AddContour(IParamBase contour)
	{
		// Toggle: sending the same contour twice adds it and then removes it again.
		if (_action.Contours.Contains(contour.Id))
		{
			_action.Contours.Remove(contour.Id);
		}
		else
		{
			_action.Contours.Add(contour.Id);
		}
		RaisePropertyChanged("Contours");
	}

	private void AddContourByCircle(IParamBase entity)
	{
		// Single throws if the circle belongs to no contour or to more than one.
		SecContourWr contourByCircle = (from cnt in base._profile.Contours
			where cnt.Entities.Contains(entity.Id)
			select cnt).Single();
		AddContour(contourByCircle);
	}

	public static BaseActionProp CreateAction(ActionType actionType, SecProfileWr profile, IEventAggregator eventAggregator, IDialogService dialogService)
	{
		if (profile == null)
		{
			throw new ArgumentNullException("profile");
		}
		// The new action is added to the profile before the view-model type is looked up.
		SecActionWr secActionWr = profile.AddAction(actionType, new List<uint>());
		System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
		// Builds "<actionType>ActionProp"; for example, a value named Foo gives FooActionProp.
		string className = $"{actionType}{"BaseActionProp".Replace("Base", "")}";
		// Matching uses Contains, and Single throws when no type name or several type names in the
		// assembly contain className.
		string fullName = (from t in executingAssembly.GetTypes()
			where t.Name.Contains(className)
			select t).Single().FullName;
		// The subclass needs a public parameterless constructor.
		BaseActionProp baseActionProp = (BaseActionProp)Activator.CreateInstance(executingAssembly.GetType(fullName));
		baseActionProp._action = secActionWr;
		// Re-raises model error changes with this view model as the sender, so bound views
		// refresh.
		secActionWr.ErrorsChanged += (s, e) => baseActionProp.OnErrorsChanged(e.PropertyName);
		baseActionProp._profile = profile;
		baseActionProp._dialogService = dialogService;
		// CloseAction must unsubscribe this same method, otherwise the aggregator keeps delivering
		// transfers to a closed view model.
		eventAggregator.GetEvent<TransferEntitiesToWhaitingEvent>().Subscribe(baseActionProp.SelectTransferItemAction);
		return baseActionProp;
	}

	public static void CloseAction(BaseActionProp action, IEventAggregator ea)
	{
		ea.GetEvent<TransferEntitiesToWhaitingEvent>().Unsubscribe(action.SelectTransferItemAction);
	}

	public void RemoveLastAction()
	{
		// Removes this instance's own action from the profile, whatever its position in the list.
		base._profile.Actions.Remove(_action);
	}

	protected virtual void OnErrorsChanged([CallerMemberName] string? propertyName = null)
	{
		this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
	}

	public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

	public IEnumerable GetErrors(string propertyName)
	{
		return base.Model.GetErrors(propertyName);
	}

	[Browsable(false)]
	public bool HasErrors => base.Model.HasErrors;
}
