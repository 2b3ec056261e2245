/*
 * Draws a 2D sketch profile as Helix 3D visuals and keeps a map from the pickable visuals back to
 * the profile entities they stand for. Each rebuild clears all children and both maps, then adds
 * the parts in a fixed order. When auxiliary geometry is on, it adds non-system segments, then
 * circles, then points, each with its constraint symbols and name label. It then adds the
 * dimension constraints. In Section mode, with nothing being dragged, it adds a triangulated fill
 * of the section contour. GetEntity, GetEntities, GetEntityName and SelectVisual read the map
 * filled by a rebuild. DraggedEntity cuts a rebuild down to the geometry plus the dimensions
 * anchored on the dragged entity.
 */
using BIT.Core.App.Sections;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using BIT.Core.UI.ModelVisual2D;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain.Models;
using BIT.Sec.UI.Events;
using HelixToolkit.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using TriangleNet.Topology;

namespace BIT.Sec.UI.SecVisual
{
    /// <summary>
    /// Представление профиля.
    /// </summary>
    public class SecProfileVisual : ModelVisual2DBase
    {
        /// <summary>
        /// Зависимое свойство профиля.
        /// </summary>
        public static readonly DependencyProperty ProfileProperty =
            DependencyProperty.RegisterAttached("Profile", typeof(SecProfileWr), typeof(SecProfileVisual), new UIPropertyMetadata(new SecProfileWr(1, 1, "Профиль 1"), GeometryChanged));

        /// <summary>
        /// Показывать ли вспомогательную геометрию.
        /// </summary>
        public static readonly DependencyProperty IsAuxiliaryShowProperty =
            DependencyProperty.RegisterAttached("IsAuxiliaryShow", typeof(bool), typeof(SecProfileVisual), new UIPropertyMetadata(true, GeometryChanged));

        /// <summary>
        /// Слой точек.
        /// </summary>
        private readonly LayerVisual2D _pointLayer;

        /// <summary>
        /// Слой линий.
        /// </summary>
        private readonly LayerVisual2D _lineLayer;

        /// <summary>
        /// Слой текстов.
        /// </summary>
        private readonly LayerVisual2D _textLayer;

        /// <summary>
        /// Слой контуров.
        /// </summary>
        private readonly LayerVisual2D _contourLayer;

        /// <summary>
        /// Слой ограничений.
        /// </summary>
        private readonly LayerVisual2D _constraintLayer;

        /// <summary>
        /// Материал засечек.
        /// </summary>
        private readonly Material _serifMaterial = MaterialHelper.CreateImageMaterial(new BitmapImage(new Uri("pack://application:,,,/BIT.Section;component/Views/Resources/serif.png")), 1, true);

        /// <summary>
        /// Словарь видимых объектов и сущностей.
        /// </summary>
        private readonly Dictionary<Visual3D, SecEntityWr> _visualEntities = new();

        /// <summary>
        /// Словарь видимых объектов и ограничений.
        /// </summary>
        private readonly Dictionary<Visual3D, SecConstraintWr> _visualConstrants = new();

        /// <summary>
        /// Шрифт текста.
        /// </summary>
        private readonly FontFamily _fontFamily;

        /// <summary>
        /// Кисть текста.
        /// </summary>
        private readonly SolidColorBrush _fontBrush;

        /// <summary>
        /// Шрифт ограничений.
        /// </summary>
        private readonly FontFamily _constraintFontFamily;

        /// <summary>
        /// Кисть ограничений.
        /// </summary>
        private readonly SolidColorBrush _constraintFontBrush;

        /// <summary>
        /// Перетаскиваемая сущность.
        /// </summary>
        public SecEntityWr? DraggedEntity;

        /// <summary>
        /// Режим профиля.
        /// </summary>
        private ProfileRegim _Regim;

        /// <summary>
        /// Режим профиля.
        /// </summary>
        public ProfileRegim Regim
        {
            get => _Regim;
            set
            {
                // Rebuilds only on a real change, so assigning the current mode again costs
                // nothing.
                if (value != _Regim)
                {
                    _Regim = value;
                    UpdateVisual();
                }
            }
        }

