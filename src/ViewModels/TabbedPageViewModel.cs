/*
 * View model for the tabbed page. Building it passes the name "TabbedPage" to
 * PreferenceExt.LastActivePage, and it holds no other state.
 */
using GMobileLibrary.XamarinForms.Bases;
using GenericMobileSample.Helpers;

namespace GenericMobileSample.ViewModels
{
    public class TabbedPageViewModel : ViewModelBase
    {
        public TabbedPageViewModel()
        {
            PreferenceExt.LastActivePage("TabbedPage");
        }

        public override string AppName { get; set; }
    }
}
