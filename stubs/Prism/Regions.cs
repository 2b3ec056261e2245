// Stand-in for Prism.Regions (see Mvvm.cs): SecActionVN imports the namespace and uses nothing in it.
namespace Prism.Regions
{
}
