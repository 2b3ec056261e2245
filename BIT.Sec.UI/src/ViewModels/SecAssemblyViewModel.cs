/*
 * Edits a 2D section profile by turning mouse and key input into points, segments, contours and
 * solver constraints, then rerunning the constraint solver and refreshing the 3D visuals bound to
 * Objects. New, Open, Save, Save As, Undo and Redo arrive as Prism events and go through the file
 * data service and the undo history of the Model wrapper. Mouse down picks or creates entities
 * according to ProfileRegim, mouse move drags draggedEntity by writing solver parameters and
 * re-solving (or draws previews), and mouse up ends a drag. Picked entities are published to
 * TransferEntitiesToWhaitingEvent, and the filled TransferParams comes back through
 * WhaitingEntitiesRecived, which adds the matching constraint as one undo step. CurrentProfile,
 * _creatingContour, draggedEntity and _previewModel are shared by all of these paths, and
 * CreateInitialAssembly must run before UpdateView because it creates the visuals UpdateView
 * writes to.
 */
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Params;
using BIT.Core.Domain.Slvs;
using BIT.Core.App.Wrapper;
using BIT.Core.UI.ModelVisual2D;
using BIT.Core.UI.ViewModels;
using BIT.Core.UI.Commands;
using BIT.Sec.App.Services;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain;
using BIT.Sec.Domain.Models;
using BIT.Sec.UI.Events;
using BIT.Sec.UI.SecVisual;
using BIT.Sec.UI.ViewModels;

using HelixToolkit.Wpf;

using Microsoft.Win32;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Media3D.Converters;

using Point = System.Windows.Point;


namespace BIT.Sec.UI.ViewModels
{
	public class SecAssemblyViewModel : BindableBase
	{
		#region Fields

		/// <summary>
		/// Used both to subscribe to the file and undo commands and to publish mouse-move,
		/// selection and regime events.
		/// </summary>
		IEventAggregator _ea;
		IDialogService _dialogService;
		/// <summary>
		/// Stays unset when the constructor gets null; Open and Save As then throw, because the
		/// value is not a SecFileDataService.
		/// </summary>
		ISecDataService _dataService;

		/// <summary>
		/// Contour being built in AddContour mode, or null when none is open. AddCircle and
		/// AddRectangle set it only for the length of one click and reset it to null before the
		/// click ends.
		/// </summary>
		SecContourWr _creatingContour;

		/// <summary>
		/// The preview point and lines are children of _previewModel, which mouse moves add to
		/// Objects and RemoveAllPreviews takes out again.
		/// </summary>
		PointsVisual3D _previewVisualPoint;
		LinesVisual3D _previewVisualLines;
		ModelVisual3D _previewModel;

		/// <summary>
		/// _assemblyVisual draws the profile's entities and keeps the highlight, selection and drag
		/// state; _sectionsVisual draws the section definition. CreateInitialAssembly replaces
		/// both.
		/// </summary>
		SecProfileVisual _assemblyVisual;
		SectionVisual _sectionsVisual;

		Whaiting _waiter;

		/// <summary>
		/// Backing store for draggedEntity; writes go through that property so the visual and the
		/// undo state follow each change.
		/// </summary>
		private SecEntityWr _draggedEntity { get; set; }
		/// <summary>
		/// Last TransferParams received from the selection flow; WaitedElements reads its elements.
		/// </summary>
		TransferParams _transferParams { get; set; }

		#endregion Fields

		#region Properties

		/// <summary>
		/// New replaces this wrapper with a fresh one, while Open keeps it and swaps the domain
		/// model inside through SetModel.
		/// </summary>
		public SecAssemblyWr Model { get; set; }

		/// <summary>
		/// Visuals bound to the viewport. This class adds _sectionsVisual, _assemblyVisual and
		/// _previewModel; CreateInitialAssembly removes only the section and profile visuals.
		/// </summary>
		public ObservableCollection<Visual3D> Objects { get; set; }

		public Viewport3D Viewport3D { get; set; }

		/// <summary>
		/// Every write pushes the entity to _assemblyVisual.DraggedEntity, but only when it
		/// differs, so the visual and this field always agree.
		/// </summary>
		private SecEntityWr draggedEntity
		{
			get => _draggedEntity;
			set
			{
				_draggedEntity = value;
				if (_assemblyVisual.DraggedEntity != value) _assemblyVisual.DraggedEntity = value;
				// A drag ends with its release: the next one is an undo step of its own.
				if (value == null) Model?.UndoRedoEndReplacements();
			}
		}

