/*
 * On start, caches the InputfieldSlideScreen from the scene object named Login and the InputField
 * on its own object. GameObject.Find finds only active objects, so an inactive or missing Login
 * makes the lookup throw.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace DORDETEC.HK
{
    public class InputfieldFocused : MonoBehaviour
    {
    private InputfieldSlideScreen slideScreen;
    private InputField inputField;

	// Use this for initialization
	void Start () {
        slideScreen = GameObject.Find("Login").GetComponent<InputfieldSlideScreen>();
        inputField = this.transform.GetComponent<InputField>();
	}

}

}
