/*
 * Empty component that InputfieldFocused looks up on the Login object.
 */
using UnityEngine;

namespace DORDETEC.HK
{
    public class InputfieldSlideScreen : MonoBehaviour
    { 
        
}

}
