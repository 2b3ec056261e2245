/*
 * Extension helpers over lists of solver parameters. They append parameter values and resolve
 * point coordinates from parameter ids, with each lookup requiring exactly one match.
 */
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Params;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIT.Sec.Domain.Services
{
    public static class ParamHelper
    {
        public static void AddRange(this List<Models.SlvsParam> @params, IEnumerable<IParamValue> source)
        {
            foreach(var p in source)
            {
                // Each source value is wrapped in a new SlvsParam and appended in source order.
                @params.Add(new Models.SlvsParam(p));
            }
        }

        public static double GetParamValue(this IEnumerable<Models.SlvsParam> @params, uint ParamId)
        {
            // An id with no match, or with duplicates, throws from Single.
            return @params.Where(p => p.Id == ParamId).Single().Value;
        }

        public static IPoint GetPointByXYParams(this IEnumerable<Models.SlvsParam> @params, uint xId, uint yId)
        {
            return new Point(@params.GetParamValue(xId), @params.GetParamValue(yId));
        }

        public static IPoint GetPointByParamPoint(this IEnumerable<Models.SlvsParam> @params, IParamPoint pt)
        {
            return @params.GetPointByXYParams(pt.X, pt.Y);
        }
    }
}
