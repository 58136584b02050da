/*
 * Backs the side menu. It creates the About, alert list and sign-in pages once for each view model
 * and keeps them. Items lists the menu entries, whose TargetType values are the types of those
 * pages.
 */
using System.Collections.ObjectModel;
using VallaRen.Abstractions;
using VallaRen.Pages;
using Xamarin.Forms;

namespace VallaRen.ViewModels
{
    /// <summary>
    /// The side menu's entries, and the pages they lead to.
    /// </summary>
    public class MasterMenuPageMasterViewModel : BaseViewModel
    {
        public AboutPage AboutPage { get; } = new AboutPage();
        public AlertList AlertListPage { get; } = new AlertList();
        public LoginView LoginViewPage { get; } = new LoginView();

        public ObservableCollection<MasterMenuPageMenuItem> Items { get; } = new ObservableCollection<MasterMenuPageMenuItem>
        {
            Item("Messages", "ic_messages@3x.png", typeof(AlertList)),
            Item("About", "ic_about@3x.png", typeof(AboutPage)),
            Item("Logout", "ic_logout@3x.png", typeof(LoginView)),
        };

        private static MasterMenuPageMenuItem Item(string title, string icon, System.Type targetType)
        {
            return new MasterMenuPageMenuItem
            {
                Title = title,
                IconSource = ImageSource.FromResource(App.ImageNameFromResource(icon)),
                TargetType = targetType
            };
        }
    }
}
