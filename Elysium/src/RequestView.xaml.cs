/*
 * Shows a request read-only through XAML bindings to its properties. On back, it calls the
 * caller's handler with this page as the sender and then closes the modal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    /// <summary>
    /// Shows one request; back returns through the given handler.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestView : ContentPage
    {
        EventHandler returnHandler;

        public RequestView(Request request, EventHandler returnHandler)
        {
            InitializeComponent();
            this.returnHandler = returnHandler;
            if (Device.RuntimePlatform == Device.iOS)
                btnBackiOS.IsVisible = true;
            else
                btnBackAndroid.IsVisible = true;
            BindingContext = request;
        }

        async void Back_Clicked(object sender, EventArgs e)
        {
            // The handler runs synchronously before the pop, while this page is still on the modal
            // stack.
            returnHandler(this, EventArgs.Empty);
            await Navigation.PopModalAsync();
        }
    }
}
