// Stand-in for the Lorredex back end's accounts: registration of private and business users,
// log in and out with bearer tokens, forgotten and changed passwords, profiles and contact details.
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.Model.Security.Register;
using Lorredex.Consumer.Mobile.Model.SendReceive;

namespace LorredexApi
{
    public static class SecurityEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.On("POST", "/api/Authentication/m_login", Auth.None, c =>
            {
                var login = c.Input<LoginRequest>();
                var user = login == null ? null : c.Store.FindUser(login.Username, login.UserTypeId == 1);
                if (user == null || user.Password != login.Password) return Results.Unauthorized();
                bool mayLogIn = user.IsVerified && (user.IsApproved || !user.IsBusiness);
                string token = mayLogIn ? c.Store.NewSession(user) : null;
                if (token != null && c.DeviceId != null) c.Store.SessionDevices[token] = c.DeviceId;
                return new LoginResponse
                {
                    Token = token,
                    IsVerified = user.IsVerified,
                    IsLorredexApproved = user.IsApproved,
                    IsProfileComplete = true,
                    IsWaitingOnEmailVerification = !user.IsVerified && user.IsBusiness,
                    IsWaitingOnSMSVerification = !user.IsVerified && !user.IsBusiness
                };
            });

            // The app sends no token on log out: the sessions opened from this device end.
            app.On("POST", "/api/Authentication/m_logout", Auth.None, c =>
            {
                var ended = c.Store.Sessions.Keys.Where(t => t == c.Token
                    || (c.DeviceId != null && c.Store.SessionDevices.TryGetValue(t, out var d) && d == c.DeviceId)).ToList();
                foreach (var t in ended)
                {
                    c.Store.Sessions.Remove(t);
                    c.Store.SessionDevices.Remove(t);
                }
                return true;
            });

            app.On("POST", "/api/user/miu_register", Auth.None, c =>
            {
                var u = c.Input<RegisterIndividualUser>();
                if (u == null || string.IsNullOrWhiteSpace(u.Email) || string.IsNullOrEmpty(u.Password)) return false;
                var exists = Exists(c.Store, u, false);
                if (exists != null) return Api.Json(exists, 409);
                c.Store.AddUser(u, false, null, null);
                return true;
            });

