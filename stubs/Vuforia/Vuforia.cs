// Stand-in for the Vuforia AR SDK: datasets are read from StreamingAssets/Vuforia/NAME.xml
// (<ImageTarget name="..."/> per page) and each target becomes a GameObject with a TrackableBehaviour.
// There is no camera image: the host says which printed page the camera sees (VuforiaBehaviour.ReportStatus).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        Status mStatus = Status.NO_POSE;

        public string TrackableName { get; internal set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        internal void SetStatus(Status status)
        {
            if (status == mStatus) return;
            Status previous = mStatus;
            mStatus = status;
            foreach (var handler in handlers.ToArray()) handler.OnTrackableStateChanged(previous, status);
        }
    }

    /// <summary>Sits on the AR camera; it starts Vuforia when it starts.</summary>
    public class VuforiaBehaviour : MonoBehaviour
    {
        readonly List<Action> startedCallbacks = new List<Action>();
        bool vuforiaStarted;

        void Awake() { TrackerManager.Instance = new TrackerManager(); }

        void Start()
        {
            vuforiaStarted = true;
            foreach (var callback in startedCallbacks) callback();
        }

        public void RegisterVuforiaStartedCallback(Action callback)
        {
            if (vuforiaStarted) callback();
            else startedCallbacks.Add(callback);
        }

        /// <summary>Host: the camera sees (TRACKED) or loses (NO_POSE) a printed page; it counts only while the tracker runs.</summary>
        public void ReportStatus(string trackableName, TrackableBehaviour.Status status)
        {
            if (!TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive) return;
            foreach (var tb in TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().Where(t => t.TrackableName == trackableName))
                tb.SetStatus(status);
        }
    }

    public class TrackerManager
    {
        readonly ObjectTracker tracker = new ObjectTracker();
        readonly StateManager stateManager = new StateManager();

        public static TrackerManager Instance { get; internal set; } = new TrackerManager();

        public T GetTracker<T>() where T : class { return tracker as T; }
        public StateManager GetStateManager() { return stateManager; }
    }

    public class StateManager
    {
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { return Engine.components.OfType<TrackableBehaviour>().ToArray(); }
    }

    public class ObjectTracker
    {
        readonly List<DataSet> activeDataSets = new List<DataSet>();
        /// <summary>Whether the tracker runs.</summary>
        public bool IsActive { get; private set; }

        public DataSet CreateDataSet() { return new DataSet(); }

        public bool ActivateDataSet(DataSet dataSet)
        {
            if (!dataSet.loaded || activeDataSets.Contains(dataSet)) return false;
            activeDataSets.Add(dataSet);
            return true;
        }

        public bool Start()
        {
            IsActive = true;
            return true;
        }

        public void Stop() { IsActive = false; }
    }

    public class DataSet
    {
        internal bool loaded;

        /// <summary>Reads the dataset file; each ImageTarget becomes a "New Game Object" with a TrackableBehaviour.</summary>
        public bool Load(string name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Vuforia", name + ".xml");
            if (!File.Exists(path)) return false;
            foreach (var target in XDocument.Load(path).Descendants("ImageTarget"))
                new GameObject().AddComponent<TrackableBehaviour>().TrackableName = (string)target.Attribute("name");
            loaded = true;
            return true;
        }
    }
}
