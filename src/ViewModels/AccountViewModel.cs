using Acr.UserDialogs;
using Generic.Common.Constants;
using Generic.Common.RequestResponse.Requests;
using GenericMobileSample.Helpers;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Enums;
using GMobileLibrary.XamarinForms.Helpers;
using GMobileLibrary.XamarinForms.Validators;
using GMobileLibrary.XamarinForms.Validators.Rules;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
}
