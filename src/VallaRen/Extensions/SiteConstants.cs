/*
 * Shared palette of Xamarin.Forms colors for the app's screens. Each value is parsed by
 * Color.FromHex, which reads eight hex digits as alpha followed by red, green and blue, and six
 * digits as opaque red, green and blue.
 */
using Xamarin.Forms;

namespace VallaRen.Extensions
{
    static class SiteConstants
    {
        /// <summary>
        /// Six digits, so fully opaque, and its red, green and blue match ui_mhx.
        /// </summary>
        public static readonly Color ui_actionbar_light = Color.FromHex("213F59");
        /// <summary>
        /// A leading FF is full alpha, so these values equal their six-digit forms.
        /// </summary>
        public static readonly Color ui_background_dark = Color.FromHex("FF000912");
        public static readonly Color ui_primary = Color.FromHex("FF001526");
        public static readonly Color ui_secondary = Color.FromHex("FF142737");
        /// <summary>
        /// Same red, green and blue as ui_secondary with alpha CC, which is 204 of 255, or 80%
        /// opacity as the suffix says. The _90, _70, _60 and _30 variants below use E6, B3, 99 and
        /// 4D in the same way, giving 230, 179, 153 and 77 of 255.
        /// </summary>
        public static readonly Color ui_secondary_80 = Color.FromHex("CC142737");
        public static readonly Color ui_mhx = Color.FromHex("FF213F59");
        public static readonly Color ui_widget = Color.FromHex("FF10374E");
        public static readonly Color ui_dark_pattern = Color.FromHex("1e2633");
        public static readonly Color ui_primary_highlight = Color.FromHex("FF007AAA");
        public static readonly Color ui_primary_highlight_90 = Color.FromHex("E6007AAA");
        public static readonly Color ui_primary_highlight_60 = Color.FromHex("99007AAA");
        public static readonly Color ui_secondary_button = Color.FromHex("D7D7D7");
        public static readonly Color ui_alert = Color.FromHex("FFD0021B");
        public static readonly Color ui_available = Color.FromHex("FF099A49");
        /// <summary>
        /// White at full alpha. The light variants that follow keep the white and lower only the
        /// alpha.
        /// </summary>
        public static readonly Color ui_primary_light = Color.FromHex("FFFFFFFF");
        public static readonly Color ui_primary_light_80 = Color.FromHex("CCFFFFFF");
        public static readonly Color ui_primary_light_70 = Color.FromHex("B3FFFFFF");
        public static readonly Color ui_primary_light_60 = Color.FromHex("99FFFFFF");
        /// <summary>
        /// 80 alpha is 128 of 255, about 50% opacity.
        /// </summary>
        public static readonly Color ui_primary_light_50 = Color.FromHex("80FFFFFF");
        public static readonly Color ui_primary_light_30 = Color.FromHex("4DFFFFFF");
        /// <summary>
        /// The dark series is black with falling alpha, matching the white light series step for
        /// step.
        /// </summary>
        public static readonly Color ui_primary_dark = Color.FromHex("FF000000");
        public static readonly Color ui_primary_dark_80 = Color.FromHex("CC000000");
        public static readonly Color ui_primary_dark_70 = Color.FromHex("B3000000");
        public static readonly Color ui_primary_dark_60 = Color.FromHex("99000000");
        public static readonly Color ui_primary_dark_50 = Color.FromHex("80000000");
        public static readonly Color ui_primary_dark_30 = Color.FromHex("4D000000");
        public static readonly Color ui_neutral_light = Color.FromHex("FFCCC2C7");
        public static readonly Color ui_neutral_dark = Color.FromHex("FF4D4D4D");
        public static readonly Color ui_neutral_light_70 = Color.FromHex("B3CCC2C7");
        public static readonly Color ui_neutral_light_40 = Color.FromHex("664D4D4D");
        public static readonly Color ui_background_bright = Color.FromHex("FFF2F2F6");
        public static readonly Color ui_neutral_deep = Color.FromHex("FF344252");
        public static readonly Color ui_neutral_secondary = Color.FromHex("FF445160");
        public static readonly Color ui_emergency = Color.FromHex("FFFF8400");
    }
}
