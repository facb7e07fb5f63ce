// Stands in for the XAML compiler's output for App.xaml (App.g.i.cs): App.xaml holds no content,
// so InitializeComponent has nothing to load.
namespace Cydaria.Cobalt.App.Views.UWP
{
    partial class App
    {
        private void InitializeComponent()
        {
        }
    }
}