        /// <summary>
        /// Представление профиля.
        /// </summary>
        public SecProfileVisual()
        {
            // Each layer's Offset sets its depth: text +0.000001, points, lines and constraints
            // -0.000001, contour 0. The text and constraint offsets are also passed as DepthOffset
            // to the billboard labels built later.
            _pointLayer = new LayerVisual2D()
            {
                Size = 6,
                GeometryColor = Color.FromRgb(200, 160, 120),
                HightlightedSize = 10,
                SelectedColor = Colors.Blue,
                HightlightedColor = Color.FromRgb(200, 160, 120),
                Offset = -0.000001,
                Name = "Point"
            };
            _lineLayer = new LayerVisual2D()
            {
                Size = 2,
                GeometryColor = Color.FromRgb(200, 160, 120),
                HightlightedSize = 4,
                SelectedColor = Colors.Blue,
                HightlightedColor = Color.FromRgb(200, 160, 120),
                Offset = -0.000001,
                Name = "Line"
            };
            _textLayer = new LayerVisual2D()
            {
                Size = 4,
                FontSize = 18,
                FontName = "GOST type A",
                GeometryColor = Colors.DarkGray,
                HightlightedSize = 8,
                SelectedColor = Colors.Black,
                HightlightedColor = Colors.Black,
                Offset = 0.000001,
                Name = "Text"
            };
            _contourLayer = new LayerVisual2D()
            {
                Size = 2,
                GeometryColor = Colors.Black,
                Offset = 0
            };
            _constraintLayer = new LayerVisual2D()
            {
                Size = 2,
                FontSize = 18,
                FontName = "GOST type A",
                GeometryColor = Colors.LightGray,
                HightlightedSize = 4,
                SelectedColor = Colors.DarkGray,
                HightlightedColor = Colors.DarkGray,
                Offset = -0.000001,
                Name = "Constraint"
            };

            // The font and brush objects are built once from the layer settings. Later changes to
            // a layer's FontName or GeometryColor do not reach labels made with these cached
            // objects.
            _fontFamily = new FontFamily(_textLayer.FontName);
            _fontBrush = new SolidColorBrush(_textLayer.GeometryColor);

            _constraintFontFamily = new FontFamily(_constraintLayer.FontName);
            _constraintFontBrush = new SolidColorBrush(_constraintLayer.GeometryColor);

            // Registers all five layers with the base class; AddChildren calls below pass one of
            // these same instances.
            Layers.Add(_pointLayer);
            Layers.Add(_lineLayer);
            Layers.Add(_textLayer);
            Layers.Add(_contourLayer);
            Layers.Add(_constraintLayer);

            // The first build uses whatever Profile holds at this point, which is the dependency
            // property's default value unless a value was already set.
            UpdateVisual();
        }

        /// <summary>
        /// Профиль.
        /// </summary>
        public SecProfileWr Profile
        {
            get => (SecProfileWr)GetValue(ProfileProperty);
            set => SetValue(ProfileProperty, value);
        }

        /// <summary>
        /// Показывать ли вспомогательную геометрию?
        /// </summary>
        public bool IsAuxiliaryShow
        {
            get => (bool)GetValue(IsAuxiliaryShowProperty);
            set => SetValue(IsAuxiliaryShowProperty, value);
        }

        /// <summary>
        /// Обновить визуал.
        /// </summary>
        public void UpdateVisual()
        {
            // Goes straight to the full rebuild; no incremental update exists, so every call
            // clears and recreates all children.
            CreateVisual();
        }

        /// <summary>
        /// Получить сущность.
        /// </summary>
        /// <param name="visual">Представление.</param>
        public SecEntityWr? GetEntity(Visual3D visual)
        {
            // Returns null for any visual this class never registered. That covers fills, serif
            // billboards, constraint symbols, name labels and dimension lines. Only point handles,
            // segment and circle lines, and dimension label texts are registered.
            if (_visualEntities.ContainsKey(visual))
                return _visualEntities[visual];
            else
                return null;
        }

        /// <summary>
        /// Получить сущности.
        /// </summary>
        /// <param name="visuals">Представления.</param>
        public SecEntityWr[] GetEntities(Visual3D[] visuals)
        {
            // The result follows the map's enumeration order, not the order of the visuals
            // argument. Visuals without an entry are dropped, so the array can be shorter than the
            // input.
            return _visualEntities.Where(el => visuals.Contains(el.Key)).Select(e => e.Value).ToArray();
        }

        /// <summary>
        /// Raises the geometry changed event.
        /// </summary> 
        public void RaiseGeometryChanged()
        {
            OnGeometryChanged();
        }

