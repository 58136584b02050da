// Resource ids of the files under Droid/Resources, as the Android build writes them.
namespace VallaRen
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int icon = 0x7f020000;
            public const int push_icon = 0x7f020001;
        }

        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f050000;
            public const int splashscreen = 0x7f050001;
        }
    }
}
