/*
 * Approvals page, which only loads its XAML layout.
 */
using Xamarin.Forms;

namespace Elysium
{
    public partial class Approvals : ContentPage
    {
        public Approvals()
        {
            InitializeComponent();
        }
    }
}
