using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Zenvelia.SDK.UI
{
    /// <summary>
    /// Walks the visual tree of the views.
    /// </summary>
    public static class ControlSupport
    {
        /// <summary>
        /// The nearest ancestor of type T with the given x:Name, or null.
        /// </summary>
        public static T FindParent<T>(DependencyObject child, string parentName) where T : FrameworkElement
        {
            var parent = GetParent(child);
            while (parent != null)
            {
                if (parent is T found && found.Name == parentName)
                    return found;
                parent = GetParent(parent);
            }
            return null;
        }

        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>
        /// The visual parent, or the logical one before the control is rendered.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject child)
        {
            var parent = child is Visual ? VisualTreeHelper.GetParent(child) : null;
            return parent ?? LogicalTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Every descendant of type T, through the logical tree, so content not yet rendered is
        /// found too.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is DependencyObject dependencyObject)
                {
                    if (dependencyObject is T found)
                        yield return found;
                    foreach (var descendant in dependencyObject.FindChildren<T>())
                        yield return descendant;
                }
            }
        }
    }
}
