/*
 * Full-screen scrolling text display meant for a second monitor, driven by MainWindow. On load it
 * picks a screen, derives a display height from the screen width and a stored ratio, and sizes the
 * child controls from those two numbers. first_start, change_block and change_blockPX each build a
 * new Storyboard that animates the top margin of lb, stored in sb so that sbPause, sbResume and
 * sbStop act on the latest one. When a storyboard finishes, sb_completed advances MainWindow's
 * block index and prepares the next block paused, so playback moves through the blocks one at a
 * time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace ElnoDor
{
    /// <summary>
    /// Логика взаимодействия для Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Reads the first open application window as MainWindow; every speed, size, block and
        /// index value below comes from it.
        /// </summary>
        MainWindow Form = Application.Current.Windows[0] as MainWindow;
        public Storyboard sb = new Storyboard();

        public Window1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Width and height are set in Window_Loaded and read through getWidth and getHeight.
        /// </summary>
        int width;
        int height;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int num = Properties.Settings.Default.monitor;
            System.Windows.Forms.Screen[] AllScreens = System.Windows.Forms.Screen.AllScreens;
            // With more than one screen, the stored monitor index picks the screen; with one
            // screen, a warning in the stored language is shown and screen 0 is used.
            if (AllScreens.Length > 1)
            {        
                int left = AllScreens[num].Bounds.Left;
                int top = AllScreens[num].Bounds.Top;
                // The small negative offsets shift the window slightly past the screen's top-left
                // corner.
                this.Left = left - 6;
                this.Top = top - 7;
            }
            else
            {
                string lang = Properties.Settings.Default.lang;
                if (lang == "RUS")
                    MessageBox.Show("Для полноценной работы программы нужно иметь два и больше мониторов!");
                else if (lang == "UKR")
                    MessageBox.Show("Для повноцінної роботи програми потрібно мати два і більше моніторів!");
                else
                    MessageBox.Show("For the full program to work, you need to have two or more monitors!");
                num = 0;
            }
            width = AllScreens[num].Bounds.Width;
            // Example: width 1920 with ratio 2 gives height 960, so message gets font size 80,
            // height 160 and a top margin of 720 (960 minus 240).
            height = (int)Math.Ceiling(width / Properties.Settings.Default.ratio);
            this.WindowState = WindowState.Maximized;
            lb.Width = width;
            tb.Width = width;
            lb_timer.Width = width;
            lb_timer.Height = height;
            message.Width = width;
            img_cv.Width = width;
            img_cv.Height = height;
            img_phone.Margin = new Thickness(width - 210, 40, 0, 0);
            // The negative right margin lets lb extend past the right edge of the window.
            lb.Margin = new Thickness(0, 0, -width - 30, 0);
            top_panel.Width = this.Width;
            top_panel.Margin = new Thickness(0, -10, 0, 0);
            message.FontSize = height / 12;
            message.LineHeight = height / 12;
            message.Height = height / 6;
            message.Margin = new Thickness(0, height - height / 4, -width, 0);
            lb_timer.FontSize = 270;
        }

        private void F2_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled and the window is minimized instead, so the window object stays
            // available to MainWindow.
            e.Cancel = true;
            this.WindowState = WindowState.Minimized;
        }

        public int getWidth
        {
            get
            {
                return width;
            }
        }
        public int getHeight
        {
            get
            {
                return height;
            }
        }

        private void f2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.ToString() == "Escape")
            {
                this.WindowState = WindowState.Minimized;
            }
        }

        private void f2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left click anywhere behaves like MainWindow's start button.
            Form.Btn_start_Click(sender, e);
        }

        private void sb_completed()
        {
            // Runs after each storyboard ends. When the index passes the last block, playback only
            // pauses; otherwise the next block's animation is set up here and in MainWindow,
            // paused.
            Form.c_index++;
            if (Form.c_index > Form.block_text.Count - 1)
            {
                Form.doPause();
            }
            else
            {
                Form.doPause();
                change_block(Form.c_index);
                Form.change_block(Form.c_index);
            }
        }

        public void first_start()
        {
            int height = this.getHeight;

            // Integer division, so firstHL times the speed value is at most height. Example:
            // height 960 with speed 16 gives 60.
            int firstHL = height / Form.speed_arr[Form.msg_size.SelectedIndex]; //в сколько строчек играет ушко колонтитула
            int max_height = (int)Form.block_text[0].ActualHeight;
            // Number of steps to scroll the first block. Example: max_height 600, height 960,
            // speed 16: (600 + 960 / 1.8) truncates to 1133, and 1133 / 60 gives 18 steps. The
            // duration is then 18 times the selected timer value in milliseconds.
            int offset = (int)((max_height + (firstHL * Form.speed_arr[Form.msg_size.SelectedIndex]) / 1.8)) / (height / Form.speed_arr[Form.msg_size.SelectedIndex]);
            sb = new Storyboard();

            ThicknessAnimation da_lb_margin = new ThicknessAnimation();
            da_lb_margin.BeginTime = TimeSpan.FromSeconds(0);
            da_lb_margin.SetValue(Storyboard.TargetNameProperty, "lb");
            Storyboard.SetTargetProperty(da_lb_margin, new PropertyPath(Canvas.MarginProperty));
            // Starts with lb just below the window's bottom edge.
            da_lb_margin.From = new Thickness(0, this.ActualHeight, 0, 0);
            da_lb_margin.To = new Thickness(0, lb.Margin.Top - max_height - firstHL * Form.speed_arr[Form.msg_size.SelectedIndex] / 1.8, 0, 0);
            da_lb_margin.Duration = new Duration(TimeSpan.FromMilliseconds(offset * Form.timer_arr[Form.msg_speed.SelectedIndex]));
            sb.Children.Add(da_lb_margin);

            sb.Completed += (object o, EventArgs s) =>
            {
                sb_completed();
            };
            
            // The frame rate comes from MainWindow's fps text, which must parse as an integer.
            Timeline.SetDesiredFrameRate(sb, Convert.ToInt32(Form.fps.Text));
            // Begin with isControllable set to true is what lets the Pause, Resume and Stop calls
            // below control this storyboard.
            sb.Begin(this, true);
        }

        public void sbPause()
        {
            sb.Pause(this);
        }
        public void sbResume()
        {
            sb.Resume(this);
        }
        public void sbStop()
        {
            sb.Stop(this);
        }

        public void change_block(int index)
        {
            int height = (int)Form.block_text[index].ActualHeight;
            // Block height expressed in steps of height / speed pixels; the duration is that count
            // times the timer value.
            int above_height = height / (this.getHeight / Form.speed_arr[Form.msg_size.SelectedIndex]); //в карочках > left
            int firstHL = this.getHeight / Form.speed_arr[Form.msg_size.SelectedIndex];
            sb = new Storyboard();

            ThicknessAnimation da_lb_margin = new ThicknessAnimation();
            da_lb_margin.BeginTime = TimeSpan.FromSeconds(0);
            da_lb_margin.SetValue(Storyboard.TargetNameProperty, "lb");
            Storyboard.SetTargetProperty(da_lb_margin, new PropertyPath(Canvas.MarginProperty));
            // From places the block's top about height / 1.8 pixels above the bottom, and To is
            // exactly one block height further up.
            da_lb_margin.From = new Thickness(0, this.ActualHeight - Form.block_text[index].Margin.Top - (firstHL * Form.speed_arr[Form.msg_size.SelectedIndex] / 1.8), 0, 0);
            da_lb_margin.To = new Thickness(0, this.ActualHeight - Form.block_text[index].Margin.Top - height - (firstHL * Form.speed_arr[Form.msg_size.SelectedIndex] / 1.8), 0, 0);
            da_lb_margin.Duration = new Duration(TimeSpan.FromMilliseconds(above_height * Form.timer_arr[Form.msg_speed.SelectedIndex]));
            sb.Children.Add(da_lb_margin);

            sb.Completed += (object o, EventArgs s) =>
            {
                sb_completed();
            };

            sb.Begin(this, true);
            // Pausing right after Begin leaves the animation waiting at its start until sbResume
            // is called.
            sb.Pause(this);
        }

        public void change_blockPX(int index, int top)
        {
            int firstHL = this.getHeight / Form.speed_arr[Form.msg_size.SelectedIndex];
            int max_height = (int)Form.block_text[index].ActualHeight;
            // Pixel margin at which the given block has fully scrolled past; it matches
            // change_block's end position for the same block.
            int start = (int)(this.ActualHeight - Form.block_text[index].Margin.Top - max_height - firstHL * Form.speed_arr[Form.msg_size.SelectedIndex] / 1.8); //в пикселах
            // The distance from lb's current top margin to start, in whole steps; Math.Abs makes
            // the duration positive whichever direction lb moves.
            int offset = Math.Abs(start - ((int)lb.Margin.Top)) / (this.getHeight / Form.speed_arr[Form.msg_size.SelectedIndex]); //в карочках

            sb = new Storyboard();

            ThicknessAnimation da_lb_margin = new ThicknessAnimation();
            da_lb_margin.BeginTime = TimeSpan.FromSeconds(0);
            da_lb_margin.SetValue(Storyboard.TargetNameProperty, "lb");
            Storyboard.SetTargetProperty(da_lb_margin, new PropertyPath(Canvas.MarginProperty));
            // Animates from the caller-supplied pixel position to the block's end, paused until
            // resumed.
            da_lb_margin.From = new Thickness(0, top, 0, 0);
            da_lb_margin.To = new Thickness(0, start, 0, 0);
            da_lb_margin.Duration = new Duration(TimeSpan.FromMilliseconds(offset * Form.timer_arr[Form.msg_speed.SelectedIndex]));
            sb.Children.Add(da_lb_margin);

            sb.Completed += (object o, EventArgs s) =>
            {
                sb_completed();
            };

            sb.Begin(this, true);
            sb.Pause(this);
        }
    }
}
