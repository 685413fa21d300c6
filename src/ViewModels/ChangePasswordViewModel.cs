/*
 * View model with only an overridable app name property and no behaviour.
 */
using GMobileLibrary.XamarinForms.Bases;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class ChangePasswordViewModel : ViewModelBase
    {
        public override string AppName { get; set; }
    }
}
