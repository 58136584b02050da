/*
 * Android renderer for MultiLineLabel that gives the native text view a fixed line count whenever
 * the label's Lines is not -1.
 */
using Android.Content;
using VallaRen;
using VallaRen.Extensions;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(MultiLineLabel), (typeof(CustomMultiLineLabelRenderer)))]
namespace VallaRen
{
    public class CustomMultiLineLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            var label = (MultiLineLabel)Element;

            // Element is null when the renderer is detached from its label, and no native setup is
            // done then.
            if (label!=null)
            {
                // A value of -1 keeps the platform default; Lines set to 3, for example, makes the
                // view exactly three lines tall even for shorter text.
                if (label.Lines != -1)
                {
                    Control.SetSingleLine(false);
                    Control.SetLines(label.Lines);
                }
            }
        }
    }
}
