using System.Text.RegularExpressions;

namespace GMobileLibrary.XamarinForms.Validators.Rules
{
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        /// <summary>
        /// Null fails; other types are checked by their text.
        /// </summary>
        public bool Check(T value) => !string.IsNullOrEmpty(value?.ToString());
    }

    public class IsValidEmailRule<T> : IValidationRule<T>
    {
        private static readonly Regex email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public string ValidationMessage { get; set; }

        public bool Check(T value) => value != null && email.IsMatch(value.ToString());
    }
}
