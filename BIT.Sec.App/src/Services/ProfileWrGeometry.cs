using BIT.Core.Domain;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BIT.Sec.App.Services
{
  public static class ProfileWrGeometry
  {
    /// <summary>
    /// Collects every single-argument public static method of this class that has a Description
    /// attribute, calls each through reflection and stores the result as a named parameter.
    /// </summary>
    public static SecParamContainerWr GetGeometryProperties(this SecProfileWr profile)
    {
      var paramContainer = new SecParamContainerWr();

      int oldSmothness = profile.CurrentSmothness;
      // Smoothness is raised to 256 while the properties are computed and put back afterwards, also
      // when a getter throws.
      profile.CurrentSmothness = 256;

      try
      {
        var methods = typeof(ProfileWrGeometry).GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
        foreach (var method in methods)
        {
          var prs = method.GetParameters();
          if (prs.Length == 1 && prs[0].ParameterType == typeof(SecProfileWr))
          {
            var dspName = method.GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>();
            var dspDesk = method.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>();
            if (dspDesk != null)
            {
              // Without a DisplayName the parameter name is the method name with "Get" removed, so
              // GetIx gives "Ix".
              string varName = dspName == null ? method.Name.Replace("Get", "") : dspName.DisplayName;
              string varDesc = dspDesk.Description;
              // The cast assumes each picked method returns double, and any method that fits the
              // filter is invoked.
              double varVal = (double)method.Invoke(null, new object[] { profile });
              paramContainer.AddParam(varName, varDesc, varVal.ToString(), true);
            }
          }
        }
      }
      finally
      {
        profile.CurrentSmothness = oldSmothness;
      }

      paramContainer.ReCalculate();

      return paramContainer;
    }

    /// <summary>
    /// Площадь
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns> 
    [Description("Площадь")]
    public static double GetA(this SecProfileWr profile)
    {
      return SectionService.GetA(profile);
    }

    /// <summary>
    /// Положение центра тяжести по глобальной оси Х
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Положение центра тяжести по глобальной оси Х")]
    public static double GetCx(this SecProfileWr profile)
    {
      return SectionService.GetCx(profile);
    }

    /// <summary>
    /// Положение центра тяжести по глобальной оси Y
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Положение центра тяжести по глобальной оси Y")]
    public static double GetCy(this SecProfileWr profile)
    {
      return SectionService.GetCy(profile);
    }

    /// <summary>
    /// Момент инерции относительно центральной оси X сечения
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Момент инерции относительно центральной оси X сечения")]
    public static double GetIx(this SecProfileWr profile)
    {
      return SectionService.GetIx(profile);
    }

    /// <summary>
    /// Момент инерции относительно центральной оси Y сечения
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Момент инерции относительно центральной оси Y сечения")]
    public static double GetIy(this SecProfileWr profile)
    {
      return SectionService.GetIy(profile);
    }

    /// <summary>
    /// Центробежный момент инерции относительно центра тяжести сечения
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Центробежный момент инерции относительно центра тяжести сечения")]
    public static double GetIxy(this SecProfileWr profile)
    {
      return SectionService.GetIxy(profile);
    }

    /// <summary>
    /// Максимальный момент инерции относительной главной оси сечения "v
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Максимальный момент инерции относительной главной оси сечения \"v\"")]
    public static double GetIv(this SecProfileWr profile)
    {
      return SectionService.GetIv(profile);
    }

    /// <summary>
    /// Минимальный момент инерции относительной главной оси сечения "u
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Минимальный момент инерции относительной главной оси сечения \"u\"")]
    public static double GetIu(this SecProfileWr profile)
    {
      return SectionService.GetIu(profile);
    }

    /// <summary>
    /// Угол наклона главной оси "v" сечения, момент инерции для которой максимален
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Угол наклона главной оси \"v\" сечения, момент инерции для которой максимален")]
    public static double GetAlfa_v(this SecProfileWr profile)
    {
      return SectionService.GetAlfa_v(profile);
    }

    /// <summary>
    /// Радиус инерции сечения относительной оси Х
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Радиус инерции сечения относительной оси Х")]
    public static double Getix(this SecProfileWr profile)
    {
      return SectionService.Getix(profile);
    }

    /// <summary>
    /// Радиус инерции сечения относительной оси Y
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Радиус инерции сечения относительной оси Y")]
    public static double Getiy(this SecProfileWr profile)
    {
      return SectionService.Getiy(profile);
    }

    /// <summary>
    /// Статический момент сечения относительно глобальной оси Х
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Статический момент сечения относительно глобальной оси Х")]
    public static double GetSx(this SecProfileWr profile)
    {
      return SectionService.GetSx(profile);
    }

    /// <summary>
    /// Статический момент сечения относительно глобальной оси Y
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Статический момент сечения относительно глобальной оси Y")]
    public static double GetSy(this SecProfileWr profile)
    {
      return SectionService.GetSy(profile);
    }

    /// <summary>
    /// Статический момент верхнего полусечения
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Статический момент верхнего полусечения")]
    public static double GetSxc1(this SecProfileWr profile)
    {
      return SectionService.GetSxc1(profile);
    }

    /// <summary>
    /// Статический момент нижнего полусечения
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Статический момент нижнего полусечения")]
    public static double GetSxc2(this SecProfileWr profile)
    {
      return SectionService.GetSxc2(profile);
    }

    /// <summary>
    /// Статический момент правого полусечения
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Статический момент правого полусечения")]
    public static double GetSyc1(this SecProfileWr profile)
    {
      return SectionService.GetSyc1(profile);
    }

    /// <summary>
    /// Статический момент левого полусечения
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Статический момент левого полусечения")]
    public static double GetSyc2(this SecProfileWr profile)
    {
      return SectionService.GetSyc2(profile);
    }

    /// <summary>
    /// Расстояние от центра тяжести сечения до наиболее удаленной верхней его точки
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Расстояние от центра тяжести сечения до наиболее удаленной верхней его точки")]
    public static double GetYtop(this SecProfileWr profile)
    {
      return SectionService.GetYtop(profile);
    }

    /// <summary>
    /// Расстояние от центра тяжести сечения до наиболее удаленной нижней его точки
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Расстояние от центра тяжести сечения до наиболее удаленной нижней его точки")]
    public static double GetYbot(this SecProfileWr profile)
    {
      return SectionService.GetYbot(profile);
    }

    /// <summary>
    /// Xmin
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Координата Xmin")]
    public static double GetXmin(this SecProfileWr profile)
    {
      return SectionService.GetXmin(profile);
    }

    /// <summary>
    /// Xmax
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Координата Xmax")]
    public static double GetXmax(this SecProfileWr profile)
    {
      return SectionService.GetXmax(profile);
    }

    /// <summary>
    /// Ymin
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Ордината Ymin")]
    public static double GetYmin(this SecProfileWr profile)
    {
      return SectionService.GetYmin(profile);
    }

    /// <summary>
    /// Ymax
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Ордината Ymax")]
    public static double GetYmax(this SecProfileWr profile)
    {
      return SectionService.GetYmax(profile);
    }

    /// <summary>
    /// W
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Полная ширина сечения")]
    public static double GetW(this SecProfileWr profile)
    {
      return SectionService.GetFullWidth(profile);
    }

    /// <summary>
    /// H
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Полная высота сечения")]
    public static double GetH(this SecProfileWr profile)
    {
      return SectionService.GetFullHeight(profile);
    }

    /// <summary>
    /// Момент инерции кручению
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    [Description("Момент инерции кручению")]
    public static double GetIt(this SecProfileWr profile)
    {
      // If the area equals the bounding box area W*H within 0.0001, the section is treated as a
      // solid rectangle and the closed-form rectangle value is used.
      double W = SectionService.GetFullWidth(profile);
      double H = SectionService.GetFullHeight(profile);
      if (DoubleService.IsZero(W * H - GetA(profile), 0.0001))
      {
        return SectionService.GetRectangleIkr(W, H);
      }

      // An empty profile gives 0 without running the finite-element solver.
      if (profile.Contours.Count < 1)
        return 0;

      var sLSettings = new Core.App.Sections.SolutionSettings(maximumArea: 0.01,
                                               stepSize: 0,
                                               minimumAngle: 30,
                                               externalWeldSize: 0,
                                               convert_smooth_proxy_contours: true,
                                               maximumError: 0.00001,
                                               maximum_nodes_number: 500)
      {
        ConformingDelaunay = false,
        MinimumAngle = 10,
        RunWarpingAnalysis = true,
        RunPlasticAnalysis = false
      };
      // Only these settings reach the solver, and they replace the ones built just above.
      sLSettings = new Core.App.Sections.SolutionSettings(maximumArea: 0.01,
                                              stepSize: 0,
                                              minimumAngle: 20,
                                              externalWeldSize: 0,
                                              convert_smooth_proxy_contours: true,
                                              maximumError: 0.00001,
                                              maximum_nodes_number: 1000);
      var secDef = profile.GetSectionDefinition().Copy();

      // The smallest side over all section parts sets the mesh scale.
      double min = secDef.Min(s => Math.Min(s.GetFullWidth(), s.GetFullHeight()));

      // The first try uses 150. Each failed try adds 40, and there are at most 40 tries.
      int areaIt = 150;
      int tryI = 40;
      int retTr = 1;


      int mx = areaIt;
      while (retTr <= tryI)
      {
        // The maximum element area is min² × 100 / mx, so with min = 10 and mx = 150 it is about
        // 66.7, and it gets finer on each retry.
        double pF = min * min;
        if (mx > 0)
          pF *= 100d / mx;
        sLSettings.MaximumArea = pF;
        try
        {
          // The elastic modulus of the first part is set to 1 so that j comes back as a purely
          // geometric value. This writes to the copy of the section definition.
          secDef[0].Material.Elastic_modulus = 1;
          var res = new Core.App.Sections.SectionSolver(secDef, sLSettings);
          var cR = res.Properties.j;

          // A j close to zero is treated as a failed mesh, and the loop retries with a finer one.
          if (DoubleService.IsZero(cR, 1e-8))
          {
            mx += 40;
            retTr += 1;
            continue;
          }

          return cR;
        }
        catch (SystemException)
        {
          mx += 40;
          retTr += 1;
          continue;
        }
      }
      // This is reached only when every try has given zero or thrown.
      throw new Exception("Не удалось вычислить момент инерции кручению за 20 итераций");
    }

    /// <summary>
    /// Проверка нахождения точки внутри профиля
    /// </summary>
    /// <param name="profile"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    public static bool IsPointInside(this SecProfileWr profile, IPoint point)
    {
      return SectionService.IsPointInside(profile, point);
    }


    /// <summary>
    /// Each of the transforms below is recorded as one undo step. A batch is opened only when none
    /// is already open, so a caller's batch takes it in.
    /// </summary>
    public static void MirrorX(this SecProfileWr profile, double y)
    {
      bool wasInBatch = profile.UndoRedoIsInBatch;
      if (!wasInBatch)
        profile.UndoRedoBeginBatch();
      SectionService.MirrorX(profile, y);
      if (!wasInBatch)
        profile.UndoRedoEndBatch();
    }

    public static void MirrorY(this SecProfileWr profile, double x)
    {
      bool wasInBatch = profile.UndoRedoIsInBatch;
      if (!wasInBatch)
        profile.UndoRedoBeginBatch();
      SectionService.MirrorY(profile, x);
      if (!wasInBatch)
        profile.UndoRedoEndBatch();
    }
    public static void Translate(this SecProfileWr profile, double deltaX, double deltaY)
    {
      bool wasInBatch = profile.UndoRedoIsInBatch;
      if (!wasInBatch)
        profile.UndoRedoBeginBatch();
      SectionService.Translate(profile, deltaX, deltaY);
      if (!wasInBatch)
        profile.UndoRedoEndBatch();
    }
    public static void Rotate(this SecProfileWr profile, IPoint startPoint, double angle)
    {
      bool wasInBatch = profile.UndoRedoIsInBatch;
      if (!wasInBatch)
        profile.UndoRedoBeginBatch();
      SectionService.Rotate(profile, startPoint, angle);
      if (!wasInBatch)
        profile.UndoRedoEndBatch();
    }

    /// <summary>
    /// Статический момент сечения относительно глобальной оси Х, проходящей через точку (0;у)
    /// </summary>
    /// <param name="profile"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static double GetSx(this SecProfileWr profile, double y)
    {
      return SectionService.GetSx(profile, y);
    }

    /// <summary>
    /// Статический момент сечения относительно глобальной оси Y, проходящей через точку (х; 0)
    /// </summary>
    /// <param name="profile"></param>
    /// <param name="x"></param>
    /// <returns></returns>
    public static double GetSy(this SecProfileWr profile, double x)
    {
      return SectionService.GetSy(profile, x);
    }
  }
}
