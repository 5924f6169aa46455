/*
 * Puts the 1280x800 Android sprite on this object's UI Image when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORDETEC.HK
{
	public class BGSpriteController : MonoBehaviour 
	{
		[SerializeField]
		Sprite iPad_4x3;
		[SerializeField]
		Sprite iPhone_3x2;
		[SerializeField]
		Sprite iPhone_16x9;
        [SerializeField]
        Sprite android_1280x800;

		Image image;

		void Awake()
		{ 
			image = GetComponent<Image>();
			image.sprite = android_1280x800;
		}
	}
}
