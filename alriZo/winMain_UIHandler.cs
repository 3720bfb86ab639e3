/*
 * Main window constructor that builds the window's XAML-defined content.
 */
using alriZo.Base;

namespace alriZo
{
    public partial class winMain : BaseWindows
    {
        public winMain()
        {
            InitializeComponent();
        }
    }
}
