/*
 * Each concrete command stores the item to delete from its constructor and maps Delete onto the
 * matching SecProfileWr call by that item's Id, or by a group number. The shared Execute keeps the
 * returned flag in Result. Constructor argument order differs between classes: action, bevel and
 * conjunction take the profile first; constraint, contour and entity take the model first; group
 * takes its number last.
 */
using BIT.Sec.App.Wrapper;
using Prism.Services.Dialogs;

namespace BIT.Sec.UI.Commands
{
    /// <summary>
    /// Deletes one item of the profile; an item that others use stays, and the user is told so.
    /// </summary>
    public abstract class PrfDeleteCommand : PrfBaseCommand
    {
        /// <summary>
        /// False until the first Execute, then overwritten on every run, so it reflects only the
        /// last call; callers read it after Execute to learn whether the item went.
        /// </summary>
        public bool Result;

        protected PrfDeleteCommand(SecProfileWr profile, IDialogService dialogService) : base(profile, dialogService)
        {
        }

        protected abstract bool Delete();

        public override void Execute(object parameter)
        {
            // Delete runs before any message, so the message is shown only after the profile has
            // returned false.
            Result = Delete();
            if (!Result)
                ShowCannotDeleteMessage();
        }
    }

    public class PrfDeleteActionCommand : PrfDeleteCommand
    {
        private readonly SecActionWr _model;

        public PrfDeleteActionCommand(SecProfileWr profile, SecActionWr model, IDialogService dialogService) : base(profile, dialogService) => _model = model;

        /// <summary>
        /// Only the wrapper's Id reaches the profile; the same holds for the other model-based
        /// commands below.
        /// </summary>
        protected override bool Delete() => _profile.DeleteAction(_model.Id);
    }

    public class PrfDeleteBevelCommand : PrfDeleteCommand
    {
        private readonly SecBevelWr _model;

        public PrfDeleteBevelCommand(SecProfileWr profile, SecBevelWr model, IDialogService dialogService) : base(profile, dialogService) => _model = model;

        protected override bool Delete() => _profile.DeleteBevel(_model.Id);
    }

    public class PrfDeleteConjCommand : PrfDeleteCommand
    {
        private readonly SecConjunctionWr _model;

        public PrfDeleteConjCommand(SecProfileWr profile, SecConjunctionWr model, IDialogService dialogService) : base(profile, dialogService) => _model = model;

        protected override bool Delete() => _profile.DeleteConjunction(_model.Id);
    }

    public class PrfDeleteConstraintCommand : PrfDeleteCommand
    {
        private readonly SecConstraintWr _model;

        public PrfDeleteConstraintCommand(SecConstraintWr model, SecProfileWr profile, IDialogService dialogService) : base(profile, dialogService) => _model = model;

        protected override bool Delete() => _profile.DeleteConstraint(_model.Id);
    }

    public class PrfDeleteContourCommand : PrfDeleteCommand
    {
        private readonly SecContourWr _model;

        public PrfDeleteContourCommand(SecContourWr model, SecProfileWr profile, IDialogService dialogService) : base(profile, dialogService) => _model = model;

        protected override bool Delete() => _profile.DeleteContour(_model.Id);
    }

    public class PrfDeleteEntityCommand : PrfDeleteCommand
    {
        private readonly SecEntityWr _model;

        public PrfDeleteEntityCommand(SecEntityWr model, SecProfileWr profile, IDialogService dialogService) : base(profile, dialogService) => _model = model;

        protected override bool Delete() => _profile.DeleteEntity(_model.Id);
    }

    /// <summary>
    /// Works on a group number rather than a wrapper, so it needs no model object.
    /// </summary>
    public class PrfDeleteGroupCommand : PrfDeleteCommand
    {
        private readonly uint _group;

        public PrfDeleteGroupCommand(SecProfileWr profile, IDialogService dialogService, uint group) : base(profile, dialogService) => _group = group;

        protected override bool Delete() => _profile.DeleteGroup(_group);
    }
}
