/*
 * Keeps two resource pack lists, D and F, both held in ResourcePackList, and changes them only by
 * passing the change to the WPF application dispatcher at Background priority. Every public method
 * catches any exception thrown while dispatching or changing a list and returns false; otherwise
 * it returns true. RemoveDResourcePack can move a finished pack from the D list into the F list,
 * and CreateResourcePack simply forwards to AddDResourcePack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace alriZo.Model.FilesInfo
{
    public class Class_FGResourcePackManage
    {
        /// <summary>
        /// Shared by every method here, which all edit its DResourcePackList or FResourcePackList
        /// inside a dispatcher delegate.
        /// </summary>
        public Class_FGResourcePackList ResourcePackList = new Class_FGResourcePackList();

        /// <summary>
        /// Its result reflects only whether this outer Invoke threw; the bool returned by
        /// AddDResourcePack is discarded.
        /// </summary>
        public Boolean CreateResourcePack(Class_FGResourcePack varOFGResourcePack)
        {
            try
            {
                // Dispatcher.Invoke waits until the delegate has run, so the caller sees the list
                // already changed when this returns.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,               
                    new Action(delegate
                    {
                        AddDResourcePack(varOFGResourcePack);
                    }));
            }
            catch
            {
                return false;
            }
            return true;
        }

        public Boolean AddDResourcePack(Class_FGResourcePack varOResourcePack)
        {
            try
            {
                // If Application.Current is null, this line throws, and the catch turns that into
                // a false result.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,               
                    new Action(delegate
                    {
                        ResourcePackList.DResourcePackList.Add(varOResourcePack);
                    }));
            }
            catch
            {
                return false;
            }
            return true;
        }

        public Boolean AddFResourcePack(Class_FGResourcePack varOResourcePack)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,               
                    new Action(delegate
                    {
                        ResourcePackList.FResourcePackList.Add(varOResourcePack);
                    }));
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes only the first pack whose id and version both match, and with varBIsFinish set
        /// it first appends that pack to the F list. If nothing matches, no list changes and true
        /// is still returned.
        /// </summary>
        public Boolean RemoveDResourcePack(String varStrResourcePackId, String varStrResourcePackVersion, Boolean varBIsFinish)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,               
                    new Action(delegate
                    {
                        // The query is lazy and runs against the live D list during the foreach
                        // below.
                        IEnumerable<Class_FGResourcePack> varTResult =
                            (from DResourcePack in ResourcePackList.DResourcePackList
                             where DResourcePack.StrResourcePack_Id == varStrResourcePackId && DResourcePack.StrResourcePack_Version == varStrResourcePackVersion
                             select DResourcePack);
                        foreach (Class_FGResourcePack currentOResourcePack in varTResult)
                        {
                            // The pack goes into the F list before it leaves the D list, so it is
                            // still held by at least one list at every step.
                            if (varBIsFinish) AddFResourcePack(currentOResourcePack);
                            ResourcePackList.DResourcePackList.Remove(currentOResourcePack);
                            // Leaving the loop right after Remove avoids advancing the query over
                            // a list changed mid-enumeration, and it limits removal to one match.
                            break;
                        }
                    }));
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matches on id alone, so the first F entry with that id is removed whatever its version.
        /// </summary>
        public Boolean RemoveFResourcePack(String varStrResourcePackId)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,               
                    new Action(delegate
                    {
                        IEnumerable<Class_FGResourcePack> varTResult =
                            (from FResourcePack in ResourcePackList.FResourcePackList
                             where FResourcePack.StrResourcePack_Id == varStrResourcePackId
                             select FResourcePack);
                        foreach (Class_FGResourcePack currentOResourcePack in varTResult)
                        {
                            ResourcePackList.FResourcePackList.Remove(currentOResourcePack);
                            break;
                        }
                    }));
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empties only the D list; finished packs in the F list stay.
        /// </summary>
        public Boolean ClearDResourcePackList()
        {
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                    new Action(delegate
                    {
                        ResourcePackList.DResourcePackList.Clear();
                    }));
            }
            catch
            {
                return false;
            }
            return true;
        }

        public Boolean ClearFResourcePackList()
        {
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                    new Action(delegate
                    {
                        ResourcePackList.FResourcePackList.Clear();
                    }));
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
