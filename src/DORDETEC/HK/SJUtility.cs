using System.Collections;
using UnityEngine;

namespace DORDETEC.HK
{
	/// <summary>
	/// Shared helpers for showing and hiding UI pages.
	/// </summary>
	public static class SJUtility
	{
		public delegate void ShowUIDelegate();

		/// <summary>
		/// Runs on owner: after delayTime, shows or hides gameObject over durationTime, fading its
		/// CanvasGroup when it has one, then calls complete. A hidden page is deactivated and its
		/// alpha is left at 1 for the next show.
		/// </summary>
		public static void ShowUI(MonoBehaviour owner, float delayTime, float durationTime, GameObject gameObject, bool show, ShowUIDelegate complete)
		{
			owner.StartCoroutine(ShowUICoroutine(delayTime, durationTime, gameObject, show, complete));
		}

		static IEnumerator ShowUICoroutine(float delayTime, float durationTime, GameObject gameObject, bool show, ShowUIDelegate complete)
		{
			if (delayTime > 0)
			{
				yield return new WaitForSeconds(delayTime);
			}

			CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
			if (show)
			{
				gameObject.SetActive(true);
			}

			float elapsedTime = 0;
			while (elapsedTime < durationTime)
			{
				if (canvasGroup != null)
				{
					canvasGroup.alpha = show ? elapsedTime / durationTime : 1 - elapsedTime / durationTime;
				}
				elapsedTime += Time.deltaTime;
				yield return null;
			}

			if (canvasGroup != null)
			{
				canvasGroup.alpha = 1;
			}
			if (!show)
			{
				gameObject.SetActive(false);
			}

			if (complete != null)
			{
				complete();
			}
		}
	}
}
