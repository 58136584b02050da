/*
 * Code-behind for a XAML page that exposes its list and binds itself to a new view model when
 * built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VallaRen.ViewModels;

namespace VallaRen.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterMenuPageMaster : ContentPage
    {
        /// <summary>
        /// Gives other code read-only access to the list view field generated from the XAML.
        /// </summary>
        public ListView ListView
        {
            get { return listView; }
        }

        public MasterMenuPageMaster()
        {
            InitializeComponent();

            // Set after InitializeComponent, so the bindings of the controls it creates resolve
            // against this view model.
            BindingContext = new MasterMenuPageMasterViewModel();

        }
    }
}
