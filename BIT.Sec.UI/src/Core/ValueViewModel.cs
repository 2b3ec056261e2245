namespace BIT.Core.UI
{
    /// <summary>
    /// An item chosen by its Id from a list.
    /// </summary>
    public class ValueViewModel
    {
        public uint Id { get; set; }
    }
}
