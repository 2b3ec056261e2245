namespace BIT.Core.Domain.Fem.Generators
{
    /// <summary>
    /// What a check point checks: bending moment (M) or shear (Q).
    /// </summary>
    public enum StrengthType
    {
        M,
        Q
    }
}
