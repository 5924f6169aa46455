/*
 * Reacts to image-target tracking: on Start it registers with the TrackableBehaviour on the same
 * object, and each status change is sorted into found or lost. The base found and lost steps
 * switch all child renderers and colliders on or off, and subclasses can override them, using the
 * canvas and augmentation managers that Awake finds by name.
 */
using UnityEngine;
using Vuforia;

namespace DORDETEC.HK
{
    public class BaseTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        #region PROTECTED_MEMBER_VARIABLES

        protected TrackableBehaviour mTrackableBehaviour;
        string dataSetName;

        #endregion // PROTECTED_MEMBER_VARIABLES

        #region PROPERTY

        public string DataSetName
        {
            get { return this.dataSetName; } 
            set { this.dataSetName = value; } 
        }

        #endregion

        protected CanvasManager canvasManager;
        protected AugmentationManager augmentationManager;

        protected virtual void Awake()
        {
            // The scene needs objects named "Canvas" and "AugmentationManager" with these
            // components; GameObject.Find returns null otherwise.
            canvasManager = GameObject.Find("Canvas").GetComponent<CanvasManager>();
            augmentationManager = GameObject.Find("AugmentationManager").GetComponent<AugmentationManager>();
        }

        #region UNITY_MONOBEHAVIOUR_METHODS

        protected virtual void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                // Registration is what makes OnTrackableStateChanged get called.
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }


        }

        #endregion // UNITY_MONOBEHAVIOUR_METHODS

        public void OnTrackableStateChanged(
            TrackableBehaviour.Status previousStatus,
            TrackableBehaviour.Status newStatus)
        {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found; any other status counts as
            // lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }


        protected virtual void OnTrackingFound()
        {
           
            // The true argument includes inactive children, so their components are switched too.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents) {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents) {
                component.enabled = true;
            }
        }


        protected virtual void OnTrackingLost()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents) {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents) {
                component.enabled = false;
            }
        }
    }
}
