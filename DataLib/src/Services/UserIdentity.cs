/*
 * Implements IUserIdentity with a logged-in flag and an email, both settable.
 */
namespace DataLib.Services
{
    public class UserIdentity : IUserIdentity
    {
        public bool Logged { get; set; }
        public string Email { get; set; }


    }
}
