// Stand-in for the PlayFab account server and its client API: a plain in-memory server in this
// process, no network. It keeps accounts by email and by device id; callbacks run at once.
// A login call replaces the player's session: one that fails leaves no player logged in.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    /// <summary>
    /// Holds only the codes this program meets, numbered from 0; the SDK's enum has many more, each
    /// with its own fixed number.
    /// </summary>
    public enum PlayFabErrorCode { InvalidTitleId, AccountNotFound, InvalidEmailOrPassword, EmailAddressNotAvailable, InvalidParams, NotAuthenticated }

    public class PlayFabError
    {
        public int HttpCode;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        /// <summary>Field name to what is wrong with it, for invalid input.</summary>
        public Dictionary<string, string> ErrorDetails;
    }

    public static class PlayFabClientAPI
    {
        class Account
        {
            public string PlayFabId;
            public string Email;
            public string Password;
            public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
        }

        static readonly Dictionary<string, Account> accountsByEmail = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Account> accountsByDevice = new Dictionary<string, Account>();
        static Account player;

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            player = null;
            if (!HasTitle(request.TitleId, errorCallback)) return;
            if (!accountsByDevice.TryGetValue(request.AndroidDeviceId ?? string.Empty, out var account))
            {
                if (request.CreateAccount != true)
                {
                    errorCallback(Error(404, PlayFabErrorCode.AccountNotFound, "User not found", null));
                    return;
                }
                account = accountsByDevice[request.AndroidDeviceId] = NewAccount();
            }
            LogIn(account, resultCallback);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            player = null;
            if (!HasTitle(request.TitleId, errorCallback)) return;
            if (!accountsByEmail.TryGetValue(request.Email ?? string.Empty, out var account) || account.Password != request.Password)
            {
                errorCallback(Error(401, PlayFabErrorCode.InvalidEmailOrPassword, "Invalid email address or password", null));
                return;
            }
            LogIn(account, resultCallback);
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            player = null;
            if (!HasTitle(request.TitleId, errorCallback)) return;
            var details = new Dictionary<string, string>();
            if (request.Email == null || !request.Email.Contains("@")) details["Email"] = "Email address is not valid.";
            if (request.Password == null || request.Password.Length < 6 || request.Password.Length > 100) details["Password"] = "Password must be between 6 and 100 characters.";
            if (details.Count > 0)
            {
                errorCallback(Error(400, PlayFabErrorCode.InvalidParams, "Invalid input parameters", details));
                return;
            }
            if (accountsByEmail.ContainsKey(request.Email))
            {
                errorCallback(Error(400, PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available", new Dictionary<string, string> { { "Email", "Email address already exists." } }));
                return;
            }
            var account = accountsByEmail[request.Email] = NewAccount();
            account.Email = request.Email;
            account.Password = request.Password;
            player = account;
            resultCallback(new RegisterPlayFabUserResult { PlayFabId = account.PlayFabId });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (player == null)
            {
                errorCallback(Error(401, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method", null));
                return;
            }
            foreach (var pair in request.Data) player.Data[pair.Key] = pair.Value;
            Debug.Log(string.Format("[PlayFab] stored for {0}: {1}", player.PlayFabId, string.Join(", ", request.Data.Select(p => p.Key + "=" + p.Value))));
            resultCallback(new UpdateUserDataResult());
        }

        static bool HasTitle(string titleId, Action<PlayFabError> errorCallback)
        {
            if (!string.IsNullOrEmpty(titleId ?? PlayFabSettings.TitleId)) return true;
            errorCallback(Error(400, PlayFabErrorCode.InvalidTitleId, "Title id is not set", null));
            return false;
        }

        static Account NewAccount() { return new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() }; }

        static string Ticket(Account account) { return account.PlayFabId + "-" + Guid.NewGuid().ToString("N"); }

        static void LogIn(Account account, Action<LoginResult> resultCallback)
        {
            player = account;
            resultCallback(new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = Ticket(account) });
        }

        static PlayFabError Error(int httpCode, PlayFabErrorCode code, string message, Dictionary<string, string> details)
        {
            return new PlayFabError { HttpCode = httpCode, Error = code, ErrorMessage = message, ErrorDetails = details };
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithAndroidDeviceIDRequest
    {
        public string TitleId;
        public string AndroidDeviceId;
        public bool? CreateAccount;
    }

    public class LoginWithEmailAddressRequest
    {
        public string TitleId;
        public string Email;
        public string Password;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public string SessionTicket;
    }

    public class RegisterPlayFabUserRequest
    {
        public string TitleId;
        public string Email;
        public string Password;
        /// <summary>
        /// Ignored here, and this request has no Username field. In the real API the option
        /// defaults to true, which makes a username required alongside the email.
        /// </summary>
        public bool? RequireBothUsernameAndEmail;
    }

    public class RegisterPlayFabUserResult
    {
        public string PlayFabId;
        public string Username;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult { }
}