        /// <summary>
        /// Создать визуал.
        /// </summary>
        protected override void CreateVisual()
        {
            // With no profile the method returns before clearing, so the children from the
            // previous build stay on screen.
            if (Profile == null) return;

            // Clears the maps together with the children, so that no visual from an earlier build
            // still resolves to an entity.
            _visualEntities.Clear();
            _visualConstrants.Clear();
            Children.Clear();

            try
            {
                // Both the profile's own flag and this control's IsAuxiliaryShow must be true.
                // Turning off either one hides all sketch entities and their symbols and labels,
                // but not the dimensions below.
                if (Profile.IsAuxiliaryShow && IsAuxiliaryShow)
                {
                    // The query is lazy and runs three times, once per type. That gives the add
                    // order: segments, then circles, then points last.
                    var entities = Profile.Entities.Where(e => !e.IsSystem);
                    foreach (var entitys in entities.Where(e => e.EType == EntityType.Segment))
                    {
                        AddSegment(entitys);
                    }
                    foreach (var entitys in entities.Where(e => e.EType == EntityType.Circle))
                    {
                        AddCircle(entitys);
                    }
                    foreach (var entitys in entities.Where(e => e.EType == EntityType.Point))
                    {
                        AddPoint(entitys);
                    }
                }
                // Dimensions are drawn even when auxiliary geometry is hidden. Only constraints
                // whose type is in the profile's DimentionConstraints list and that are not system
                // constraints pass.
                foreach (var dm in Profile.Constraints.Constraints.Where(c => Profile.DimentionConstraints.Contains(c.CType) && !c.IsSystem))
                {
                    AddDimConstraint(dm);
                }
                // The section fill appears only in Section mode, and is left out while an entity
                // is being dragged.
                if (DraggedEntity == null && Regim == ProfileRegim.Section)
                {
                    AddBrushes();
                }
            }
            catch (Exception ex)
            {
                // Any exception in the build shows its message and stops. The visuals added before
                // the failure stay, and later parts such as the fill are skipped.
                MessageBox.Show(ex.Message);
                return;
            }

#pragma warning disable CS8618 // Поле, не допускающее значения NULL, должно содержать допустимое значение, не равное NULL, при выходе из конструктора. Рассмотрите возможность добавления модификатора "required" или объявления значения, допускающего значения NULL.
        }

        /// <summary>
        /// Добавить заливки.
        /// </summary>
        private void AddBrushes()
        {
            // Triangulates the profile's section definition. A null mesh ends the method with
            // nothing added.
            SectionDefinition contour = Profile.GetSectionDefinition();
            var mm = new Model3DGroup();
            var mesh = TriangleService.ToMesh(contour, 0);
            if (mesh == null) return;
            // Receives the triangle edges from CreateFace. It is shown only when IsAuxiliaryShow
            // is true, and only if a face was built.
            var ln = new LinesVisual3D();
            var face = CreateFace(mesh, ln);

            if (face != null)
            {
                mm.Children.Add(face);
                Children.Add(new ModelVisual3D() { Content = mm });
                if (ln != null && IsAuxiliaryShow)
                    Children.Add(ln);
            }
        }

        /// <summary>
        /// Создать грань из триангулированной сетки.
        /// </summary>
        /// <param name="mesh">Триангулированная сетка.</param>
        private static GeometryModel3D? CreateFace(TriangleNet.Mesh mesh, LinesVisual3D ln)
        {
            // A null mesh or one with no triangles gives null, and AddBrushes then adds neither
            // the fill nor the edge lines.
            if(mesh == null) return null;
            if (mesh.Triangles.Count < 1) return null;

            var face = new GeometryModel3D();
            var mb = new MeshBuilder(false, false, false);

            ln.Color = Colors.OrangeRed;

            foreach (var triangle in mesh.Triangles)
            {
                // Every vertex is placed at z = -10. The face is moved another -1 below, to z =
                // -11, while the edge lines stay at -10 and so lie just above the fill.
                Point3D v0 = new(triangle.GetVertex(0).X, triangle.GetVertex(0).Y, -10);
                Point3D v1 = new(triangle.GetVertex(1).X, triangle.GetVertex(1).Y, -10);
                Point3D v2 = new(triangle.GetVertex(2).X, triangle.GetVertex(2).Y, -10);

                mb.AddTriangle(v0, v1, v2);

                // The six points give three separate segments per triangle, v0-v1, v1-v2 and
                // v2-v0. An edge shared by two triangles is added twice.
                ln.Points.Add(v0);
                ln.Points.Add(v1);
                ln.Points.Add(v1);
                ln.Points.Add(v2);
                ln.Points.Add(v2);
                ln.Points.Add(v0);
            }

            var color = Colors.LightGray;
            // The mesh is frozen when converted. The colour and the 0.05 value are fixed here, not
            // taken from any layer.
            face.Geometry = mb.ToMesh(true);
            face.Material = MaterialHelper.CreateMaterial(color, 0.05);
            // Gives the -1 shift in z on top of the -10 in the vertices.
            face.Transform = new TranslateTransform3D(0, 0, -1);
            return face;
        }

        /// <summary>
        /// Создать грань из списка точек.
        /// </summary>
        /// <param name="points">Точки.</param>
        /// <returns></returns>
        private static GeometryModel3D? CreateFace(IList<Point3D> points)
        {
            // Builds one polygon face from the given points. Unlike the mesh overload, it does not
            // freeze the geometry and applies no transform, so the face stays at the z of its
            // points.
            if (points == null) return null;
            var face = new GeometryModel3D();
            var mb = new MeshBuilder(false, false, false);

            mb.AddPolygon(points);
            face.Geometry = mb.ToMesh(false);
            face.Material = MaterialHelper.CreateMaterial(Colors.LightGray, 0.05);
            return face;
        }

