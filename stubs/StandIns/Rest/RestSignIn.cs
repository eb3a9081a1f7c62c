// Stand-in for the outside library L2.Business.Rest: the REST sign-in client. It checks the
// credentials against stubs/accounts.txt (accounts marked rest) instead of a sign-in server.
using System.Collections.Generic;
using System.Net;
using L2.Business.Rest.Comms;
using L2.Business.Rest.Session;
using L2.Business.Rest.Utils;

namespace L2.Business.Rest.Comms
{
    public class Login
    {
        public enum LoginStates
        {
            LOGIN_STATE_NONE,
            LOGIN_STATE_LOGGED_IN,
            LOGIN_STATE_FAILED
        }

        public Login(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; }

        public string Password { get; }
    }

    public class RestAPI
    {
        public static RestAPI Instance { get; } = new RestAPI();

        /// <summary>
        /// The sign-in environments by name.
        /// </summary>
        public Dictionary<string, Environment> Environments { get; } = new Dictionary<string, Environment>
        {
            { "Production", new Environment("Production") },
            { "Pre-Production", new Environment("Pre-Production") },
            { "Test", new Environment("Test") },
            { "Demo", new Environment("Demo") }
        };

        public Login.LoginStates LoginState { get; set; }

        /// <summary>
        /// Internal users sign in another way unless overridden; the accounts file holds none.
        /// </summary>
        public bool IsInternalUser
        {
            get { return false; }
        }

        /// <summary>
        /// With no internal users there is no internal login to override.
        /// </summary>
        public void OverrideInternalLogin(bool overridden)
        {
        }

        public void Reset()
        {
            LoginState = Login.LoginStates.LOGIN_STATE_NONE;
        }
    }
}

namespace L2.Business.Rest.Session
{
    public class Environment
    {
        public Environment(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class SessionStateModel
    {
        public SessionStateModel(Environment environment)
        {
            Environment = environment;
        }

        public Environment Environment { get; }
    }

    public class MainSessionView
    {
        private const string LoginFailed = "Login failed: invalid user name or password";

        private RestAPI _api;

        public static MainSessionView Instance { get; } = new MainSessionView();

        public void InitialiseSession(RestAPI api, SessionStateModel session)
        {
            _api = api;
        }

        /// <summary>
        /// An unknown user or a wrong password gives a response with a global error.
        /// </summary>
        public LoginResponse DoLogin(Login login)
        {
            Account account = Account.Find("rest", login.UserName);
            LoginResponse response = new LoginResponse { ipAddress = IPAddress.Loopback.ToString() };
            if (account == null || account.Password != login.Password)
            {
                response.authenticationStatus = "FAILED";
                response.globalErrors = new List<string> { LoginFailed };
                _api.LoginState = Login.LoginStates.LOGIN_STATE_FAILED;
                return response;
            }
            response.authenticationStatus = "AUTHENTICATED";
            response.kek = account.Kek;
            response.L2UserName = account.L2UserName;
            _api.LoginState = Login.LoginStates.LOGIN_STATE_LOGGED_IN;
            return response;
        }

        /// <summary>
        /// The response's global errors as one text, or null when it has none.
        /// </summary>
        public string ProcessRestLoginError(LoginResponse response)
        {
            return response.globalErrors == null || response.globalErrors.Count == 0 ? null : string.Join("; ", response.globalErrors);
        }
    }
}

namespace L2.Business.Rest.Utils
{
    /// <summary>
    /// The sign-in server's answer; its properties carry the JSON names.
    /// </summary>
    public class LoginResponse
    {
        public string authenticationStatus { get; set; }

        public List<string> globalErrors { get; set; }

        public string kek { get; set; }

        public string L2UserName { get; set; }

        public string ipAddress { get; set; }

        public bool twoFactorAuthenticationClient { get; set; }
    }
}
