using VallaRen.Droid;
using VallaRen.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppVersion))]
namespace VallaRen.Droid
{
    /// <summary>
    /// Android's IAppVersion: the versionName of the installed package.
    /// </summary>
    public class AppVersion : IAppVersion
    {
        public string getVersion()
        {
            var context = Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }
    }
}
