/*
 * Turns a profile wrapper into a solver definition by feeding its parameters, then its entities,
 * then its constraints into a Slvs builder in that order. The builder's output is then copied into
 * the inherited Params, Entities and Constraints. Constraint values are not stored on the
 * constraints; they are looked up among the profile's user parameters.
 */
using BIT.Core.Domain.Slvs;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain.Models;
using System;
using System.Linq;

namespace BIT.Sec.App.SlvsSolver
{
  public class SlvsSecProfileDefinition : SlvsBaseDefinition
  {
    private SecProfileWr _profile;

    public SlvsSecProfileDefinition(SecProfileWr profile)
    {
      _profile = profile ?? throw new ArgumentNullException("profile");
    }



    public override void GenerateSlvsDefinition(uint startGroupIncrement)
    {
      // The start group is the lowest entity group plus the increment; groups 3, 5 and 7 with
      // increment 10 give 13.
      this.StartDefinitionGroup = startGroupIncrement + _profile.Entities.Min(e => e.Group);

      var slvs = new Slvs(this);

      //Добавление параметров
      foreach (var param in _profile.SlvsParams)
        slvs.AddParam(param.Id, param.Group, param.Value);

      //Добавление геометрии
      foreach (var e in _profile.Entities)
      {
        // Entities flagged as other are never passed to the solver.
        if (e.IsOther)
          continue;
        switch (e.EType)
        {
          case EntityType.Point:
            slvs.AddPoint2d(e.Id, e.Group, 0, e.Param0, e.Param1);
            break;
          case EntityType.Normal:
            slvs.AddNormal2d(e.Id, e.Group, 0);
            break;
          case EntityType.Distance:
            slvs.AddDistance(e.Id, e.Group, 0, e.Param0);
            break;
          case EntityType.Segment:
            slvs.AddLineSegment(e.Id, e.Group, 0, e.Point0, e.Point1);
            break;
          case EntityType.Circle:
            slvs.AddCircle(e.Id, e.Group, 0, e.Point0, 0, e.Distance);
            break;
          case EntityType.Arc:
            slvs.AddArcOfCircle(e.Id, e.Group, 0, 0, e.Point0, e.Point1, e.Point2);
            break;
        }
      }

      //Добавление ограничений.
      foreach (var con in _profile.Constraints.Constraints)
      {
        // con.Value is used as a user parameter id; with no match the value stays 0, and with
        // duplicate ids the first match wins.
        var value = 0d;
        var pVal = _profile.UserParams.Params.Where(p => p.Id == con.Value).FirstOrDefault();
        if (pVal != null)
          value = pVal.Value;

        var cType = (int)con.CType;
        // Codes above 200000 are shifted down by 100000, so 200005 becomes 100005, while 200000
        // itself is passed unchanged.
        if (cType > 200000)
          cType -= 100000;

        slvs.AddConstraint(con.Id, con.Group, cType, 0, value, con.PointA, con.PointB, con.EntityA, con.EntityB);
      }

      var res = slvs.GetData();
      Params = res.Params;
      Entities = res.Entities;
      Constraints = res.Constraints;
    }
  }
}