            app.On("POST", "/api/user/mbu_register", Auth.None, c =>
            {
                var r = c.Input<RegisterCompanyAndUser>();
                if (r?.Company == null || r.CompanyUser == null || string.IsNullOrWhiteSpace(r.CompanyUser.Email) || string.IsNullOrEmpty(r.CompanyUser.Password)) return false;
                var exists = Exists(c.Store, r.CompanyUser, true);
                if (exists != null) return Api.Json(exists, 409);
                Company company;
                if (r.Company.IsExisting)
                {
                    company = c.Store.Users.Select(x => x.Company).FirstOrDefault(x => x != null && string.Equals(x.AccountNumber, r.Company.AccountNumber?.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (company == null) return false;
                }
                else
                {
                    company = r.Company;
                    company.AccountNumber = "K" + c.Store.NextId();
                }
                // A new business user waits for Lorredex's approval before logging in.
                var user = c.Store.AddUser(r.CompanyUser, true, company, r.CompanyUser.JobTitle);
                user.IsApproved = false;
                return true;
            });

            app.On("POST", "/api/user/miu_getprofile", Auth.Required, c => c.User.IsBusiness ? null : c.User.Person);

            app.On("POST", "/api/user/mbu_getprofile", Auth.Required, c => !c.User.IsBusiness ? null : new CompanyAndUser
            {
                Company = c.User.Company,
                CompanyUser = new CompanyUser
                {
                    FirstName = c.User.Person.FirstName,
                    LastName = c.User.Person.LastName,
                    Email = c.User.Person.Email,
                    MobileCountryCode = c.User.Person.MobileCountryCode,
                    MobileNo = c.User.Person.MobileNo,
                    PreferEmail = c.User.Person.PreferEmail,
                    PreferSMS = c.User.Person.PreferSMS,
                    JobTitle = c.User.JobTitle,
                    IsLorredexApproved = c.User.IsApproved
                }
            });

            app.On("PUT", "/api/user/miu_updateprofile", Auth.Required, c =>
            {
                var p = c.Input<IndividualUser>();
                if (p == null || c.User.IsBusiness || string.IsNullOrWhiteSpace(p.Email) || EmailTaken(c, p.Email)) return false;
                c.User.Person = p;
                return true;
            });

            app.On("PUT", "/api/user/mbu_updateprofile", Auth.Required, c =>
            {
                var p = c.Input<CompanyAndUser>();
                if (p?.CompanyUser == null || !c.User.IsBusiness || string.IsNullOrWhiteSpace(p.CompanyUser.Email) || EmailTaken(c, p.CompanyUser.Email)) return false;
                var person = c.User.Person;
                person.FirstName = p.CompanyUser.FirstName;
                person.LastName = p.CompanyUser.LastName;
                person.Email = p.CompanyUser.Email;
                person.MobileCountryCode = p.CompanyUser.MobileCountryCode;
                person.MobileNo = p.CompanyUser.MobileNo;
                person.PreferEmail = p.CompanyUser.PreferEmail;
                person.PreferSMS = p.CompanyUser.PreferSMS;
                c.User.JobTitle = p.CompanyUser.JobTitle;
                if (p.Company != null)
                {
                    p.Company.AccountNumber = c.User.Company?.AccountNumber;
                    c.User.Company = p.Company;
                }
                return true;
            });

            app.On("PUT", "/api/user/m_changepassword", Auth.Required, c =>
            {
                var r = c.Input<ChangePasswordRequest>();
                if (r == null || r.CurrentPassword != c.User.Password || string.IsNullOrEmpty(r.NewPassword)) return false;
                c.User.Password = r.NewPassword;
                return true;
            });

            // A reset code goes to the user by e-mail or SMS; here it is kept on the user (a test
            // reads it from /test/users/{email}/code).
            app.On("POST", "/api/authentication/m_ForgottenPassword", Auth.Optional, c =>
            {
                var r = c.Input<ForgottenPasswordInput>();
                if (r == null) return false;
                var user = c.Store.Users.FirstOrDefault(u => u.IsBusiness == (r.UserTypeId == 1)
                    && ((!string.IsNullOrWhiteSpace(r.Email) && string.Equals(u.Person.Email, r.Email.Trim(), StringComparison.OrdinalIgnoreCase))
                        || (!string.IsNullOrWhiteSpace(r.Mobile) && u.Person.MobileNo == r.Mobile.Trim())));
                if (user == null) return false;
                user.ResetCode = Random.Shared.Next(100000, 999999).ToString();
                return true;
            });

            app.On("PUT", "/api/authentication/m_validatecodeandaction", Auth.Optional, c =>
            {
                var r = c.Input<ValidateCodeAndActionInput>();
                var user = r == null || string.IsNullOrEmpty(r.Code) ? null : c.Store.Users.FirstOrDefault(u => u.ResetCode == r.Code.Trim());
                if (user == null) return false;
                if (r.CodeType == CodeType.EmailPasswordReset || r.CodeType == CodeType.SMSPasswordReset)
                {
                    if (string.IsNullOrEmpty(r.NewPassword)) return false;
                    user.Password = r.NewPassword;
                }
                else
                    user.IsVerified = true;
                user.ResetCode = null;
                return true;
            });

            app.On("GET", "/api/user/contactdetails", Auth.Required, c =>
            {
                var p = c.User.Person;
                var postcode = p.Postcode ?? c.User.Company?.Postcode;
                return new User
                {
                    FirstName = p.FirstName,
                    LastName = p.LastName,
                    Email = p.Email,
                    MobileCountryCode = p.MobileCountryCode,
                    MobileNo = p.MobileNo,
                    AddressLine1 = p.AddressLine1,
                    AddressLine2 = p.AddressLine2,
                    Postcode = postcode,
                    TownCity = p.TownCity ?? c.Store.Data.Postcodes.FirstOrDefault(x => x.Postcode == postcode)?.City,
                    Country = c.Store.Country(p.CountryCode ?? "FO")
                };
            });

            // Test-only: what the e-mail/SMS would carry, and Lorredex's approval of a business user.
            app.MapGet("/test/users/{email}/code", (string email, Store store) =>
            {
                lock (store) return Api.Json(store.Users.FirstOrDefault(u => string.Equals(u.Person.Email, email, StringComparison.OrdinalIgnoreCase))?.ResetCode);
            });
            app.MapPost("/test/users/{email}/approve", (string email, Store store) =>
            {
                lock (store)
                {
                    var user = store.FindUser(email, true);
                    if (user == null) return Results.NotFound();
                    user.IsApproved = true;
                    return Api.Json(true);
                }
            });
        }

        private static UserExistsFlags Exists(Store store, BaseUser u, bool business)
        {
            bool email = store.FindUser(u.Email, business) != null;
            bool mobile = !string.IsNullOrWhiteSpace(u.MobileNo) && store.Users.Any(x => x.IsBusiness == business
                && x.Person.MobileNo == u.MobileNo.Trim() && (x.Person.MobileCountryCode ?? "").Trim('+') == (u.MobileCountryCode ?? "").Trim('+'));
            return email || mobile ? new UserExistsFlags { UserEmailExists = email, UserMobileExists = mobile } : null;
        }

        private static bool EmailTaken(Call c, string email) =>
            c.Store.FindUser(email, c.User.IsBusiness) is UserRec other && other != c.User;
    }
}
