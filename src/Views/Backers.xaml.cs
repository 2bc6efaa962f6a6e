/*
 * Code-behind for a modal XAML page that builds its compiled layout and dismisses itself when
 * closed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace loopChamp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Backers : ContentPage
    {
        public Backers()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Pops the top modal page, so this page should have been shown with a modal push.
        /// </summary>
        private void closeClicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
