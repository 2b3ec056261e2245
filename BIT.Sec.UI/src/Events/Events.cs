using BIT.Core.Domain.Params;
using Prism.Commands;
using Prism.Events;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace BIT.Sec.UI.Events
{
    /// <summary>The menu's File/Edit commands; the payload is the command itself.</summary>
    public class NewCommandEvent : PubSubEvent<DelegateCommand> { }

    public class OpenCommandEvent : PubSubEvent<DelegateCommand> { }

    public class SaveCommandEvent : PubSubEvent<DelegateCommand> { }

    public class SaveAsCommandEvent : PubSubEvent<DelegateCommand> { }

    public class UndoCommandEvent : PubSubEvent<DelegateCommand> { }

    public class RedoCommandEvent : PubSubEvent<DelegateCommand> { }

    /// <summary>The editor's mode was chosen.</summary>
    public class SetProfileRegimEvent : PubSubEvent<ProfileRegim> { }

    /// <summary>Items picked in the drawing or the tree.</summary>
    public class TransferEntitiesToWhaitingEvent : PubSubEvent<IEnumerable<IParamBase>> { }

    /// <summary>What the current mode waits for, and what has been picked for it.</summary>
    public class TransferSelectedEntitiesFromWhaitingEvent : PubSubEvent<TransferParams> { }

    /// <summary>The pointer's position in model coordinates.</summary>
    public class MouseMoveEvent : PubSubEvent<Point3D> { }
}
