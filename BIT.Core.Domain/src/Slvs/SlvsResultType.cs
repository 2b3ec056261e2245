using System.ComponentModel;

namespace BIT.Core.Domain.Slvs
{
    /// <summary>
    /// The result codes of Slvs_Solve. Success is spelled three ways by the callers; the three
    /// names are one value, so they carry the same description.
    /// </summary>
    public enum SlvsResultType
    {
        [Description("Решено")]
        SLVS_RESULT_OKAY = 0,
        [Description("Решено")]
        Ok = 0,
        [Description("Решено")]
        OK = 0,
        [Description("Противоречивые ограничения")]
        Inconsistent = 1,
        [Description("Решение не сходится")]
        DidntConverge = 2,
        [Description("Слишком много неизвестных")]
        TooManyUnknowns = 3
    }
}
