/*
 * Builds the root of the profile tree: the constructor adds eight child nodes, each given the same
 * profile wrapper and dialog service, and the caption is the wrapper's own text.
 */
using BIT.Core.UI.ViewModels;
using BIT.Sec.App.Wrapper;
using Prism.Services.Dialogs;
using System.ComponentModel;

namespace BIT.Sec.UI.ViewModels
{
    /// <summary>
    /// Root node of the tree: the profile, with one container node for each kind of its items.
    /// </summary>
    public class SecProfileVN : ViewNodeBase
    {
        /// <summary>
        /// Used here only for the caption; each child keeps its own reference to the profile.
        /// </summary>
        private readonly SecProfileWr _profile;

        public SecProfileVN(SecProfileWr profile, IDialogService dialogService)
        {
            _profile = profile;
            Children.Add(new SecParamContainerVN(profile, dialogService));
            Children.Add(new SecMaterialContainerVN(profile, dialogService));
            Children.Add(new SecGeometryVN(profile, dialogService));
            Children.Add(new SecContourContainerVN(profile, dialogService));
            Children.Add(new SecConstraintContainerVN(profile, dialogService));
            Children.Add(new SecConjContainerVN(profile, dialogService));
            Children.Add(new SecBevelContainerVN(profile, dialogService));
            Children.Add(new SecActionContainerVN(profile, dialogService));
        }

        /// <summary>
        /// PropertyGrid skips members marked this way, so the caption gets no row there.
        /// </summary>
        [Browsable(false)]
        public override string Caption => _profile.ToString();
    }
}
