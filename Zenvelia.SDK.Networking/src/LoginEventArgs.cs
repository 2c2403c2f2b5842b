/*
 * Carries a login outcome to Login event handlers: either a bare status, NotValid unless another
 * is given, or a server URL with credentials, which always sets IsSuccess to Yes.
 */
using System;

namespace Zenvelia.SDK.Networking
{
    public class LoginEventArgs : EventArgs
    {
        public SuccesEnum IsSuccess { get; set; }
        public string Url { get; }
        public string Username { get; }
        public string Password { get; }

        public LoginEventArgs(string url, string username, string password)
        {
            Url = url;
            Username = username;
            Password = password;
            IsSuccess = SuccesEnum.Yes;
        }

        public LoginEventArgs(SuccesEnum status = SuccesEnum.NotValid)
        {
            IsSuccess = status;
        }

    }

}
