/*
 * Page that runs a slide show of three images. A DispatcherTimer advances it every five seconds
 * while auto-play is checked, and the previous and next buttons step through it by hand. After the
 * page loads, the shared counter ctr holds the current slide and stays between 1 and 3, wrapping
 * in both directions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace alriZo
{
    /// <summary>
    /// windfzx.xaml 的交互逻辑
    /// </summary>
    public partial class windfzx : Page
    {
        DispatcherTimer timer;
        int ctr = 0;

        public delegate void AddwinEventHandler();
        public event AddwinEventHandler AddDFZXEvent;

        public windfzx()
        {
            this.InitializeComponent();

            timer = new DispatcherTimer();
            // TimeSpan(0, 0, 5) is five seconds; the timer is started in Window_Loaded, not here.
            timer.Interval = new TimeSpan(0, 0,5); 
            timer.Tick += new EventHandler(timer_Tick);
        }

        /// <summary>
        /// Invokes AddDFZXEvent when it has subscribers.
        /// </summary>
        public void RaiseEvent(EventArgs e)
        {
            if (this.AddDFZXEvent != null)
                this.AddDFZXEvent();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            ctr++;

            // Wraps forward: from slide 3 the counter becomes 4 and is reset to 1.
            if (ctr > 3)
            {
                ctr = 1;
            }
            PlaySlideShow(ctr);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            timer.IsEnabled = true;
            chkAutoPlay.IsChecked = true;
            btnPrevious.Visibility = Visibility.Hidden;
            btnNext.Visibility = Visibility.Hidden;
            ctr = 1;
            PlaySlideShow(ctr);
        }

        private void PlaySlideShow(int ctr)
        {
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            // Slide n maps to the resource path /Resources/Images/Ostar/about{n}.jpg, so 2 gives
            // about2.jpg.
            string img = "/Resources/Images/Ostar/about" + ctr + ".jpg";
            bi.UriSource = new Uri(img, UriKind.Relative);
            bi.EndInit();
            myImage.Source = bi;
            myImage.Stretch = Stretch.Uniform;
            
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            ctr--;

            // Wraps backward: from slide 1 the counter drops to 0 and is set to 3.
            if (ctr < 1)
            {
                ctr = 3;
            }
            PlaySlideShow(ctr);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            ctr++;
            if (ctr > 3)
            {
                ctr = 1;
            }
            PlaySlideShow(ctr);
        }

        private void chkAutoPlay_Click(object sender, RoutedEventArgs e)
        {
            timer.IsEnabled = chkAutoPlay.IsChecked.Value;
            // Visibility flips on each click rather than being read from the check box. The
            // buttons start hidden with auto-play on, so they are shown while auto-play is off.
            btnPrevious.Visibility = (btnPrevious.IsVisible) ? Visibility.Hidden : Visibility.Visible;
            btnNext.Visibility = (btnNext.IsVisible) ? Visibility.Hidden : Visibility.Visible;
        }

    }
}
