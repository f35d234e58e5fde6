/*
 * Pairs a Company with its user; the Register variant carries RegisterCompanyUser, which adds
 * Password and UserTypeId.
 */
namespace Lorredex.Consumer.Mobile.Model.Security.Register
{
    public class CompanyAndUser
    {
        public Company Company { get; set; }
        public CompanyUser CompanyUser { get; set; }
    }

    public class RegisterCompanyAndUser
    {
        public Company Company { get; set; }
        public RegisterCompanyUser CompanyUser { get; set; }
    }
}
