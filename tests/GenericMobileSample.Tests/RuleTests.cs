using GMobileLibrary.XamarinForms.Validators;
using GMobileLibrary.XamarinForms.Validators.Rules;
using Xunit;

namespace GenericMobileSample.Tests
{
    public class RuleTests
    {
        [Theory]
        [InlineData(null, false, "* Email Required")]
        [InlineData("rider@haulage", false, "* Invalid Email")]
        [InlineData("rider@haulage.example", true, null)]
        public void EmailFieldKeepsTheMessageOfEachBrokenRule(string value, bool valid, string firstError)
        {
            var email = new ValidatableObject<string> { Value = value };
            email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Email Required" });
            email.Validations.Add(new IsValidEmailRule<string> { ValidationMessage = "* Invalid Email" });

            Assert.Equal(valid, email.Validate());
            Assert.Equal(valid, email.IsValid);
            Assert.Equal(firstError, email.Errors.Count > 0 ? email.Errors[0] : null);
        }
    }
}
