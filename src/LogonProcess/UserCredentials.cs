namespace Troubleshooter.LogonProcess
{
    /// <summary>
    /// The user name and password that the logon stages sign in with.
    /// </summary>
    internal class UserCredentials
    {
        internal UserCredentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        internal string UserName { get; }

        internal string Password { get; }
    }
}
