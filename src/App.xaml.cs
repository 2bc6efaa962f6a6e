/*
 * Creates the app from its XAML, with StartPage as the first page.
 */
using Xamarin.Forms;

namespace loopChamp
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new StartPage();
        }
    }
}