		/// <summary>
		/// Returns a new empty list when nothing has been received or the received params carry no
		/// elements, so a binding never sees null.
		/// </summary>
		public List<TransferElement> WaitedElements
		{
			get
			{
				if (_transferParams == null || _transferParams.TransferElements == null)
					return new List<TransferElement>();
				return _transferParams.TransferElements;
			}
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Objects and _previewModel are created before CreateInitialAssembly, because that call
		/// scans Objects and ends in UpdateView. The commands and event subscriptions come after,
		/// so no event can reach a half-built view model.
		/// </summary>
		public SecAssemblyViewModel(IEventAggregator ea, IDialogService dialogService, ISecDataService? dataService)
		{
			_ea = ea;
			if (dataService != null)
			{
				_dataService = dataService;
			}
			_dialogService = dialogService;
			_waiter = new Whaiting(_ea, _dialogService);
			_previewModel = new ModelVisual3D();
			Objects = new ObservableCollection<Visual3D>();
			CreateInitialAssembly();

			SelectCommand = new LambdaCommand(OnSelectCommandExecuted, CanSelectCommandExecute);
			AddPointCommand = new LambdaCommand(OnAddPointCommandExecuted, CanAddPointCommandExecute);
			AddActionCommand = new DelegateCommand<string>(AddActionCommandExecute);

			ea.GetEvent<TransferSelectedEntitiesFromWhaitingEvent>().Subscribe(WhaitingEntitiesRecived);

			ea.GetEvent<NewCommandEvent>().Subscribe(NewCommandEventRecived);
			ea.GetEvent<OpenCommandEvent>().Subscribe(OpenCommandEventRecived);
			ea.GetEvent<SaveCommandEvent>().Subscribe(SaveCommandEventRecived);
			ea.GetEvent<SaveAsCommandEvent>().Subscribe(SaveAsCommandEventRecived);
			ea.GetEvent<UndoCommandEvent>().Subscribe(UndoCommandEventRecived);
			ea.GetEvent<RedoCommandEvent>().Subscribe(RedoCommandEventRecived);
		}




		/// <summary>
		/// The command parameter is parsed as an integer and cast to ActionType; text that is not a
		/// number makes Convert.ToInt32 throw. The action is built for CurrentProfile, and its
		/// Executed event only redraws the view.
		/// </summary>
		private void AddActionCommandExecute(string obj)
		{
			var cmd = new Commands.PrfAddActionCommand(
					(ActionType)Convert.ToInt32(obj),
					CurrentProfile,
					_dialogService,
					_ea);
			cmd.Executed += Cmd_Executed;
			cmd.Execute(obj);
		}

		private void Cmd_Executed(object? sender, SecActionWr e)
		{
			UpdateView();
		}

		/// <summary>
		/// The dialog starts at the current file when that file exists. On OK the new name is set
		/// and the normal Save runs; that Save now finds a non-empty name and writes. Cancel leaves
		/// the name unchanged.
		/// </summary>
		private void SaveAsCommandEventRecived(DelegateCommand obj)
		{
			if (_dataService is SecFileDataService actService)
			{
				var oldFile = actService.FileName;

				var dlg = new SaveFileDialog()
				{
					DefaultExt = ".sec",
					Filter = "Sec Files (*.sec)|*.sec|XML Files (*.xml)|*.xml",
				};

				if (File.Exists(oldFile)) dlg.FileName = oldFile;

				var result = dlg.ShowDialog();

				if (result == true)
				{
					actService.SetFileName(dlg.FileName);
					SaveCommandEventRecived(obj);
				}
			}
			else
			{
				throw new Exception("Отсутствует сервис предоставления данных из файла");
			}
		}

		/// <summary>
		/// Redo and Undo both redraw afterwards, because the restored entities are not on screen
		/// until UpdateView rebuilds the visuals.
		/// </summary>
		private void RedoCommandEventRecived(DelegateCommand obj)
		{
			Model.Redo();
			UpdateViewExecute();
		}

		private void UndoCommandEventRecived(DelegateCommand obj)
		{
			Model.Undo();
			UpdateViewExecute();
		}

		/// <summary>
		/// Only a file service with no name yet is sent to Save As; any other service writes
		/// directly. After the write, tracking is switched off around AcceptChanges and
		/// ResetUndoRedo and restored in finally, so it is back on even if either call throws. If
		/// WriteModelData throws, the changes are not accepted and IsChanged stays as it was.
		/// </summary>
		private void SaveCommandEventRecived(DelegateCommand obj)
		{
			if (_dataService is SecFileDataService actService && string.IsNullOrEmpty(actService.FileName))
			{
				SaveAsCommandEventRecived(obj);
			}
			else
			{
				_dataService.WriteModelData(Model.Model);
				Model.UndoRedoTrackingEnabled = false;
				try
				{
					Model.AcceptChanges();
					Model.ResetUndoRedo();
				}
				finally { Model.UndoRedoTrackingEnabled = true; }
			}
		}

		/// <summary>
		/// Only a file data service can open; any other throws. Cancelling the dialog changes
		/// nothing.
		/// </summary>
		private void OpenCommandEventRecived(DelegateCommand obj)
		{

			if (_dataService is SecFileDataService actService)
			{
				var oldFile = actService.FileName;

				// Create OpenFileDialog
				var dlg = new OpenFileDialog()
				{
					DefaultExt = ".sec",
					Filter = "Sec Files (*.sec)|*.sec|XML Files (*.xml)|*.xml",
					Multiselect = false
				};

				if (File.Exists(oldFile)) dlg.FileName = oldFile;

				// Display OpenFileDialog by calling ShowDialog method
				var result = dlg.ShowDialog();

				if (result == true)
				{
					// Any failure while setting the file, reading the model or rebuilding the data
					// shows a message instead of throwing; if the assembly was not replaced, the previous
					// file name is kept, so Save does not write it over the file that failed to read.
					var oldModel = Model.Model;
					try
					{
						actService.SetFileName(dlg.FileName);
						// SetModel swaps the domain model inside the same wrapper, and InitNewData
						// then rebinds the current profile, material, tree and parameter grid to
						// it.
						Model.SetModel(_dataService.ReadModel());
						InitNewData();
						// The history of the replaced assembly is dropped, as after New and Save.
						Model.ResetUndoRedo();
						RaisePropertyChanged("Model");
						UpdateViewExecute();
					}
					catch
					{
						if (Model.Model == oldModel) actService.SetFileName(oldFile);
						MessageBox.Show($"Не удалось открыть файл {dlg.FileName}");
					}
				}
			}
			else
			{
				throw new Exception("Отсутствует сервис предоставления данных из файла");
			}
		}

		/// <summary>
		/// The user is asked to confirm only when the command can execute and the model has unsaved
		/// changes; answering No keeps the current assembly.
		/// </summary>
		private void NewCommandEventRecived(DelegateCommand obj)
		{
			if (obj.CanExecute() && Model.IsChanged)
			{
				var res = MessageBox.Show("Сборка была изменена. Продолжить?", "Внимание!", MessageBoxButton.YesNo);
				if (res == MessageBoxResult.No) return;
			}
			CreateInitialAssembly();
		}

		/// <summary>
		/// Builds a fresh assembly with one default profile and makes it current. The undo history
		/// is reset and tracking is re-enabled only after the starting profile and material exist,
		/// so nothing of that setup is left to undo. ProfileRegim already holds Selection
		/// (InitNewData writes the field), so the final assignment takes the setter's same-value
		/// branch: it re-raises the regime and profile, solves if the profile is valid, and
		/// redraws.
		/// </summary>
		private void CreateInitialAssembly()
		{
			_assemblyVisual = new SecProfileVisual();
			_sectionsVisual = new SectionVisual();
			// Cleared so that InitNewData picks the current profile and material from the new
			// model only.
			_CurrentMaterial = null;
			_CurrentProfile = null;

			Model = new SecAssemblyWr(new SecAssembly());
			Model.UndoRedoTrackingEnabled = false;

			// Walks backwards so that RemoveAt never shifts an item that has not been checked yet.
			for (int i = Objects.Count - 1; i >= 0; i--)
			{
				var v = Objects[i];
				if (v is SectionVisual) Objects.RemoveAt(i);
				if (v is SecProfileVisual) Objects.RemoveAt(i);
			}

			CreateInitialData();
			InitNewData();

			Model.ResetUndoRedo();
			Model.UndoRedoTrackingEnabled = true;
			UpdateView();
			ProfileRegim = ProfileRegim.Selection;
		}

		/// <summary>
		/// One profile with id 1, named and given a single material. Its user parameter
		/// recalculation is wired to UserParams_ReCalculated here, and InitNewData adds a second
		/// ReCalculated handler for the current profile, so both run for this profile.
		/// </summary>
		private void CreateInitialData()
		{
			var profile = new SecProfileWr(1, 1, "Профиль 1");
			profile.UserParams.ReCalculated += UserParams_ReCalculated;
			profile.__AddMaterial(name: "Материал", E: 1.0, nu: 0.2, Ry: 1.0);
			Model.Profiles.Add(profile);
		}

		/// <summary>
		/// The first profile becomes current, as does its first material (none if it has none). The tree
		/// and the parameter list are rebuilt from that profile, so it must not be null.
		/// </summary>
		private void InitNewData()
		{
			// With no profiles, _CurrentProfile keeps its previous value: null after
			// CreateInitialAssembly, or the earlier profile on Open.
			if (Model.Profiles.Count > 0) _CurrentProfile = Model.Profiles.FirstOrDefault();
			if (_CurrentProfile != null)
			{
				// The material list of the main window is told of the new profile first, so that the
				// material chosen after it is not cleared when the list changes.
				RaisePropertyChanged(nameof(CurrentProfile));
				if (_CurrentProfile.Materials.Count > 0)
					CurrentMaterial = _CurrentProfile.Materials.FirstOrDefault();
				else CurrentMaterial = null;

				// Open keeps the same Model, so a handler is taken off before it is added again.
				Model.SlvsRecalculated -= Model_SlvsRecalculated;
				Model.SlvsRecalculated += Model_SlvsRecalculated;
				// Any recalculation of the current profile's user parameters reruns the solver.
				_CurrentProfile.UserParams.ReCalculated += (s, e) => SlvsCalculate();

				// Adding or deleting a parameter (also by undo) raises this; the grid is rebuilt only
				// when its rows no longer match the profile's parameters, not on a formula edit.
				_CurrentProfile.UserParams.PropertyChanged += (s, e) =>
				{
					if (UserParamData.SequenceEqual(_CurrentProfile.UserParams.Params)) return;
					UserParamData.Clear();
					UserParamData.AddRange(_CurrentProfile.UserParams.Params);
				};
			}

			// The tree is rebuilt with one root node for the current profile.
			TreeData.Clear();
			TreeData.Add(new SecProfileVN(_CurrentProfile, _dialogService));

			UserParamData.Clear();
			UserParamData.AddRange(_CurrentProfile.UserParams.Params);

			// The backing field is written directly, so none of the setter's side effects (preview
			// removal, solving, redrawing) run here.
			_ProfileRegim = BIT.Sec.UI.Events.ProfileRegim.Selection;
			// Removed before it is added, so the handler is attached once however often
			// InitNewData runs.
			Model.PropertyChanged -= Model_PropertyChanged;
			Model.PropertyChanged += Model_PropertyChanged;
		}

		#endregion Constructors

		#region public ViewNodeBase SelectedNode

		ViewNodeBase _SelectedNode;
		/// <summary>Выбранный элемент дерева</summary>
		[DisplayName("Выбранный элемент дерева")]
		[Description("Выбранный элемент дерева")]
		[Category("")]
		public ViewNodeBase SelectedNode
		{
			get => _SelectedNode;
			set
			{
				// TransferNode runs only when the node actually changes; assigning the same node
				// again publishes nothing.
				if (SetProperty(ref _SelectedNode, value))
				{
					TransferNode(value);
				}
			}
		}

		/// <summary>
		/// Reflection looks for a public property named Model on the node's runtime type. When its
		/// value is an IParamBase, a one-item list goes to TransferEntitiesToWhaitingEvent; nodes
		/// with no such property or another model type publish nothing.
		/// </summary>
		private void TransferNode(ViewNodeBase node)
		{
			if (node == null) return;
			PropertyInfo property = node.GetType().GetProperty("Model");
			if (property != null)
			{
				if (property.GetValue(node) is IParamBase ipb)
				{
					var list = new List<IParamBase>() { ipb };
					_ea.GetEvent<TransferEntitiesToWhaitingEvent>().Publish(list);
				};

			}
		}


		#endregion public ViewNodeBase SelectedNode

		#region public ObservableCollection<ViewNodeBase> TreeData

		/// <summary>Данные для отображения дерева</summary>
		public ObservableCollection<ViewNodeBase> TreeData { get; } = new ObservableCollection<ViewNodeBase>();

		#endregion public ObservableCollection<ViewNodeBase> TreeData

		#region public ObservableCollection<SecParamWr> UserParamData

		/// <summary>
		/// Mirrors CurrentProfile.UserParams.Params. InitNewData refills it, and so does the
		/// PropertyChanged handler it attaches.
		/// </summary>
		public ObservableCollection<SecParamWr> UserParamData { get; } = new ObservableCollection<SecParamWr>();

		#endregion public ObservableCollection<SecParamWr> UserParamData

		#region public Point3D CurrentPosition{ get; set; }

		/// <summary>
		/// OnMouseMove writes X and Y straight into this struct field, which raises no
		/// PropertyChanged. Listeners get the position through MouseMoveEvent instead.
		/// </summary>
		Point3D _CurrentPosition;
		/// <summary>Текущие координаты</summary>
		[DisplayName("Текущие координаты")]
		[Description("Текущие координаты")]
		[Category("")]
		public Point3D CurrentPosition
		{
			get => _CurrentPosition;
			set => SetProperty(ref _CurrentPosition, value);
		}

		#endregion public Point3D CurrentPosition{ get; set; }

		#region public SecProfileWr CurrentProfile{ get; set; }

		SecProfileWr _CurrentProfile;
		/// <summary>Текущий профиль</summary>
		[DisplayName("Текущий профиль")]
		[Description("Текущий профиль")]
		[Category("")]
		public SecProfileWr CurrentProfile
		{
			get => _CurrentProfile;
			set => SetProperty(ref _CurrentProfile, value);
		}

		#endregion public SecProfileWr CurrentProfile{ get; set; }

		#region public ProfileRegim ProfileRegim{ get; set; }

		/// <summary>
		/// A real change passes the regime to _assemblyVisual and removes the previews. Assigning
		/// Selection again when it is already Selection re-raises the regime and profile, solves
		/// when the profile is valid, and redraws only if that solve succeeds. This is the path
		/// Escape and Enter take when the view is already in Selection mode.
		/// </summary>
		ProfileRegim _ProfileRegim;
		/// <summary>Текущий режим ввода информации</summary>
		[DisplayName("Текущий режим ввода информации")]
		[Description("Текущий режим ввода информации")]
		[Category("")]
		public ProfileRegim ProfileRegim
		{
			get => _ProfileRegim;
			set
			{
				if (SetProperty(ref _ProfileRegim, value))
				{
					_assemblyVisual.Regim = value;
					RemoveAllPreviews();
				}
				else if (value == ProfileRegim.Selection)
				{
					RaisePropertyChanged("ProfileRegim");
					RaisePropertyChanged("CurrentProfile");
					if (CurrentProfile.IsValid)
						if (!SlvsCalculate()) return;
					UpdateView();
				}
			}
		}

		/// <summary>
		/// The children of _previewModel stay in place; only its membership in Objects ends, until
		/// the next mouse move adds it back.
		/// </summary>
		private void RemoveAllPreviews()
		{
			if (Objects.Contains(_previewModel)) Objects.Remove(_previewModel);
		}

		#endregion

		#region public SecMaterialWr CurrentMaterial{ get; set; }

		/// <summary>
		/// Contours, circles and rectangles are created only while a material is chosen; with null,
		/// a message is shown and nothing is added.
		/// </summary>
		SecMaterialWr _CurrentMaterial;
		/// <summary>Текущий материал</summary>
		[DisplayName("Текущий материал")]
		[Description("Текущий материал")]
		[Category("")]
		public SecMaterialWr CurrentMaterial
		{
			get => _CurrentMaterial;
			set => SetProperty(ref _CurrentMaterial, value);
		}

		#endregion


		#region Mouse interactions



		internal void OnMouseMove(Point p, MouseEventArgs? e, IList<Visual3D>? visuals)
		{
			if (p != null)
			{
				// The old position is kept so that very small moves during a drag can be skipped
				// below.
				var oldX = _CurrentPosition.X;
				var oldY = _CurrentPosition.Y;

				_CurrentPosition.X = p.X;
				_CurrentPosition.Y = p.Y;
				_ea.GetEvent<MouseMoveEvent>().Publish(CurrentPosition);
				// All highlights are cleared on every move and applied again below, but only when
				// nothing is being dragged.
				_assemblyVisual.UnHighlightAllVisuals();

				if (draggedEntity != null)
				{
					// The position is updated even when the drag step is skipped. For example, a
					// move from (1, 1) to (1.00005, 1) is below 0.0001 on both axes and triggers
					// no solve.
					if (Math.Abs(oldX - p.X) < 0.0001 && Math.Abs(oldY - p.Y) < 0.0001) return;

					// These become the solver drag parameters. For a point they are its X and Y
					// parameter ids, and for a circle the radius parameter. A line leaves them all
					// 0, so the solve runs without drag parameters.
					uint x = 0, y = 0, r = 0, i = 0;
					if (draggedEntity.EType == EntityType.Point)
					{
						CurrentProfile.SetSlvsParamValue(draggedEntity.X, p.X);
						CurrentProfile.SetSlvsParamValue(draggedEntity.Y, p.Y);
						x = draggedEntity.X;
						y = draggedEntity.Y;
					}
					// The centre stays where it is and the new radius is its distance to the
					// pointer; centre (0, 0) and pointer (3, 4) give radius 5. Single throws if no
					// Distance entity has the radius id.
					if (draggedEntity.EType == EntityType.Circle)
					{
						var xOld = CurrentProfile.GetX(draggedEntity.Center);
						var yOld = CurrentProfile.GetY(draggedEntity.Center);
						var rad = CurrentProfile.Entities.Single(en => en.EType == EntityType.Distance && en.Id == draggedEntity.Radius);
						var newRad = Math.Sqrt(Math.Pow(xOld - p.X, 2) + Math.Pow(yOld - p.Y, 2));
						CurrentProfile.SetSlvsParamValue(rad.Param0, newRad);
						x = rad.Param0;
					}

					// The segment's two ends and the pointer go to SecProfileVisual.GetDimPoints,
					// and its two results become the new end coordinates of the segment.
					if (draggedEntity.EType == EntityType.Segment)
					{
						var x0 = CurrentProfile.GetX(draggedEntity.Point0);
						var y0 = CurrentProfile.GetY(draggedEntity.Point0);
						var x1 = CurrentProfile.GetX(draggedEntity.Point1);
						var y1 = CurrentProfile.GetY(draggedEntity.Point1);

						var p0 = new Point3D(x0, y0, 0);
						var p1 = new Point3D(x1, y1, 0);
						var p2 = new Point3D(p.X, p.Y, 0);

						Point3D resulP0, resulP2;
						SecProfileVisual.GetDimPoints(p0, p1, p2, out resulP0, out resulP2);

						var P0ent = CurrentProfile.Entities.Single(en => en.Id == draggedEntity.Point0);
						var P1ent = CurrentProfile.Entities.Single(en => en.Id == draggedEntity.Point1);
						CurrentProfile.SetSlvsParamValue(P0ent.X, resulP0.X);
						CurrentProfile.SetSlvsParamValue(P0ent.Y, resulP0.Y);
						CurrentProfile.SetSlvsParamValue(P1ent.X, resulP2.X);
						CurrentProfile.SetSlvsParamValue(P1ent.Y, resulP2.Y);
					}
					// Entities flagged IsOther are moved without solving, but the visual is still
					// told that the geometry changed.
					if (!draggedEntity.IsOther) SlvsCalculate(x, y, r, i);

					_assemblyVisual.RaiseGeometryChanged();
				}
				else
				{
					// If any hit visual is a point, only the points get highlighted, so a point
					// under the cursor wins over a line crossing it.
					if (visuals != null)
					{
						var pointsToHighlight = visuals.Where(v => v is PointsVisual3D);
						if (pointsToHighlight.Count() > 0)
						{
							foreach (var visual in pointsToHighlight)
							{
								_assemblyVisual.HighlightVisual(visual);
							}
						}
						else
						{
							foreach (var visual in visuals)
							{
								_assemblyVisual.HighlightVisual(visual);
							}
						}
					}
					// In the drawing modes an orange-red preview point follows the cursor. The
					// point and the model are removed before being added again, so each appears
					// once and _previewModel ends up last in Objects.
					if (ProfileRegim == ProfileRegim.AddPoint ||
						ProfileRegim == ProfileRegim.AddContour ||
						ProfileRegim == ProfileRegim.AddSegmentByPoints ||
						ProfileRegim == ProfileRegim.AddRectangle ||
						ProfileRegim == ProfileRegim.AddCircle)
					{
						if (_previewVisualPoint == null) _previewVisualPoint = new PointsVisual3D();
						_previewModel.Children.Remove(_previewVisualPoint);
						var color = Colors.OrangeRed;
						var thick = 4;
						_previewVisualPoint.Size = thick;
						_previewVisualPoint.Color = color;
						var currentPoint = new Point3D(p.X, p.Y, 0);

						_previewVisualPoint.Points.Clear();
						_previewVisualPoint.Points.Add(currentPoint);
						_previewModel.Children.Add(_previewVisualPoint);

						if (Objects.Contains(_previewModel)) Objects.Remove(_previewModel);
						Objects.Add(_previewModel);
					}
					// The rubber band is rebuilt only after the first click has seeded the line
					// list. With contour points A, B and C it draws A to cursor and cursor to C,
					// so the open polygon is shown closed through the cursor. Rendering is paused
					// during the rebuild.
					if (ProfileRegim == ProfileRegim.AddContour)
					{
						if (_creatingContour != null)
						{
							if (_previewVisualLines == null) _previewVisualLines = new LinesVisual3D();
							_previewModel.Children.Remove(_previewVisualLines);
							_previewVisualLines.IsRendering = false;
							if (_creatingContour.Points.Count > 0)
							{
								var color = Color.FromRgb(200, 160, 120);
								var thick = 4;
								_previewVisualLines.Thickness = thick;
								_previewVisualLines.Color = color;

								if (_previewVisualLines.Points.Count > 0)
								{
									_previewVisualLines.Points.Clear();

									var _firstPt = _creatingContour.Points.FirstOrDefault();
									var _fpt = CurrentProfile.Entities.Single(en => en.Id == _firstPt);
									var fx = CurrentProfile.GetSlvsParamValue(_fpt.X);
									var fy = CurrentProfile.GetSlvsParamValue(_fpt.Y);

									var _lastPt = _creatingContour.Points.LastOrDefault();
									var _lpt = CurrentProfile.Entities.Single(en => en.Id == _lastPt);
									var lx = CurrentProfile.GetSlvsParamValue(_lpt.X);
									var ly = CurrentProfile.GetSlvsParamValue(_lpt.Y);

									_previewVisualLines.Points.Add(new Point3D(fx, fy, 0));
									_previewVisualLines.Points.Add(new Point3D(p.X, p.Y, 0));

									if (_creatingContour.Points.Count > 1)
									{
										_previewVisualLines.Points.Add(new Point3D(p.X, p.Y, 0));
										_previewVisualLines.Points.Add(new Point3D(lx, ly, 0));
									}
								}
							}
							_previewVisualLines.IsRendering = true;
							_previewModel.Children.Add(_previewVisualLines);

							if (Objects.Contains(_previewModel)) Objects.Remove(_previewModel);
							Objects.Add(_previewModel);
						}
					}
				}
			}
		}
		internal void OnMouseDown(Point p, MouseButtonEventArgs e, IList<Visual3D> visuals)
		{
			// While a new circle or rectangle is being sized, the next click fixes its size: the
			// drag ends, the view redraws, and the click does nothing else.
			if (draggedEntity != null)
			{
				if (ProfileRegim == ProfileRegim.AddCircle || ProfileRegim == ProfileRegim.AddRectangle)
				{
					draggedEntity = null;
					UpdateView();
					return;
				}
			}
			var x = p.X;
			var y = p.Y;

			// A click on empty space clears the selection. Each hit point or line visual toggles,
			// but a new one is selected only when it belongs to _assemblyVisual, so preview and
			// section visuals are ignored.
			if (visuals.Count() == 0)
			{
				_selectedVisuals.Clear();
				_assemblyVisual.UnSelectAllVisuals();
			}
			if (visuals.Count() > 0)
			{
				if (ProfileRegim == ProfileRegim.Selection)
				{
					// In Selection mode the first hit point, circle or line becomes the dragged
					// entity, until the button is released.
					draggedEntity = _assemblyVisual.GetEntities(visuals.ToArray())
						.ToList()
						.Where(s => s.EType == EntityType.Point || s.EType == EntityType.Circle || s.EType == EntityType.Segment)
						.FirstOrDefault();
				}

				foreach (var visual in visuals)
				{
					if (visual is PointsVisual3D || visual is LinesVisual3D)
					{
						if (!_selectedVisuals.Contains(visual))
						{ // Highlight visual for selection
							if (_assemblyVisual.Children.Contains(visual))
							{
								_selectedVisuals.Add(visual as ScreenSpaceVisual3D);
								_assemblyVisual.SelectVisual(visual);
							}
						}
						else
						{ // Unhighlight visual after it is unselected
							_selectedVisuals.Remove(visual as ScreenSpaceVisual3D);
							_assemblyVisual.UnSelectVisual(visual);
						}
					}
				}
			}
			RaisePropertyChanged(nameof(SelectedVisuals));

			if (ProfileRegim == ProfileRegim.AddPoint)
			{
				// The new point gets the next group (existing groups 1, 2 and 5 give 6, and an
				// empty profile gives 1) and is named after the entity count plus one.
				var newGroup = CurrentProfile.Entities.Count > 0 ? CurrentProfile.Entities.Max(en => en.Group) + 1 : 1;
				CurrentProfile.__AddPoint(newGroup, $"{CurrentProfile.Entities.Count + 1}", x, y);
				UpdateView();
				return;
			}
			else if (ProfileRegim == ProfileRegim.AddSegmentByPoints)
			{
				// The first click creates a segment from the click to a point 0.1 away on each
				// axis and drags its second end. The synthetic move, shifted by 0.01, clears the
				// 0.0001 skip threshold so the end jumps next to the cursor. The second click ends
				// the drag. Either click then also reaches the final else below and publishes the
				// hit entities.
				if (draggedEntity is null)
				{
					var name = $"{CurrentProfile.Entities.Where(en => en.EType == EntityType.Segment).Count() + 1}";
					var newGroup = CurrentProfile.Entities.Count > 0 ? CurrentProfile.Entities.Max(en => en.Group) + 1 : 1;
					var ent = CurrentProfile.__AddSegment(newGroup, name, x, y, x + 0.1, y + 0.1);
					draggedEntity = CurrentProfile.Entities.Where(en => en.Id == ent.Point1).Single();

					OnMouseMove(new Point(CurrentPosition.X + 0.01, CurrentPosition.Y + 0.01), null, null);
				}
				else
				{
					draggedEntity = null;
					UpdateView();
				}
			}
			// The first click, with a material chosen, seeds the preview lines with the click
			// point and creates a one-point contour named from the contour count plus one. Each
			// later click adds a point to that contour.
			if (ProfileRegim == ProfileRegim.AddContour)
			{
				if (_creatingContour == null)
				{
					if (CurrentMaterial == null)
					{
						MessageBox.Show("Для создания контура необходимо выбрать его материал");
					}
					else
					{
						_previewVisualLines = new LinesVisual3D();
						_previewVisualLines.Points.Add(new Point3D(x, y, 0));

						var newName = $"Contour{CurrentProfile.Contours.Count + 1}";
						CurrentProfile.AddContour(newName, CurrentMaterial.Id, false, "1", x, y);

						_creatingContour = CurrentProfile.Contours.LastOrDefault();
						_creatingContour.Material = CurrentMaterial.Id;
					}
				}
				else
				{
					_previewVisualLines.Points.Add(new Point3D(x, y, 0));
					CurrentProfile.AddPointToContour(_creatingContour.Id, $"{_creatingContour.Points.Count + 1}", x, y);
				}
				UpdateView();
			}
			else if (ProfileRegim == ProfileRegim.AddCircle)
			{
				if (_creatingContour == null)
				{
					if (CurrentMaterial == null)
					{
						MessageBox.Show("Для создания контура необходимо выбрать его материал");
					}
					else
					{
						// The group id follows the same max-plus-one rule as points. The circle
						// starts with radius 1 at the click. _creatingContour is cleared at once,
						// so the next click ends the resize through the check at the top of this
						// method.
						var newName = $"Circle{CurrentProfile.Contours.Count + 1}";

						uint idForNew = 1;
						if (CurrentProfile.Entities.Count > 0)
							idForNew = CurrentProfile.Entities.Max(en => en.Group) + 1;

						CurrentProfile.AddCircleContour(idForNew, newName, CurrentMaterial.Id, false, x, y, 1);

						_creatingContour = CurrentProfile.Contours.LastOrDefault();
						_creatingContour.Material = CurrentMaterial.Id;

						// The contour's first entity becomes the dragged one, so pointer moves
						// resize the new circle through the circle branch of OnMouseMove.
						draggedEntity = CurrentProfile.Entities.Where(en => en.Id == _creatingContour.Entities.FirstOrDefault()).Single();
						OnMouseMove(new Point(CurrentPosition.X + 0.01, CurrentPosition.Y + 0.01), null, null);

						_creatingContour = null;
					}
				}
				UpdateView();
			}
			else if (ProfileRegim == ProfileRegim.AddRectangle)
			{
				if (_creatingContour == null)
				{
					if (CurrentMaterial == null)
					{
						MessageBox.Show("Для создания контура необходимо выбрать его материал");
					}
					else
					{
						// The starting corners are (x, y) and (x + 1, y + 0.01). The contour's
						// second listed point is dragged, so the pointer sets the size until the
						// next click.
						var newName = $"Rect{CurrentProfile.Contours.Count + 1}";
						var newGroup = CurrentProfile.Entities.Count > 0 ? CurrentProfile.Entities.Max(en => en.Group) + 1 : 1;

						var osc = CurrentProfile.AddOrthogonalRectangleContourByTwoPoints(newGroup, newName, CurrentMaterial.Id, false,
							x, y, x + 1, y + 0.01);
						_creatingContour = osc;

						var lastId = osc.Points[1];
						draggedEntity = CurrentProfile.Entities.Where(en => en.Id == lastId).Single();
						OnMouseMove(new Point(CurrentPosition.X + 0.01, CurrentPosition.Y + 0.01), null, null);
						_creatingContour = null;
					}
				}
				UpdateView();
			}
			else
			{
				// Every other regime, including Selection and the constraint modes, hands the hit
				// entities to the selection flow, which answers through WhaitingEntitiesRecived.
				var data = _assemblyVisual.GetEntities(visuals.ToArray());
				_ea.GetEvent<TransferEntitiesToWhaitingEvent>().Publish(data);
			}
		}
		/// <summary>
		/// The drag ends on release, followed by a solve and a redraw, except in the three creation
		/// modes, where the drag lasts until the next click.
		/// </summary>
		internal void OnMouseUp(Point p, MouseButtonEventArgs e)
		{
			if (draggedEntity != null)
			{
				if (ProfileRegim != ProfileRegim.AddCircle &&
					ProfileRegim != ProfileRegim.AddSegmentByPoints &&
					ProfileRegim != ProfileRegim.AddRectangle)
				{
					draggedEntity = null;
					SlvsCalculate();
					UpdateView();
				}
			}
		}
		#endregion

		#region mouse events

		#region Fields

		/// <summary>
		/// Visuals toggled by clicks. It is cleared on a click into empty space and after a
		/// constraint has been added.
		/// </summary>
		IList<ScreenSpaceVisual3D> _selectedVisuals = new List<ScreenSpaceVisual3D>();

		#endregion

		#region Properties

		/// <summary>
		/// Entity names joined with "; "; a visual with no name adds an empty entry, giving text
		/// such as "A; ; B".
		/// </summary>
		public string SelectedVisuals
		{
			get
			{
				if (_selectedVisuals != null)
				{
					return string.Join("; ", _selectedVisuals.Select(x => _assemblyVisual.GetEntityName(x) ?? ""));
				}
				else return "";
			}
		}

		#endregion

		#region HelixToolkit.Wpf.RectangleSelectionCommand RectangleSelectionCommand { get; private set; }

		public RectangleSelectionCommand RectangleSelectionCommand { get; private set; }

		#endregion


		#region HelixToolkit.Wpf.PointSelectionCommand PointSelectionCommand { get; private set; }

		public PointSelectionCommand PointSelectionCommand { get; private set; }

		#endregion

		/// <summary>
		/// The view must call this once it has a viewport. Both Helix selection commands are bound
		/// to it, and Touch mode makes the rectangle select visuals it only partly covers. The
		/// property-changed calls let bindings pick up the new command objects.
		/// </summary>
		public void SetViewport3D(Viewport3D _viewport3D)
		{
			Viewport3D = _viewport3D;
			RectangleSelectionCommand = new RectangleSelectionCommand(_viewport3D,
				HandleSelectionModelsEvent,
				HandleSelectionVisualsEvent);

			PointSelectionCommand = new PointSelectionCommand(_viewport3D,
				HandleSelectionModelsEvent,
				HandleSelectionVisualsEvent);
			RectangleSelectionCommand.SelectionHitMode = SelectionHitMode.Touch;

			RaisePropertyChanged(nameof(RectangleSelectionCommand));
			RaisePropertyChanged(nameof(PointSelectionCommand));
		}

		/// <summary>
		/// A rectangle selection is treated as a mouse down at the rectangle's Location point,
		/// carrying the selected visuals and null event args; other selection kinds are ignored
		/// here.
		/// </summary>
		private void HandleSelectionVisualsEvent(object sender, VisualsSelectedEventArgs e)
		{
			if (e is VisualsSelectedByRectangleEventArgs args3d)
			{
				OnMouseDown(args3d.Rectangle.Location, null, e.SelectedVisuals);
			}
		}

		/// <summary>
		/// Only the first selected model gets a green back material.
		/// </summary>
		private void HandleSelectionModelsEvent(object sender, ModelsSelectedEventArgs e)
		{
			if (e.SelectedModels.Count() > 0)
				(e.SelectedModels[0] as GeometryModel3D).BackMaterial = Materials.Green;
		}

		#endregion mouse events



		/// <summary>
		/// A change of the model's IsChanged flag is re-announced as a change of Profiles.
		/// </summary>
		private void Model_PropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsChanged")
			{
				RaisePropertyChanged("Profiles");
			}
		}

