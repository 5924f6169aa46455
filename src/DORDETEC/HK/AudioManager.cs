/*
 * Keeps one persistent instance that pauses or resumes all audio through the global AudioListener
 * and plays a single click clip for buttons.
 */
using UnityEngine;

namespace DORDETEC.HK
{
	public class AudioManager : MonoBehaviour
	{
		public static AudioManager audioManager;

		[SerializeField] private AudioSource audioSourceClick;

		private ARTrackableEventHandler arTrackableEventHandler;
		private bool                    mIsAudioOn = false;

		public int sceneNumber { get; set; }
		
		public bool isAudioOn
		{
			get { return this.mIsAudioOn; }
			set
			{
				this.mIsAudioOn = value;
				if (this.mIsAudioOn)
				{
					AudioListener.pause = false;
				}
				else
				{
					AudioListener.pause = true;
				}
			}
		}

		/// <summary>
		/// The first instance survives scene loads; any later copy destroys its own GameObject.
		/// </summary>
		private void Awake()
		{
			if (audioManager == null)
			{
				DontDestroyOnLoad(gameObject);
				audioManager = this;
			}
			else if (audioManager != this)
			{
				Destroy(gameObject);
				return;
			}
		}

		/// <summary>
		/// Inverts its argument: Toggle(true) pauses all audio and Toggle(false) resumes it.
		/// </summary>
		public void Toggle(bool isOn)
		{
			this.isAudioOn = !isOn;
		}

		public void PlayClickSound() { audioSourceClick.Play(); }
	}
}
