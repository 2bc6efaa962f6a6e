/*
 * Application shell whose layout and navigation come from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace loopChamp
{
	public partial class AppShell : Shell
	{
		public AppShell ()
		{
			// Builds the shell's elements from the XAML before anything uses them.
			InitializeComponent ();
		}
	}
}
