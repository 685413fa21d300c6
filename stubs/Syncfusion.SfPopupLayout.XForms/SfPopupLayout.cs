// Stand-in for Syncfusion's SfPopupLayout (Syncfusion.SfPopupLayout.XForms is not served): the page
// content, and a popup made from a template that Show opens over it and Dismiss closes.
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class PopupView
    {
        public DataTemplate ContentTemplate { get; set; }
    }

    public class SfPopupLayout : ContentView
    {
        public PopupView PopupView { get; set; }

        /// <summary>
        /// What the open popup shows; null while it is closed.
        /// </summary>
        public View PopupContent { get; private set; }

        public void Show()
        {
            var content = (View)PopupView.ContentTemplate.CreateContent();
            content.Parent = this;
            content.BindingContext = BindingContext;
            PopupContent = content;
        }

        public void Dismiss()
        {
            PopupContent = null;
        }
    }
}