		private void Model_SlvsRecalculated(object? sender, EventArgs e) => UpdateView();

		/// <summary>
		/// The view is redrawn only when the solve succeeds; on failure SlvsCalculate has already
		/// shown the solver message.
		/// </summary>
		private void UserParams_ReCalculated(object? sender, EventArgs e)
		{
			if (SlvsCalculate()) UpdateViewExecute();
		}

		/// <summary>
		/// With no params or no assigned elements, the params are only stored and re-announced.
		/// Otherwise the ids are split into points, lines plus circles, and parameters, and they
		/// are handed on once GetIsFinished reports the input complete.
		/// </summary>
		private void WhaitingEntitiesRecived(TransferParams transferParams)
		{
			if (transferParams == null || transferParams.AssignedElements == null)
			{
				_transferParams = transferParams;
				RaisePropertyChanged("WaitedElements");
			}
			else
			{
				var pts = transferParams.GetElements(EntityType.Point).Select(p => p.Id).ToArray();
				var segs = transferParams.GetElements(EntityType.Segment).ToList();
				// Circles are appended after lines, so in segs all lines come before all circles.
				segs.AddRange(transferParams.GetElements(EntityType.Circle));
				var sgs = segs.Select(c => c.Id).ToArray();

				var pars = transferParams.GetElements(EntityType.Parameter).Select(p => p.Id).ToArray();
				_transferParams = transferParams;
				RaisePropertyChanged("WaitedElements");
				if (transferParams.GetIsFinished())
				{
					UserInputDataRecived(pts, sgs, pars);
				}
			}
		}

