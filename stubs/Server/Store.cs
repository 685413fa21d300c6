// Part of the server stand-in (see Program.cs): the back end's state, seeded from seed.json, and
// the rules of each route. Mails are printed and kept in the outbox.
using System;
using System.Collections.Generic;
using System.Linq;
using Generic.Common.RequestResponse.Models;
using Generic.Common.RequestResponse.Requests;
using Generic.Common.RequestResponse.Responses;
using Newtonsoft.Json.Linq;

namespace HaulageServer
{
    public class Account
    {
        public long ProfileId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MobileNumber { get; set; }
        public string Address { get; set; }
        public long AreaId { get; set; }
        public string ProfileNumber { get; set; }
        public decimal Balance { get; set; }
        /// <summary>False until the sign-up code is verified.</summary>
        public bool Active { get; set; }
        public string Code { get; set; }
    }

    public class Party
    {
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string Address { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Delivery
    {
        public string Reference { get; set; }
        public long? MerchantId { get; set; }
        /// <summary>The rider who took it; null while it is open.</summary>
        public long? ProfileId { get; set; }
        public DateTime Date { get; set; }
        public Party Sender { get; set; }
        public Party Receiver { get; set; }
        /// <summary>True when a customer requested it through the app's server.</summary>
        public bool Requested { get; set; }
    }

    public class Merchant
    {
        public long MerchantId { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
    }

    public class Seed
    {
        public List<AreaModel> Areas { get; set; }
        public List<Account> Accounts { get; set; }
        public List<Merchant> Merchants { get; set; }
        public List<Delivery> Deliveries { get; set; }
    }

    public record Mail(string To, string Text);

    public class Store
    {
        private const string CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private readonly object gate = new object();
        private readonly Random random = new Random();
        private readonly Seed data;
        private readonly List<Mail> outbox = new List<Mail>();

        public Store(Seed seed, string latestVersion)
        {
            data = seed;
            LatestVersion = latestVersion;
        }

        /// <summary>The rider app's latest version, as the version route reports it.</summary>
        public string LatestVersion { get; set; }

        public List<Mail> Outbox { get { lock (gate) return outbox.ToList(); } }
        public List<AreaModel> Areas { get { lock (gate) return data.Areas.ToList(); } }
        public List<Merchant> Merchants { get { lock (gate) return data.Merchants.ToList(); } }
        public List<Delivery> Deliveries { get { lock (gate) return data.Deliveries.ToList(); } }
        public List<Account> Accounts { get { lock (gate) return data.Accounts.Where(account => account.Active).ToList(); } }

        public AuthenticationResponse Authenticate(AuthenticationRequest request)
        {
            lock (gate)
            {
                var account = Find(request.Email);
                if (account == null || account.Password != request.Password)
                {
                    return new AuthenticationResponse { ErrorMessage = "Invalid email or password." };
                }
                if (!account.Active)
                {
                    return new AuthenticationResponse { ErrorMessage = "Please verify your email address first." };
                }
                return new AuthenticationResponse
                {
                    IsSuccess = true,
                    ProfileId = account.ProfileId,
                    FullName = $"{account.FirstName} {account.LastName}",
                    ProfileNumber = account.ProfileNumber
                };
            }
        }

        public BaseResponse ValidateEmail(ValidateEmailRequest request)
        {
            lock (gate)
            {
                return Find(request.Email)?.Active == true ? Success() : Failure("No account uses this email address.");
            }
        }

        public BaseResponse ValidateRegistration(RegistrationRequest request)
        {
            lock (gate)
            {
                if (Find(request.Email)?.Active == true)
                {
                    return Failure("This email address is already registered.");
                }
                return data.Areas.Any(area => area.AreaId == request.AreaId) ? Success() : Failure("Please choose a valid area.");
            }
        }

        /// <summary>
        /// The one address for requests that only post data: the request names its own type.
        /// </summary>
        public BaseResponse Post(string json)
        {
            var request = JObject.Parse(json);
            switch ((string)request[nameof(BaseRequest.RequestType)])
            {
                case nameof(ForgotPasswordRequest):
                    return ResetPassword(request.ToObject<ForgotPasswordRequest>());
                case nameof(RegistrationRequest):
                    return Register(request.ToObject<RegistrationRequest>());
                case nameof(ResendVerificationRequest):
                    return Resend(request.ToObject<ResendVerificationRequest>());
                default:
                    return Failure("Unknown request.");
            }
        }

        public BaseResponse Verify(string code, string email)
        {
            lock (gate)
            {
                var account = Find(email);
                if (account == null || account.Active || !string.Equals(account.Code, code, StringComparison.OrdinalIgnoreCase))
                {
                    return Failure("Invalid registration code.");
                }
                account.Active = true;
                account.Code = null;
                return Success();
            }
        }

        public TotalBalanceResponse Balance(long profileId)
        {
            lock (gate)
            {
                var account = data.Accounts.FirstOrDefault(a => a.Active && a.ProfileId == profileId);
                return account == null
                    ? new TotalBalanceResponse { ErrorMessage = "Unknown profile." }
                    : new TotalBalanceResponse { IsSuccess = true, TotalBalance = account.Balance };
            }
        }

        public DeliveryDetailResponse Detail(string reference)
        {
            lock (gate)
            {
                var delivery = data.Deliveries.FirstOrDefault(d => d.Reference == reference);
                if (delivery == null)
                {
                    return new DeliveryDetailResponse { ErrorMessage = "Unknown delivery." };
                }
                return new DeliveryDetailResponse
                {
                    IsSuccess = true,
                    FromMobileNumber = delivery.Sender.Mobile,
                    FromAddresss = delivery.Sender.Address,
                    FromLat = delivery.Sender.Latitude,
                    FromLong = delivery.Sender.Longitude,
                    ToMobileNumber = delivery.Receiver.Mobile,
                    ToAddress = delivery.Receiver.Address,
                    ToLat = delivery.Receiver.Latitude,
                    ToLong = delivery.Receiver.Longitude
                };
            }
        }

        /// <summary>
        /// A customer's request: a new open delivery.
        /// </summary>
        public Delivery RequestDelivery(Party sender, Party receiver, long? merchantId)
        {
            lock (gate)
            {
                var delivery = new Delivery
                {
                    Reference = $"D-{1001 + data.Deliveries.Count}",
                    MerchantId = merchantId,
                    Date = DateTime.Now,
                    Sender = sender,
                    Receiver = receiver,
                    Requested = true
                };
                data.Deliveries.Add(delivery);
                return delivery;
            }
        }

        private BaseResponse ResetPassword(ForgotPasswordRequest request)
        {
            lock (gate)
            {
                var account = Find(request.Email);
                if (account?.Active != true)
                {
                    return Failure("No account uses this email address.");
                }
                account.Password = NewCode(8);
                Send(account.Email, $"your temporary password is {account.Password}");
                return Success();
            }
        }

        private BaseResponse Register(RegistrationRequest request)
        {
            lock (gate)
            {
                var validation = ValidateRegistration(request);
                if (!validation.IsSuccess)
                {
                    return validation;
                }
                data.Accounts.RemoveAll(account => !account.Active && string.Equals(account.Email, request.Email, StringComparison.OrdinalIgnoreCase));
                var profileId = data.Accounts.Max(account => account.ProfileId) + 1;
                var pending = new Account
                {
                    ProfileId = profileId,
                    Email = request.Email,
                    Password = request.Password,
                    FirstName = request.FirstName,
                    LastName = request.LastName,
                    MobileNumber = request.MobileNumber,
                    Address = request.Address,
                    AreaId = request.AreaId.Value,
                    ProfileNumber = $"r-{profileId:0000}",
                    Code = NewCode(4)
                };
                data.Accounts.Add(pending);
                Send(pending.Email, $"your sign-up code is {pending.Code}");
                return Success();
            }
        }

        private BaseResponse Resend(ResendVerificationRequest request)
        {
            lock (gate)
            {
                var account = Find(request.Email);
                if (account == null || account.Active)
                {
                    return Failure("No sign-up waits for this email address.");
                }
                account.Code = NewCode(4);
                Send(account.Email, $"your sign-up code is {account.Code}");
                return Success();
            }
        }

        private Account Find(string email) =>
            data.Accounts.FirstOrDefault(account => string.Equals(account.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

        private string NewCode(int length) => new string(Enumerable.Range(0, length).Select(_ => CodeLetters[random.Next(CodeLetters.Length)]).ToArray());

        private void Send(string to, string text)
        {
            outbox.Add(new Mail(to, text));
            Console.WriteLine($"mail to {to}: {text}");
        }

        private static BaseResponse Success() => new BaseResponse { IsSuccess = true };

        private static BaseResponse Failure(string message) => new BaseResponse { ErrorMessage = message };
    }
}
