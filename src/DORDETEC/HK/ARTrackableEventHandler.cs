namespace DORDETEC.HK
{
	/// <summary>
	/// SJ_ Launcher에 의해 생성된 Launcher.prefab에 붙어있는 스크립트.
	/// ImageTarget의 TrackEvent를 캐치하는 스크립트.
	/// OnTrackingFound와 OnTrackingLost의 각각의 이벤트에 대한 러너에게 명령을 하달하여 장면 재생 유무를 결정하도록 한다.
	/// 이 스크립트가 위치해 있는 폴더에는 에셋 기반으로 된 C#스크립트는 BaseTrackableEventHandler.cs이다.
	/// 에셋 기반의 스크립트를 건드리는 것은 지양해야 한다. 가능한 순수 C#기반의 스크립트로 작업할 수 있도록 한다.
	/// </summary>
	public class ARTrackableEventHandler : BaseTrackableEventHandler
	{
		#region PRIVATE_MEMBER_VARIABLES

		// 트래킹이 되는 Image Target Index.
		private int mSceneIndex;
		
		#endregion // PRIVATE_MEMBER_VARIABLES

		#region PROPERTIES

		public int sceneIndex { get { return this.mSceneIndex; } }

		#endregion // PROPERTIES


		#region INTERFACE_METHODS

		protected override void OnTrackingFound()
		{
			print("OnTrackingFound " + mTrackableBehaviour.TrackableName);
			// While the fixed augmentation page is open, tracking events are ignored so the shown
			// scene is not replaced.
			if (canvasManager.isfixedAugmentationPageOpen)
			{
				return;
			}

			// mTrackableBehaviour.TrackableName = HK_xx
			string[] strings = mTrackableBehaviour.TrackableName.Split(new string[] { "HK_" }, System.StringSplitOptions.None);
            
			// 숫자만 남기 파싱
			string trackImageTargetIndexString = strings[1];
			// Target names must be "HK_" followed by a 1-based number, so "HK_03" gives index 2.
			// Without "HK_" the split yields one element and strings[1] throws. A non-numeric
			// suffix makes int.Parse throw.
			mSceneIndex = int.Parse(trackImageTargetIndexString) - 1;
            
			// 진행에따라 Augmentation 변경하게 해줌
			augmentationManager.OnTrackingFound(this);

			// 진행에따라 Augmentation의 UI 변경하가 해줌
			canvasManager.OnTrackingFound(this, mSceneIndex);
		}
		

		protected override void OnTrackingLost()
		{
			if (canvasManager.isfixedAugmentationPageOpen) return;
			
			// Loss is forwarded only when an augmentation exists. A loss with nothing shown leaves
			// the UI untouched.
			if (augmentationManager.augmentation != null)
			{
				canvasManager.OnTrackingLost();
				augmentationManager.OnTrackingLost();
			}
		}


		#endregion // INTERFACE_METHODS
	}
}
