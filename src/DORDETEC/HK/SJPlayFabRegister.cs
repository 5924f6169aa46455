/*
 * Registers a PlayFab account from the email, password and confirmation input fields. Register
 * first compares the trimmed password and confirmation; on a mismatch it shows a password-mismatch
 * warning and sends nothing. The request uses the title id of the AccountSystemManager on the same
 * GameObject. Success is only logged, while failure is logged as an error and shown in the warning
 * label.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace DORDETEC.HK
{
	public class SJPlayFabRegister : MonoBehaviour 
	{
		[SerializeField] private InputField email;
		[SerializeField] private InputField password;
		[SerializeField] private InputField confirmPassword;
		[SerializeField] private Text warningMSG;

		private AccountSystemManager accountSystemManager;

		private void Awake()
		{
			this.accountSystemManager = GetComponent<AccountSystemManager>();
		}
		
		public void Register()
		{
			if (this.IsPasswordConfirmed() == false)
			{
				this.warningMSG.text = "비밀번호가 일치하지 않습니다.";
				return;
			}
			// RequireBothUsernameAndEmail = false allows an email-only registration with no
			// username.
			var request = new RegisterPlayFabUserRequest
			{
				TitleId = this.accountSystemManager.playFabTitleId,
				Email = this.email.text.Trim(),
				Password = this.password.text.Trim(),
				RequireBothUsernameAndEmail = false
			};

			PlayFabClientAPI.RegisterPlayFabUser(
				request,
				this.OnRegisterCallback,
				this.OnApiCallError
			);
		}

		private bool IsPasswordConfirmed()
		{
			// Both sides are trimmed, so "abc " and "abc" match, and the password sent is "abc".
			if (this.password.text.Trim().Equals(this.confirmPassword.text.Trim()))
			{
				return true;
			}

			return false;
		}

		private void OnRegisterCallback(RegisterPlayFabUserResult result)
		{
			Debug.Log(string.Format("PlayFabId is: {0}", result.PlayFabId));
			Debug.Log("Your session ticket was issued.");
			Debug.Log(string.Format("Username:{0}", result.Username));
		}

		private void OnApiCallError(PlayFabError err)
		{
			string errorMessage1 = string.Format("HTTP:{0}", err.HttpCode);
			string errorMessage2 = string.Format("ERROR:{0} -- {1}", err.Error, err.ErrorMessage);
			string errorMessage3 = string.Empty;

			if (err.ErrorDetails != null)
			{
				foreach (var errorDetail in err.ErrorDetails)
				{
					errorMessage3 += string.Format("{0} \n", errorDetail.ToString());
				}
			}

			string result = string.Format("{0}\n {1}\n {2}\n", errorMessage1, errorMessage2, errorMessage3);

			// Logs at error level and then shows only the error code and message in the label.
			Debug.LogError(result);

			this.warningMSG.text = errorMessage2;
		}
	}
}
