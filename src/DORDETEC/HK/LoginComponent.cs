/*
 * Email login screen. Awake wires every child button to one handler, which plays a click, clears
 * the warning and then acts on the button's GameObject name. Only LoginButton does anything: it
 * sends the two input fields to PlayFab with the title id from AccountSystemManager. On failure
 * the error appears in the warning label, and on success the result is only logged.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace DORDETEC.HK
{
	public class LoginComponent : BaseAccountSystemComponent
	{
		[SerializeField] private Text warningMsgText;
		[SerializeField] private Text forgotPasswordText;
		[SerializeField] private Text signupText;
		[SerializeField] private InputField userNameInputField;
		[SerializeField] private InputField passwordNameInputField;

		private string				playFabID;
		private string				sessionTicket;
		
		
		protected override void Awake()
		{
			base.Awake();
			// Passing true also includes inactive buttons, so buttons hidden at Awake still get
			// the handler.
			Button[] buttons = GetComponentsInChildren<Button>(true);

			foreach (Button button in buttons) {
				// Copying into a local gives each lambda its own button, whatever the compiler's
				// foreach capture rules.
				Button temp = button;
				button.onClick.AddListener(() => OnClickButton(temp));
			}
		}

		private void OnDestroy()
		{
			Button[] buttons = GetComponentsInChildren<Button>(true);

			foreach (Button button in buttons)
			{
				// A new lambda would match none of those added in Awake, so all runtime listeners go.
				button.onClick.RemoveAllListeners();
			}
		}

		private void OnClickButton(Button sender)
		{
			this.audioManager.PlayClickSound();
			this.ResetWarningMsg();

			// Dispatch is by GameObject name, so a renamed button falls to the default case and
			// does nothing, just like the Facebook and StartWithoutLogIn cases.
			switch (sender.transform.name)
			{
				case "LoginButton":
					this.AuthenticateWithPlayFab();
					break;
				case "LoginWithFacebookIDButton":
					break;
				case "StartWithoutLogInButton":
					break;
				default:
					break;
			}
		}

		private void ResetWarningMsg()
		{
			this.warningMsgText.text = string.Empty;
		}
		
		
		/// <summary>
		/// Login with email account.
		/// </summary>
		public void AuthenticateWithPlayFab()
		{
			Debug.Log("Logging into PlayFab...");
			
			LoginWithEmailAddressRequest request = new LoginWithEmailAddressRequest()
			{
				TitleId = this.accountSystemManager.playFabTitleId,
				Email = this.userNameInputField.text,
				Password = this.passwordNameInputField.text
			};

			PlayFabClientAPI.LoginWithEmailAddress(
				request,
				this.OnLoginCallback,
				this.OnApiCallError
			);
		}

		private void OnLoginCallback(LoginResult result)
		{
			print(string.Format("PlayFabId is: {0}", result.PlayFabId));
			print("Your session ticket was issued.");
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

			print(result);

			// The label shows only the error code and message, not the HTTP code or the details.
			this.warningMsgText.text = errorMessage2;
		}
	}
}
