using System.Windows.Controls;

namespace BIT.Sec.UI.Views
{
    /// <summary>
    /// The dialog "ParamDialogView": the properties of the object it edits, with OK and Cancel.
    /// </summary>
    public partial class ParamDialogView : UserControl
    {
        public ParamDialogView()
        {
            InitializeComponent();
        }
    }
}
