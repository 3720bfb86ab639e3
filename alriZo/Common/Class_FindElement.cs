/*
 * Helpers that walk the WPF visual tree to find an element of a given type. Three methods climb
 * from an element through its visual parents and test the element itself first, while FindChild
 * searches downward depth-first. They differ in how they match: VisualUpwardSearch needs the exact
 * type, whereas the others also accept subclasses.
 */
using System.Windows;
using System.Windows.Media;

namespace alriZo.Common
{
    public class Class_FindElement
    {
        /// <summary>
        /// 根据<Source>向上查找可视化元素<T>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // GetType() is compared exactly, so a subclass of T does not stop the walk. The result
            // is typed as DependencyObject and is null when no ancestor matches.
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source;
        }

        public static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                // The do-while tests current before moving up, so current itself is returned when
                // it is already a T.
                if (current is T)
                {
                    return (T)current;
                }

                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);

            return null;
        }

        /// <summary>
        /// 获取某对象的父级可视化对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;

            while (parent != null)
            {
                T correctlyTyped = parent as T;

                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                // The cast to UIElement ends the walk with null as soon as a parent is not a
                // UIElement, even if a T exists above it.
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            return null;
        }

        /// <summary>
        /// 获取某类型的子级对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;

            T foundChild = null;

            //获取元素中子对象的数目
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            // Children are visited in index order, and each non-matching child's whole subtree is
            // searched before its next sibling. The parent itself is never tested, and the
            // children of a matching element are not searched.
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                T childType = child as T;

                if (childType == null)
                {
                    foundChild = FindChild<T>(child);

                    if (foundChild != null)
                    {
                        break;
                    }
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
    }
}
