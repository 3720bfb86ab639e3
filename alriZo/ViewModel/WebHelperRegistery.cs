using System.Security.Cryptography.X509Certificates;
using System.Windows;
using alriZo.Common;
using alriZo.Servers;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using alriZo.Common.Helper;

namespace alriZo.ViewModel
{
    /// <summary>
    /// Registry for remapping parameterless DependencyProperty into DependencyProperty with value.
    /// </summary>
    public class WebHelperRegistery
    {
        /// <summary>
        /// Get the instance of actual  WebBrowserHelper from which we will remove DependencyProperty data
        /// </summary>
        /// <param name="d">Is DependencyObject that hold the attached property</param>
        /// <returns>Instance of current <see cref="WebBrowserHelper"/></returns>
        public static WebBrowserHelper GetHelperInstance(DependencyObject d)
        {
            // Returns null when no helper has been attached, because the property defaults to
            // null.
            return (WebBrowserHelper)d.GetValue(HelperInstanceProperty);
        }

        /// <summary>
        /// Set the instance of WebBrowserHelper that holds this function.
        /// </summary>
        /// <param name="d">Is DependencyObject that hold the attached property</param>
        /// <param name="value">Instance of remapped <see cref="WebBrowserHelper"/></param>
        public static void SetHelperInstance(DependencyObject d, WebBrowserHelper value)
        {
            d.SetValue(HelperInstanceProperty, value);
        }

        /// <summary>
        /// Registration of the new dependency attribute that are missing from XAML.
        /// </summary>
        public static readonly DependencyProperty HelperInstanceProperty =
            DependencyProperty.RegisterAttached("HelperInstance", typeof(WebBrowserHelper), typeof(WebHelperRegistery), new FrameworkPropertyMetadata(null));
    }
}
