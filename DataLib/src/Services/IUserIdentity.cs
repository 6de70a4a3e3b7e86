namespace DataLib.Services
{
    public interface IUserIdentity
    {
        bool Logged { get; set; }
        string Email { get; set; }
    }
}
