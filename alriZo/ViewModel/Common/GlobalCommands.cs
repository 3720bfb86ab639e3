/*
 * Keeps separate static registries for download, update, delete and remove commands.
 * CommandGroup<TGroup> gets its own static list for each closed generic type, and each sealed
 * subclass passes itself as TGroup, so the four groups never share entries. Registering ignores
 * duplicates, and both register and unregister lock the group's list.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace alriZo.ViewModel.Common
{
    /// <summary>
    /// 全局命令：选中项的下载、更新、删除、移除命令在选中时登记，取消选中时注销
    /// </summary>
    public static class GlobalCommands
    {
        /// <summary>
        /// 一组登记的命令，每个派生类各有一份
        /// </summary>
        public abstract class CommandGroup<TGroup>
        {
            /// <summary>
            /// A static field in a generic class exists once per type argument, so DownloadCommands
            /// and UpdateCommands each hold their own list.
            /// </summary>
            private static readonly List<ICommand> _commands = new List<ICommand>();

            /// <summary>
            /// 登记命令
            /// </summary>
            public static void RegisterCommand(ICommand command)
            {
                lock (_commands)
                {
                    // Contains uses the command's equality, which is by reference unless
                    // overridden. A command registered twice is kept once, so a single Unregister
                    // removes it.
                    if (!_commands.Contains(command))
                        _commands.Add(command);
                }
            }

            /// <summary>
            /// 注销命令
            /// </summary>
            public static void UnregisterCommand(ICommand command)
            {
                lock (_commands)
                {
                    _commands.Remove(command);
                }
            }
        }

        /// <summary>
        /// 下载命令
        /// </summary>
        public sealed class DownloadCommands : CommandGroup<DownloadCommands> { }

        /// <summary>
        /// 更新命令
        /// </summary>
        public sealed class UpdateCommands : CommandGroup<UpdateCommands> { }

        /// <summary>
        /// 删除命令
        /// </summary>
        public sealed class DeleteCommands : CommandGroup<DeleteCommands> { }

        /// <summary>
        /// 移除命令
        /// </summary>
        public sealed class RemoveCommands : CommandGroup<RemoveCommands> { }
    }
}
