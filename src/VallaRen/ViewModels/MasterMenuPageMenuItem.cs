using System;
using Xamarin.Forms;

namespace VallaRen.ViewModels
{
    /// <summary>
    /// One entry of the side menu; TargetType names the page it leads to.
    /// </summary>
    public class MasterMenuPageMenuItem
    {
        public string Title { get; set; }
        public ImageSource IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}
