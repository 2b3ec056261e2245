namespace BIT.Core.Domain.Fem.Generators
{
    /// <summary>
    /// Girder shape: channel (CType), box (OType) or T-shaped (TType).
    /// </summary>
    public enum SectionType
    {
        CType,
        OType,
        TType
    }
}
