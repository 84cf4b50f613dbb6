using Xamarin.Forms;

namespace Elysium
{
    /// <summary>
    /// Back control colours: pressed, and released (the header colour).
    /// </summary>
    public static class ColorTheme
    {
        public static readonly Color OnButtonPress = Color.FromHex("#80B2CA");
        public static readonly Color OnButtonRelease = Color.FromHex("#0D6E9E");
    }
}
