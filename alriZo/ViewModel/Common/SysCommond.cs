/*
 * Holds a WPF Window passed in as object and exposes a command that closes it. The constructor's
 * cast throws InvalidCastException for anything else, and the command is created on first read and
 * reused after that.
 */
using System;
using System.Windows;
using alriZo.ViewModel.Common;
using System.Windows.Input;
using alriZo.Common;
using MessageBox = System.Windows.MessageBox;
using alriZo.ViewModel.Local.Data;
using System.Windows.Controls;
namespace alriZo.ViewModel.Common
{
    public class SysCommond
    {
        private Window window { get; set; }
        private ICommand _CloseCommand = null;
        public SysCommond(Object window)
        {
            this.window = (Window)window;
        }
        public ICommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                    _CloseCommand = new RelayCommand<Object>(param => window.Close());
                return _CloseCommand;
            }
        }
    }
}
