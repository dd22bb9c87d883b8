// Stand-in for the Silverlight SDK's ChildWindow, which no registry serves: a WPF Window that
// sizes to its content. A closed WPF Window can't be shown again, so closing it only hides it.
using System.ComponentModel;

namespace System.Windows.Controls
{
    public class ChildWindow : Window
    {
        public ChildWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // When the application shuts down, WPF ignores the cancel and closes the window.
            e.Cancel = true;
            Hide();
        }
    }
}
