/*
 * Gives the refer-a-store page its address. The address is set once in the constructor from
 * AppMobileConstants.StoreRefferalList and exposed through PageUrl with change notification. No
 * other shown code changes it.
 */
using GenericMobileSample.Constants;
using GMobileLibrary.XamarinForms.Bases;

namespace GenericMobileSample.ViewModels
{
    public class RefferAStoreViewModel : ViewModelBase
    {
        #region privates

        private string pageUrl;
        #endregion

        #region properties

        public override string AppName { get; set; }

        public string PageUrl
        {
            get => pageUrl;
            set
            {
                pageUrl = value; RaisePropertyChanged(()
                    => PageUrl);
            }
        }
        #endregion
        public RefferAStoreViewModel()
        {
            PageUrl = AppMobileConstants.StoreRefferalList;
        }
    }
}
