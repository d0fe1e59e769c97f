/*
 * Authenticates the login form's name and password through ASP.NET membership by handing both to
 * the application's own login check. All other membership operations throw NotSupportedException,
 * and the settings properties report fixed values.
 */
using System;
using System.Web.Security;
using lorleRix.Logik.Benutzerverwaltung;

namespace lorleRix.MVC.Security
{
    /// <summary>
    /// Membership provider for Membership.ValidateUser at login: checks Benutzername@Fahrschule
    /// and the password against the users of braneliaDB (Grundfunktionen.LoginPruefen). Users
    /// are managed by the application itself, so the provider offers nothing else.
    /// </summary>
    public class BenutzerMembershipProvider : MembershipProvider
    {
        public override bool ValidateUser(string username, string password)
        {
            return Grundfunktionen.LoginPruefen(username, password);
        }

        public override string ApplicationName { get; set; }
        public override bool EnablePasswordReset => false;
        public override bool EnablePasswordRetrieval => false;
        /// <summary>
        /// Zero attempts together with a zero window (PasswordAttemptWindow below) report that this
        /// provider keeps no lockout count. ValidateUser holds no state in which failures could be
        /// tracked.
        /// </summary>
        public override int MaxInvalidPasswordAttempts => 0;
        /// <summary>
        /// These password rules and the hashed format are only reported. No method here tests a
        /// password against them, because creating a user and changing a password both throw.
        /// </summary>
        public override int MinRequiredNonAlphanumericCharacters => 1;
        public override int MinRequiredPasswordLength => 8;
        public override int PasswordAttemptWindow => 0;
        public override MembershipPasswordFormat PasswordFormat => MembershipPasswordFormat.Hashed;
        public override string PasswordStrengthRegularExpression => "";
        public override bool RequiresQuestionAndAnswer => false;
        public override bool RequiresUniqueEmail => false;

        /// <summary>
        /// A caller that reaches any of these members, for example through Membership.GetUser or
        /// Membership.CreateUser, gets NotSupportedException. Users have to be created and changed
        /// through the application's own user management instead.
        /// </summary>
        public override bool ChangePassword(string username, string oldPassword, string newPassword) => throw new NotSupportedException();
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) => throw new NotSupportedException();
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) => throw new NotSupportedException();
        public override bool DeleteUser(string username, bool deleteAllRelatedData) => throw new NotSupportedException();
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override int GetNumberOfUsersOnline() => throw new NotSupportedException();
        public override string GetPassword(string username, string answer) => throw new NotSupportedException();
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) => throw new NotSupportedException();
        public override MembershipUser GetUser(string username, bool userIsOnline) => throw new NotSupportedException();
        public override string GetUserNameByEmail(string email) => throw new NotSupportedException();
        public override string ResetPassword(string username, string answer) => throw new NotSupportedException();
        public override bool UnlockUser(string userName) => throw new NotSupportedException();
        public override void UpdateUser(MembershipUser user) => throw new NotSupportedException();
    }
}
