/*
 * Loads the Vuforia data set named in dataSetName once Vuforia has started, and activates it. Each
 * trackable still carrying Vuforia's default name is renamed, parented under this object and
 * tagged with the data set name. For two data set names it also gets an ARTrackableEventHandler.
 * The ObjectTracker is left stopped; CanvasManager.PauseAR starts and stops it.
 */
using UnityEngine;
using Vuforia;

namespace DORDETEC.HK
{
    public class DynamicDataSetLoader : MonoBehaviour
    {
        #region PUBLIC_MEMBERS
        [SerializeField] public GameObject[] augmentationPrefabs = null;
        public string dataSetName = string.Empty;
        #endregion //PUBLIC_MEMBERS
        #region UNITY_MONOBEHAVIOUR_METHODS

        /// <summary>
        /// Registering in Awake defers LoadDataSet until Vuforia has started. The scene must
        /// contain a VuforiaBehaviour, or this call throws.
        /// </summary>
        void Awake()
        {
            var vuforiaBehaviour = FindObjectOfType<VuforiaBehaviour>();
            vuforiaBehaviour.RegisterVuforiaStartedCallback(LoadDataSet);
        }

        #endregion // UNITY_MONOBEHAVIOUR_METHODS

        #region PRIVATE_MEMBER_FUNCTIONS

        void LoadDataSet()
        {
            // Get the Vuforia ObjectTracker instance
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

            // Create the data set instance
            DataSet dataSet = tracker.CreateDataSet();

            // Load the data set
            if (dataSet.Load(dataSetName))
            {
                // Stop the tracker before activate new dataste
                tracker.Stop();

                // Activate the data set
                if (!tracker.ActivateDataSet(dataSet))
                {
                    Debug.Log("<color=yellow>Failed to Activate DataSet: " + dataSetName + "</color>");
                }
                // Restart the tracker
                if (!tracker.Start())
                {
                    Debug.Log("<color=yellow>Tracker Failed to Start.</color>");
                }

                // Renamed trackables are numbered from 1 in the order the state manager returns
                // them. For example, the first becomes "1:" + dataSetName + "-" + its trackable
                // name.
                int counter = 0;

                var trackableBehaviours = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
                foreach (TrackableBehaviour tb in trackableBehaviours)
                {
                    // Only trackables that still have the default name are handled, so those
                    // renamed by an earlier load are skipped.
                    if (tb.name == "New Game Object")
                    {
                        // change generic name to include trackable name
                        tb.gameObject.name = ++counter + ":" + dataSetName + "-" + tb.TrackableName;

                        // add additional script components for trackable
                        tb.gameObject.transform.parent = this.transform;

                        if (dataSetName.Equals("TEST_HK") || dataSetName.Equals("TEST_HK_EN"))
                        {
                            tb.gameObject.AddComponent<ARTrackableEventHandler>();
                        }

                        var btb = tb.gameObject.GetComponent<BaseTrackableEventHandler>();
                        btb.DataSetName = dataSetName;

                    }
                }

                // Stop the tracker until the dataset is needed again.
                tracker.Stop();
            }
            else
            {
                // On a load failure nothing is activated, and the tracker is left in whatever
                // state it had.
                Debug.LogError("<color=yellow>Failed to load dataset: '" + dataSetName + "'</color>");
            }
        }

        #endregion //PRIVATE METHODS
    }
}
