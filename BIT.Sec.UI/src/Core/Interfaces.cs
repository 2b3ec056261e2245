namespace BIT.Core.UI.Interfaces
{
    // The namespace of the UI interfaces; SecActionVN imports it and uses none yet.
}
