/*
 * View model with only a settable AppName and an empty constructor.
 */
using GMobileLibrary.XamarinForms.Bases;

namespace GenericMobileSample.ViewModels
{
    public class NoConnectionViewModel : ViewModelBase
    {
        public NoConnectionViewModel()
        {
        }

        public override string AppName { get; set; }
    }
}