		/// <summary>
		/// Adds the element or constraint for the current regime inside one undo batch. Each branch
		/// indexes the id arrays it needs, so too few ids throw; for example, coincident points
		/// need two entries in pts. The horizontal and vertical line branches require exactly one
		/// id in segs. A regime with no branch throws NotImplementedException.
		/// </summary>
		private void UserInputDataRecived(uint[] pts, uint[] segs, uint[] userParams)
		{
			SecConstraintWr? cc = null;
			Model.UndoRedoBeginBatch();
			switch (ProfileRegim)
			{
				case ProfileRegim.Selection:
					break;
				case ProfileRegim.AddPoint:
					break;
				case ProfileRegim.AddConjunction:
					// Conjunctions and bevels are named from their current count plus one.
					var newIDc = CurrentProfile.Conjunctions.Count + 1;
					CurrentProfile.AddConjunction($"{newIDc}", pts[0], userParams[0]);
					break;
				case ProfileRegim.AddBevel:
					var newIDb = CurrentProfile.Bevels.Count + 1;
					CurrentProfile.AddBevel($"{newIDb}", pts[0], userParams[0], userParams[1]);
					break;
				case ProfileRegim.AddSegmentByPoints:
					break;
				case ProfileRegim.AddHorizontalLine:
					break;
				case ProfileRegim.AddVerticalLine:
					break;
				case ProfileRegim.AddPointsCoincidentConstraint:
					cc = CurrentProfile.AddConstraint(
						ConstraintType.Points_Coincident,
						userValueId: 0,
						pointA: pts[0],
						pointB: pts[1],
						entityA: 0,
						entityB: 0);
					break;
				case ProfileRegim.AddPointOnLineConstraint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Pt_On_Line,
						userValueId: 0,
						pointA: pts[0],
						pointB: 0,
						entityA: segs[0],
						entityB: 0);
					break;
				case ProfileRegim.AddHorizontalDimentionConstraint:
					var x0 = CurrentProfile.GetX(pts[0]);
					var x1 = CurrentProfile.GetX(pts[1]);
					// A blank formula is filled with the measured gap: x0 = 5 and x1 = 2 give "3",
					// and since x1 < x0, pts[0] goes first.
					var hDist = Math.Abs(x1 - x0);
					var upar = CurrentProfile.GetUserParam(userParams[0]);
					if (string.IsNullOrWhiteSpace(upar.Formula)) upar.Formula = hDist.ToString();
					// The solver takes the distance as x(first point) - x(second point), so the right
					// point (for the vertical dimension the upper one) goes first, whichever was picked
					// first.
					cc = CurrentProfile.AddConstraint(ConstraintType.XProj_Pt_Distance, upar.Id, x1 < x0 ? pts[0] : pts[1], x1 < x0 ? pts[1] : pts[0], 0, 0);
					break;
				case ProfileRegim.AddVerticalDimentionConstraint:
					var y0 = CurrentProfile.GetY(pts[0]);
					var y1 = CurrentProfile.GetY(pts[1]);
					var vDist = Math.Abs(y1 - y0);
					var upar1 = CurrentProfile.GetUserParam(userParams[0]);
					if (string.IsNullOrWhiteSpace(upar1.Formula)) upar1.Formula = vDist.ToString();
					cc = CurrentProfile.AddConstraint(ConstraintType.YProj_Pt_Distance, upar1.Id, y1 < y0 ? pts[0] : pts[1], y1 < y0 ? pts[1] : pts[0], 0, 0);
					break;
				case ProfileRegim.AddRotatedDimentinConstraint:
					var x00 = CurrentProfile.GetX(pts[0]);
					var x11 = CurrentProfile.GetX(pts[1]);
					var y00 = CurrentProfile.GetY(pts[0]);
					var y11 = CurrentProfile.GetY(pts[1]);
					// A blank formula gets the straight-line distance, for example (0, 0) and (3,
					// 4) give "5"; the points keep the order in which they were picked.
					var pointsDist = Math.Sqrt(Math.Pow(x11 - x00, 2) + Math.Pow(y11 - y00, 2));
					var upar2 = CurrentProfile.GetUserParam(userParams[0]);
					if (string.IsNullOrWhiteSpace(upar2.Formula)) upar2.Formula = pointsDist.ToString();
					cc = CurrentProfile.AddConstraint(ConstraintType.Pt_Pt_Distance, upar2.Id, pts[0], pts[1], 0, 0);
					break;
				case ProfileRegim.AddAngleDimentionConstraint:
					// Each line's direction runs from its Point0 to its Point1. If CosAngleBetween
					// returns 0.5, the formula becomes 60.
					var entA0 = CurrentProfile.GetEntity(segs[0]);
					var entB0 = CurrentProfile.GetEntity(segs[1]);
					var dA0x = CurrentProfile.GetX(entA0.Point0);
					var dA0y = CurrentProfile.GetY(entA0.Point0);
					var dA1x = CurrentProfile.GetX(entA0.Point1);
					var dA1y = CurrentProfile.GetY(entA0.Point1);
					var dirA = new BIT.Core.Domain.Geometry.Point(dA1x - dA0x, dA1y - dA0y);

					dA0x = CurrentProfile.GetX(entB0.Point0);
					dA0y = CurrentProfile.GetY(entB0.Point0);
					dA1x = CurrentProfile.GetX(entB0.Point1);
					dA1y = CurrentProfile.GetY(entB0.Point1);
					var dirB = new BIT.Core.Domain.Geometry.Point(dA1x - dA0x, dA1y - dA0y);
					// The CosAngleBetween result is fed to Acos, so it is treated as a cosine and
					// converted to degrees. A cosine of 0 gives 90.
					var ang = BIT.Core.Domain.Geometry.Point.CosAngleBetween(dirA, dirB);
					ang = Math.Acos(ang) * 180 / Math.PI;
					var upar3 = CurrentProfile.GetUserParam(userParams[0]);
					if (string.IsNullOrWhiteSpace(upar3.Formula)) upar3.Formula = ang.ToString();
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Angle,
						userValueId: upar3.Id,
						pointA: 0,
						pointB: 0,
						entityA: segs[0],
						entityB: segs[1]);
					break;
				case ProfileRegim.AddStraightAngleConstraint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Perpendicular,
						userValueId: 0,
						pointA: 0,
						pointB: 0,
						entityA: segs[0],
						entityB: segs[1]);
					break;
				case ProfileRegim.AddConstraintMidPoint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.At_Midpoint,
						userValueId: 0,
						pointA: pts[0],
						pointB: 0,
						entityA: segs[0],
						entityB: 0);
					break;
				case ProfileRegim.AddSymmetricLineConstraint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Symmetric_Line,
						userValueId: 0,
						pointA: pts[0],
						pointB: pts[1],
						entityA: segs[0],
						entityB: 0);
					break;
				case ProfileRegim.AddDiameterDimentionConstraint:
					// segs[0] must be the circle; its radius value times two prefills a blank
					// formula, so radius 2.5 gives "5".
					var entC = CurrentProfile.GetEntity(segs[0]);
					var entR = CurrentProfile.GetEntity(entC.Radius);
					var diameter = CurrentProfile.GetSlvsParamValue(entR.Param0) * 2;

					var upart = CurrentProfile.GetUserParam(userParams[0]);
					if (string.IsNullOrWhiteSpace(upart.Formula)) upart.Formula = diameter.ToString();
					cc = CurrentProfile.AddConstraint(ConstraintType.Diameter, upart.Id, 0, 0, segs[0], 0);
					break;

				case ProfileRegim.AddHorizontalLineConstraint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Horizontal,
						userValueId: 0,
						pointA: 0,
						pointB: 0,
						entityA: segs.Single(),
						entityB: 0);
					break;
				case ProfileRegim.AddVerticalLineConstraint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Vertical,
						userValueId: 0,
						pointA: 0,
						pointB: 0,
						entityA: segs.Single(),
						entityB: 0);
					break;
				case ProfileRegim.AddParallelLineConstraint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Parallel,
						userValueId: 0,
						pointA: 0,
						pointB: 0,
						entityA: segs[0],
						entityB: segs[1]);
					break;
				case ProfileRegim.AddHorizontalPointsConstraint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Horizontal,
						userValueId: 0,
						pointA: pts[0],
						pointB: pts[1],
						entityA: 0,
						entityB: 0);
					break;
				case ProfileRegim.AddVerticalPointsConstraint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Vertical,
						userValueId: 0,
						pointA: pts[0],
						pointB: pts[1],
						entityA: 0,
						entityB: 0);
					break;
				case ProfileRegim.AddContour:
					break;
				case ProfileRegim.AddRectangle:
					break;
				case ProfileRegim.AddCircle:
					break;
				case ProfileRegim.AddTangentConstraint:
					break;

				case ProfileRegim.AddEqualConstraint:
					cc = CurrentProfile.AddConstraint(
						type: ConstraintType.Eq_Length_Lines,
						userValueId: 0,
						pointA: 0,
						pointB: 0,
						entityA: segs[0],
						entityB: segs[1]);
					break;
				case ProfileRegim.AddLockPoint:
					cc = CurrentProfile.AddConstraint(
						ConstraintType.Fixed,
						userValueId: 0,
						pointA: pts[0],
						pointB: 0,
						entityA: 0,
						entityB: 0);
					break;
				default:
					throw new NotImplementedException($"Метод {nameof(UserInputDataRecived)} для '{nameof(ProfileRegim)}={ProfileRegim}' не реализован");
			}
			// If the solve fails, its message has been shown and the constraint just added is
			// taken out of the constraint list again.
			Model.UndoRedoEndBatch();

			if (!SlvsCalculate() && cc != null)
			{
				CurrentProfile.Constraints.Constraints.Remove(cc);
			}

			// The picked visuals are dropped so that the next constraint starts from an empty
			// selection.
			_selectedVisuals.Clear();
			RaisePropertyChanged(nameof(SelectedVisuals));

			RaisePropertyChanged("TreeData");
			RaisePropertyChanged("UserParamData");
			UpdateView();
		}


		/// <summary>
		/// Any non-zero drag id passes the current profile's id as the last argument of the solve;
		/// with no drag ids that argument is 0. For example, dragging a point with parameters 7 and
		/// 8 calls the solve with 7, 8, 0, 0 and the profile id. Any result other than OKAY shows
		/// the solver message and returns false.
		/// </summary>
		private bool SlvsCalculate(uint drag0 = 0, uint drag1 = 0, uint drag2 = 0, uint drag3 = 0)
		{
			uint wco = 0;
			if (drag0 > 0 || drag1 > 0 || drag2 > 0 || drag3 > 0) wco = CurrentProfile.Id;
			var res = Model.SlvsCalculate(out var msg, drag0, drag1, drag2, drag3, wco);

			if (res != SlvsResultType.SLVS_RESULT_OKAY)
			{
				MessageBox.Show(msg);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Escape first undoes the step in progress for the current regime. In AddContour, if more
		/// than one point is left, the mode stays and the preview is refreshed; in every other case
		/// the regime returns to Selection. Enter and Space close an open contour and then return
		/// to Selection from any mode.
		/// </summary>
		internal void OnKeyDown(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
					if (ProfileRegim == ProfileRegim.AddContour)
					{
						RemoveLastPointFromContour();
					}
					if (ProfileRegim == ProfileRegim.AddCircle)
					{
						RemoveLastCircleContour();
						draggedEntity = null;
					}
					if (ProfileRegim == ProfileRegim.AddSegmentByPoints)
					{
						RemoveLastSegment();
						draggedEntity = null;
					}
					if (ProfileRegim == ProfileRegim.AddRectangle)
					{
						RemoveLastRectangleContour();
						draggedEntity = null;
					}
					if (ProfileRegim == ProfileRegim.AddContour &&
						_creatingContour != null &&
						_creatingContour.Points.Count > 1)
					{
						OnMouseMove(new Point(CurrentPosition.X, CurrentPosition.Y), null, null);
					}
					else
					{
						ProfileRegim = ProfileRegim.Selection;
					}
					UpdateView();
					break;
				case Key.Enter:
				case Key.Space:
					if (ProfileRegim == ProfileRegim.AddContour)
					{
						FinishContour();
						UpdateView();
					}
					ProfileRegim = ProfileRegim.Selection;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The finished contour stays in the profile; only the construction state and every preview
		/// child are cleared.
		/// </summary>
		private void FinishContour()
		{
			_creatingContour = null;
			_previewModel.Children.Clear();

			_previewVisualLines = null;
			ProfileRegim = ProfileRegim.Selection;
		}

		private void RemoveLastCircleContour()
		{
			if (ProfileRegim == ProfileRegim.AddCircle)
			{
				// draggedEntity is set only while a new circle is still being sized, that is,
				// between its first and second click.
				if (draggedEntity != null)
				{
					// This relies on the circle being the newest entity. It removes the circle's
					// contour, the circle, its radius entity and then its centre point, as one undo step.
					var lastCir = CurrentProfile.Entities.LastOrDefault();
					if (lastCir.EType == EntityType.Circle)
					{
						var ptt = CurrentProfile.Entities
							.Where(e => e.EType == EntityType.Point && e.Id == lastCir.Center)
							.Single();
						Model.UndoRedoBeginBatch();
						CurrentProfile.Contours.Remove(CurrentProfile.GetContoursForEntity(lastCir.Id).Single());
						CurrentProfile.Entities.Remove(lastCir);
						CurrentProfile.Entities.Remove(CurrentProfile.GetEntity(lastCir.Radius));
						if (ptt != null)
						{
							CurrentProfile.Entities.Remove(ptt);
						}
						Model.UndoRedoEndBatch();
					}
				}
			}
		}
		/// <summary>
		/// Only when the newest entity is a segment, which holds while the first click's segment is
		/// still being dragged; DeleteSegment removes it from the profile.
		/// </summary>
		private void RemoveLastSegment()
		{
			if (ProfileRegim == ProfileRegim.AddSegmentByPoints)
			{
				if (draggedEntity != null)
				{
					var lastSeg = CurrentProfile.Entities.LastOrDefault();
					if (lastSeg.EType == EntityType.Segment)
					{
						CurrentProfile.DeleteSegment(lastSeg.Id);
					}
				}
			}
		}
		private void RemoveLastRectangleContour()
		{
			if (ProfileRegim == ProfileRegim.AddRectangle)
			{
				if (draggedEntity != null)
				{
					// The rectangle being drawn is the newest contour. Its side constraints, the
					// contour, its sides and then its corners go; a corner shared with other
					// geometry is refused by DeletePoint and stays. The batch makes it one undo step.
					Model.UndoRedoBeginBatch();
					var newRect = CurrentProfile.Contours.LastOrDefault();
					var sides = newRect.Entities.ToArray();
					var corners = newRect.Points.ToArray();
					foreach (var c in sides.SelectMany(s => CurrentProfile.GetConstraintsForEntity(s)).ToList())
						CurrentProfile.DeleteConstraint(c.Id);
					CurrentProfile.DeleteContour(newRect.Id);
					foreach (var s in sides) CurrentProfile.DeleteSegment(s);
					foreach (var p in corners) CurrentProfile.DeletePoint(p);
					Model.UndoRedoEndBatch();
				}
			}
		}

		/// <summary>
		/// This drops the last point and last segment of the contour being built. If the contour
		/// then lists a single segment, that segment is removed from the profile and the contour too.
		/// </summary>
		private void RemoveLastPointFromContour()
		{
			if (_creatingContour != null &&
				_creatingContour.Points.Count > 1)
			{
				var lastPt = _creatingContour.Points[_creatingContour.Points.Count - 1];
				var lastSg = _creatingContour.Entities[_creatingContour.Entities.Count - 1];
				_creatingContour.Points.RemoveAt(_creatingContour.Points.Count - 1);

				var ptt = CurrentProfile.Entities
					.Where(e => e.EType == EntityType.Point && e.Id == lastPt)
					.FirstOrDefault();
				var sgg = CurrentProfile.Entities
					.Where(e => e.EType == EntityType.Segment && e.Id == lastSg)
					.FirstOrDefault();
				if (ptt != null)
				{
					CurrentProfile.Entities.Remove(ptt);
				}
				if (sgg != null)
				{
					CurrentProfile.Entities.Remove(sgg);
				}

				if (_creatingContour.Entities.Count == 1)
				{
					lastSg = _creatingContour.Entities[_creatingContour.Entities.Count - 1];
					sgg = CurrentProfile.Entities
					.Where(e => e.EType == EntityType.Segment && e.Id == lastSg)
					.FirstOrDefault();
					if (sgg != null)
					{
						CurrentProfile.Entities.Remove(sgg);
						_creatingContour.Entities.Remove(lastSg);
					}
				}
			}
			// The preview is trimmed at indices Count-2 and Count-3; with 6 points, indices 4 and
			// 3 go, leaving the original 0, 1, 2 and 5. Index 0 is never removed. The move that
			// follows rebuilds the rubber band from the contour.
			if (_previewVisualLines != null && _previewVisualLines.Points.Count > 3)
			{
				var all = _previewVisualLines.Points.Count - 2;
				var last = _previewVisualLines.Points.Count - 4;
				for (var i = all; i > last; i--)
				{
					if (i > 0)
						_previewVisualLines.Points.RemoveAt(i);
				}
				OnMouseMove(new Point(x: CurrentPosition.X, y: CurrentPosition.Y), null, null);
			}
			// Once only the first point is left, the contour is taken out of Contours and
			// FinishContour resets the construction state and the mode.
			if (_creatingContour != null)
			{
				if (_creatingContour.Points.Count == 1)
				{
					CurrentProfile.Contours.Remove(_creatingContour);
					FinishContour();
				}
			}
		}

		#region View

		private void UpdateViewExecute()
		{
			UpdateView();
		}

		/// <summary>
		/// Smoothness 16 is set before the section definition is taken, so the definition is built
		/// with it. Both visuals are added to Objects only once. Characteristics are re-announced
		/// only in Selection mode, since each read of AssemblyCharacteristics recomputes them.
		/// CurrentProfile must not be null here.
		/// </summary>
		private void UpdateView()
		{
			CurrentProfile.CurrentSmothness = 16;
			_sectionsVisual.Definition = CurrentProfile.GetSectionDefinition();
			if (!Objects.Contains(_sectionsVisual)) Objects.Add(_sectionsVisual);

			_assemblyVisual.Profile = CurrentProfile;
			_assemblyVisual.UpdateVisual();
			if (!Objects.Contains(_assemblyVisual)) Objects.Add(_assemblyVisual);

			if (ProfileRegim == ProfileRegim.Selection)
				RaisePropertyChanged(nameof(AssemblyCharacteristics));
			RaisePropertyChanged(nameof(SelectedNode));
		}

		/// <summary>
		/// Recomputed from CurrentProfile on every read; nothing is cached.
		/// </summary>
		public SecParamContainerWr AssemblyCharacteristics => ProfileWrGeometry.GetGeometryProperties(CurrentProfile);

		#endregion View

		#region Commands

		/// <summary>
		/// Always executable; it publishes the current regime through SetProfileRegimEvent.
		/// </summary>
		[Browsable(false)]
		public ICommand SelectCommand { get; }

		private bool CanSelectCommandExecute(object p) => true;

		private void OnSelectCommandExecuted(object p)
		{
			_ea.GetEvent<SetProfileRegimEvent>().Publish(ProfileRegim);
		}

		/// <summary>
		/// Takes the action type as text, which AddActionCommandExecute parses as an integer.
		/// </summary>
		public DelegateCommand<string> AddActionCommand { get; private set; }

		public ICommand AddPointCommand { get; }

		private bool CanAddPointCommandExecute(object p) => true;

		private void OnAddPointCommandExecuted(object p)
		{
		}

		#endregion Commands
	}

}
