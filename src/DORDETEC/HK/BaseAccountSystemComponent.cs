/*
 * Awake takes the AccountSystemManager on the same GameObject and the AudioManager on the object
 * named "AudioManager"; subclasses must call base.Awake.
 */
using UnityEngine;

namespace DORDETEC.HK
{
	public class BaseAccountSystemComponent : MonoBehaviour
	{
		protected AudioManager audioManager;
		protected AccountSystemManager accountSystemManager;
		
		
		protected virtual void Awake()
		{
			this.accountSystemManager = GetComponent<AccountSystemManager>();
			this.audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		}
	}
}
