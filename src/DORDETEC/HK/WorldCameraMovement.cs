using System.Collections;
using UnityEngine;

namespace DORDETEC.HK
{
	/// <summary>
	/// Sits on the world camera. ShowWorld moves it to the pose that shows the world behind the
	/// list page, or to the hidden pose while AR runs.
	/// </summary>
	public class WorldCameraMovement : MonoBehaviour
	{
		public delegate void ShowWorldDelegate();

		[SerializeField] Vector3 shownPosition;
		[SerializeField] Vector3 shownRotation;
		[SerializeField] Vector3 hiddenPosition;
		[SerializeField] Vector3 hiddenRotation;

		public void ShowWorld(float delayTime, float durationTime, bool show, ShowWorldDelegate complete)
		{
			StartCoroutine(MoveCamera(delayTime, durationTime, show, complete));
		}

		IEnumerator MoveCamera(float delayTime, float durationTime, bool show, ShowWorldDelegate complete)
		{
			if (delayTime > 0)
			{
				yield return new WaitForSeconds(delayTime);
			}

			Vector3 startPosition = transform.localPosition;
			Vector3 startRotation = transform.localEulerAngles;
			Vector3 newPosition = show ? shownPosition : hiddenPosition;
			Vector3 newRotation = show ? shownRotation : hiddenRotation;

			float elapsedTime = 0;
			while (elapsedTime < durationTime)
			{
				transform.localPosition = Vector3.Lerp(startPosition, newPosition, elapsedTime / durationTime);
				transform.localEulerAngles = Vector3.Lerp(startRotation, newRotation, elapsedTime / durationTime);
				elapsedTime += Time.deltaTime;
				yield return null;
			}

			transform.localPosition = newPosition;
			transform.localEulerAngles = newRotation;

			if (complete != null)
			{
				complete();
			}
		}
	}
}
