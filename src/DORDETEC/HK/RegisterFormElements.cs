/*
 * A serializable set of UI references for a registration form: text fields, toggle groups and an
 * interest object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORDETEC.HK
{
	[System.Serializable]
	public class RegisterFormElements
	{	
		public Text warningMsg;

		public Text name;

		public Text email;

		public Text phoneNumber;

		public ToggleGroup age;

		public ToggleGroup gender;

		public GameObject interest;


	}

}
