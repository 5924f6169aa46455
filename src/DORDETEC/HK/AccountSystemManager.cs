/*
 * Keeps a local profile object, logs the device into PlayFab and sends the profile to PlayFab user
 * data. Start first restores one persisted flag from a JSON file under the persistent data path.
 * It then sets the global PlayFab title id from the inspector field and starts a device-id login,
 * whose result is kept in two fields. SubmitForm copies six profile fields into string key/value
 * pairs, and only its success callback sets the flag. Serialize writes that flag back to the file
 * on quit and on pause. The profile is created in Awake, so it already exists before any Start
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace DORDETEC.HK
{
	/// <summary>
	/// PlayFab 서비스를 위한 클래스
	/// User Data를 관리한다.
	/// </summary>
	public class AccountSystemManager : MonoBehaviour
	{
		/// <summary>
		/// Set in the inspector; if it stays empty, Start logs a warning but still attempts the
		/// login.
		/// </summary>
		[SerializeField]
		private string mPlayFabTitleId = string.Empty;

		/// <summary>
		/// Created once in Awake and never replaced, so callers fill in the object returned by
		/// userData before calling SubmitForm.
		/// </summary>
		private HKUserData mUserData = null;
		
		private string mPlayFabID;
		private string mSessionTicket;
		/// <summary>
		/// Becomes true after a successful SubmitForm, or when Deserialize reads true from the
		/// file; otherwise it stays false.
		/// </summary>
		private bool mTicketIssued = false;
		
		
		/// <summary>
		/// Parameterless callbacks that SubmitForm runs on success or failure.
		/// </summary>
		public delegate void SubmitFormSuccessDelegate();
		public delegate void SubmitFormFailureDelegate();

		#region PROPERTIES

		public string playFabTitleId { get { return this.mPlayFabTitleId; } }
		public HKUserData userData { get { return this.mUserData; } }

		public bool ticketIssued { get { return this.mTicketIssued; } }
		#endregion // PROPERTIES
		


		private void Awake()
		{
			mUserData = new HKUserData();
		}


		// Use this for initialization
		void Start () {
			// Runs before the login so that ticketIssued already holds the saved value once Start
			// returns.
			Deserialize();

			// PlayFabSettings.TitleId is global to the PlayFab SDK; the login request below also
			// carries the same id in its own TitleId.
			PlayFabSettings.TitleId = this.playFabTitleId;
			if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
			{
				Debug.LogWarning("Title Id was not set. To continue, enter your title id in the inspector.");
			}

			AuthenticateWithPlayFab();
		}

		private void OnApplicationQuit()
		{
			Serialize();
		}

		// A phone may end the app in the background without OnApplicationQuit, so it saves here too.
		private void OnApplicationPause(bool pause)
		{
			if (pause)
				Serialize();
		}

		public void AuthenticateWithPlayFab()
		{
			Debug.Log("Logging into PlayFab...");

			// CreateAccount = true makes PlayFab create an account for a device id it has not
			// seen, rather than failing the login.
			LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest()
			{
				TitleId = this.mPlayFabTitleId,
				AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
				CreateAccount = true
			};


			// Asynchronous: the result arrives later in OnLoginCallback or OnApiCallError.
			PlayFabClientAPI.LoginWithAndroidDeviceID(
				request,
				this.OnLoginCallback,
				this.OnApiCallError
			);
		}

		private void OnLoginCallback(LoginResult result)
		{
			print(string.Format("PlayFabId is: {0}", result.PlayFabId));
			print("Your session ticket was issued.");

			mPlayFabID = result.PlayFabId;
			mSessionTicket = result.SessionTicket;
		}
		
		/// <summary>
		/// Builds a three-part message from the HTTP code, the error with its message, and each
		/// detail entry on its own line; it is only logged.
		/// </summary>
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
		}

		/// <summary>
		/// Update user data from PlayFab
		/// </summary>
		public void SubmitForm(SubmitFormSuccessDelegate submitFormSuccessComplete = null, SubmitFormFailureDelegate submitFormFailureDelegate = null)
		{
			print("SubmitForm" + userData.interest);
			
			// Every value is sent as a string, so age, gender and interest go through ToString;
			// for example, age 30 is stored as "30".
			var request = new UpdateUserDataRequest
			{
				Data = new Dictionary<string, string>
				{
					{"name", userData.name},
					{"email", userData.email},
					{"phone_number", userData.phoneNumber},
					{"age", userData.age.ToString()},
					{"gender", userData.gender.ToString()},
					{"interest", userData.interest.ToString()}
				}
			};

			PlayFabClientAPI.UpdateUserData(request,
				result =>
				{
					Debug.Log("Successfully updated user data");
					// This is set only on success. It is written to disk by Serialize, which runs in
					// OnApplicationQuit and when the app goes to the background.
					mTicketIssued = true;
					// Both callbacks are optional; when one is null, the matching outcome only
					// logs.
					if (submitFormSuccessComplete != null)
						submitFormSuccessComplete();
				},
				error =>
				{
					Debug.Log("Got error setting user data");
					Debug.Log(error.ErrorDetails);
					if (submitFormFailureDelegate != null)
						submitFormFailureDelegate();
				}
			);
		}


		/// <summary>
		/// FileMode.Create truncates any existing file, so each call replaces it with JSON such as
		/// {"ticketIssued":true}.
		/// </summary>
		private void Serialize()
		{
			AccountSystemManagerData data = new AccountSystemManagerData();
			data.ticketIssued = this.mTicketIssued;

			FileStream file = new FileStream(Application.persistentDataPath + "/AccountSystemManager.dat", FileMode.Create);
			try
			{
				StreamWriter writer = new StreamWriter(file);
				writer.Write(JsonUtility.ToJson(data));
				writer.Flush();
			}
			catch (Exception e)
			{
				print("Serialize Exception:" + e.Message);
			}
			finally
			{
				// Runs even when writing throws; the Flush above has already pushed the writer's
				// buffered text into the stream.
				file.Close();
			}
			print("AccountSystemManager is serialized");
		}

		private void Deserialize()
		{
			AccountSystemManagerData data = null;
			string path = Application.persistentDataPath + "/AccountSystemManager.dat";

			// With no file, mTicketIssued keeps its default of false.
			if (File.Exists(path))
			{
				print("The file AccountSystemManager.dat exists at " + path);

				FileStream file = new FileStream(path, FileMode.Open);

				try
				{
					StreamReader reader = new StreamReader(file);
					// Any exception from reading or parsing is caught and logged, leaving
					// mTicketIssued unchanged.
					data = JsonUtility.FromJson<AccountSystemManagerData>(reader.ReadToEnd());
					this.mTicketIssued = data.ticketIssued;
				}
				catch (Exception e)
				{
					print("Deserialize Exception:" + e.Message);
				}
				finally
				{
					file.Close();
				}
			}
			else
			{
				print("no file at " + path);
			}
		}
	}

	/// <summary>
	/// [Serializable] with a public field is what JsonUtility needs to write and read this flag.
	/// </summary>
	[System.Serializable]
	class AccountSystemManagerData
	{
		public bool ticketIssued;
	}

}
