using Xamarin.Forms;

namespace VallaRen.Extensions
{
    /// <summary>
    /// Label showing at most Lines lines; -1 means no limit.
    /// </summary>
    public class MultiLineLabel : Label
    {
        public static readonly BindableProperty LinesProperty =
            BindableProperty.Create(nameof(Lines), typeof(int), typeof(MultiLineLabel), -1);

        public int Lines
        {
            get { return (int)GetValue(LinesProperty); }
            set { SetValue(LinesProperty, value); }
        }
    }
}
