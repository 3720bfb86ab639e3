/*
 * Keeps a serializable ObservableCollection of Class_BGResourceChild items and changes it only
 * through the application's dispatcher, so adds and removes can be requested from any thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using alriZo.ViewModel.Common;

namespace alriZo.Model.FilesInfo
{
    [Serializable]
    public class Class_BGResourceChildList 
    {
        private System.Collections.ObjectModel.ObservableCollection<Class_BGResourceChild> bGResourceChildList = new ObservableCollection<Class_BGResourceChild>();
        public ObservableCollection<Class_BGResourceChild> BGResourceChildList
        {
            get { return bGResourceChildList; }
            // Assigning replaces the list object outright, and this class raises no notification
            // when that happens.
            set { bGResourceChildList = value; }
        }
        public void AddBGResourceChildList(Class_BGResourceChild varOBGResourceChild) 
        {
            try
            {
                // Invoke runs the add on the UI thread at Background priority and blocks the
                // caller until it finishes, so CollectionChanged is raised on the thread that owns
                // any bound views.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() => bGResourceChildList.Add(varOBGResourceChild)));
            }
            catch (Exception)
            {

                throw;
            }
        }

        public void RemoveBGResourceChildList(Class_BGResourceChild varOBGResourceChild)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() => bGResourceChildList.Remove(varOBGResourceChild)));
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
