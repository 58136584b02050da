using VallaRen.Configuration;
using VallaRen.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VallaRen
{
    /// <summary>
    /// The shared application: loads the configuration and shows the master menu page, which
    /// decides the first screen.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static App Instance { get; private set; }

        public MasterMenuPage MasterMenuPage { get; private set; }

        /// <param name="batchId">BatchId of the alert whose notification started the app, or -1.</param>
        public App(int batchId, IRemoteConfigProvider remoteConfigProvider)
        {
            InitializeComponent();
            Instance = this;
            Config.Init(Properties, remoteConfigProvider);
            MasterMenuPage = new MasterMenuPage(batchId);
            MainPage = MasterMenuPage;
        }

        /// <summary>
        /// Full name of an image embedded from the Resources folder.
        /// </summary>
        public static string ImageNameFromResource(string fileName)
        {
            return "VallaRen.Resources." + fileName;
        }
    }
}
