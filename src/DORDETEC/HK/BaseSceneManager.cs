using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Vuforia;
using TouchScript.Gestures;

namespace DORDETEC.HK
{
    /// <summary>
    /// Base for each scene prefab. The manager starts it with OnTrackingFound and stops it with
    /// OnTrackingLost before destroying it.
    /// </summary>
    public class BaseSceneManager : MonoBehaviour
    {

        // Use this for initialization	
        protected virtual void Awake () 
		{

		}

        void OnDestroy()
        {
        }
		
		protected virtual void Start () 
		{          
		}

        /// <summary>
        /// Runs as a coroutine started one frame after the scene is created.
        /// </summary>
        public virtual IEnumerator OnTrackingFound()
        {
            yield return null;
        }

        public virtual void OnTrackingLost()
        {

        }

        //this function is overwritten by the derived objects
        protected virtual void RestarFromTheBeginning()
        {             
            
        }

        //this function is overwritten by the derived objects
        protected virtual void RestarDiaglogsFromTheBeginning()
        {
        }


    }

}
