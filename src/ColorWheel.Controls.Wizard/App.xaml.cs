using System.Windows;

namespace ColorWheel.Controls.Wizard
{
    public partial class App : Application
    {
        void OnStartup(object sender, StartupEventArgs e)
        {
            // The swatch names and the selection frame are painted with this theme colour.
            ColorManager.Add(new TemplateColor() { Name = "WindowText", Color = SystemColors.WindowTextColor });

            MainWindow = new Window() { Content = new MainPage() };
            MainWindow.Show();
        }
    }
}
