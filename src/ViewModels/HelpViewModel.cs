/*
 * View model with only a settable AppName and an empty constructor.
 */
using GMobileLibrary.XamarinForms.Bases;

namespace GenericMobileSample.ViewModels
{
    public class HelpViewModel : ViewModelBase
    {
        public HelpViewModel()
        {
        }
        public override string AppName { get; set; }
    }
}
