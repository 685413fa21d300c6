/*
 * Backs a store listing page. The navigation parameter picks the category and header title, the
 * page URL comes from a shared constant, and a chosen item id is passed on to the detail page.
 */
using System;
using System.Threading.Tasks;
using GMobileLibrary.XamarinForms.Bases;
using GenericMobileSample.Constants;
namespace GenericMobileSample.ViewModels
{
    public class StorePageViewModel : ViewModelBase
    {
        private string headerTitle;
        private string pageUrl;

        public override string AppName { get; set; }

        public string HeaderTitle
        {
            get { return headerTitle; }
            set
            {
                headerTitle = value;
                RaisePropertyChanged(() => HeaderTitle);
            }
        }

        /// <summary>
        /// The parameter is kept as Category. Only the exact string "bagsak_presyo" gives the
        /// "Bagsak Presyo" header; any other value, including an empty one, falls back to "Food And
        /// Drinks".
        /// </summary>
        public override Task InitializeAsync(object navigationData)
        {
            var data = navigationData.ToString();
            Category = data;
            if (data == "bagsak_presyo")
            {
                HeaderTitle = "Bagsak Presyo";
            }
            else
            {
                HeaderTitle = "Food And Drinks";
            }

            // PageUrl is the same constant for every category, so the category does not change it.
            PageUrl = AppMobileConstants.StorePage;
            return base.InitializeAsync(navigationData);
        }

        public string Category { get; set; }

        public string PageUrl
        {
            get { return pageUrl; }
            set
            {
                pageUrl = value;
                RaisePropertyChanged(() => PageUrl);
            }
        }

        /// <summary>
        /// Passes the item id unchanged as navigation data to the detail view model.
        /// </summary>
        public async Task Navigate(string id)
        {
            await NavigationService.NavigateToAsync<StorePageDetailViewModel>(id, true);
        }
    }
}