        /// <summary>
        /// Показать дополнительную геометрию (размер, ограничения).
        /// </summary>
        private void ShowAdditionGeometry(SecEntityWr entity)
        {
            // No labels while dragging, so a drag redraw only moves the geometry.
            if (DraggedEntity != null) return;

            if (entity.EType == EntityType.Point)
            {
                var point = entity;
                var sv = point.Name;
                // For entities flagged IsOther the label text is empty instead of the entity name.
                if (point.IsOther)
                {
                    sv = "";
                }

                var padding = new Thickness(3);
                // The label sits at the point's solved coordinates, read from the profile by
                // entity Id.
                var p0 = new Point3D(Profile.GetX(point.Id), Profile.GetY(point.Id), 0);
                try
                {
                    var text = new BillboardTextVisual3D
                    {
                        Foreground = _fontBrush,
                        FontSize = _textLayer.FontSize,
                        Height = _textLayer.FontSize,
                        Padding = padding,
                        FontFamily = _fontFamily,
                        FontWeight = FontWeights.Normal,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        DepthOffset = _textLayer.Offset,
                        Position = p0,
                        Text = sv
                    };
                    text.IsRendering = false;

                    // Any exception while building the label is swallowed, so that entity simply
                    // has no name label.
                    AddChildren(text, _textLayer);
                }
                catch (Exception)
                {

                }
            }

            if (entity.EType == EntityType.Segment)
            {
                var line = entity;
                var sv = line.Name;
                var padding = new Thickness(3);
                var p0 = new Point3D(Profile.GetX(line.Point0), Profile.GetY(line.Point0), 0);
                var p1 = new Point3D(Profile.GetX(line.Point1), Profile.GetY(line.Point1), 0);
                // The label goes at the segment midpoint; for example, (0,0) and (4,2) give (2,1).
                var mp = new Point3D(0.5 * (p0.X + p1.X), 0.5 * (p0.Y + p1.Y), 0);

                try
                {
                    var text = new BillboardTextVisual3D
                    {
                        Foreground = _fontBrush,
                        FontSize = _textLayer.FontSize,
                        Height = _textLayer.FontSize,
                        Padding = padding,
                        FontFamily = _fontFamily,
                        FontWeight = FontWeights.Normal,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        DepthOffset = _textLayer.Offset,
                        Position = mp,
                        Text = sv
                    };
                    text.IsRendering = false;
                    AddChildren(text, _textLayer);
                }
                catch (Exception)
                {

                }
            }

            if (entity.EType == EntityType.Circle)
            {
                var circle = entity;
                var sv = circle.Name;

                var p0 = new Point3D(Profile.GetX(circle.Center), Profile.GetY(circle.Center), 0);
                // Single throws when the radius entity or its parameter is missing or duplicated.
                // These lookups sit outside the try, so the exception reaches CreateVisual's catch
                // and stops the build.
                var dist = Profile.Entities.Where(p => p.Id == circle.Radius).Single();
                var param = Profile.SlvsParams.Where(p => p.Id == dist.Param0).Single();
                // The label is raised by half the parameter value above the centre; for example,
                // centre (10,5) and value 4 give (10,7).
                var p1 = new Point3D(p0.X, p0.Y + param.Value / 2, 0);
                var padding = new Thickness(3);

                try
                {
                    var text = new BillboardTextVisual3D
                    {
                        Foreground = _fontBrush,
                        FontSize = _textLayer.FontSize,
                        Height = _textLayer.FontSize,
                        Padding = padding,
                        FontFamily = _fontFamily,
                        FontWeight = FontWeights.Normal,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        DepthOffset = _textLayer.Offset,
                        Position = p1,
                        Text = sv
                    };
                    AddChildren(text, _textLayer);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Получить символ ограничения.
        /// </summary>
        /// <param name="type">Тип ограничения.</param>
        private string GetConstraintSymbol(ConstraintType type)
        {
            switch (type)
            {
                // Some types share a symbol: Eq_Angle and XProj_Pt_Distance both show "⊶".
                // Unlisted types show "?".
                case ConstraintType.Points_Coincident:
                    return "⨀";
                case ConstraintType.Pt_Pt_Distance:
                    return "⧟";
                case ConstraintType.Pt_On_Line:
                    return "∙-";
                case ConstraintType.Perpendicular:
                    return "⊥";
                case ConstraintType.Eq_Length_Lines:
                    return "=";
                case ConstraintType.Eq_Length_Pt_Line_Distance:
                    return "⊜";
                case ConstraintType.Eq_Pt_Line_Distances:
                    return "⊛";
                case ConstraintType.Eq_Angle:
                    return "⊶";
                case ConstraintType.Symmetric:
                    return "⦥";
                case ConstraintType.Symmetric_Horizontal:
                    return "⧃";
                case ConstraintType.Symmetric_Vertical:
                    return "⦵";
                case ConstraintType.Symmetric_Line:
                    return "⌽";
                case ConstraintType.Horizontal:
                    return "H";
                case ConstraintType.Vertical:
                    return "V";
                case ConstraintType.Diameter:
                    return "∅";
                case ConstraintType.Parallel:
                    return "⧂";
                case ConstraintType.Angle:
                    return "∠";
                case ConstraintType.XProj_Pt_Distance:
                    return "⊶";
                case ConstraintType.Eq_Radius:
                    return "⩍";
                default:
                    return "?";
            }
        }

        /// <summary>
        /// Добавить ограничения.
        /// </summary>
        /// <param name="entity">Сущность.</param>
        /// <param name="position">Позиция.</param>
        protected void AddConstraints(SecEntityWr entity, Point3D position)
        {
            // Constraint symbols are also left out while dragging.
            if (DraggedEntity != null) return;
            // The sequence is enumerated again by each Count() call below.
            var constraints = Profile.GetConstraints(entity);

            try
            {
                int i = 1;
                foreach (var constraint in constraints)
                {
                    // Dimensional and system constraints are skipped here; dimensions are drawn by
                    // AddDimConstraint instead.
                    if (!Profile.DimentionConstraints.Contains(constraint.CType) && !constraint.IsSystem)
                    {
                        var c = GetConstraintSymbol(constraint.CType);

                        // i counts only the symbols actually shown. Odd i goes to the right of the
                        // anchor and even i to the left, so symbols alternate sides.
                        var hor = (((i + 2) % 2) > 0) ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                        // The last symbol is centred when the total count is odd. That total
                        // includes the constraints filtered out above, so a filtered constraint
                        // can change which symbol gets centred.
                        if (constraints.Count() == i && constraints.Count() % 2 == 1)
                            hor = HorizontalAlignment.Center;

                        // The symbols stack outward in pairs. With a font size of 18, symbols 1
                        // and 2 get padding 2, 3 and 4 get 20, and 5 and 6 get 38.
                        var ind = (i - 1) / 2;
                        var padding = new Thickness(2 + ind * _constraintLayer.FontSize);
                        // Only shown symbols advance i, which keeps the left/right and padding
                        // order dense.
                        i++;

                        var text = new BillboardTextVisual3D
                        {
                            Foreground = _constraintFontBrush,
                            FontSize = _constraintLayer.FontSize,
                            Height = _constraintLayer.FontSize,
                            Padding = padding,
                            FontFamily = _constraintFontFamily,
                            FontWeight = FontWeights.Bold,
                            HorizontalAlignment = hor,
                            VerticalAlignment = VerticalAlignment.Top,
                            DepthOffset = _constraintLayer.Offset,
                            Position = position,
                            Text = c
                        };
                        AddChildren(text, _constraintLayer);
                    }
                }
            }
            catch
            {
                // A failure is only written to the console. The symbols added before it stay, and
                // the rest of the build goes on.
                Console.WriteLine("Что-то пошло не так при отображении ограничений");
            }
        }

        /// <summary>
        /// Получить точки для отображения размеров.
        /// </summary>
        /// <param name="p1">Координаты первой точки, задающей линию.</param>
        /// <param name="p2">Координаты второй точки, задающей линию.</param>
        /// <param name="p0">Координаты точки, которую необходимо опустить на линию.</param>
        /// <param name="p3">Координаты первой точки, ограничивающей размер.</param>
        /// <param name="p4">Координаты второй точки, ограничивающей размер.</param>
        public static void GetDimPoints(Point3D p1, Point3D p2, Point3D p0, out Point3D p3, out Point3D p4)
        {
            // Projects the two ends of a dimension onto the line through p0 that runs parallel to
            // p1-p2; p3 and p4 are where extension lines from p1 and p2 end.
            var x1 = p1.X; var y1 = p1.Y;
            var x2 = p2.X; var y2 = p2.Y;
            var x0 = p0.X; var y0 = p0.Y;

            double x3, y3, x4, y4;

            // A vertical line, checked by exact equality, keeps y1 and y2 and takes x0. For
            // example, p1 (1,0), p2 (1,5) and p0 (4,2) give p3 (4,0) and p4 (4,5).
            if (x1.Equals(x2) && !y1.Equals(y2))
            {
                x3 = x0; y3 = y1;
                x4 = x0; y4 = y2;
            }
            else if (!x1.Equals(x2) && y1.Equals(y2))
            {
                // A horizontal line keeps x1 and x2 and takes y0. For example, p1 (0,1), p2 (6,1)
                // and p0 (3,4) give p3 (0,4) and p4 (6,4).
                x3 = x1; y3 = y0;
                x4 = x2; y4 = y0;
            }
            else
            {
                // Any other direction, including lines that are only almost axis-aligned, ends up
                // here because the tests above use exact equality.
                var angle = Math.Atan2(y2 - y1, x2 - x1);
                GeometryService.LineCanonicalCoef(x1, y1, x2, y2, out double A, out double B, out double C);

                // d is p0's signed distance to the line. Its sign follows the coefficient
                // convention of LineCanonicalCoef.
                var d = (A * x0 + B * y0 + C) / Math.Sqrt(A * A + B * B);

                // (sin θ, −cos θ) is a unit normal of the line, so both ends move by |d| along the
                // same normal and the gap between them stays the same.
                x3 = x1 + d * Math.Sin(angle); y3 = y1 - d * Math.Cos(angle);
                x4 = x2 + d * Math.Sin(angle); y4 = y2 - d * Math.Cos(angle);
            }
            p3 = new Point3D(x3, y3, 0);
            p4 = new Point3D(x4, y4, 0);
        }

        /// <summary>
        /// Добавить размерное ограничение.
        /// </summary>
        /// <param name="constr">Ограничение.</param>
        protected void AddDimConstraint(SecConstraintWr constr)
        {
            // During a drag only dimensions whose label anchor (Other) is the dragged entity are
            // redrawn; all others are omitted.
            if (DraggedEntity != null && constr.Other != DraggedEntity.Id) return;


            if (constr.CType == ConstraintType.Pt_Pt_Distance 
                || constr.CType == ConstraintType.XProj_Pt_Distance
                || constr.CType == ConstraintType.YProj_Pt_Distance)
            {
                var pointA = constr.PointA;
                var pointB = constr.PointB;
                var other = constr.Other;
                var value = constr.Value;

                // Single throws on a missing or duplicated parameter or entity. These lookups sit
                // outside the try, so CreateVisual's catch stops the whole build.
                var param = Profile.UserParams.Params.Where(p => p.Id == value).Single();
                var entity = Profile.Entities.Where(e => e.Id == other).Single();
                var lineColor = _constraintLayer.GeometryColor;
                var lineThickness = _constraintLayer.Size;
                var constrLine = new LinesVisual3D { Color = lineColor, Thickness = lineThickness };
                // Other is read as a point: its coordinates are where the value label sits, and
                // they fix where the dimension line runs.
                var pointa = new Point3D(Profile.GetX(pointA), Profile.GetY(pointA), 0);
                var pointb = new Point3D(Profile.GetX(pointB), Profile.GetY(pointB), 0);
                var pointc = new Point3D(Profile.GetX(other), Profile.GetY(other), 0);
                // dima and dimb are always assigned by exactly one of the three branches below,
                // because only Pt_Pt_Distance, XProj_Pt_Distance and YProj_Pt_Distance reach this block.
                Point3D dima = default, dimb = default;

                if (constr.CType == ConstraintType.Pt_Pt_Distance)
                {
                    GetDimPoints(pointa, pointb, pointc, out dima, out dimb);
                }

                var va = VerticalAlignment.Center;
                var ha = HorizontalAlignment.Center;

                // XProj_Pt_Distance puts the dimension line at the label's height, pointc.Y, between
                // the x values of both points. The text is aligned to the bottom.
                if (constr.CType == ConstraintType.XProj_Pt_Distance)
                {
                    dima = new Point3D(pointa.X, pointc.Y, 0);
                    dimb = new Point3D(pointb.X, pointc.Y, 0);
                    va = VerticalAlignment.Bottom;
                }

                // YProj_Pt_Distance puts the dimension line at the label's x, pointc.X, between the y
                // values of both points.
                if (constr.CType == ConstraintType.YProj_Pt_Distance)
                {
                    dima = new Point3D(pointc.X, pointa.Y, 0);
                    dimb = new Point3D(pointc.X, pointb.Y, 0);
                }

                // Four separate segments: from A to its dimension end, from there to the label,
                // from the label to B's dimension end, and back to B. The dimension line therefore
                // passes through the label.
                constrLine.Points.Add(pointa);
                constrLine.Points.Add(dima);
                constrLine.Points.Add(dima);
                constrLine.Points.Add(pointc);
                constrLine.Points.Add(pointc);
                constrLine.Points.Add(dimb);
                constrLine.Points.Add(dimb);
                constrLine.Points.Add(pointb);

                AddChildren(constrLine, _lineLayer);

                // The label shows the user parameter's name and current value, not the measured
                // distance.
                var psn = $"{param.Name} = {param.Value}";


                var padding = new Thickness(1);

                try
                {
                    // Serif images of 13 × 13 mark both dimension ends. They are not registered in
                    // the map, so clicking them resolves to no entity.
                    var m0 = new BillboardVisual3D { Position = dima, Material = _serifMaterial, DepthOffset = -0.001, Width = 13, Height = 13 };
                    Children.Add(m0);
                    var m1 = new BillboardVisual3D { Position = dimb, Material = _serifMaterial, DepthOffset = -0.001, Width = 13, Height = 13 };
                    Children.Add(m1);
                    var text = new BillboardTextVisual3D
                    {
                        Foreground = _fontBrush,
                        FontSize = _textLayer.FontSize,
                        Height = _textLayer.FontSize,
                        Padding = padding,
                        FontFamily = _fontFamily,
                        FontWeight = FontWeights.Normal,
                        HorizontalAlignment = ha,
                        VerticalAlignment = va,
                        DepthOffset = _textLayer.Offset,
                        Position = pointc,
                        Text = psn
                    };
                    AddChildren(text, _textLayer);
                    // The label maps to the anchor entity, so picking the text selects or names
                    // that entity.
                    _visualEntities.Add(text, entity);
                }
                catch (Exception)
                {
                    Console.WriteLine("Что-то пошло не так при отображении ограничений");
                }

            }

            if (constr.CType == ConstraintType.Diameter)
            {
                // EntityA is the circle or arc, Other is the label anchor, and Value is the user
                // parameter Id that holds the shown diameter.
                var entityA = constr.EntityA;
                var entityOther = constr.Other;
                var value = constr.Value;

                var arc = Profile.Entities.Where(e => e.Id == entityA).Single();
                var dim = Profile.UserParams.Params.Where(p => p.Id == value).Single();
                var other = Profile.Entities.Where(e => e.Id == entityOther).Single();

                var pointAId = arc.Center;
                var seg = Profile.Entities.Where(e => e.Id == arc.Radius).Single();
                // The first solver parameter of the radius entity sets how far the line reaches
                // from the centre to each side.
                var sval = Profile.GetSlvsParamValue(seg.Param0);
                var lineColor = _constraintLayer.GeometryColor;
                var lineThickness = _constraintLayer.Size;
                var constrLine = new LinesVisual3D { Color = lineColor, Thickness = lineThickness };

                var pointA = new Point3D(Profile.GetX(pointAId), Profile.GetY(pointAId), 0);
                var pointB = new Point3D(Profile.GetX(entityOther), Profile.GetY(entityOther), 0);

                // The line runs from the centre toward the label, so it turns as the label is
                // moved.
                var angle = Math.Atan2(pointB.Y - pointA.Y, pointB.X - pointA.X);

                // With centre (0,0), label (10,0) and sval 3, pa2 is (3,0) and pointA becomes
                // (-3,0). The segments are then (-3,0)-(3,0) and (3,0)-(10,0).
                var pa2 = new Point3D(pointA.X + sval * Math.Cos(angle), pointA.Y + sval * Math.Sin(angle), 0);

                // pointA is reassigned after pa2 is computed from the centre; swapping these two
                // lines would shift pa2.
                pointA = new Point3D(pointA.X - sval * Math.Cos(angle), pointA.Y - sval * Math.Sin(angle), 0);

                constrLine.Points.Add(pointA); constrLine.Points.Add(pa2);
                constrLine.Points.Add(pa2); constrLine.Points.Add(pointB);

                AddChildren(constrLine, _lineLayer);

                var psn = $"{dim.Name} = {dim.Value}";

                var padding = new Thickness(3);

                try
                {
                    var m0 = new BillboardVisual3D { Position = pointA, Material = _serifMaterial, DepthOffset = -0.001, Width = 13, Height = 13 };
                    Children.Add(m0);
                    var m1 = new BillboardVisual3D { Position = pa2, Material = _serifMaterial, DepthOffset = -0.001, Width = 13, Height = 13 };
                    Children.Add(m1);

                    var text = new BillboardTextVisual3D
                    {
                        Foreground = _fontBrush,
                        FontSize = _textLayer.FontSize,
                        Height = _textLayer.FontSize,
                        Padding = padding,
                        FontFamily = _fontFamily,
                        FontWeight = FontWeights.Normal,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DepthOffset = _textLayer.Offset,
                        Position = pointB,
                        Text = psn
                    };
                    AddChildren(text, _textLayer);
                    // The label maps to the anchor entity. Exceptions in this block are ignored,
                    // so the serifs may be drawn without their label.
                    _visualEntities.Add(text, other);
                }
                catch (Exception)
                {

                }

            }

            if (constr.CType == ConstraintType.Angle)
            {

                // An angle dimension is just a label, with no lines or serifs. These lookups are
                // not in a try, so a failure ends the whole build.
                var dim = Profile.GetUserParam(constr.Value);
                Point3D pt = new(Profile.GetX(constr.Other), Profile.GetY(constr.Other), 0);
                // Unlike the other dimensions, this format has no spaces around "=".
                var psn = $"{dim.Name}={dim.Value}";
                var padding = new Thickness(3);
                var text = new BillboardTextVisual3D
                {
                    Foreground = _fontBrush,
                    FontSize = _textLayer.FontSize,
                    Height = _textLayer.FontSize,
                    Padding = padding,
                    FontFamily = _fontFamily,
                    FontWeight = FontWeights.Normal,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    DepthOffset = _textLayer.Offset,
                    Position = pt,
                    Text = psn
                };
                AddChildren(text, _textLayer);
                // Maps the label to the anchor entity, as for the distance and diameter labels.
                _visualEntities.Add(text, Profile.GetEntity(constr.Other));
            }
        }

        /// <summary>
        /// Добавить точку.
        /// </summary>
        /// <param name="point">Точка.</param>
        protected void AddPoint(SecEntityWr point)
        {
            // IsOther points get nothing: no handle, symbols or label, and no map entry.
            if (point.IsOther) return;

            Color pointColor = _pointLayer.GeometryColor;
            double pointSize = _pointLayer.Size;
            var sigHandle = new PointsVisual3D { Size = pointSize, Color = pointColor };

            var sigP = new Point3D(Profile.GetX(point.Id), Profile.GetY(point.Id), 0);
            sigHandle.Points.Add(sigP);
            // Registering the handle is what makes the point selectable and findable by GetEntity.
            _visualEntities.Add(sigHandle, point);

            AddChildren(sigHandle, _pointLayer);

            // Constraint symbols anchor on the point itself; the name label comes after them.
            AddConstraints(point, sigP);
            ShowAdditionGeometry(point);
        }

        /// <summary>
        /// Добавить отрезок.
        /// </summary>
        /// <param name="segment">Отрезок.</param>
        protected void AddSegment(SecEntityWr segment)
        {
            // IsOther segments are skipped entirely, as for points.
            if (segment.IsOther) return;

            var lineColor = _lineLayer.GeometryColor;
            var lineThickness = _lineLayer.Size;
            var cellHandle = new LinesVisual3D { Thickness = lineThickness, Color = lineColor };

            var p1 = new Point3D(Profile.GetX(segment.Point0), Profile.GetY(segment.Point0), 0);
            var p2 = new Point3D(Profile.GetX(segment.Point1), Profile.GetY(segment.Point1), 0);

            // The midpoint anchors the constraint symbols, matching where ShowAdditionGeometry
            // puts the name.
            var mid = new Point3D(0.5 * (p1.X + p2.X), 0.5 * (p1.Y + p2.Y), 0);

            // Two points give exactly one line segment in LinesVisual3D.
            cellHandle.Points.Add(p1);
            cellHandle.Points.Add(p2);

            _visualEntities.Add(cellHandle, segment);

            AddChildren(cellHandle, _lineLayer);
            AddConstraints(segment, mid);
            ShowAdditionGeometry(segment);
        }

        /// <summary>
        /// Добавить окружность.
        /// </summary>
        /// <param name="circle">Окружность.</param>
        protected void AddCircle(SecEntityWr circle)
        {
            if (circle.IsOther) return;

            var lineColor = _lineLayer.GeometryColor;
            var lineThickness = _lineLayer.Size;
            var cellHandle = new LinesVisual3D { Thickness = lineThickness, Color = lineColor };


            var p1 = new Point3D(Profile.GetX(circle.Center), Profile.GetY(circle.Center), 0);
            // The radius entity and its first solver parameter are found by Id. Single throws when
            // either is missing or duplicated, and CreateVisual's catch then stops the build.
            var dist = Profile.Entities.Where(p => p.Id == circle.Radius).Single();
            var r = Profile.SlvsParams.Where(p => p.Id == dist.Param0).Single();
            // Approximates the circle with a 32-vertex contour, using the parameter value as the
            // radius.
            var c = new CircleContour(p1.X, p1.Y, r.Value, 32);
            var contour = c.ToList();
            for (int i = 0; i < c.Count(); i++)
            {
                // Wraps the last index to 0: with 32 vertices, i = 31 gives i1 = 0, which closes
                // the loop. c.Count() enumerates again on every pass.
                var i1 = (i == c.Count() - 1) ? 0 : i + 1;
                cellHandle.Points.Add(new(contour[i].X, contour[i].Y, 0));
                cellHandle.Points.Add(new(contour[i1].X, contour[i1].Y, 0));
            }

            _visualEntities.Add(cellHandle, circle);

            AddChildren(cellHandle, _lineLayer);
            // Circle constraint symbols anchor on the centre.
            AddConstraints(circle, p1);
            ShowAdditionGeometry(circle);
        }

        /// <summary>
        /// Выделить представление.
        /// </summary>
        /// <param name="visual">Представление.</param>
        public override void SelectVisual(Visual3D visual)
        {
            // Visuals that are not in the map, such as serifs, symbols or the fill, are quietly
            // ignored, so only entity handles and dimension labels can be selected.
            if (_visualEntities.ContainsKey(visual))
                base.SelectVisual(visual);
        }

        /// <summary>
        /// Подсветить представление.
        /// </summary>
        /// <param name="visual">Представление.</param>
        public override void HighlightVisual(Visual3D visual)
        {
            base.HighlightVisual(visual);
        }

        /// <summary>
        /// Получить имя сущности.
        /// </summary>
        /// <param name="visual">Представление.</param>
        public string GetEntityName(Visual3D visual)
        {
            // Unmapped visuals fall back to their ToString() text, so callers always get a
            // non-null string.
            if (_visualEntities.ContainsKey(visual))
                return _visualEntities[visual].Name;
            else
                return visual.ToString();
        }

    }
}
