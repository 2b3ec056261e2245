/*
 * Extension methods that find and change a profile's parameters, entities, contours and materials
 * by id, and build its section definition. The getters and SetUserParamValue scan linearly and
 * call Single, so a missing or duplicated id throws InvalidOperationException instead of returning
 * a default. Point coordinates take two steps: the point entity supplies a parameter id, and that
 * id is then read from SlvsParams.
 */
using System.Linq;
using BIT.Core.Domain.Params;
using BIT.Core.Domain.Sections;
using BIT.Sec.Domain.Models;

namespace BIT.Sec.Domain.Services
{
    /// <summary>
    /// Методы расширения для SecProfile
    /// </summary>
    public static class ProfileHelper
    {
        /// <summary>
        /// Получить значение параметра из Param
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="paramId"></param>
        /// <returns></returns>
        public static double GetUserParamValue(this SecProfile profile, uint paramId)
        {
            return profile.UserParams.Params.Where(p => p.Id == paramId).Single().Value;
        }


        public static void SetUserParamValue(this SecProfile profile, uint paramId, double value)
        {
            // Changes the SecParam object in place, which works because SecParam is a class; an id
            // that is absent or repeated throws.
            profile.UserParams.Params.Where(p => p.Id == paramId).Single().Value = value;
        }


        public static double GetSlvsParamValue(this SecProfile profile, uint paramId)
        {
            return profile.SlvsParams.Where(p => p.Id == paramId).Single().Value;
        }


        public static uint GetSlvsParamGroup(this SecProfile profile, uint paramId)
        {
            // An id of 0 returns group 0 without searching, so a zero id never throws; because
            // paramId is unsigned, this is just an equality test.
            if (paramId <= 0) return 0;
            return profile.SlvsParams.Where(p => p.Id == paramId).Single().Group;
        }


        public static void SetSlvsParamValue(this SecProfile profile, uint paramId, double value)
        {
            // Writes to the first matching item and stops, and an id that is not present leaves
            // the list unchanged without error. The copy, change and write-back steps are needed
            // because SlvsParam is a struct and the list returns items as copies.
            for (var i = 0; i < profile.SlvsParams.Count; i++)
            {
                if (profile.SlvsParams[i].Id != paramId) continue;
                var param = profile.SlvsParams[i];
                param.Value = value;
                profile.SlvsParams[i] = param;
                return;
            }
        }


        public static void SetSlvsParamGroup(this SecProfile profile, uint paramId, uint group)
        {
            for (var i = 0; i < profile.SlvsParams.Count; i++)
            {
                if (profile.SlvsParams[i].Id != paramId) continue;
                // Uses the same copy-and-write-back pattern as SetSlvsParamValue, changing Group
                // instead of Value.
                var param = profile.SlvsParams[i];
                param.Group = group;
                profile.SlvsParams[i] = param;
                return;
            }
        }


        public static double GetX(this SecProfile profile, uint point)
        {
            // Example: a Point entity with Id 5 and Param0 12 gives X = 12, and the result is the
            // Value of the SlvsParams item with Id 12; a non-point entity with Id 5 does not
            // match.
            return profile.GetSlvsParamValue(profile.Entities.Where(p => p.Id == point && p.EType == EntityType.Point)
                .Single().X);
        }


        public static double GetY(this SecProfile profile, uint point)
        {
            // Uses the same two-step lookup as GetX, but through Y, which reads Param1.
            return profile.GetSlvsParamValue(profile.Entities.Where(p => p.Id == point && p.EType == EntityType.Point)
                .Single().Y);
        }


        public static SecEntity GetEntity(this SecProfile profile, uint Id)
        {
            // Matches on Id alone, whatever the entity's EType.
            return profile.Entities.Where(e => e.Id == Id).Single();
        }

        public static SecContour GetContour(this SecProfile profile, uint Id)
        {
            return profile.Contours.Where(c => c.Id == Id).Single();
        }

        public static SecParam GetUserParam(this SecProfile profile, uint Id)
        {
            return profile.UserParams.Params.Where(p => p.Id == Id).Single();
        }


        public static SecMaterial GetMaterial(this SecProfile profile, uint Id)
        {
            return profile.Materials.Where(m => m.Id == Id).Single();
        }

        /// <summary>
        /// GetSectionDefinition
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="parser"></param>
        /// <param name="smothness"></param>
        /// <returns></returns>
        public static SectionDefinition GetSectionDefinition(this SecProfile profile, IParamParser parser, int smothness = 64)
        {
            // Builds a new generator on every call and passes false as the second argument of
            // GetSectionContours before wrapping the result in a SectionDefinition.
            var generator = new ContourGenerator(profile, parser);
            return new SectionDefinition(generator.GetSectionContours(smothness, false));
        }
    }
}
