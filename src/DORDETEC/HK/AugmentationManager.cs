/*
 * Shows one augmentation prefab at a time and keeps per-page animation flags on disk. Start picks
 * a language-specific prefab set; a found image target or a manual request then picks a prefab by
 * scene index, instantiates it, and starts that prefab's BaseSceneManager.OnTrackingFound after
 * the end of the frame. When the augmentation is manual, or its target is lost, it is moved under
 * the AR camera, given touch gestures for scaling, panning and rotating, and eased into a fixed
 * pose for its scene. The fields augmentation, sceneIndex, mAugmentationMode and initialScale are
 * shared by the gesture handler and the easing coroutine. The flags are read in Awake and written
 * on quit or pause.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using TouchScript.Gestures;

namespace DORDETEC.HK
{
    public class AugmentationManager : MonoBehaviour
    {

        /// <summary>
        /// Read by RepositionAugmentation to choose between the tracked and manual poses; set to
        /// IDLE in Start and whenever the live augmentation is closed.
        /// </summary>
        public AugmentationMode mAugmentationMode;

        public enum AugmentationMode
        {
            IDLE,
            MANUAL,
            TRACKING,

        }

        /// <summary>
        /// Length of the flag array Awake creates; a saved file can replace it with an array of the
        /// saved length.
        /// </summary>
        public const int NUM_OF_AUGMENATIONS = 5;

        #region EXPOSED_PROPERTIES

        public AugmentationMode augmentationMode
        {
            get{ return this.mAugmentationMode; }
        }

        /// <summary>
        /// Returns the array itself, so a caller that writes into it changes what Serialize later
        /// saves.
        /// </summary>
        public bool[] animationStates
        {
            get{ return this.mAnimationStates; }
        }

        public Sprite[] animationListButtonSprite
        {
            get{ return this.mAnimationListButtonSprite; }
        }


        public GameObject[] augmentationPrefabs
        {
            get 
            {
                return mAugmentationPrefabs;
            }
        }

        public int currentAugmentationIndex 
        { 
            get; 
            set;
        }

        /// <summary>
        /// The single live instance that the gesture handler, the easing coroutine and
        /// OnClosefixedAugmentationPage all act on.
        /// </summary>
        public GameObject augmentation
        {
            get;
            set;
        }

        #endregion

        #region SERIALIZE

        [SerializeField]
        GameObject dynamicDataSetLoaderGameObject;
        [SerializeField]
        GameObject dynamicDataSetLoaderGameObject_EN;

        bool[] mAnimationStates;

        [SerializeField]
        Sprite[] mAnimationListButtonSprite;

        /// <summary>
        /// Stays null until Start runs ChangeDynamicDataSetLoder, so any instantiation must come
        /// after Start.
        /// </summary>
        GameObject[] mAugmentationPrefabs;

        #endregion


        ARTrackableEventHandler arTrackableEventHandler;

        int sceneIndex;

        TapGesture tapGesture;
        ScreenTransformGesture screenTransformGesture;

        private const float MIN_SCALE = 0.5f;
        private const float MAX_SCALE = 2f;

        /// <summary>
        /// The x scale read when gestures are attached; pinch limits are 0.5 to 2 times this value,
        /// and every easing target uses it as its uniform scale.
        /// </summary>
        float initialScale;

        GameObject arCameraGameObject;

        void Awake()
        {
            // Camera.main finds the enabled camera tagged MainCamera; augmentations are parented
            // under this object.
            arCameraGameObject = Camera.main.gameObject;
            mAnimationStates = new bool[NUM_OF_AUGMENATIONS];
            // Loading comes after the default array is created, so with no file, or a read that
            // fails before assignment, the five-false default remains.
            Deserialize();
            // Pages 1 and 2 are forced on after loading, whatever the file held.
            mAnimationStates[0] = true;
            mAnimationStates[1] = true;
        }

        void OnApplicationQuit()
        { 
            Serialize();
        }

        // A phone may end the app in the background without OnApplicationQuit, so it saves here too.
        void OnApplicationPause(bool pause)
        {
            if (pause)
                Serialize();
        }

        // Use this for initialization
        void Start()
        {
            // The prefab set is chosen here rather than in Awake.
            ChangeDynamicDataSetLoder();
            mAugmentationMode = AugmentationMode.IDLE;


        }

        /// <summary>
        /// "Korean" takes the first loader's prefabs and "English (United States)" the second's;
        /// any other language leaves the current set unchanged. A later call affects only later
        /// instantiations, not the live augmentation.
        /// </summary>
        public void ChangeDynamicDataSetLoder()
        {
            if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("Korean"))
            {
                mAugmentationPrefabs = dynamicDataSetLoaderGameObject.GetComponent<DynamicDataSetLoader>().augmentationPrefabs;
            }
            else if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English (United States)"))
            {
                mAugmentationPrefabs = dynamicDataSetLoaderGameObject_EN.GetComponent<DynamicDataSetLoader>().augmentationPrefabs;
            }
        }


        public void OnTrackingFound(ARTrackableEventHandler arTrackableEventHandler)
        { 
            // A scene still shown from an earlier find is stopped and destroyed first, so one lives.
            OnClosefixedAugmentationPage();
            // The mode must be TRACKING before the augmentation exists, because
            // RepositionAugmentation reads it after a later tracking loss.
            this.mAugmentationMode = AugmentationMode.TRACKING;   
            this.arTrackableEventHandler = arTrackableEventHandler;
            sceneIndex = arTrackableEventHandler.sceneIndex;

            // Scenes 5 and 6 reuse the prefabs of 0 and 2; with the default five flags their
            // indices would lie past the end of the array.
            if (sceneIndex != 5 && sceneIndex != 6)
            {
                this.mAnimationStates[sceneIndex] = true;
            }

            StartCoroutine(InstantiateAugmentation(sceneIndex));
        }

        /// <summary>
        /// Does nothing until a target has been found once; afterwards it keeps the augmentation on
        /// screen by moving it under the camera.
        /// </summary>
        public void OnTrackingLost()
        {
            if (arTrackableEventHandler == null)
            {
                return;
            }

            // Setting transform.parent keeps the world pose, so the easing starts from where the
            // target last showed it.
            augmentation.transform.parent = this.arCameraGameObject.transform;

            // Taken before gestures are added, so pinch limits are relative to the size at this
            // moment.
            this.initialScale = augmentation.transform.localScale.x;
            screenTransformGesture = augmentation.AddComponent<ScreenTransformGesture>();
            screenTransformGesture.StateChanged += ScreenTransformGestureHandler;

            StartCoroutine(RepositionAugmentation(0.5f));

        }

        /// <summary>
        /// The scene is told to stop before Destroy, and Unity's overloaded bool test is false once
        /// the object is destroyed, so a second call does nothing.
        /// </summary>
        public void OnClosefixedAugmentationPage()
        {
            if(augmentation)
            {
                var baseSceneManager = augmentation.GetComponent<BaseSceneManager>();
                baseSceneManager.OnTrackingLost();
                Destroy(augmentation);
                mAugmentationMode = AugmentationMode.IDLE;
            }
        }

        /// <summary>
        /// Shows a scene with no image target, in MANUAL mode.
        /// </summary>
        public void InstantiateAugmentationManually(int sceneIndex)
        {
            this.sceneIndex = sceneIndex;

            this.mAugmentationMode = AugmentationMode.MANUAL;
            StartCoroutine(InstantiateAugmentationWithoutTarget());
        }

        IEnumerator InstantiateAugmentationWithoutTarget()
        {
            GameObject prefab;
            // Scene 5 maps to prefab 0 and scene 6 to prefab 2; any other index is used directly,
            // so scene 3 takes prefab 3.
            if (sceneIndex == 5)
            {
                prefab = augmentationPrefabs[0];
            }
            else if (sceneIndex == 6)
            {   //index 6 reuses the scene of index 2
                prefab = augmentationPrefabs[2];
            }
            else
            {
                prefab = augmentationPrefabs[sceneIndex];
            }
            // Created under this manager first, keeping the prefab's local pose, and moved under
            // the camera only after the frame ends.
            augmentation = Instantiate<GameObject>(prefab, transform, false);

            yield return new WaitForEndOfFrame();
            // The coroutine is started on this manager, so its lifetime is tied to this manager
            // rather than to the augmentation.
            StartCoroutine(augmentation.GetComponent<BaseSceneManager>().OnTrackingFound());

            augmentation.transform.parent = this.arCameraGameObject.transform;
          
            // Only scene 3 gets a single tap, which plays a movie through TapGestureHandler.
            if (sceneIndex == 3)
            {
                tapGesture = augmentation.AddComponent<TapGesture>();
                tapGesture.NumberOfTapsRequired = 1;
                tapGesture.TimeLimit = 1;
                tapGesture.Tapped += TapGestureHandler;
            }

            
            // The scale and pan gesture is added only once the augmentation sits under the camera.
            this.initialScale = augmentation.transform.localScale.x;
            screenTransformGesture = augmentation.AddComponent<ScreenTransformGesture>();
            screenTransformGesture.StateChanged += ScreenTransformGestureHandler;

            StartCoroutine(RepositionAugmentation(0.5f));

        }

        IEnumerator InstantiateAugmentation(int sceneIndex)
        {

            GameObject prefab;
            if (sceneIndex == 5)
            {
                prefab = augmentationPrefabs[0];
            }
            else if (sceneIndex == 6)
            {   //index 6 reuses the scene of index 2
                prefab = augmentationPrefabs[2];
            }
            else
            {
                prefab = augmentationPrefabs[sceneIndex];
            }
            // Parenting to the target's transform makes the augmentation follow the tracked image.
            augmentation = Instantiate<GameObject>(prefab, this.arTrackableEventHandler.transform, false);

            if (sceneIndex == 6)
            {
                // Only scene 6 is turned 90 degrees about X relative to its target.
                augmentation.transform.localEulerAngles = new Vector3(90f, 0, 0);
            }


            if (sceneIndex == 3)
            {
                tapGesture = augmentation.AddComponent<TapGesture>();
                tapGesture.NumberOfTapsRequired = 1;
                tapGesture.TimeLimit = 1;
                tapGesture.Tapped += TapGestureHandler;
            }


            yield return new WaitForEndOfFrame();
            StartCoroutine(augmentation.GetComponent<BaseSceneManager>().OnTrackingFound());
    
        }

        /// <summary>
        /// Plays the movie for the current language; other languages play nothing.
        /// </summary>
        void TapGestureHandler(object sender, EventArgs e)
        {
            if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("Korean"))
            {
                Handheld.PlayFullScreenMovie("CityScape_4p_4.m4v", Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
            }
            else if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English (United States)"))
            {
                Handheld.PlayFullScreenMovie("CityScape_4p_En.m4v", Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
            }
        }

        /// <summary>
        /// Acts only on Changed updates: two touches scale and pan, one touch rotates.
        /// </summary>
        void ScreenTransformGestureHandler(object sender, TouchScript.Gestures.GestureStateChangeEventArgs e)
        {            
            var state = e.State; 
            if (state != Gesture.GestureState.Changed)
            {
                return;
            }
            TouchScript.Gestures.ScreenTransformGesture gesture = (TouchScript.Gestures.ScreenTransformGesture)sender;

            if (gesture.NumTouches == 2)
            {  

                float s = augmentation.transform.localScale.x;
                s *= gesture.DeltaScale;
                // Example: initialScale 1, current scale 1.8 and DeltaScale 1.5 give 2.7, which is
                // clamped to 2.
                s = Mathf.Clamp(s, MIN_SCALE * initialScale, MAX_SCALE * initialScale);
                augmentation.transform.localScale = new Vector3(s, s, s);

                //move up/down
                Ray r = Camera.main.ScreenPointToRay(gesture.ScreenPosition);
                RaycastHit hitUpdate;
                // Panning needs both the current and the previous screen point to hit a collider;
                // otherwise this update's pan is dropped.
                if (Physics.Raycast(r, out hitUpdate))
                {                   
                    Ray r1 = Camera.main.ScreenPointToRay(gesture.PreviousScreenPosition);
                    RaycastHit hitPrevious;
                    if (Physics.Raycast(r1, out hitPrevious))
                    {
                        // The move is the world-space difference between the two hit points.
                        Vector3 pos = hitUpdate.point - hitPrevious.point;
                        pos.z = 0;  // don't want to move up/down
                        augmentation.transform.position += pos;
                    }
                }
            }
            if (gesture.NumTouches == 1)
            { 
                // Scenes 0 and 5 are laid flat (X rotated -90), so their vertical axis is local Z
                // rather than Y.
                if(sceneIndex == 0 || sceneIndex == 5)
                {
                    augmentation.transform.Rotate(0, 0, -gesture.DeltaPosition.x);
                }
                else
                {
                    // Turns about local Y, opposite in sign to the horizontal drag.
                    augmentation.transform.Rotate(0, -gesture.DeltaPosition.x, 0);
                }
            }
        }

        /// <summary>
        /// Eases position, rotation and scale in camera-local space to a pose chosen by sceneIndex
        /// and mode. Scenes 0 and 5 use one pose in both modes, while the others use a farther z
        /// when manual.
        /// </summary>
        IEnumerator RepositionAugmentation(float time)
        { 
            Vector3 startPosition = augmentation.transform.localPosition;
            Vector3 startRotation = augmentation.transform.localEulerAngles;
            Vector3 startScaling = augmentation.transform.localScale;

            Vector3 newPosition = Vector3.zero;
            Vector3 newRotation = Vector3.zero;
            Vector3 newScaling = Vector3.zero;

            if (sceneIndex == 0 || sceneIndex == 5)
            {
                newPosition = new Vector3(0f, -110, 2500);
                newRotation = new Vector3(-90f, 0, 0);
                newScaling = new Vector3(initialScale, initialScale,initialScale);
            }
            else if (sceneIndex == 1)
            {
                if (augmentationMode == AugmentationMode.TRACKING)
                {
                    newPosition = new Vector3(0, -50, 980);
                    newRotation = new Vector3(0, 0, 0);
                    newScaling = new Vector3(initialScale, initialScale, initialScale);
                }
                else if (augmentationMode == AugmentationMode.MANUAL)
                {
                    newPosition = new Vector3(0, 5f, 2010);
                    newRotation = new Vector3(0, 0, 0);
                    newScaling = new Vector3(initialScale, initialScale,initialScale);
                }
            
            } 
            else if (sceneIndex == 2 || sceneIndex == 6)
            {
                if(augmentationMode == AugmentationMode.TRACKING)
                {
                    newPosition = new Vector3(-20f, -155f, 1137f);
                    newRotation = new Vector3(0, 0, 0);
                    newScaling = new Vector3(initialScale,initialScale,initialScale);
                }
                else if(augmentationMode == AugmentationMode.MANUAL)
                {
                    newPosition = new Vector3(-20f, -320f, 2370f);
                    newRotation = new Vector3(0, 0, 0);
                    newScaling = new Vector3(initialScale,initialScale,initialScale);
                }
            }
            else if (sceneIndex == 3)
            {
                if(augmentationMode == AugmentationMode.TRACKING)
                {
                    newPosition = new Vector3(0f, -90 , 1200);
                    newRotation = new Vector3(0, 0, 0);
                    newScaling = new Vector3(initialScale,initialScale,initialScale);
                }
                else if (augmentationMode == AugmentationMode.MANUAL)
                {
                    newPosition = new Vector3(0f, -90 , 3000);
                    newRotation = new Vector3(0, 0, 0);
                    newScaling = new Vector3(initialScale,initialScale,initialScale);
                }
            }        
            
            else
            {
                if(augmentationMode == AugmentationMode.TRACKING)
                {
                    newPosition = new Vector3(0, -50f, 700);
                    newRotation = new Vector3(330, 0, 0);
                    newScaling = new Vector3(initialScale,initialScale,initialScale);
                }
                else if(augmentationMode == AugmentationMode.MANUAL)
                {
                    newPosition = new Vector3(0, -50f, 2031);
                    newRotation = new Vector3(330, 0, 0);
                    newScaling = new Vector3(initialScale,initialScale,initialScale);
                }
            }

            // Example: time 0.5 with 0.1-second frames gives t values of 0, 0.2, 0.4, 0.6 and 0.8,
            // after which the loop ends.
            float elapsedTime = 0;
            while (elapsedTime < time)
            {
                augmentation.transform.localPosition = Vector3.Lerp(startPosition, newPosition, (elapsedTime / time));
                // Each Euler angle takes the short way round, so a start angle such as 350 goes on
                // to 360 rather than back to 0.
                augmentation.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(startRotation.x, newRotation.x, (elapsedTime / time)),
                    Mathf.LerpAngle(startRotation.y, newRotation.y, (elapsedTime / time)), Mathf.LerpAngle(startRotation.z, newRotation.z, (elapsedTime / time)));
                augmentation.transform.localScale = Vector3.Lerp(startScaling, newScaling, (elapsedTime / time));
                elapsedTime += Time.deltaTime;
                yield return null;
            }


            // The loop stops before t reaches 1, so the exact target pose is set here.
            augmentation.transform.localPosition = newPosition;
            augmentation.transform.localEulerAngles = newRotation;
            augmentation.transform.localScale = newScaling;
        }

        #region SerializeMethod
        /// <summary>
        /// The file holds an Int32 count, or -1 for a null array, followed by one BinaryWriter
        /// boolean per flag; FileMode.Create overwrites any earlier file.
        /// </summary>
        void Serialize()
        {
            AugmentationManagerData data = new AugmentationManagerData();
            data.animationStates = this.animationStates;


            // The stream is opened outside the try, so an open failure is thrown out of Serialize
            // rather than logged.
            FileStream file = new FileStream(Application.persistentDataPath + "/augmentationManager.dat", FileMode.Create);
            BinaryWriter writer = new BinaryWriter(file);
            try
            {
                if (data.animationStates == null)
                {
                    writer.Write(-1);
                }
                else
                {
                    writer.Write(data.animationStates.Length);
                    foreach (bool state in data.animationStates)
                    {
                        writer.Write(state);
                    }
                }
                writer.Flush();
            }
            catch (Exception e)
            {
                print("Serialize Exception:" + e.Message);
            }
            finally
            {
                file.Close();
            }
            print("AnimationData is serialized");
        }

        /// <summary>
        /// Reads the layout Serialize writes. A count of -1 leaves the loaded array null, and that
        /// null is what gets assigned.
        /// </summary>
        void Deserialize()
        {   
            AugmentationManagerData data = null;
            string path = Application.persistentDataPath + "/augmentationManager.dat"; 
            if (File.Exists(path))
            {
                print("The file animationState.dat exists at " + path);
                FileStream file = new FileStream(path, FileMode.Open);
                try
                {      
                    BinaryReader reader = new BinaryReader(file);
                    data = new AugmentationManagerData();
                    int count = reader.ReadInt32();
                    if (count >= 0)
                    {
                        data.animationStates = new bool[count];
                        for (int i = 0; i < count; i++)
                        {
                            data.animationStates[i] = reader.ReadBoolean();
                        }
                    }
                    // The assignment comes after all reads, so a short or broken file throws first
                    // and leaves the existing flags in place.
                    this.mAnimationStates = data.animationStates;
                    printArray(this.animationStates);
                }
                catch (Exception e)
                {
                    print("Deserialize Exception:" + e.Message);
                }
                finally
                {
                    file.Close();
                }
            }
            else
            {
                print("no file at " + path);
            }
        }
        /// <summary>
        /// Logs each flag with a 1-based page number.
        /// </summary>
        void printArray(bool[] animationStates)
        {
            for (int i = 0; i < animationStates.Length; i++)
            {
                int pageNumber = i + 1;
                print("Page " + pageNumber + " animationState: " + animationStates[i]);
            }
        }

        #endregion


    }


    /// <summary>
    /// Holds the flags between steps; Serialize and Deserialize write its field by hand with
    /// BinaryWriter and BinaryReader.
    /// </summary>
    [Serializable]
    class AugmentationManagerData
    {
        public bool[] animationStates;
    }  
}
